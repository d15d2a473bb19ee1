/*
 * Runs the player-selection window over a fixed set of PlayerItem slots, one slot per possible
 * profile. Initialize wires each slot's delete and create buttons to the question panel and the
 * name-entry panel, and BuildPlayerList repaints the slots from Persistent.profileList. Show
 * records the profile that is active when the window opens in currenProfile. OnClickOk compares
 * that record with the active profile: if they differ it saves and reloads the main menu,
 * otherwise it saves, hides the window and calls onOk. While a side panel is open, inOtherPanel
 * makes Update ignore Escape, and HideOtherPanel clears the flag once this window animates back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangePlayer : AnimatedWindow
{
    /// <summary>
    /// Set in Initialize; MenuButtons reaches the window through it, so Initialize must run before
    /// any menu button is used.
    /// </summary>
    public static ChangePlayer instance;

    /// <summary>
    /// True while the delete question or the name entry covers this window; Update ignores Escape
    /// then.
    /// </summary>
    bool inOtherPanel;
    bool changePlayerShowed;

    public Button okButton;
    public List<PlayerItem> playerList;
    public string deleteQuestionID;

    public System.Action onOk;

    Vector3 upHidePosition;
    Vector3 showPosition;
    Vector3 downHidePosition;

    /// <summary>
    /// Profile that was active when Show was last called; OnClickOk and Escape compare against it
    /// to decide whether the player changed.
    /// </summary>
    Profile currenProfile;

    private void Update()
    {
        // Escape is handled only when buttons aren't blocked and the camera animator is idle.
        if (!blockedButtons && Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
            if (!Persistent.profilelListEmpty() && changePlayerShowed && !inOtherPanel)
            {
                // The first Escape undoes a changed selection. If the opening profile is still in
                // the list it becomes active again and the list is redrawn, leaving the window
                // open, so a second Escape then closes it through OnClickOk. If the opening
                // profile can't be found (a negative number, as after a deletion), OnClickOk goes
                // ahead with the new profile.
                if (currenProfile != Persistent.activeProfile)
                {
                    int profileNumber = Persistent.profileList.FindProfileNumber(currenProfile);
                    if (profileNumber >= 0)
                    {
                        Persistent.profileList.active = profileNumber;
                        currenProfile = Persistent.activeProfile;
                        BuildPlayerList();
                    }
                    else
                        OnClickOk();
                }
                else
                    OnClickOk();
            }

        // SetBlock runs only when blockImage's active state disagrees with whether the camera
        // animator is enabled, so each frame the block follows camera movement.
        if (CameraPosition.instance != null && blockImage.activeSelf != CameraPosition.instance.animator.enabled)
        {
            SetBlock(CameraPosition.instance.animator.enabled);
        }
    }

    #region кнопки и видимость
    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    public void Initialize()
    {
        instance = this;
        okButton.onClick.AddListener(OnClickOk);

        upHidePosition = transform.localPosition;
        // The show position is 1000 local units below the start and the second hide position 2000
        // below; the window starts at the first.
        showPosition = new Vector3(upHidePosition.x, upHidePosition.y - 1000, upHidePosition.z);
        downHidePosition = new Vector3(upHidePosition.x, upHidePosition.y - 2000, upHidePosition.z);

        transform.localPosition = upHidePosition;

        for (int i = 0; i < playerList.Count; i++)
        {
            // Each delete lambda captures its own copy of the slot index; capturing i directly
            // would give every button the value i has after the loop.
            int nPLayer = i;
            playerList[i].deleteButton.onClick.AddListener(() => { ShowQuestionPanel(nPLayer); });
            playerList[i].createButton.onClick.AddListener(ShowEnterNamePanel);

        }
    }

    /// <summary>
    /// changePlayerShowed turns true at once on show but false only in the hide animation's
    /// callback, so Escape still works while the window is hiding.
    /// </summary>
    public void Show(bool show)
    {
        currenProfile = Persistent.activeProfile;
        if (show)
        {
            changePlayerShowed = show;
            ShowAnimation(showPosition, showPosition);
        }
        else
            HideAnimation(showPosition, showPosition, () => { changePlayerShowed = false; });
    }
    #endregion

    public void BuildPlayerList()
    {
        // Slot i is highlighted when it equals profileList.active; slots past the profile count
        // get an empty name and a create button. With 2 profiles and 4 slots, slots 0–1 show names
        // and delete buttons, and slots 2–3 show create buttons.
        for (int i = 0; i < playerList.Count; i++)
        {
            // профиль активный
            playerList[i].selectBG.SetActive(Persistent.profileList.active == i);

            //если плэер сущ. -выводим его имя и показываем кнопку удаления, в противном показываем кнопку создания
            if (i < Persistent.profileList.list.Count)
            {
                playerList[i].playerName.text = Persistent.profileList.list[i].name;
                playerList[i].deleteButton.gameObject.SetActive(true);
                playerList[i].createButton.gameObject.SetActive(false);

                playerList[i].SetExistPlayerBG(true);
            }
            else
            {
                playerList[i].playerName.text = "";
                playerList[i].deleteButton.gameObject.SetActive(false);
                playerList[i].createButton.gameObject.SetActive(true);

                playerList[i].SetExistPlayerBG(false);
            }
        }
    }

    void HideOtherPanel()
    {
        // inOtherPanel clears only when the return animation finishes, so Escape stays ignored
        // until then.
        System.Action HideOtherFinished = () =>
        {
            inOtherPanel = false;
        };
        ShowAnimation(showPosition, showPosition, HideOtherFinished);
    }

    public void OnClickOk()
    {
        if (!blockedButtons)
        {
            // Changed profile: save, show the load screen, destroy the Persistent object and
            // reload the main menu. Same profile: save, hide, and call onOk, which MenuButtons
            // sets to the camera move back to the ship.
            if (currenProfile != Persistent.activeProfile)
            {
                Persistent.Instance.SaveProfile();
                LoadScreen.Instance.ShowLoadScreen(true);
                Destroy(Persistent.Instance.gameObject);
                MainMenu.instance.LoadMainMenu();
            }
            else
            {
                Persistent.Instance.SaveProfile();
                Show(false);
                onOk();
            }
        }
    }

    public void DeleteCurrentPlayer(int nPlayer)
    {
        if (!blockedButtons)
        {
            MainMenu.instance.DeletePlayer(nPlayer);
            BuildPlayerList();

            // With no profiles left, OK is disabled so the window can't close without a player.
            if (Persistent.profileList.list.Count == 0)
                okButton.interactable = false;
            else
                okButton.interactable = true;
        }
    }

    #region другие панельки
    public void ShowQuestionPanel(int nPlayer)
    {
        // Both confirm and cancel end in HideOtherPanel, and confirm deletes first; this window
        // hides while the question is shown.
        inOtherPanel = true;

        string name = MainMenu.instance.GetNameProfile(nPlayer);
        string question = Loc.GetTextFormat("DELETE_PLAYER", name);

        QuestionPanel.instance.ShowPanelWithText(question, () =>
        {
            DeleteCurrentPlayer(nPlayer);
            HideOtherPanel();
        }, HideOtherPanel);

        HideAnimation(showPosition, showPosition, null);
    }

    public void ShowEnterNamePanel()
    {
        // Name entry opens with cancel visible; its success callback redraws the list and
        // re-enables OK, since a profile now exists.
        inOtherPanel = true;

        EnterUserName.instance.Show(true, () =>
        {
            BuildPlayerList();
            okButton.interactable = true;
            HideOtherPanel();
        }, HideOtherPanel);
        EnterUserName.instance.inputName.Select();
        EnterUserName.instance.inputName.ActivateInputField();

        HideAnimation(showPosition, showPosition, null);
    }
    #endregion
}
