// The level scene: one of each core kind of entity on one road graph, with SceneSetup.level = the build index.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static Build;

public static class Level
{
    public const int GroundLayer = 8;

    private static readonly string[] tools = { "empty", "construct", "hammer", "boer", "wt", "tb", "pick", "baggage", "vacuum", "tablet", "fishingRod" };
    private static readonly string[] overrides = { "hammerUp", "tb2", "vacuumUp", "order", "talk", "openBox", "pushButton" };

    public static void Build(int level)
    {
        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<BoxCollider>().enabled = false;
        cameraObject.transform.position = new Vector3(0f, 20f, -14f);
        cameraObject.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        Obj("EventSystem").AddComponent<EventSystem>();
        GameObject ground = Obj("Ground");
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);

        GameObject entry = Obj("EntryPoint");
        EntryPoint entryPoint = entry.AddComponent<EntryPoint>();
        entry.AddComponent<EventManager>();
        SceneSetup setup = entry.AddComponent<SceneSetup>();
        entry.AddComponent<Game>();
        entry.AddComponent<AchieveListener>();
        entry.AddComponent<GameCompletion>().delay = 2f;
        entry.AddComponent<TaskService>();
        entry.AddComponent<AgentHome>();
        AgentService agents = entry.AddComponent<AgentService>();
        agents.creator = entry.AddComponent<AgentCreator>();
        entry.AddComponent<DropService>();
        entry.AddComponent<Res>();
        entryPoint.cursorSetting = entry.AddComponent<CursorSetting>();
        entryPoint.samplePlayer = Add<SamplePlayer>("SamplePlayer", entry.transform);
        entryPoint.buildGuiPrefab = Prefab<BuildGui>("BuildGui", false);
        Wire(entryPoint.buildGuiPrefab);
        entryPoint.needResGuiPrefab = Prefab<NeedResGui>("NeedResGui", false);
        Wire(entryPoint.needResGuiPrefab);
        Creator(agents.creator);

        setup.level = level;
        setup.location = LevelsOrder.GetLocationByLevel(level);
        setup.task = new[]
        {
            new TaskItem { type = Task.credits, need = 400 },
            new TaskItem { type = Task.house1, need = 1 }
        };
        setup.credits = 200;
        setup.quartz = 50;
        setup.metal = 50;
        setup.workers = 3;
        setup.specRes = new List<ResItem>();
        setup.time = 0f;
        setup.goldTime = 120f;
        setup.silverTime = 180f;
        setup.bronzeTime = 240f;
        setup.buildLocks = new bool[7];
        setup.marketPolicy = 1 + level % 2;

        Gui gui = Ui("Gui").AddComponent<Gui>();
        gui.canvas = gui.gameObject.AddComponent<Canvas>();
        ((RectTransform)gui.transform).sizeDelta = new Vector2(1920f, 1080f);
        foreach (DialogGui dialog in new[] { gui.leftDialog = Ui("leftDialog", gui.transform).AddComponent<DialogGui>(), gui.rightDialog = Ui("rightDialog", gui.transform).AddComponent<DialogGui>() })
        {
            dialog.root = Ui("root", dialog.transform, false);
            foreach (string field in new[] { "content", "skipText", "charName" })
            {
                typeof(DialogGui).GetField(field).SetValue(dialog, Ui(field, dialog.root.transform).AddComponent<UnityEngine.UI.Text>());
            }
        }
        WireTree(gui.gameObject, true);
        foreach (string field in new[] { "medals", "medalsTextile", "medalsPart", "medalsConteiner" })
        {
            Fill(gui.victoryWindow, field, 3);
        }
        foreach (Component panel in new Component[] { gui.placeUI, gui.mainHouseUI, gui.mineUI, gui.specialUI, gui.doSomeUI, gui.shipUI, gui.animalSorterUI, gui.scroll, gui.options, gui.questionPanel, gui.difficultyChoice, gui.victoryWindow, gui.loseWindow })
        {
            panel.gameObject.SetActive(false);
        }

        Road road = Add<Road>("Road");
        for (int i = 0; i <= 10; i++)
        {
            road.nodes.Add(new Node(new Vector3(-10f + 2f * i, 0f, 4f)));
            if (i > 0)
            {
                road.edges.Add(new Edge(i - 1, i));
            }
        }

