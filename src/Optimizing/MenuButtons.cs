/*
 * Runs the main-menu button strip, which slides into place when the camera reaches the ship and
 * slides away when a section opens. Initialize wires the buttons, picks the story button's label
 * and action from progress, parks the strip 140 units below its show position, and subscribes to
 * onCameraShip. Each section handler blocks buttons, sets the camera's arrival callback to show
 * the panel and the panel's onOk to a move back to the ship, starts the camera move, then hides
 * the strip. ShowButtons clears blockedButtons and the blocker only when its slide ends, so one
 * action runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtons : MonoBehaviour
{
    public static MenuButtons instance;

    /// <summary>
    /// Set by the handlers and Show, and cleared only at the end of ShowButtons; other scripts can
    /// read it but not set it.
    /// </summary>
    public bool blockedButtons { get; private set;}
    public GameObject BG;

    //makeButtons
    public Button storyButton;
    public Button changePlayerButton;
    public Button optionsButton;
    public Button achievementsButton;
    public Button creatorsButtons;
    public Button exitButton;

    public Text storyButtonText;
    public Text changePlayerButtonText;
    public Text optionsButtonText;
    public Text achievementsButtonText;
    public Text creatorsButtonsText;
    public Text exitButtonText;

    public Sprite buttonExtraSprite;
    public Image authorsImage;
    public GameObject blocker;

    private Vector3 showPosition;
    private Vector3 hidePosition;
    private float buttonsShowTime = 1f;

    [HideInInspector]
    public bool showing;

    public void Initialize()
    {
        instance = this;

        changePlayerButton.onClick.AddListener(ShowChangePlayer);
        optionsButton.onClick.AddListener(ShowOptions);
        achievementsButton.onClick.AddListener(ShowAchievements);
        exitButton.onClick.AddListener(OnExitClick);

        // With a profile that has non-zero level progress, the story button reads MAP and opens
        // the map; otherwise it reads START and loads level 1.
        if (!Persistent.Instance.noProfile && Persistent.activeProfile.progress.GetLevelsProgress() != 0)
        {
            storyButtonText.text = Loc.GetText("MAP");
            storyButton.onClick.AddListener(ToMap);
        }
        else
        {
            storyButtonText.text = Loc.GetText("START");
            storyButton.onClick.AddListener(LoadFirstLevel);
        }
        
        changePlayerButtonText.text = Loc.GetText("CHANGE_PLAYER");
        optionsButtonText.text = Loc.GetText("OPTIONS");
        achievementsButtonText.text = Loc.GetText("ACHIEVEMENTS");
        exitButtonText.text = Loc.GetText("EXIT");
        creatorsButtons.onClick.AddListener(ShowExtra);
        creatorsButtonsText.text = Loc.GetText("EXTRA");

        authorsImage.sprite = buttonExtraSprite;

        showPosition = transform.localPosition;
        hidePosition = new Vector3(showPosition.x, showPosition.y - 140, showPosition.z);

        transform.localPosition = hidePosition;

        // Each time the camera arrives at the ship, the strip slides back in.
        CameraPosition.instance.onCameraShip += ()=>StartCoroutine(ShowButtons(true, buttonsShowTime));
    }

    private void LoadFirstLevel()
    {
        if(!blockedButtons)
        MainMenu.instance.LoadLevel(1);
    }

    public void ToMap()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.FromShipToMap();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowChangePlayer()
    {
        if(!blockedButtons)
        {
            blockedButtons = true;

            // ChangePlayer opens only once the camera reaches the player-menu spot; its OK moves
            // the camera back to the ship, where onCameraShip brings the strip back.
            CameraPosition.instance.onCameraPlayerMenu = () => ChangePlayer.instance.Show(true);
            ChangePlayer.instance.onOk = CameraPosition.instance.FromPlayerMenuToShip;

            CameraPosition.instance.FromShipToPlayerMenu();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowOptions()
    {
        if(!blockedButtons)
        {
            blockedButtons = true;

            // OK and cancel in Options both return the camera to the ship.
            CameraPosition.instance.onCameraOptions = () => Options.instance.ShowOptions(true);
            Options.instance.onOk = CameraPosition.instance.FromOptionsToShip;
            Options.instance.onCancel = CameraPosition.instance.FromOptionsToShip;

            CameraPosition.instance.FromShipToOptions();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowAchievements()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.onCameraAchievements = () => AchievementPlate.instance.Show(true);
            AchievementPlate.instance.onOk = CameraPosition.instance.FromAchieveToShip;

            CameraPosition.instance.FromShipToAchieve();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    public void ShowCredits()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.onCameraAuthors = () => AuthorsPlate.instance.Show(true);
            AuthorsPlate.instance.onOk = CameraPosition.instance.FromAuthorsToShip;

            CameraPosition.instance.FromShipToAuthors();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    private void ShowExtra()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;
            // Extra opens directly, with no camera move.
            ExtraButtons.instance.Show(true);
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    private void OnExitClick()
    {
        if(!blockedButtons)
        {
            // Buttons are blocked before quitting so no other click acts in the meantime.
            blockedButtons = true;
            Application.Quit();
        }
    }

    public void Show(bool show)
    {
        // Lets other scripts slide the strip; buttons stay blocked until the slide ends.
        blockedButtons = true;
        StartCoroutine(ShowButtons(show, buttonsShowTime));
    }

    /// <summary>
    /// Showing first waits half of hideTime. Speed is 2 / hideTime, so dir goes from 0 to 1 in
    /// hideTime / 2: with the default 1 s that is a 0.5 s wait and a 0.5 s slide. The blocker stays
    /// active for the whole run.
    /// </summary>
    IEnumerator ShowButtons(bool show, float hideTime)
    {
        blocker.SetActive(true);
        showing = show;
        if (show)
            yield return new WaitForSeconds(hideTime * 0.5f);

        float dir = 0f;
        float speed = 1 / hideTime * 2;
        Vector3 startPos;
        Vector3 endPos;

        if (show)
        {
            startPos = hidePosition;
            endPos = showPosition;
        }
        else
        {
            startPos = showPosition;
            endPos = hidePosition;
        }
        while (dir <= 1f)
        {
            yield return null;
            dir += speed * Time.deltaTime;

            // Clamp01 puts the last frame exactly on endPos even when dir overshoots 1.
            transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(dir));
        }
        blockedButtons = false;
        blocker.SetActive(false);
    }
}
