/*
 * Builds a level scene in one Awake, in an order where later steps use what earlier ones set up.
 * Text, cursor, event manager, resources and scene setup come first. Then the Gui is found or
 * instantiated, the game timer is built from the setup times, and the Gui panels, completion
 * handler and task service are wired together. Starting resources, road, entities, agents and
 * drops follow, then per-entity GUIs, market policy and rent timers. Last come the start event,
 * cursor state and the saved-progress snapshot, before the load screen closes.
 */
using UnityEngine;

public class EntryPoint : MonoBehaviour
{
    public NeedResGui needResGuiPrefab;
    public Gui guiPrefab;
    public BuildGui buildGuiPrefab;
    public SamplePlayer samplePlayer;
    public CursorSetting cursorSetting;

    private void Awake()
    {
        Loc.LoadData(Language.Rus);
        cursorSetting.Initialize();
        GetComponent<EventManager>().Initialize();
        FindObjectOfType<Res>().Initialize();
        SceneSetup setup = GetComponent<SceneSetup>();
        setup.Initialize();

        Gui gui = FindObjectOfType<Gui>();
        // A Gui already in the scene is reused; only otherwise is the prefab instantiated.
        if (gui == null)
        {
            gui = Instantiate(guiPrefab);
        }
        Game game = GetComponent<Game>();
        game.Initialize();
        // The timer reports medal state changes to the Gui, and must exist before
        // timeGui.Initialize receives it.
        game.timer = new GameTimer(setup.time, setup.goldTime, setup.silverTime, setup.bronzeTime, gui.OnTimeStateIsChanged);
        gui.Initialize();
        gui.timeGui.Initialize(game.timer);
        gui.taskPanel.CreateBoard(setup.task.Length);
        gui.placeUI.buildLocks = setup.buildLocks;
        gui.placeUI.lockUpgrade = setup.lockUpgrade;
        gui.placeUI.lockDefence = setup.lockDefence;
        gui.placeUI.lockDestroy = setup.lockDestroy;
        gui.placeUI.lockHouseRepair = setup.lockHouseRepair;
        gui.placeUI.SetLockedButton();
        gui.resGui.SetupSpecRes(setup.specRes);

        GetComponent<AchieveListener>().Initialize();
        GameCompletion completion = GetComponent<GameCompletion>();
        completion.Initialize();
        completion.dialogues = Gui.instance.dialogues;

        TaskService taskService = GetComponent<TaskService>();
        taskService.Initialize(setup.task, gui.taskPanel.items);
        taskService.OnMissionIsAccomplished = completion.OnTasksComplete;

        Res.instance.Set(Res.credits, setup.credits);
        Res.instance.Set(Res.quartz, setup.quartz);
        Res.instance.Set(Res.metal, setup.metal);
        Res.instance.Set(Res.crystal, setup.crystal);
        foreach (ResItem item in setup.specRes)
        {
            Res.instance.Set(item);
        }
        gui.taskPanel.UpdateBgWidth();

        Road road = FindObjectOfType<Road>();
        road.Initialize();
        Entity[] entities = FindObjectsOfType<Entity>();
        foreach (Entity entity in entities)
        {
            entity.Initialize();
        }
        AgentHome home = GetComponent<AgentHome>();
        home.Initialize();
        road.InitializeLinks(home);
        road.CheckWays();
        GetComponent<AgentService>().Initialize(home, setup.workers);
        Instantiate(Resources.Load<PathHighlighter>("PathHighligter")).Initialize(home);
        GetComponent<DropService>().Initialize();

        foreach (Entity entity in entities)
        {
            if (entity is SelectableEntity)
            {
                (entity as SelectableEntity).SetBuildGui(Instantiate(buildGuiPrefab));
            }
            if (entity is Special)
            {
                (entity as Special).SetNeedResGui(Instantiate(needResGuiPrefab));
            }
        }
        NullGatherGUI.Null = gameObject.AddComponent<NullGatherGUI>();

        MarketPolicy policy = Resources.Load("MarketPolicy" + setup.marketPolicy) as MarketPolicy;
        foreach (Place place in taskService.places)
        {
            place.SetMarketPolicy(policy);
            if (place.currentHouse != null)
            {
                // Each house's rentaTimer starts between half and five sixths of its
                // rentaDuration; a duration of 30 gives a value from 15 to 25.
                place.currentHouse.rentaTimer = place.currentHouse.rentaDuration / 2f + Random.Range(0f, place.currentHouse.rentaDuration / 3f);
            }
        }

        // When dialogues are present and enabled, Dialogues posts the start event after its
        // opening lines instead.
        if (Gui.instance.dialogues == null || !Gui.instance.dialogues.enabled)
        {
            EventManager.Add(null, GameEvent.onStart);
        }
        samplePlayer.Initialize();
        foreach (Entity entity in entities)
        {
            entity.CheckMouseCursor();
        }
        Persistent.Instance.justStarted = false;
        // The previous snapshot is dropped and replaced by the saved data for this level before
        // play begins.
        Persistent.Instance.referenceProgressItem = null;
        GameCompletion.instance.SetReferenceProgressItem();
        LoadScreen.Instance.ShowLoadScreen(false);
    }
}
