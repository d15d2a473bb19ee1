/*
 * Base for comic scenes: the subclass's SetNecessaryActions plays each step, while this class
 * decides when a step advances and loads the next scene once. Awake prepares localization and
 * frames. Start plays step 0 in the callback of Blackout.ShowBlackScreen(false), and each later
 * left-click plays the next step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class Comix : MonoBehaviour
{
    public static Comix instance;

    public int loadLevel;
    public bool loadMainMenu;
    /// <summary>
    /// Guards LoadScene so repeated calls start only one load.
    /// </summary>
    bool loadedScene = false;

    public Button skipButton;
    public Text skipButtonText;

    public ComixFrame[] comixFrames;

    int step = 0;
    /// <summary>
    /// Seconds left before a click may advance; each step adds 1.
    /// </summary>
    float switchTime = 0;
    bool onSkip;

    protected abstract void SetNecessaryActions(int step);

    public void LoadScene()
    {
        if (!loadedScene)
        {
            loadedScene = true;
            if (!loadMainMenu)
            {
                LoadScreen.Instance.ShowLoadScreen(true);
                // loadLevel is a build index; the main menu is loaded by scene name instead.
                SceneManager.LoadSceneAsync(loadLevel);
            }
            else
            {
                LoadScreen.Instance.ShowLoadScreen(true);
                SceneManager.LoadSceneAsync("MainMenu");
            }
        }
    }

    private void Start()
    {
        if (LoadScreen.Instance != null)
            LoadScreen.Instance.ShowLoadScreen(false);

        Blackout.Instance.ShowBlackScreen(false, () =>
        {
            SetNecessaryActions(step);
            step++;
            switchTime++;
        });

        instance = this;
    }

    void Update()
    {
        // step > 0 keeps clicks from running before Start's callback has played step 0; onSkip
        // blocks advancing while OnSkipButton(true) is in effect.
        if (Input.GetMouseButtonUp(0) && switchTime <= 0 && !onSkip && step > 0)
        {
            SetNecessaryActions(step);
            step++;
            switchTime++;
        }

        if (switchTime > 0)
            switchTime -= Time.deltaTime;
    }

    protected virtual void Awake()
    {
        // Runs before Start, so localization is loaded and every frame initialized before step 0
        // plays.
        Loc.LoadData(Language.Rus);

        foreach (var item in comixFrames)
        {
            item.Initialize();
        }
        skipButtonText.text = Loc.GetText("SKIP_COMIX");
    }

    protected void PlayDefaultFrame(int nFrame, string textID, bool hidePrevCloud = false, bool hidePrevFrame = false)
    {
        // The hide flags index nFrame - 1, so they need nFrame of at least 1; a null textID skips
        // the cloud, otherwise the frame's first cloud is used.
        if (hidePrevFrame)
            comixFrames[nFrame - 1].HideEndFrame();

        if (hidePrevCloud)
            comixFrames[nFrame - 1].HideTextCloud(comixFrames[nFrame - 1].textClouds[0]);

        comixFrames[nFrame].PlayAnim();
        comixFrames[nFrame].HideCover();

        if (textID != null)
            comixFrames[nFrame].ShowTextCloud(comixFrames[nFrame].textClouds[0], textID);
    }

    public void OnSkipButton(bool onButton)
    {
        onSkip = onButton;
    }
}
