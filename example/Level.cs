// The level scene: one of each core kind of entity on one road graph, with SceneSetup.level = the build index.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using static Build;

/// <summary>
/// Builds the level scene in code. It makes the camera, the event system and the ground, then the
/// EntryPoint object with its services and prefabs. It builds the Gui with its dialog windows,
/// panels and button links, then a two-part road with one entity of each core kind, and last runs
/// each registered set piece with the level number. Entity and Route set up every entity. Mine,
/// Place, Policy, Sounds and Outlined add the parts each kind needs. The order of calls matters.
/// WireTree(gui, true) must run before Fill, the esc menu setup and PanelLinks, because those read
/// panel fields and buttons that it creates.
/// </summary>
public static class Level
{
    /// <summary>
    /// The Ground object is put on layer 8.
    /// </summary>
    public const int GroundLayer = 8;

    // The set pieces that belong to particular levels, added to the level scene by whoever plays them.
    public static readonly List<System.Action<int>> SetPieces = new List<System.Action<int>>();

    /// <summary>
    /// Each tool gets the full set of worker movement and work clips in WorkerClips.
    /// </summary>
    private static readonly string[] tools = { "empty", "construct", "hammer", "boer", "wt", "tb", "pick", "baggage", "vacuum", "tablet", "fishingRod" };
    /// <summary>
    /// These names get only Launch and Working clips, added after the tools' clips.
    /// </summary>
    private static readonly string[] overrides = { "hammerUp", "tb2", "vacuumUp", "order", "talk", "openBox", "pushButton" };