        MainHouse house = Add<MainHouse>("MainHouse");
        Link(house.gameObject, "Exit");
        house.gameObject.AddComponent<BoxCollider>();
        house.duration = 3f;
        house.workerCost = new List<ResItem> { new ResItem(Res.credits, 50) };
    }

    // A RoadLink whose route joins the road at its first node; goals with the tags given stand one unit apart.
    public static RoadLink Link(GameObject entity, params string[] tags)
    {
        RoadLink link = entity.AddComponent<RoadLink>();
        ExtraRoute route = link.routes[0];
        route.receivers.Add(new Receiver(0));
        for (int i = 0; i < tags.Length; i++)
        {
            route.nodes.Add(new ExtraNode(new Vector3(0f, 0f, -1f - i)));
            route.edges.Add(new Edge(i, i + 1));
            route.goals.Add(new GoalNode(i + 1) { tag = tags[i] });
        }
        return link;
    }

    private static void Creator(AgentCreator creator)
    {
        Worker worker = Prefab<Worker>("Worker", false);
        Engine.BuildAssets(() =>
        {
            Transform bone = worker.transform;
            foreach (string name in "Base HumanPelvis/Base HumanSpine/Base HumanRibcage/Base HumanRCollarbone/Base HumanRUpperarm/Base HumanRForearm/Base HumanRPalm/Hand".Split('/'))
            {
                bone = Obj(name, bone).transform;
            }
            Animator(worker.gameObject, WorkerClips(out Dictionary<string, string> exits)).runtimeAnimatorController.exits = exits;
            creator.agentPrefab = worker.gameObject;
            creator.constructTool = Obj("ConstructTool");
            Animator(creator.constructTool, Anim("Open", 0.5f), Anim("Close", 0.5f));
            creator.flyingRobot = Obj("FlyingRobot");
            creator.flyRobotAnimator = Animator(creator.flyingRobot, Anim("start", 1f)).runtimeAnimatorController;
            creator.constructAnimator = creator.constructTool.GetComponent<Animator>().runtimeAnimatorController;
            creator.hammerTool = Obj("Hammer");
            creator.boerTool = Obj("Boer");
            creator.weldingTool = Obj("WeldingTool");
            creator.trashBoxTool = Obj("TrashBox");
            creator.pickTool = Obj("Pick");
            creator.vacuumTool = Obj("Vacuum");
            creator.tabletTool = Obj("Tablet");
            creator.fishingRodTool = Obj("FishingRod");
        });
    }

    // The worker's states: for each tool accelerate, move, decelerate, take, launch, work, finish and put away.
    private static AnimationClip[] WorkerClips(out Dictionary<string, string> exits)
    {
        List<AnimationClip> clips = new List<AnimationClip>();
        exits = new Dictionary<string, string>();
        clips.Add(new AnimationClip { name = "Idle", length = 2f, loop = true });
        clips.Add(Anim("Idle_hello", 2f));
        exits["Idle_hello"] = "Idle";
        foreach (string tool in tools)
        {
            clips.Add(new AnimationClip { name = "Accelerate_" + tool, length = 0.3f, tag = "Accelerate" });
            exits["Accelerate_" + tool] = "Move_" + tool;
            clips.Add(new AnimationClip { name = "Move_" + tool, length = 0.8f, loop = true, tag = "Move" });
            clips.Add(new AnimationClip { name = "Decelerate_" + tool, length = 0.3f, tag = "Decelerate" });
            exits["Decelerate_" + tool] = "Idle";
            clips.Add(new AnimationClip { name = "Take_" + tool, length = 0.4f, tag = "UpdateScale" });
            exits["Take_" + tool] = "Launch_" + tool;
            clips.Add(new AnimationClip { name = "Finish_" + tool, length = 0.4f, tag = "Finish" });
            exits["Finish_" + tool] = "Put_" + tool;
            clips.Add(new AnimationClip { name = "Put_" + tool, length = Body.putTime, tag = "UpdateScale" });
        }
        List<string> works = new List<string>(tools);
        works.AddRange(overrides);
        foreach (string work in works)
        {
            clips.Add(new AnimationClip { name = "Launch_" + work, length = 0.3f, tag = "Launch" });
            exits["Launch_" + work] = "Working_" + work;
            clips.Add(new AnimationClip { name = "Working_" + work, length = 1f, loop = true });
        }
        return clips.ToArray();
    }
}
