/*
 * Pause menu opened by Escape or the menu button. It freezes the game through Time.timeScale and
 * animates with AlphaUpdateWithScale, whose unscaled timing keeps it moving while paused.
 * Initialize registers the static instance and the button handlers, and the owner must call
 * MUpdate every frame. Restart, options, main menu and exit hide the menu, open another panel and
 * set inOtherPanel. Their cancel path, HideOtherPanel, shows the menu again and clears the flag.
 * Returning to the game restores the pause and mouse-block state recorded when the menu opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EscMenu : AnimatedWindow
{
    public static EscMenu instance;

    public Button MenuButton, ResumeButton, RestartButton, OptionsButton, MainMenuButton, ExitButton;
    public Text MenuText, ResumeText, RestartText, OptionsText, MainMenuText, ExitText;

    [Header("Questions IDKey")]
    public string leaveGame;
    public string restartLevel;
    public string returnMainMenu;

    System.Action onShowEscMenu = () => { };
    System.Action onResumeGame = () => { };
    System.Action onRestertLevel = () => { };
    System.Action onShowOptions = () => { };
    System.Action onMainMenu = () => { };
    System.Action onExitGame = () => { };

    Vector3 upHidePosition, downHidePosition, showPosition;

    [HideInInspector]
    public bool showed;
    [HideInInspector]
    public bool inOtherPanel;

    bool wasPaused, wasMouseBlocked;

    protected override void SetupAnimation()
    {
        // Show position is 800 units below the window's starting local position. Both hide
        // positions equal it, so show and hide only scale and fade the window in place.
        float y = transform.localPosition.y;
        showPosition = transform.localPosition.WithY(y - 800);

        upHidePosition = showPosition;
        downHidePosition = showPosition;

        AnimatedFunc = AlphaUpdateWithScale;

        showAnimSpeed = 4.7f;
        hideAnimSpeed = 4.5f;
    }

    public void Initialize()
    {
        instance = this;

        MenuButton.onClick.AddListener(ShowEscMenu);
        ResumeButton.onClick.AddListener(ReturnToGame);
        RestartButton.onClick.AddListener(RestartLevel);
        OptionsButton.onClick.AddListener(ShowOptions);
        MainMenuButton.onClick.AddListener(ToMainMenu);
        ExitButton.onClick.AddListener(ExitGame);

        // Recomputed from the current local position. It matches SetupAnimation's value only if
        // the window has not moved since Awake.
        float y = transform.localPosition.y;
        showPosition = transform.localPosition.WithY(y - 800);
    }

    public void MUpdate()
    {
        // Escape is ignored while buttons are blocked and while another panel is open.
        if (!blockedButtons && Input.GetKeyDown(KeyCode.Escape))
        {
            if (showed && !inOtherPanel)
            {
                ReturnToGame();
            }
            else if(!inOtherPanel)
            {
                ShowEscMenu();
            }
        }
    }

    private void ChangeShowed(bool showed)
    {
        this.showed = showed;

        Gui.instance.saveScreen.raycastTarget = showed;
        // Time scale is set to 0 while shown and to 1 when hidden, not back to any earlier value.
        // Game is then notified of the change.
        Time.timeScale = ((showed)?0: 1);
        Game.instance.OnChangeTimeScale();
    }

    private void HideOtherPanel()
    {
        // Reopens the menu in place. inOtherPanel is cleared only when the show animation ends, so
        // Escape does nothing until then.
        ShowAnimation(showPosition, showPosition, delegate ()
        {
            inOtherPanel = false;
        });
    }

    private void ShowEscMenu()
    {
        // Recorded before pausing so OnReturnedToGame can put both states back.
        wasPaused = Game.Paused;
        wasMouseBlocked = Gui.instance.MouseBlocked;
        ChangeShowed(true);
        Gui.instance.BlockMouseAndPauseGame(true);
        ShowAnimation(showPosition, showPosition);
        if (!inOtherPanel)
        {
            Gui.instance.ShowSaveScreen();
        }
    }

    private void ReturnToGame()
    {
        Gui.instance.HideSaveScreen();
        // Unpausing happens in the end callback, so time stays frozen until the hide animation
        // finishes.
        HideAnimation(showPosition, showPosition, OnReturnedToGame);
    }

    private void RestartLevel()
    {
        // Set before the question appears, so Escape cannot reopen the menu over it.
        inOtherPanel = true;

        QuestionPanel.instance.ShowPanel(restartLevel, delegate ()
        {
            BlockButtons();
            // Time.timeScale is global and survives a scene load, so it is reset from 0 before
            // reloading the current scene.
            Time.timeScale = 1f;
            int sceneId = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
            LoadScreen.Instance.ShowLoadScreen(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneId);
        }, HideOtherPanel);

        HideAnimation(showPosition, showPosition);
    }

    private void ShowOptions()
    {
        inOtherPanel = true;

        Options.instance.onOk = HideOtherPanel;
        Options.instance.onCancel = HideOtherPanel;
        Options.instance.ShowOptions(true);

        HideAnimation(showPosition, downHidePosition);
    }

    private void ToMainMenu()
    {
        inOtherPanel = true;

        QuestionPanel.instance.ShowPanel(returnMainMenu, delegate()
        {
            // Clears the reference progress item and records the level before loading the main
            // menu.
            Persistent.Instance.referenceProgressItem = null;
            Persistent.Instance.lastPlayedLvl = SceneSetup.instance.level;

            Time.timeScale = 1f;
            LoadScreen.Instance.ShowLoadScreen(true);
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu");
        }, HideOtherPanel);

        HideAnimation(showPosition, showPosition);
    }

    private void ExitGame()
    {
        inOtherPanel = true;

        QuestionPanel.instance.ShowPanel(leaveGame, delegate ()
        {
            Application.Quit();
        }, HideOtherPanel);

        HideAnimation(showPosition, showPosition);
    }

    private void OnReturnedToGame()
    {
        ChangeShowed(false);

        // Brings back the pause and mouse-block state from ShowEscMenu.
        Game.Paused = wasPaused;
        Gui.instance.BlockMouse(wasMouseBlocked);
    }
}
