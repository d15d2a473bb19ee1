/*
 * Difficulty window for choosing relax, normal or expert, saved to the active profile. In the main
 * menu OK saves the choice directly. During a level, a lower GameMode value is applied at once
 * while keeping the elapsed timer, and a higher one needs confirmation and reloads the scene.
 * Initialize must run first, since it sets the static instance, localizes labels and wires the
 * buttons. Show(true) opens the window. Escape and both buttons end by calling onOk, so callers
 * get the same callback for OK and cancel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DifficultyChoice : AnimatedWindow
{
    public static DifficultyChoice instance;

    /// <summary>
    /// Set by Show and cleared on cancel. Escape works only while this is true.
    /// </summary>
    bool difficultyShowed = false;
    /// <summary>
    /// True while the confirmation panel is open, so Escape cannot cancel the hidden window behind
    /// it.
    /// </summary>
    bool inOtherPanel;
    /// <summary>
    /// Picks the OK path: direct save in the main menu, or the in-game rules.
    /// </summary>
    public bool inMainMenu;

    public Button okButton;
    public Button cancelButton;
    public Text relaxMode;
    public Text normalMode;
    public Text expertMode;
    public Text relaxDescription;
    public Text normalDescription;
    public Text expertDescription;
    public Toggle relaxToggle;
    public Toggle normalToggle;
    public Toggle expertToggle;

    Vector3 showPosition;
    Vector3 downHidePosition;
    Vector3 upHidePosition;

    public Vector3 okButtonSimplePos;
    public Vector3 okButtonPos;
    public Vector3 cancelButtonPos;
    public Action onOk = () => { };

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    /// <summary>
    /// Turns on only the toggle that matches the profile's mode and never turns the others off.
    /// </summary>
    void SetTaggle()
    {
        if (Persistent.activeProfile.mode == GameMode.relax)
        {
            relaxToggle.isOn = true;
        }
        else if (Persistent.activeProfile.mode == GameMode.normal)
        {
            normalToggle.isOn = true;
        }
        else if (Persistent.activeProfile.mode == GameMode.expert)
        {
            expertToggle.isOn = true;
        }
    }

    /// <summary>
    /// Re-syncs the toggles to the saved mode each time, so choices left by a cancelled visit are
    /// not shown again.
    /// </summary>
    public void Show(bool show)
    {
        difficultyShowed = show;
        SetTaggle();

        if (show)
        {
            ShowAnimation(showPosition, showPosition);
        }
        else
        {
            HideAnimation(showPosition, showPosition);
        }
    }

    /// <summary>
    /// Collects the chosen mode from the toggles. If several are on, the last check wins, so expert
    /// beats normal and normal beats relax.
    /// </summary>
    void InGameAction()
    {
        GameMode modeBeforeChange = Persistent.activeProfile.mode;
        var choiceMode = Persistent.activeProfile.mode;

        if (relaxToggle.isOn)
        {
            choiceMode = GameMode.relax;
            // The help button is shown whenever relax is ticked, even if relax was already the
            // mode.
            PlayerHelp.instance.ShowHelpButton();
        }
        if (normalToggle.isOn)
        {
            choiceMode = GameMode.normal;
        }
        if (expertToggle.isOn)
        {
            choiceMode = GameMode.expert;
        }

        // Moving to a lower GameMode value applies in place. The timer is rebuilt from its current
        // value and the scene's time thresholds, so elapsed time carries over.
        if (modeBeforeChange > choiceMode)
        {
            var currentModeTime = Game.instance.timer.timer;
            Persistent.activeProfile.mode = choiceMode;
            Persistent.Instance.SaveProfile();

            Game.instance.timer = new GameTimer(currentModeTime, SceneSetup.instance.time, SceneSetup.instance.goldTime, SceneSetup.instance.silverTime, SceneSetup.instance.bronzeTime, Gui.instance.OnTimeStateIsChanged);

            // When the timer doubles as hit points, ShipLive.Start is called directly to reset it
            // for the new timer.
            if (Game.instance.timerAsHp)
            {
                FindObjectOfType<ShipLive>().Start();
            }

            Gui.instance.timeGui.RebuildTimer(Game.instance.timer);

            HideAnimation(showPosition, showPosition);

            onOk();
        }
        else if (modeBeforeChange == choiceMode)
        {
            HideAnimation(showPosition, showPosition);
            onOk();
        }
        else if (modeBeforeChange < choiceMode)
        {
            // A move to a higher GameMode value opens a yes/no panel. Yes saves and reloads the
            // current scene. No restores the toggles and reopens this window.
            inOtherPanel = true;
            Action onYes = () =>
            {
                Persistent.activeProfile.mode = choiceMode;
                Persistent.Instance.SaveProfile();
                // timeScale is reset before the reload because it carries over between scenes, and
                // the game may be paused.
                Time.timeScale = 1;
                int buildIndex = SceneManager.GetActiveScene().buildIndex;
                LoadScreen.Instance.ShowLoadScreen(true);
                SceneManager.LoadSceneAsync(buildIndex);
            };

            Action onNo = () =>
            {
                SetTaggle();
                // inOtherPanel is cleared only when the reopen animation finishes, so Escape stays
                // off until then.
                ShowAnimation(showPosition, showPosition, () => { inOtherPanel = false; });
            };

            QuestionPanel.instance.ShowPanel("CHANGE_DIFF", onYes, onNo);
            HideAnimation(showPosition, showPosition);
        }
    }

    /// <summary>
    /// Unlike the in-game path, this calls onOk before starting the hide animation.
    /// </summary>
    void InMainMenuAction()
    {
        if (relaxToggle.isOn)
        {
            Persistent.activeProfile.mode = GameMode.relax;
        }
        if (normalToggle.isOn)
        {
            Persistent.activeProfile.mode = GameMode.normal;
        }
        if (expertToggle.isOn)
        {
            Persistent.activeProfile.mode = GameMode.expert;
        }

        Persistent.Instance.SaveProfile();
        onOk();
        HideAnimation(showPosition, showPosition);
    }

    /// <summary>
    /// With cancel hidden, the OK button moves to its single-button position.
    /// </summary>
    public void ActiveCancelButton(bool active)
    {
        cancelButton.gameObject.SetActive(active);

        if (active)
        {
            cancelButton.transform.localPosition = cancelButtonPos;
            okButton.transform.localPosition = okButtonPos;
        }
        else
        {
            okButton.transform.localPosition = okButtonSimplePos;
        }
    }

    void Update()
    {
        if (!blockedButtons && difficultyShowed && !inOtherPanel && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickCancel();
        }
    }

    /// <summary>
    /// downHidePosition is taken from the current localPosition, so this must run while the window
    /// sits at its hidden spot. upHidePosition mirrors it across y.
    /// </summary>
    public void Initialize()
    {
        instance = this;

        relaxMode.text = Loc.GetText("RELAX");
        normalMode.text = Loc.GetText("NORMAL");
        expertMode.text = Loc.GetText("EXPERT");

        relaxDescription.text = Loc.GetText("RELAX_DESC");
        normalDescription.text = Loc.GetText("NORMAL_DESC");
        expertDescription.text = Loc.GetText("EXPERT_DESC");

        relaxToggle.isOn = false;
        normalToggle.isOn = false;
        expertToggle.isOn = false;

        showPosition = Vector3.zero;

        downHidePosition = transform.localPosition;
        upHidePosition = new Vector3(downHidePosition.x, downHidePosition.y * -1f, downHidePosition.z);

        okButton.onClick.AddListener(OnClickOk);
        cancelButton.onClick.AddListener(OnClickCancel);
    }

    void OnClickOk()
    {
        if (!blockedButtons)
        {
            if (inMainMenu)
            {
                InMainMenuAction();
            }
            else
            {
                InGameAction();
            }
        }
    }

    /// <summary>
    /// Cancel does not save. It still calls onOk, so callers cannot tell cancel from OK through
    /// this callback.
    /// </summary>
    void OnClickCancel()
    {
        if (!blockedButtons)
        {
            difficultyShowed = false;
            HideAnimation(showPosition, showPosition);
            onOk();
        }
    }
}