    public static void Build(int level)
    {
        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<BoxCollider>().enabled = false;
        // The camera stands 20 up and 14 back, pitched 50 degrees down toward the area around the
        // origin.
        cameraObject.transform.position = new Vector3(0f, 20f, -14f);
        cameraObject.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        Obj("EventSystem").AddComponent<EventSystem>();
        GameObject ground = Obj("Ground");
        ground.layer = GroundLayer;
        // The ground is a thin 100 by 100 box on GroundLayer and carries the EmptyClickDetector.
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
        ground.AddComponent<EmptyClickDetector>();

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
        // The creator sits on the same object and is filled later by Creator.
        agents.creator = entry.AddComponent<AgentCreator>();
        DropService drops = entry.AddComponent<DropService>();
        drops.waitTime = 3f;
        drops.prefabs = new DropResource[8];
        for (int i = 0; i < drops.prefabs.Length; i++)
        {
            // These are eight drop prefabs, Drop0 to Drop7, each with a box collider.
            drops.prefabs[i] = Prefab<DropResource>("Drop" + i, false);
            drops.prefabs[i].gameObject.AddComponent<BoxCollider>();
            // The icon child is made inside BuildAssets, so it belongs to the prefab and not to
            // the scene.
            Engine.BuildAssets(() => drops.prefabs[i].icon = Obj("icon", drops.prefabs[i].transform).AddComponent<MeshRenderer>().transform);
            // Wire runs after the icon is set, so it fills only the fields that are still empty.
            Wire(drops.prefabs[i]);
        }
        entry.AddComponent<Res>();
        entryPoint.cursorSetting = entry.AddComponent<CursorSetting>();
        entryPoint.samplePlayer = Add<SamplePlayer>("SamplePlayer", entry.transform);
        foreach (string field in new[] { "pickupResSound", "onButtonEnterSound", "onButtonNoActive", "onButtonLock", "winSound", "loseSound" })
        {
            // Each named SamplePlayer field gets a 1-second sound at 0.7 volume that does not
            // loop.
            typeof(SamplePlayer).GetField(field).SetValue(entryPoint.samplePlayer, Sound(field, 0.7f));
        }
        entryPoint.buildGuiPrefab = Prefab<BuildGui>("BuildGui", false);
        Wire(entryPoint.buildGuiPrefab);
        NeedResGui cloud = entryPoint.needResGuiPrefab = Prefab<NeedResGui>("NeedResGui", false);
        // needCloud is set before Wire, so Wire keeps it.
        Engine.BuildAssets(() => cloud.needCloud = Obj("needCloud", cloud.transform).AddComponent<MeshRenderer>().gameObject);
        // The four sprites are, in order, Credits, Quartz, Metal and Crystal.
        cloud.resSprite = new[] { Sprite("Credits"), Sprite("Quartz"), Sprite("Metal"), Sprite("Crystal") };
        Wire(cloud);
        Creator(agents.creator);

        setup.level = level;
        setup.location = LevelsOrder.GetLocationByLevel(level);
        // The level has two goals: 300 credits and 20 crystals.
        setup.task = new[]
        {
            new TaskItem { type = Task.credits, need = 300 },
            new TaskItem { type = Task.crystals, need = 20 }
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
        // There are seven entries, as many as the place panel's locks and build buttons, and only
        // index 3 is true.
        setup.buildLocks = new[] { false, false, false, true, false, false, false };
        // marketPolicy alternates with the level: odd levels give 2 and even levels give 1. For
        // example, level 5 gives 2.
        setup.marketPolicy = 1 + level % 2;
        setup.goldMineBuildCost = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 60) } };
        setup.quartzMineBuildCost = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.quartz, 30) } };
        setup.metalMineBuildCost = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.metal, 30) } };

        Dialogues dialogues = Add<Dialogues>("Dialogues");
        dialogues.dialogues = new List<DialoguesSetup>
        {
            new DialoguesSetup { side = DialoguesSetup.Side.left, textKey = "D_INTRO_1", characterIndx = 0 },
            new DialoguesSetup { side = DialoguesSetup.Side.right, textKey = "D_INTRO_2", characterIndx = 1 }
        };
        dialogues.completionDialogues = new List<DialoguesSetup> { new DialoguesSetup { side = DialoguesSetup.Side.left, textKey = "D_DONE_1", characterIndx = 0 } };
        Gui gui = Ui("Gui").AddComponent<Gui>();
        gui.dialogues = dialogues;
        gui.difficultyChoice = Scenes.Difficulty(gui.transform);
        gui.options = Window<Options>("options", gui.transform);
        gui.options.audioControler = Scenes.Audio(entry.transform);
        Scenes.Music(false);
        gui.canvas = gui.gameObject.AddComponent<Canvas>();
        ((RectTransform)gui.transform).sizeDelta = new Vector2(1920f, 1080f);
        // Both dialogs get the same structure, and their root starts inactive.
        foreach (DialogGui dialog in new[] { gui.leftDialog = Ui("leftDialog", gui.transform).AddComponent<DialogGui>(), gui.rightDialog = Ui("rightDialog", gui.transform).AddComponent<DialogGui>() })
        {
            dialog.root = Ui("root", dialog.transform, false);
            dialog.background = Ui("background", dialog.root.transform).AddComponent<UnityEngine.UI.Image>();
            dialog.character = Ui("character", dialog.root.transform).AddComponent<UnityEngine.UI.Image>();
            UnityEngine.UI.Button skip = Ui("skip", dialog.root.transform).AddComponent<UnityEngine.UI.Button>();
            // Clicking skip calls the dialog's Skip, and pointer enter and exit call OnSkipEnter
            // and OnSkipExit.
            Link(skip.onClick, dialog, "Skip");
            Trigger(skip.gameObject, EventTriggerType.PointerEnter, dialog, "OnSkipEnter");
            Trigger(skip.gameObject, EventTriggerType.PointerExit, dialog, "OnSkipExit");
            foreach (string field in new[] { "content", "skipText", "charName" })
            {
                // skipText goes under the skip button, while content and charName go under root.
                typeof(DialogGui).GetField(field).SetValue(dialog, Ui(field, field == "skipText" ? skip.transform : dialog.root.transform).AddComponent<UnityEngine.UI.Text>());
            }
        }
        gui.achievePost = Ui("achievePost", gui.transform).AddComponent<AchievePost>();
        gui.achievePost.achieveItemPrefab = Prefab<AchieveItem>("AchieveItem");
        Wire(gui.achievePost.achieveItemPrefab);
        gui.playerHelp = Window<PlayerHelp>("playerHelp", gui.transform);
        gui.playerHelp.helpButton = Ui("helpButton", gui.transform).AddComponent<UnityEngine.UI.Button>();
        gui.saveScreen = Ui("saveScreen", gui.transform, false).AddComponent<UnityEngine.UI.Image>();
        gui.saveScreen.gameObject.AddComponent<BoxCollider>().enabled = false;
        // The tutorial arrows, hidden until a hint shows them.
        gui.arrows = new[] { Ui("arrow0", gui.transform, false).AddComponent<TutorArrow>(), Ui("arrow1", gui.transform, false).AddComponent<TutorArrow>() };
        // Deep wiring fills every still-empty field of Gui and its panels and makes missing panel
        // scripts as children. The code below reads victoryWindow, scroll, escMenu, process and
        // the panels from these fields.
        WireTree(gui.gameObject, true);
        // Every AnimatedWindow, inactive ones included, gets a CanvasGroup if it lacks one and
        // starts hidden.
        foreach (AnimatedWindow window in gui.GetComponentsInChildren<AnimatedWindow>(true))
        {
            if (window.GetComponent<CanvasGroup>() == null)
            {
                window.gameObject.AddComponent<CanvasGroup>();
            }
            window.gameObject.SetActive(false);
        }
        foreach (string field in new[] { "medals", "medalsTextile", "medalsPart", "medalsConteiner" })
        {
            // Fill replaces the empty arrays from wiring with three children each.
            Fill(gui.victoryWindow, field, 3);
        }
        PanelLinks(gui);
        foreach (string field in new[] { "icons", "nums", "resSpriteBG" })
        {
            // The scroll gets five icons, nums and backgrounds.
            Fill(gui.scroll, field, 5);
        }
        // The scroll gets 21 sprites, Res0 to Res20.
        gui.scroll.resSprite = new Sprite[21];
        for (int i = 0; i < gui.scroll.resSprite.Length; i++)
        {
            gui.scroll.resSprite[i] = Sprite("Res" + i);
        }
        // The curve rises from 1 to 1.2 at 0.25 and falls back to 1 at 0.5.
        gui.scroll.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 1.2f), new Keyframe(0.5f, 1f));
        EscMenu esc = gui.escMenu;
        esc.leaveGame = "LEAVE_GAME";
        esc.restartLevel = "RESTART_LEVEL";
        esc.returnMainMenu = "RETURN_MAIN_MENU";
        foreach (string field in new[] { "Menu", "Resume", "Restart", "Options", "MainMenu", "Exit" })
        {
            // This reads the Text and Button that wiring made for field + "Text" and field +
            // "Button". The LocText id is the field in upper case, such as "Resume" to "RESUME",
            // except "MainMenu", which becomes "MAIN_MENU".
            UnityEngine.UI.Text text = (UnityEngine.UI.Text)typeof(EscMenu).GetField(field + "Text").GetValue(esc);
            text.gameObject.AddComponent<LocText>().id = field == "MainMenu" ? "MAIN_MENU" : field.ToUpper();
            ((Component)typeof(EscMenu).GetField(field + "Button").GetValue(esc)).gameObject.AddComponent<SoundPlayerButton>();
        }
        // The credits range is 50 to 200 in steps of 50.
        gui.playerHelp.creditsRange = new Vector2Int(50, 200);
        gui.playerHelp.step = 50;
        foreach (Component panel in new Component[] { gui.placeUI, gui.mainHouseUI, gui.mineUI, gui.specialUI, gui.doSomeUI, gui.shipUI, gui.animalSorterUI, gui.scroll, gui.victoryWindow, gui.loseWindow })
        {
            // The panels and windows are hidden only after all their fields are filled.
            panel.gameObject.SetActive(false);
        }

        Road road = Add<Road>("Road");
        // Two stretches of road, x -10..4 and 10..14; only the rocks' route joins them.
        for (int i = 0; i < 11; i++)
        {
            // Nodes 0 to 7 give x from -10 to 4 in steps of 2, and nodes 8 to 10 give x 10, 12 and
            // 14, all at z 4.
            road.nodes.Add(new Node(new Vector3(i < 8 ? -10f + 2f * i : 10f + 2f * (i - 8), 0f, 4f)));
            // No edge is added at i = 8, so node 7 (x 4) and node 8 (x 10) stay unjoined, and the
            // rocks at x 7 sit in that gap.
            if (i > 0 && i != 8)
            {
                road.edges.Add(new Edge(i - 1, i));
            }
        }

        MainHouse house = Entity<MainHouse>("MainHouse", Vector3.zero, "Exit");
        Doors doors = Add<Doors>("Doors", house.transform);
        doors.link = house.GetComponent<RoadLink>();
        // Node 1 of the house route carries a second goal, tagged Doors.
        doors.link.routes[0].goals.Add(new GoalNode(1) { tag = "Doors" });
        doors.anim = Animator(doors.gameObject, Anim("Open", 0.5f));
        house.duration = 3f;
        house.workerCost = new List<ResItem> { new ResItem(Res.credits, 50) };

        Place("FreePlace", new Vector3(-6f, 0f, 7f), global::Place.Type.free);
        Place("HousePlace", new Vector3(-2f, 0f, 7f), global::Place.Type.house1);
        Place("StorePlace", new Vector3(2f, 0f, 7f), global::Place.Type.storeMetal);
        // The broken house2 place is marked broken through the building that Place made active.
        Place("BrokenPlace", new Vector3(-8f, 0f, 7f), global::Place.Type.house2).active.broken = true;

        // The gold mine stands at x 12 by the right stretch of road and must be built first.
        Mine mine = Mine<GoldMineParts>("GoldMine", new Vector3(12f, 0f, 7f), Res.credits);
        mine.needToBuild = true;

        GatherEntity crystals = Entity<GatherEntity>("Crystals", new Vector3(-8f, 0f, 1f), "W1");
        // Gathering gives 150 credits and 20 crystals, which is enough for both level goals.
        crystals.givesRes = new List<ResItem> { new ResItem(Res.credits, 150), new ResItem(Res.crystal, 20) };
        crystals.sendRes = new CallRes { workers = 1 };
        crystals.duration = 3f;
        crystals.tool = Agent.Tool.pick;

        Special special = Entity<Special>("Factory", new Vector3(-4f, 0f, 1f), "W1", "W2");
        special.maxWorkers = 2;
        special.maxCycles = 3;
        special.durationForMaxWorkersIn = 4f;
        special.duration = 4f;
        special.resPerCycle = new List<ResItem> { new ResItem(Res.metal, 20) };
        special.gives = new List<ResItem> { new ResItem(Res.credits, 30) };
        special.tool = Agent.Tool.weldingTool;
        special.task = Task.buildWindMill;
        special.uiPolicy = Policy<SpecialPolicy>("FACTORY");

        DoSomething rocks = Add<DoSomething>("Rocks");
        rocks.transform.position = new Vector3(7f, 0f, 4f);
        rocks.gameObject.AddComponent<BoxCollider>();
        RoadLink rocksLink = rocks.gameObject.AddComponent<RoadLink>();
        rocksLink.obstacle = true;
        ExtraRoute pass = rocksLink.routes[0];
        pass.nodes.Add(new ExtraNode(new Vector3(-2f, 0f, 0f)));
        pass.nodes.Add(new ExtraNode(new Vector3(2f, 0f, 0f)));
        // Edges run from node 0 to each extra node, and receivers at nodes 1 and 2 join the route
        // on both sides.
        pass.edges.Add(new Edge(0, 1));
        pass.edges.Add(new Edge(0, 2));
        pass.receivers.Add(new Receiver(1));
        pass.receivers.Add(new Receiver(2));
        pass.goals.Add(new GoalNode(1) { tag = "W1" });
        // oneOff is set to true for the rocks.
        rocks.oneOff = true;
        rocks.duration = 3f;
        rocks.neededRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 20) } };
        rocks.tool = Agent.Tool.pick;
        rocks.task = Task.releasePassege;
        rocks.uiPolicy = Policy<DoSomethingPolicy>("ROCKS");
        rocks.uiPolicy.hint = "CLEAR_ROCKS";
        RockObs stages = rocks.gameObject.AddComponent<RockObs>();
        stages.states = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // The rocks have four stages, Rock0 to Rock3.
            stages.states.Add(Obj("Rock" + i, rocks.transform));
        }
        Outlined(rocks.gameObject);
        rocks.gameObject.AddComponent<Hologram>().showSpeed = 2f;
        // The mine and the places get their outlines in their own helpers.
        foreach (Component entity in new Component[] { house, crystals, special })
        {
            Outlined(entity.gameObject);
        }
        Sounds<SPMainHouse>(house);
        Sounds<SPMine>(mine);
        Sounds<SPGatherEntity>(crystals);
        Sounds<SPSpecial>(special);
        Sounds<SPDoSomething>(rocks);

        SimpleHint hint = Add<SimpleHint>("Hint");
        hint.startEvent = GameEvent.onStart;
        hint.terminationEvent = GameEvent.selectEntity;
        hint.dialogs = new[] { new DialoguesSetup { side = DialoguesSetup.Side.left, textKey = "H_SELECT", characterIndx = 0 } };

        // Set pieces run last, so they can add to or change anything built above.
        foreach (System.Action<int> piece in SetPieces)
        {
            piece(level);
        }
    }

    // A mine of that resource, in working order; its parts (T) sit on its own object, where its closing finds them.
    public static Mine Mine<T>(string name, Vector3 position, int resource) where T : MineParts
    {
        // The mine's route has goals tagged Mine, W1 and W2.
        Mine mine = Entity<Mine>(name, position, "Mine", "W1", "W2");
        mine.parts = mine.gameObject.AddComponent<T>();
        mine.construction = new Construction { states = new[] { new Mesh(), new Mesh(), new Mesh() } };
        mine.maxWorkers = 2;
        mine.capacity = 40;
        mine.miningTime = 5f;
        mine.miningAmountPerWorker = 10;
        mine.miningResource = resource;
        mine.duration = 5f;
        mine.repairRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 30) } };
        // The policy key is the name in upper case, for example "GoldMine" becomes "GOLDMINE".
        mine.uiPolicy = Policy<MinePolicy>(name.ToUpper());
        mine.uiPolicy.buildHint = "BUILD_MINE";
        mine.closeBorder = Obj("closeBorder", mine.transform);
        // The close animator starts disabled.
        Animator(mine.closeBorder, Anim("Close", 1f)).enabled = false;
        Outlined(mine.gameObject);
        return mine;
    }

    // An entity's panel policy: its info texts are KEY and KEY_DESC, its icon the sprite KEY.
    public static T Policy<T>(string key) where T : ScriptableObject
    {
        T policy = ScriptableObject.CreateInstance<T>();
        // T must have a public field named info.
        typeof(T).GetField("info").SetValue(policy, new BuildInfo { name = key, description = key + "_DESC" });
        foreach (System.Reflection.FieldInfo icon in typeof(T).GetFields())
        {
            // Every public Sprite field of the policy gets the sprite named key.
            if (icon.FieldType == typeof(Sprite))
            {
                icon.SetValue(policy, Sprite(key));
            }
        }
        return policy;
    }

    // A place with every building it can hold; built holds that one.
    public static Place Place(string name, Vector3 position, Place.Type built)
    {
        Place place = Entity<Place>(name, position, "W1", "W2", "W3", "Exit");
        place.duration = 4f;
        place.freePlace = Add<FreePlace>("FreePlace", place.transform);
        place.freePlace.place = place;
        place.list = new PlaceBuild[8];
        // This builds one child for each type from house1 to university, stored at
        // list[(int)type]. Slots of types below house1 are left empty.
        for (Place.Type type = global::Place.Type.house1; type <= global::Place.Type.university; type++)
        {
            int n = (int)type;
            // Types up to house4 get a House and later types a Store. Only the child of the built
            // type starts active.
            PlaceBuild build = type <= global::Place.Type.house4 ? (PlaceBuild)Add<House>(type.ToString(), place.transform, type == built) : Add<Store>(type.ToString(), place.transform, type == built);
            build.place = place;
            build.route = "route1";
            // The build time is 3 plus the type number, so type 2 takes 5 seconds.
            build.buildDuration = 3f + n;
            // The cost is read from the table by type number, so type 3 costs 250 credits. Repair
            // is 20n and the return is 10n.
            build.buildRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, new[] { 0, 40, 80, 250, 300, 0, 0, 0 }[n]) } };
            build.repairRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.credits, 20 * n) } };
            build.destroyRes = new CallRes { workers = 1 };
            build.returnRes = new List<ResItem> { new ResItem(Res.credits, 10 * n) };
            build.construction = new Construction { states = new[] { new Mesh(), new Mesh(), new Mesh() } };
            if (build is House home)
            {
                home.rentaDuration = 10f;
                home.rentaRes = new List<ResItem> { new ResItem(Res.credits, 10 * n) };
                home.upgradeRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.metal, 10 * n) } };
                home.defenceRes = new CallRes { workers = 1, res = new List<ResItem> { new ResItem(Res.quartz, 10 * n) } };
            }
            else
            {
                Store store = (Store)build;
                store.exchangeDuration = 3f;
                // The university gets UniversityParts, and each other store gets StoreParts.
                store.parts = type == global::Place.Type.university ? (FactoryParts)Add<UniversityParts>("Parts", store.transform) : Add<StoreParts>("Parts", store.transform);
            }
            // Each building is wired deep so that its own inspector fields are filled.
            WireTree(build.gameObject, true);
            place.list[n] = build;
        }
        Outlined(place.gameObject);
        Sounds<SPPlace>(place);
        place.currentBuild = built;
        place.active = place.list[(int)built];
        return place;
    }

    // A building's sound player: each audio source a child heard within 6 units, each sound at 0.8 of full
    // volume, the sounds of work looping.
    public static T Sounds<T>(Component entity) where T : SoundPlayerEntity
    {
        T player = entity.gameObject.AddComponent<T>();
        // The loop walks T and its bases down to SoundPlayerEntity, which is not included, reading
        // only public fields declared at each level.
        for (System.Type t = typeof(T); t != typeof(SoundPlayerEntity); t = t.BaseType)
        {
            foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(AudioSource))
                {
                    AudioSource source = Add<AudioSource>(f.Name, entity.transform);
                    // Each audio source is a child named after its field, heard within 6 units.
                    source.maxDistance = 6f;
                    f.SetValue(player, source);
                }
                else if (f.FieldType == typeof(AudioFile))
                {
                    // Those four sounds play once, and every other sound loops.
                    f.SetValue(player, Sound(f.Name, 0.8f, !new[] { "onMouseInfoSound", "hologramSound", "compliteSound", "onCloseSound" }.Contains(f.Name)));
                }
            }
        }
        return player;
    }

    // The outline that shows while the pointer is over the entity or it is selected.
    public static void Outlined(GameObject entity)
    {
        // The outline is a single Outline on a child named Model.
        entity.AddComponent<OnOutLine>().selectObject = new[] { Add<cakeslice.Outline>("Model", entity.transform) };
    }

    // The editor's links from the entity panels' buttons to the panels' methods.
    private static void PanelLinks(Gui gui)
    {
        PlaceUI place = gui.placeUI;
        Fill(place, "locks", 7);
        string[] builds = { "researcherTent", "touristHouse", "planetaryHotel", "spaceMansion", "storeMetal", "storeQuartz", "university" };
        string[] methods = { "BuildResearcherTent", "BuildTouristHouse", "BuildPlanetaryHotel", "BuildSpaceMansion", "BuildStoreMetal", "BuildStoreQuartz", "BuildUniversity" };
        // Each name in builds is paired with the method in methods at the same index.
        for (int i = 0; i < builds.Length; i++)
        {
            Press(place, builds[i], place, methods[i]);
        }
        Press(place, "destroy", place, "DestroyBuild");
        Press(place, "repair", place, "Repair");
        Press(place, "upgrade", place, "Upgrade");
        Press(place, "defence", place, "Defence");
        Press(place, "chooseHouse", place, "ShowHouseButtons");
        Press(place, "chooseFactories", place, "ShowFactoriesButtons");
        Press(place, "back", place, "ShowHouseFactoriesMenu");
        foreach (string field in new[] { "metalButtons", "quartzButtons", "univerButtons" })
        {
            Fill(place, field, 4);
            // There are four buy buttons per row. Their hint key comes from the field, so
            // "metalButtons" gives "EXCHANGE_METAL". They call Exchange1 to Exchange4.
            BuyButton[] buttons = (BuyButton[])typeof(PlaceUI).GetField(field).GetValue(place);
            for (int i = 0; i < buttons.Length; i++)
            {
                WireTree(buttons[i].gameObject, true);
                buttons[i].activeHintKey = "EXCHANGE_" + field.Replace("Buttons", "").ToUpper();
                Link(buttons[i].onClick, place, "Exchange" + (i + 1));
            }
        }
        place.allInfo = new BuildInfo[8];
        for (int i = 0; i < place.allInfo.Length; i++)
        {
            // Each entry is named after its Place.Type, as "BUILD_" plus the type name, with
            // "_DESC" added for the description.
            place.allInfo[i] = new BuildInfo { name = "BUILD_" + (Place.Type)i, description = "BUILD_" + (Place.Type)i + "_DESC" };
        }
        Press(gui.mainHouseUI, "hireWorker", gui.mainHouseUI, "HireWorker");
        Press(gui.mineUI, "build", gui.mineUI, "Build");
        Press(gui.mineUI, "repair", gui.mineUI, "Repair");
        Fill(gui.mineUI, "slots", 3);
        Fill(gui.specialUI, "slots", 4);
        foreach (EntityUI ui in new EntityUI[] { gui.mineUI, gui.specialUI })
        {
            Press(ui, "invite", ui, "InviteWorker");
            Press(ui, "dismiss", ui, "DismissWorker");
        }
        Press(gui.doSomeUI, "doSome", gui.doSomeUI, "DoSome");
        Press(gui.animalSorterUI, "doSome", gui.animalSorterUI, "DoSome");
        Press(gui.shipUI, "doSome", gui.shipUI, "DoSome");
        for (int i = 1; i <= 3; i++)
        {
            // Buttons type1 to type3 call SetType1 to SetType3.
            Press(gui.animalSorterUI, "type" + i, gui.animalSorterUI, "SetType" + i);
        }
        Press(gui.process, "cancel", gui, "CancelAction");
        // The buttons are of the old mode: their one image is also the icon, and the new mode's image fields hold it,
        // not images of their own; a buy button's count sits on its background. So Hide hides every graphic.
        foreach (UIButton button in gui.GetComponentsInChildren<UIButton>(true))
        {
            foreach (UnityEngine.UI.Image part in new[] { button.background, button.icon, button.glass, button.detail })
            {
                // DestroyImmediate removes the four child objects that wiring made for the image
                // fields, before every field is pointed at the one image.
                Object.DestroyImmediate(part.gameObject);
            }
            button.background = button.icon = button.glass = button.detail = button.image;
            if (button is BuyButton buy)
            {
                // The count text moves under countBg and keeps its local layout.
                buy.countText.transform.SetParent(buy.countBg.transform, false);
            }
        }
    }

    private static void Press(Component panel, string button, Component target, string method)
    {
        // The field must be a public UIButton field of the panel.
        UIButton b = (UIButton)panel.GetType().GetField(button).GetValue(panel);
        Link(b.onClick, target, method);
    }

    // An entity of the level at that position, clicked through its box and joined to the road with goals of those tags.
    public static T Entity<T>(string name, Vector3 position, params string[] tags) where T : Component
    {
        T entity = Add<T>(name);
        entity.transform.position = position;
        // The box collider is what clicks on the entity hit.
        entity.gameObject.AddComponent<BoxCollider>();
        Route(entity.gameObject, tags);
        return entity;
    }

    // A RoadLink whose route joins the road at its first node; goals with the tags given stand one unit apart.
    public static RoadLink Route(GameObject entity, params string[] tags)
    {
        RoadLink link = entity.AddComponent<RoadLink>();
        ExtraRoute route = link.routes[0];
        // The route joins the road at its node 0.
        route.receivers.Add(new Receiver(0));
        for (int i = 0; i < tags.Length; i++)
        {
            // Node i sits at z -1 - i, so three tags give goals at z -1, -2 and -3, chained by
            // edges.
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
            // This makes a chain of eight nested bones ending in Hand.
            foreach (string name in "Base HumanPelvis/Base HumanSpine/Base HumanRibcage/Base HumanRCollarbone/Base HumanRUpperarm/Base HumanRForearm/Base HumanRPalm/Hand".Split('/'))
            {
                bone = Obj(name, bone).transform;
            }
            // The state exits from WorkerClips are set on the worker's controller.
            Animator(worker.gameObject, WorkerClips(out Dictionary<string, string> exits)).runtimeAnimatorController.exits = exits;
            creator.agentPrefab = worker.gameObject;
            creator.constructTool = Obj("ConstructTool");
            creator.constructAnimator = Animator(creator.constructTool, Anim("Open", 0.5f), Anim("Close", 0.5f)).runtimeAnimatorController;
            creator.flyingRobot = Obj("FlyingRobot");
            creator.flyRobotAnimator = Animator(creator.flyingRobot, Anim("start", 1f)).runtimeAnimatorController;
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
        // The event at 1.9 calls IdleComplete, and the clip then exits to Idle.
        clips.Add(Anim("Idle_hello", 2f, 1.9f, "IdleComplete"));
        exits["Idle_hello"] = "Idle";
        foreach (string tool in tools)
        {
            clips.Add(new AnimationClip { name = "Accelerate_" + tool, length = 0.3f, tag = "Accelerate" });
            // Accelerate leads to Move, Decelerate to Idle, Take to Launch and Finish to Put. Move
            // and Put have no exit.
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
        // Every tool and every override gets a Launch clip leading to a looping Working clip. In
        // total, 11 tools and 7 overrides give 104 clips.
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
