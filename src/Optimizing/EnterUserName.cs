/*
 * Drives the name-entry dialog. Each frame Update enables OK only for names of 3 to 10 characters,
 * keeps the input focused, and treats Escape as cancel when the cancel button is visible. Show
 * does not keep the caller's onOk; it hands it to MainMenu.instance.difficultyChoice and sets its
 * own onOk to call MainMenu.OnEnterNameClickOk and open DifficultyChoice. OK and cancel each run
 * their callback first, then hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterUserName : AnimatedWindow
{
    bool enterUserNameShowed = false;
    public static EnterUserName instance;
    public InputField inputName;
    public Button okButton;
    public Button cancelButton;

    System.Action onOk;
    System.Action onCancel;

    Vector3 hidePosition;
    Vector3 showPosition;

    #region кнопки и видимость
    public void Initialize()
    {
        instance = this;
        okButton.onClick.AddListener(OnClickOk);
        cancelButton.onClick.AddListener(OnClickCancel);

        showPosition = Vector3.zero;
        hidePosition = new Vector3(0, 800, 0);
        transform.localPosition = hidePosition;
        inputName.text = "";
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    private void Update()
    {
        // "Bob" (3 characters) enables OK; an empty name or one of 11 characters disables it.
        if (inputName.text.Length < 3 || inputName.text.Length > 10)
            okButton.interactable = false;
        else
            okButton.interactable = true;

        // Refocuses the field every frame it loses focus, so typing always goes into it.
        if (!inputName.isFocused)
            inputName.ActivateInputField();

        if (!blockedButtons && Input.GetKeyDown(KeyCode.Escape) && enterUserNameShowed && cancelButton.gameObject.activeInHierarchy)
            OnClickCancel();

    }
    /// <summary>
    /// showCanacel sets whether the cancel button is shown, and so whether Escape can cancel.
    /// </summary>
    public void Show(bool showCanacel, System.Action onOk, System.Action onCancel)
    {
        enterUserNameShowed = true;
        inputName.text = "";
        cancelButton.gameObject.SetActive(showCanacel);

        ShowAnimation(showPosition, showPosition);

        //neccessary for MainMenu yes/no buttons
        MainMenu.instance.difficultyChoice.onOk = onOk;
        MainMenu.instance.difficultyChoice.ActiveCancelButton(false);
        this.onOk = ()=> {
            MainMenu.instance.OnEnterNameClickOk();
            DifficultyChoice.instance.Show(true);
        };
        this.onCancel = onCancel;
    }

    private void Hide()
    {
        enterUserNameShowed = false;
        HideAnimation(showPosition, showPosition, null);
    }
    #endregion

    private void OnClickOk()
    {
        if (!blockedButtons)
        {
            onOk();
            Hide();
        }
    }

    private void OnClickCancel()
    {
        if (!blockedButtons)
        {
            onCancel();
            Hide();
        }
    }
}
