/*
 * A pop-up, animated through its AnimatedWindow base, where the player picks a credit amount in
 * steps of step, starting from creditsRange.x, and adds it with Ok. Initialize must run before
 * anything else: it sets the singleton, records the window's hidden position, wires the buttons
 * and places the help button either on screen or 400 units above it. Opening the window pauses the
 * game (Game.Paused, time scale 0, blocked mouse, save screen). Closing restores these only after
 * the hide animation ends. Ok adds the credits, closes the window and slides the help button away,
 * while Cancel or Escape only close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHelp : AnimatedWindow
{
    public bool hideHelpButton = false;

    public static PlayerHelp instance;

    private bool playerHelpShowed = false;

    public Button helpButton;
    public Button okButton;
    public Button cancelButton;

    public Button addButton;
    public Button removeButton;

    public Text countText;
    public Text descText;

    public Vector2Int creditsRange;
    public int step;
    private int curCount;

    private Vector3 showPosition;
    private Vector3 hidePosition;

    public Vector3 showPosButton;
    public Vector3 hidePosButton;

    private void Update()
    {
        if (!blockedButtons && Input.GetKeyDown(KeyCode.Escape) && playerHelpShowed)
        {
            OnClickCancel();
        }
    }

    public void Initialize()
    {
        instance = this;

        // The window's starting local position is kept as its hidden position, and the parent's
        // origin is its shown position.
        hidePosition = gameObject.transform.localPosition;
        showPosition = Vector3.zero;

        curCount = creditsRange.x;
        countText.text = creditsRange.x.ToString();

        descText.text = Loc.GetText("HELP_DESC");

        helpButton.onClick.AddListener(() =>
        {
            if (!playerHelpShowed && !blockedButtons)
            {
                NecessaryPreparation(true);
                ShowHelp(true);
            }
        });

        okButton.onClick.AddListener(OnClickOk);
        cancelButton.onClick.AddListener(OnClickCancel);

        addButton.onClick.AddListener(OnAddClick);
        removeButton.onClick.AddListener(OnRemoveClick);

        showPosButton = helpButton.transform.localPosition;
        // The hidden spot is 400 units straight above the placed button; a button at y = -300
        // hides at y = 100.
        hidePosButton = new Vector3(showPosButton.x, showPosButton.y + 400f, showPosButton.z);

        // When dialogues exist, the button always starts hidden, and in relax mode it slides in
        // once OnChangeDialog reports active == -1. Without dialogues it is visible only in relax
        // mode.
        if (Gui.instance.dialogues != null)
        {
            if (Persistent.activeProfile.mode == GameMode.relax)
            {
                Gui.instance.dialogues.OnChangeDialog = OnChangeDialog;
            }
            helpButton.transform.localPosition = hidePosButton;
        }
        else
        {
            if (Persistent.activeProfile.mode != GameMode.relax)
            {
                helpButton.transform.localPosition = hidePosButton;
            }
            else
            {
                helpButton.transform.localPosition = showPosButton;
            }
        } 
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    private void OnChangeDialog(int stage, int active)
    {
        if (active == -1)
        {
            StartCoroutine(ShowHelpButtonMove(true));
        }
    }

    private void NecessaryPreparation(bool show)
    {
        playerHelpShowed = show;

        Game.Paused = show;
        Gui.instance.saveScreen.raycastTarget = show;

        Gui.instance.BlockMouseAndPauseGame(show);

        // Scaled time stops here, which is why the button slide and other timers that must keep
        // running use unscaled delta time.
        Time.timeScale = show ? 0 : 1;

        Game.instance.OnChangeTimeScale();
    }

    private void ShowHelp(bool show)
    {
        EscMenu.instance.BlockButtons();

        if (show)
        {
            Gui.instance.ShowSaveScreen();

            NecessaryPreparation(true);

            // Start and end are the same point, so the window appears in place through the alpha
            // and scale animation.
            ShowAnimation(showPosition, showPosition);

            // Every opening resets the chosen amount to the range minimum.
            curCount = creditsRange.x;
            countText.text = creditsRange.x.ToString();
        }
        else
        {
            Gui.instance.HideSaveScreen();

            // Unpausing runs in the hide animation's callback, so the game stays frozen until the
            // window has fully disappeared.
            System.Action action = () =>
            {
                EscMenu.instance.UnblockButtons();

                NecessaryPreparation(false);
            };

            HideAnimation(showPosition, hidePosition, action);
        }
    }

    public void ShowHelpButton()
    {
        if (!hideHelpButton)
        {
            StartCoroutine(ShowHelpButtonMove(true));
        }
    }

    public System.Collections.IEnumerator ShowHelpButtonMove(bool show)
    {
        Vector3 startPos;
        Vector3 endPos;

        if (show)
        {
            startPos = hidePosButton;
            endPos = showPosButton;
        }
        else
        {
            startPos = showPosButton;
            endPos = hidePosButton;
        }

        float timer = 0;
        float angle = 180;
        float angleSpeed = 180;

        // angle runs from 180 to 360 degrees, and cos goes from -1 to 1, which InverseLerp maps to
        // 0..1 as an ease-in-out. At 270 degrees cos is 0, giving 0.5, the halfway point. At 180
        // degrees per second the slide lasts about one second.
        while (angle <= 360)
        {
            timer = Mathf.InverseLerp(-1, 1, Mathf.Cos(angle * Mathf.Deg2Rad));
            helpButton.transform.localPosition = Vector3.Lerp(startPos, endPos, timer);
            angle += angleSpeed * Time.unscaledDeltaTime;
            yield return null;
        }
    }

    private void OnAddClick()
    {
        // The upper bound is checked before stepping, so with range 0..10 and step 3 the values go
        // 0, 3, 6, 9, 12.
        if (!blockedButtons && curCount < creditsRange.y)
        {
            curCount += step;
            countText.text = curCount.ToString();
        }
    }

    private void OnRemoveClick()
    {
        if (!blockedButtons && curCount > creditsRange.x)
        {
            curCount -= step;
            countText.text = curCount.ToString();
        }
    }

    public void OnClickOk()
    {
        if (!blockedButtons)
        {
            Res.instance.AddCredits(Res.credits, curCount);
            ShowHelp(false);
            // Only Ok moves the help button off screen; Cancel leaves it where it is.
            StartCoroutine(ShowHelpButtonMove(false));
        }
    }

    public void OnClickCancel()
    {
        if (!blockedButtons)
        {
            ShowHelp(false);
        }
    }
}
