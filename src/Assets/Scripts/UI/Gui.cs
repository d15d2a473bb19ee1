/*
 * Central UI hub for a level, held in the static instance. An outside caller runs Initialize,
 * which wires the sub-panels, camera, canvas and event system that the rest of the class uses.
 * Each frame Update refreshes the static mouseOverGui flag and mouseRay, which other scripts read.
 * The class maps world points to canvas coordinates and back, and tracks the single focused
 * SelectableEntity. It routes dialogue lines and tutorial arrows, and it ends the game when the
 * expert-mode timer reaches its final state. StopGame and BlockMouseAndPauseGame tie Game.Paused
 * to the mouse-blocking overlay and the camera collider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

public class Gui : MonoBehaviour {

    /// <summary>
    /// Set in Initialize, so it stays null until that runs.
    /// </summary>
    public static Gui instance;
    /// <summary>
    /// True while the EventSystem reports the pointer over a UI object. It is written in Update and
    /// read by scripts such as OnOutLine.
    /// </summary>
    public static bool mouseOverGui;
    /// <summary>
    /// Ray from the camera through the cursor, or through an off-screen point while paused. It is
    /// first set in Initialize and rebuilt in Update.
    /// </summary>
    public static Ray mouseRay;

    #region FOR INSPECTOR
    public SelectableEntity selected;

    public VictoryPanel victoryWindow;
    public LosePanel loseWindow;

    public ResGui resGui;
    public TimeGui timeGui;
    public BuildingInfo buildingInfo;
    public TaskPanel taskPanel;
    public MainPanel mainPanel;
    public Process process;
    public WarningUI warning;
    public AchievePost achievePost;

    [Header ("Esc Menu And Options")]
    public Options options;
    public EscMenu escMenu;
    public QuestionPanel questionPanel;
    public DifficultyChoice difficultyChoice;

    [Header ("Entities UI")]
    public PlaceUI placeUI;
    public MainHouseUI mainHouseUI;
    public MineUI mineUI;
    public SpecialUI specialUI;
    public DoSomethingUI doSomeUI;
    public ShipUI shipUI;
    public AnimalSorterUI animalSorterUI;

    [Header ("ResIcon")]
    public Image credit;
    public Image metal;
    public Image quartz;
    public Image sPoint;
    public Image worker;

    [Header ("Other")]
    public PlayerHelp playerHelp;
    public Image saveScreen;
    public GameObject mouseBlock;
    public Dialogues dialogues;
    public DialogGui leftDialog;
    public DialogGui rightDialog;
    public ButtonsHint hint;
    public Scroll scroll;
    public TutorArrow[] arrows;

    public Canvas canvas;
    #endregion

    [HideInInspector] public Camera cam;
    Collider camBlock;
    EventSystem evSystem;
    RectTransform canvasRect;
    /// <summary>
    /// Invoked when expert-mode time runs out. It defaults to an empty action, so it can be called
    /// without a null check.
    /// </summary>
    public Action failListener = () => { };
    #region PUBLIC
    /// <summary>
    /// Projects a world point to viewport space and scales it to canvas units, shifting x left by
    /// half of how much the canvas width exceeds 1440. Example: with a canvas 1600 wide,
    /// difCanvasAndScreen is 80, so viewport x 0.5 gives 0.5*1600 - 80 = 720, and then offset is
    /// added.
    /// </summary>
    public Vector2 WorldToUIPoint (Vector3 pos, Vector2 offset) {
        float difCanvasAndScreen = (canvasRect.sizeDelta.x - 1440) * 0.5f; /*Key constant*/
        Vector2 viewportPoint = cam.WorldToViewportPoint (pos);
        Vector2 uiPos = new Vector2 (viewportPoint.x * canvasRect.sizeDelta.x - difCanvasAndScreen,
            viewportPoint.y * canvasRect.sizeDelta.y) + offset;
        return uiPos;
    }

    /// <summary>
    /// Returns null for any type other than the four listed icons.
    /// </summary>
    public Transform GetResTransformBy (int type) {
        if (type == Res.credits) return credit.transform;
        if (type == Res.quartz) return quartz.transform;
        if (type == Res.metal) return metal.transform;
        if (type == Res.crystal) return sPoint.transform;
        return null;
    }

    /// <summary>
    /// Returns a world point 101 units along the camera ray through the matching icon: distance 1
    /// plus the fixed 100 added in GetPointCanvasElement. Returns Vector3.zero for unknown types.
    /// </summary>
    public Vector3 GetResTarget (int type) {
        float distance = 1;
        if (type == Res.credits) return GetPointCanvasElement (credit.transform.position, distance);
        if (type == Res.quartz) return GetPointCanvasElement (quartz.transform.position, distance);
        if (type == Res.metal) return GetPointCanvasElement (metal.transform.position, distance);
        if (type == Res.crystal) return GetPointCanvasElement (sPoint.transform.position, distance);
        return Vector3.zero;
    }

    /// <summary>
    /// Converts the element's world position to canvas-local space, adds half the canvas size so
    /// the origin is the bottom-left corner, and multiplies by the canvas lossyScale to get screen
    /// pixels for ScreenPointToRay. The result lies distFromCamNearClip + 100 units along that ray
    /// from its origin.
    /// </summary>
    public Vector3 GetPointCanvasElement (Vector3 posElementUI, float distFromCamNearClip) {
        Vector3 worldPosUi = canvas.transform.InverseTransformPoint (posElementUI);
        Vector2 positionInCanvasPixels = new Vector2 (worldPosUi.x + canvasRect.sizeDelta.x * 0.5f, worldPosUi.y +
                                             canvasRect.sizeDelta.y * 0.5f) * canvas.transform.lossyScale;
        Ray ray = cam.ScreenPointToRay (positionInCanvasPixels);
        return ray.origin + ray.direction * distFromCamNearClip + ray.direction * 100f;
    }

    #endregion

    /// <summary>
    /// Must run before Update, which dereferences evSystem and cam, both assigned here.
    /// </summary>
    public void Initialize () {
        instance = this;
        cam = Camera.main;
        camBlock = cam.GetComponent<Collider> ();
        mouseRay = cam.ScreenPointToRay (Input.mousePosition);
        canvasRect = GetComponent<RectTransform> ();

        Res.instance.Register (resGui.SetResources);
        options.Initialize ();
        escMenu.Initialize ();
        questionPanel.Initialize ();
        difficultyChoice.Initialize ();
        difficultyChoice.inMainMenu = false;

        foreach (TutorArrow arr in arrows) {
            arr.Initialize ();
        }

        CharactersEmotions charsEmots = Resources.Load <CharactersEmotions>("CharAndEmot");
        leftDialog.Initialize (charsEmots);
        rightDialog.Initialize (charsEmots);
        dialogues = FindObjectOfType <Dialogues> ();

        // Falls back to searching the scene when EventSystem.current is not yet set.
        evSystem = EventSystem.current;
        if (evSystem == null)
            evSystem = (EventSystem) FindObjectOfType (typeof (EventSystem));

        victoryWindow.Initialize ();
        achievePost.Initialize ();
        playerHelp.Initialize ();
    }

    /// <summary>
    /// Hides the process, warning and building-info panels and puts the main panel on its generic
    /// sprite without the extra part.
    /// </summary>
    void Start () {
        process.Hide ();
        mainPanel.ToNormalMode ();
        warning.Hide ();
        buildingInfo.Hide ();
    }

    void Update () {
        escMenu.MUpdate ();
        mouseOverGui = evSystem.IsPointerOverGameObject ();
        // While paused, the ray is cast from (-100,-100), outside the screen, so anything
        // hit-testing with mouseRay no longer follows the cursor.
        if (!Game.Paused)
            mouseRay = cam.ScreenPointToRay (Input.mousePosition);
        else
            mouseRay = cam.ScreenPointToRay (new Vector3 (-100, -100, 0));
    }

    #region PUBLIC DIALOGS METHADS

    /// <summary>
    /// Only one side is visible at a time, so showing one side hides the other. An entry with any
    /// other side value changes nothing.
    /// </summary>
    public void ShowDialog (DialoguesSetup entry, Skipable skip) {
        if (entry.side == DialoguesSetup.Side.left) {
            rightDialog.Hide ();
            leftDialog.Show (entry, skip);
        } else if (entry.side == DialoguesSetup.Side.right) {
            leftDialog.Hide ();
            rightDialog.Show (entry, skip);
        }
    }

    public void HideDialogs () {
        leftDialog.Hide ();
        rightDialog.Hide ();
    }

    public bool MouseOverSkipButton () {
        return leftDialog.MouseHover || rightDialog.MouseHover;
    }
    #endregion

    #region PUBLIC ARROWS METHADS

    /// <summary>
    /// An index past the end of arrows is logged and ignored.
    /// </summary>
    public void ShowArrow (int arrowIndex, ArrowInfo info) {
        if (arrowIndex >= arrows.Length) {
            Debug.LogError ("Too many arrows. I don't expect this. Ask Alex to add more arrows");
            return;
        }
        arrows [arrowIndex].Show (info);
    }

    public void HideAllArrows () {
        foreach (TutorArrow arr in arrows) {
            arr.Hide ();
        }
    }
    #endregion

    #region PUBLIC ENTITIES CONTROL METHADS

    /// <summary>
    /// Re-focusing the entity that is already selected does nothing. Otherwise the old selection is
    /// cleared first, so its unSelectEntity event is raised before selectEntity for the new one.
    /// </summary>
    public void Focus (SelectableEntity entity) {
        if (selected != entity) {
            ClearFocus ();
            selected = entity;
            selected.Focus ();
            buildingInfo.Show ();

            EventManager.Add (selected, GameEvent.selectEntity);
        }
    }

    /// <summary>
    /// With nothing selected, this only resets selected to null. Otherwise it hides building info,
    /// resets the main panel, unfocuses the old entity and raises unSelectEntity for it.
    /// </summary>
    public void ClearFocus () {
        if (selected != null) {
            buildingInfo.Hide ();
            mainPanel.ToNormalMode ();
            selected.UnFocus ();

            EventManager.Add (selected, GameEvent.unSelectEntity);
        }
        selected = null;
    }

    #endregion

    public void CleanupBuildInfo () {
        buildingInfo.Hide ();
    }

    public void CancelAction () {
        selected.ui.Cancel ();
    }
    #region TIME CONTROL
    public void ShowVictoryWindow () {
        victoryWindow.gameObject.SetActive (true);
        // The window is activated before ShowPanel, which receives the timer's medal count and
        // current timer value.
        victoryWindow.ShowPanel (timeGui.timer.GetMedalsCount (), timeGui.timer.timer);
    }

    void TimeIsUp () {
        StopGame ();
        loseWindow.Show ();
    }

    //time control
    public void OnTimeStateIsChanged (int newState) {
        // Normal mode returns at once. In expert mode each new state is forwarded to timeGui, and
        // state 4 also stops the game, shows the lose panel, fires failListener and sends all
        // workers back to base.
        if (Persistent.activeProfile.mode == GameMode.normal) return;

        if (Persistent.activeProfile.mode == GameMode.expert) {
            timeGui.TimeExpires (newState);
            if (newState == 4) {
                TimeIsUp ();
                failListener ();
                AgentService.instance.ReturnAllWorkersToBase ();
            }
        }

        if(Persistent.activeProfile.mode == GameMode.normal){
            timeGui.TimeExpires (newState);
        }
    }
    #endregion

    /// <summary>
    /// Disabling this component stops Update, so mouseRay, mouseOverGui and escMenu.MUpdate all
    /// stop refreshing along with the pause.
    /// </summary>
    public void StopGame () {
        ClearFocus ();
        enabled = false;
        BlockMouseAndPauseGame (true);
    }

    public void BlockMouseAndPauseGame (bool value) {
        Game.Paused = value;
        BlockMouse (value);
    }

    /// <summary>
    /// Toggles the blocking overlay object together with the camera's collider.
    /// </summary>
    public void BlockMouse (bool value) {
        mouseBlock.SetActive (value);
        camBlock.enabled = value;
    }

    /// <summary>
    /// Reflects only the overlay object, not the camera collider.
    /// </summary>
    public bool MouseBlocked {
        get { return mouseBlock.activeSelf; }
    }

    #region SAVE SCREEN ANIMATION
    public void ShowSaveScreen () {
        StartCoroutine (SaveScreenShow (true));
    }

    public void HideSaveScreen () {
        StartCoroutine (SaveScreenShow (false));
    }

    /// <summary>
    /// Uses a cosine ease: angle runs from 180 to 360 at 600 degrees per unscaled second, about 0.3
    /// s, so a goes smoothly from 0 to 1 and the fade also runs while time is paused. Showing
    /// activates the screen and its collider first, then fades alpha from 0 to 0.3. Hiding fades
    /// from 0.3 to 0 and only then disables them.
    /// </summary>
    IEnumerator SaveScreenShow (bool show) {
        float a = 0;
        float angle = 180;
        float angleSpeed = 600;
        Color ssc = saveScreen.color;
        Color cStart;
        Color cEnd;

        if (show) {
            cStart = new Color (ssc.r, ssc.g, ssc.b, 0);
            cEnd = new Color (ssc.r, ssc.g, ssc.b, 0.3f);
            saveScreen.GetComponent<Collider> ().enabled = true;
            saveScreen.gameObject.SetActive (true);
        } else {
            cEnd = new Color (ssc.r, ssc.g, ssc.b, 0);
            cStart = new Color (ssc.r, ssc.g, ssc.b, 0.3f);
        }

        while (angle <= 360) {
            a = Mathf.InverseLerp (-1, 1, Mathf.Cos (angle * Mathf.Deg2Rad));
            saveScreen.color = Color.Lerp (cStart, cEnd, Mathf.Clamp01 (a));
            angle += angleSpeed * Time.unscaledDeltaTime;
            yield return null;
        }

        if (!show) {
            saveScreen.color = new Color (ssc.r, ssc.g, ssc.b, 0);
            saveScreen.GetComponent<Collider> ().enabled = false;
            saveScreen.gameObject.SetActive (false);
        }

    }
    #endregion

    /// <summary>
    /// Writes for example cur 3 and max 10 as "3/10" on the workers label.
    /// </summary>
    public void SetWorkersNum (int cur, int max) {
        resGui.workers.text = cur + "/" + max;
    }
}
