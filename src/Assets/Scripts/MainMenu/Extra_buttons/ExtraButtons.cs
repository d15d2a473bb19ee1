/*
 * Slide-up bar of menu buttons for music, wallpaper, logbook, credits and back. Each click blocks
 * the bar, sets up what happens when the camera reaches the chosen view, starts the camera move,
 * and slides the bar down out of view. The bar slides back up when the camera reports it has
 * returned to the ship's extra view. blockedButtons is cleared only at the end of a slide up, so a
 * second click cannot start another transition while one is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExtraButtons : MonoBehaviour
{
    /// <summary>
    /// Full duration of a slide in seconds. A show first waits half of it, and the slide itself
    /// also takes half. With 1 second that is a 0.5 s wait and a 0.5 s slide.
    /// </summary>
    private float buttonsShowTime = 1f;

    public static ExtraButtons instance;

    public GameObject BG;
    public Button musicButton;
    public Button wallpaperButton;
    public Button logbookButton;
    public Button creatorsButtons;
    public Button backButton;

    public Text musicButtonText;
    public Text WallpaperButtonText;
    public Text LogbookButtonText;
    public Text creatorsButtonsText;
    public Text backButtonText;

    public GameObject blocker;

    /// <summary>
    /// Set on any click or Show call. It is cleared only when a slide up finishes, so after hiding,
    /// the buttons stay blocked until the bar is shown again.
    /// </summary>
    public bool blockedButtons { get; private set; }

    Vector3 showPosition;
    Vector3 hidePosition;
    [HideInInspector]
    public bool showing;

    public void Initialize()
    {
        instance = this;

        musicButton.onClick.AddListener(ShowMusicPlayer);
        wallpaperButton.onClick.AddListener(ShowWallpaper);
        logbookButton.onClick.AddListener(ShowLogbook);
        creatorsButtons.onClick.AddListener(ShowCreators);
        backButton.onClick.AddListener(GoBack);

        musicButtonText.text = Loc.GetText("MUSIC");
        WallpaperButtonText.text = Loc.GetText("WALLP");
        LogbookButtonText.text = Loc.GetText("LOGBOOK");
        creatorsButtonsText.text = Loc.GetText("CREDITS");
        backButtonText.text = Loc.GetText("BACK");

        showPosition = transform.localPosition;
        // The hidden spot is 140 units below the placed position, and the bar starts there.
        hidePosition = new Vector3(showPosition.x, showPosition.y - 140f, showPosition.z);
        transform.localPosition = hidePosition;

        // The camera calls this on reaching the ship's extra view, which is what brings the bar
        // back up.
        CameraPosition.instance.onCameraShipExtra = () =>
        {
            Show(true);
        };
    }

    /// <summary>
    /// Registers the plate to open when the camera arrives, and makes the plate's OK send the
    /// camera back to the ship.
    /// </summary>
    void ShowMusicPlayer()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.onCameraMusic = () =>
            {
                MusicPlayerPlate.instance.Show(true);
            };
            MusicPlayerPlate.instance.onOk = CameraPosition.instance.FromMusicToShip;

            CameraPosition.instance.FromShipToMusic();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowWallpaper()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.onCameraWallpaper = () =>
            {
                WallpaperPlate.instance.Show(true);
            };
            WallpaperPlate.instance.onOk = CameraPosition.instance.FromWallpaperToShip;

            CameraPosition.instance.FromShipToWallpaper();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowLogbook()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            CameraPosition.instance.onCameraLogbook = () =>
            {
                LogbookPlate.instance.Show(true);
            };
            LogbookPlate.instance.onOk = CameraPosition.instance.FromLogbookToShip;

            CameraPosition.instance.FromShipToLogbook();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void ShowCreators()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            // Credits need no camera callback. The bar simply slides away while MenuButtons shows
            // them.
            MenuButtons.instance.ShowCredits();
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    void GoBack()
    {
        if (!blockedButtons)
        {
            blockedButtons = true;

            // Hands control back to the main menu buttons and slides this bar away. It stays
            // blocked until shown again.
            MenuButtons.instance.Show(true);
            StartCoroutine(ShowButtons(false, buttonsShowTime));
        }
    }

    public void Show(bool show)
    {
        blockedButtons = true;
        StartCoroutine(ShowButtons(show, buttonsShowTime));
    }

    /// <summary>
    /// Slides the bar between its positions with the blocker active. dir rises by 2/hideTime per
    /// second, so with hideTime 1 and 0.02 s frames it gains 0.04 a frame and the loop runs about
    /// 26 frames.
    /// </summary>
    IEnumerator ShowButtons(bool show, float hideTime)
    {
        showing = show;
        blocker.SetActive(true);

        if (show)
        {
            yield return new WaitForSeconds(hideTime * 0.5f);
        }

        float dir = 0f;
        float speed = 1f / hideTime * 2;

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
            dir += speed* Time.deltaTime;
            transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(dir));
        }

        // Sets the end position exactly once dir has passed 1.
        this.transform.localPosition = Vector3.Lerp(startPos, endPos, 1);

        // Only a finished slide up unblocks the buttons. A slide down leaves them blocked.
        if (show)
        {
            blockedButtons = false;
        }

        blocker.SetActive(false);
    }
}
