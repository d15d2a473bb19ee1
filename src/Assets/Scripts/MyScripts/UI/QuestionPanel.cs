/*
 * A yes/no dialog. ShowPanel looks up its text through Loc, and ShowPanelWithText stores the ok
 * and cancel actions and plays the alpha-scale show animation. Each button, and Escape, hides the
 * panel and then runs the stored action. Initialize sets the singleton and wires the buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestionPanel : AnimatedWindow
{
    private bool questionShowed;

    public static QuestionPanel instance;

    public Text QuestionText;
    public Button okButton;
    public Button cancelButton;

    private Vector3 showPosition;
    private Vector3 hidePosition;

    public Action onOk = () => { };
    /// <summary>
    /// These defaults are replaced on every show by the passed actions, which are invoked directly,
    /// so callers must pass non-null actions.
    /// </summary>
    public Action onCancel = () => { };

    protected override void SetupAnimation()
    {
        // Both positions are zero, so the panel animates in place.
        hidePosition = Vector3.zero;
        showPosition = Vector3.zero;

        AnimatedFunc = AlphaUpdateWithScale;

        showAnimSpeed = 4;
        hideAnimSpeed = 4.5f;
    }
    
    public void Initialize()
    {
        instance = this;

        okButton.onClick.AddListener(OnClickOk);
        cancelButton.onClick.AddListener(OnClickCancel);
    }

    private void Update()
    {
        if (!blockedButtons && questionShowed && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickCancel();
        }
    }

    public void ShowPanel(string textID, Action onClickOk, Action onClickCancel)
    {
        ShowPanelWithText(Loc.GetText(textID), onClickOk, onClickCancel);
    }

    public void ShowPanelWithText(string text, Action onClickOk, Action onClickCancel)
    {
        QuestionText.text = text;
        onOk = onClickOk;
        onCancel = onClickCancel;
        questionShowed = true;

        ShowAnimation(hidePosition, showPosition);
    }

    private void HidePanel()
    {
        questionShowed = false;
        HideAnimation(showPosition, hidePosition);
    }

    public void OnClickOk()
    {
        // Hiding runs first, so an action that opens the panel again leaves questionShowed true.
        HidePanel();
        onOk();
    }

    public void OnClickCancel()
    {
        HidePanel();
        onCancel();
    }
}
