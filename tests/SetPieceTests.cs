/*
 * Builds each set piece into the level scene through the callback given to Piece, starts the
 * level, then drives play with scripted commands such as click, hover, wait and look. It asserts
 * on object state, resources, task counts, GUI text and the log. Each test runs inside a using
 * block, so its Play instance is disposed when the test ends. The private helpers place objects,
 * register drop prefabs for gathering points, make idle particle systems and add road branches.
 * Every test ends by checking that the log holds no exception text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;
using static Build;

// Set pieces of particular levels, each added to the level scene by its test and played from the level's start.
public class SetPieceTests
{
    // A thing placed at a point of the level.
    private static GameObject At(string name, float x, float y, float z, Transform parent = null)
    {
        // The object is made first, under the optional parent, and only then given a world
        // position, so the point is in world space even when a parent is scaled or moved.
        GameObject go = Obj(name, parent);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    // A gathering point that gives one resource, dropped by the drop prefab of that resource's kind.
    private static GatherEntity Gather<T>(string name, int res, int amount) where T : DropResource
    {
        // The drop prefab for res is registered before the gathering point is built, at (0, 0, 1)
        // with route tag W1.
        Drop<T>(res);
        GatherEntity gather = GatherVariantTests.Gather<GatherEntity>(name, new Vector3(0f, 0f, 1f), "W1");
        // The list replaces whatever the helper set, so the point gives exactly amount of res;
        // callers may add more items, as the nest test does to give two eggs.
        gather.givesRes = new List<ResItem> { new ResItem(res, amount) };
        return gather;
    }

    private static void Drop<T>(int res) where T : DropResource
    {
        // The scene must hold a DropService, since the result is used without a check; its prefabs
        // are indexed by the resource number.
        DropService drops = Object.FindObjectOfType<DropService>();
        drops.prefabs[res] = Prefab<T>("Drop" + res, false);
        // Wire runs on the prefab after it is stored in the service.
        Wire(drops.prefabs[res]);
    }

    private static ParticleSystem Ps(string name, Transform parent = null, bool looping = false)
    {
        ParticleSystem ps = Add<ParticleSystem>(name, parent);
        // Playing on awake is off, so the system stays idle until the code under test starts it;
        // tests then assert isPlaying to see that it was started.
        ps.playOnAwake = false;
        // Callers ask for looping where they expect the system to keep playing, such as rain,
        // clouds, pollen and sparks.
        ps.looping = looping;
        return ps;
    }

    // A road branch of the link, joined to the road at that x offset from the link, with a goal of that tag.
    private static void Branch(RoadLink link, float dx, string tag)
    {
        // A one-node route with that tag; node 0 is both its receiver and its tagged goal.
        // Example: a link at x -10 with dx 14 puts the node at x 4, where the truck test later
        // expects its truck.
        ExtraRoute route = new ExtraRoute(tag);
        route.nodes[0].offset = new Vector3(dx, 0f, 0f);
        route.receivers.Add(new Receiver(0));
        route.goals.Add(new GoalNode(0) { tag = tag });
        link.routes.Add(route);
    }

    [Fact]
    public void CollapseOnTheIntroShakesTheCameraDropsRocksAndBreaksPlacesAndTheMine()
    {
        using (Play play = new Play())
        {
            // The collapse gets one falling rock, one collapse rock, three places, the gold mine
            // and a separate list of cave-in rocks for each place and for the mine.
            play.Piece(level =>
            {
                CollapseCreate collapse = Add<CollapseCreate>("Collapse");
                collapse.fallingRock = new[] { At("FallingRock", 0f, 0f, 10f) };
                collapse.collapseRock = new[] { At("CollapseRock", 4f, 0f, 10f) };
                collapse.place = new[] { Find<Place>("HousePlace"), Find<Place>("StorePlace"), Find<Place>("FreePlace") };
                collapse.goldMine = Find<Mine>("GoldMine");
                // The array holds the same list objects that are assigned to the four collapse
                // fields, so adding to rocks[i] fills rockPlace1, rockPlace2, rockPlace3 and
                // rockGoldMine in turn.
                List<GameObject>[] rocks = { collapse.rockPlace1 = new List<GameObject>(), collapse.rockPlace2 = new List<GameObject>(), collapse.rockPlace3 = new List<GameObject>(), collapse.rockGoldMine = new List<GameObject>() };
                for (int i = 0; i < 4; i++)
                {
                    // Indices 0 to 2 take the position of the matching place and index 3 that of
                    // the mine; each cave-in rock sits at height 1 over that point, so CaveIn0 is
                    // above HousePlace.
                    Vector3 p = i < 3 ? collapse.place[i].transform.position : collapse.goldMine.transform.position;
                    rocks[i].Add(At("CaveIn" + i, p.x, 1f, p.z));
                }
                // FreePlace is among the places but not among the entities.
                collapse.entites = new Entity[] { collapse.place[0], collapse.place[1], collapse.goldMine, Find<Entity>("Crystals") };
                collapse.cameraShake = Camera.main.gameObject;
                // With manualStart set, the test expects the music to be silent at start and
                // playing once the collapse is over.
                Object.FindObjectOfType<MusicPlayer>().manualStart = true;
            });
            play.StartLevel();
            Mine mine = Find<Mine>("GoldMine");
            // Right after start the mine's collider is off and the collapse sound plays.
            Assert.False(mine.GetComponent<Collider>().enabled);
            Assert.True(Object.FindObjectOfType<CollapseCreate>().aSource.isPlaying);
            Assert.False(MusicPlayer.instance.aSource.isPlaying);
            // The camera still shakes while the rocks fall.
            Assert.True(play.Until(() => GameObject.Find("CaveIn0").transform.position.y < 50f, 2f));
            // Height 20 is where the camera is expected to rest at the end, so a gap of more than
            // 0.1 from it shows that the camera has moved.
            Assert.True(play.Until(() => Mathf.Abs(Camera.main.transform.position.y - 20f) > 0.1f, 1f));

            play.Do("wait 7");
            // After seven seconds both places are broken and neither of their tasks has counted
            // anything.
            Assert.True(Find<Place>("HousePlace").active.broken);
            Assert.True(Find<Place>("StorePlace").active.broken);
            Assert.Equal(0, TaskService.Count(Task.house1) + TaskService.Count(Task.metalStore));
            Assert.True(mine.broken);
            // The cave-in rock is gone, the falling rock is back at its start point and the camera
            // stands exactly at its rest position.
            Assert.Null(GameObject.Find("CaveIn0"));
            Assert.Equal(new Vector3(0f, 0f, 10f), GameObject.Find("FallingRock").transform.position);
            Assert.Equal(new Vector3(0f, 20f, -14f), Camera.main.transform.position);
            Assert.True(mine.GetComponent<Collider>().enabled);
            Assert.True(MusicPlayer.instance.aSource.isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void CutSceneOnTheCompletionDialogueFliesTheShipThroughAnAsteroidAndAway()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The box is 0.1 thick and centred at y 2, so its top is at 2.05, the height the
                // ship is expected to have reached after the first waits; it lies on layer 10.
                GameObject space = At("Space", 0f, 2f, 0f);
                space.layer = 10;
                space.AddComponent<BoxCollider>().size = new Vector3(300f, 0.1f, 300f);
                ShipMoving ship = At("Ship", 0f, 8f, 0f).AddComponent<ShipMoving>();
                ship.speed = 4f;
                ship.shipContainer = Obj("Container", ship.transform);
                // ShipLive on the container starts disabled.
                ship.shipContainer.AddComponent<ShipLive>().enabled = false;
                CutScene cut = Add<CutScene>("CutScene");
                cut.ship = ship;
                cut.asteroid = At("Asteroid", 20f, 8f, 10f);
                Dialogues dialogues = Object.FindObjectOfType<Dialogues>();
                // Two copies of the first completion dialogue are appended, so at least three
                // dialogues follow one another; the test clicks Gui three times.
                for (int i = 0; i < 2; i++)
                {
                    dialogues.completionDialogues.Add(dialogues.completionDialogues[0]);
                }
            });
            play.StartLevel();
            ShipMoving ship = Find<ShipMoving>("Ship");
            play.Do("click Crystals", "wait 10");
            // Ten seconds after Crystals is clicked the ship is not yet flying.
            Assert.False(ship.onFly);
            play.Do("wait 3");
            Assert.Equal(2.05f, ship.transform.position.y, 2);

            play.Do("click Gui", "wait 2");
            // Two seconds after the first Gui click the asteroid can no longer be found.
            Assert.Null(GameObject.Find("Asteroid"));
            play.Do("click Gui", "wait 8");
            // Only y and z are checked, since the expected x is taken from the ship itself.
            Assert.Equal(new Vector3(ship.transform.position.x, 60f, 90f), ship.transform.position);
            Assert.Contains("This is th end", play.Log);
            play.Do("click Gui", "wait 4");
            // After the third click the victory window is shown.
            Assert.True(Gui.instance.victoryWindow.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void BatteriesGatheredFlyIntoTheChargeAndTheBlastClearsTheCollapse()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The batteries give one special3 item, dropped by the battery drop prefab.
                Gather<DropResourceBattery>("Batteries", Res.special3, 1);
                DoSomething blast = Action<DoSomething>("Blast", 2f, 1f);
                Collapse collapse = Add<Collapse>("Collapse");
                collapse.battery = new[] { At("Battery", 6f, 0f, 1f, collapse.transform) };
                // The battery model under Collapse starts inactive; gathering is expected to make
                // it active.
                collapse.battery[0].SetActive(false);
                collapse.doSomething = blast;
                collapse.rock = new[] { Obj("Rubble", collapse.transform) };
                // Both collapse delays are one second.
                collapse.firstDelay = 1f;
                collapse.secondDelay = 1f;
            });
            play.StartLevel();
            play.Do("click Batteries", "wait 12");
            // The battery is looked up through its parent's transform, which finds a child whether
            // it is active or not, while GameObject.Find returns only active objects.
            Assert.True(GameObject.Find("Collapse").transform.Find("Battery").gameObject.activeSelf);
            // One battery is held after gathering.
            Assert.Equal(1, Res.instance.Amount(Res.special3));

            play.Do("click Blast", "wait 0.3", "click doSome", "wait 10");
            // GameObject.Find returns null for destroyed and for inactive objects alike, so these
            // checks hold whether the blast removed or hid the battery and the rubble.
            Assert.Null(GameObject.Find("Battery"));
            Assert.Null(GameObject.Find("Rubble"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void HeatGeneratorBlastBreaksPlacesAndTheMineSwapsTheTasksAndTheSuperGeneratorWins()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // Only buildHeatGenerator is set as a level task here; the super generator's task
                // comes in through RebuildTask.
                Tasks(Task.buildHeatGenerator);
                HeatGenerator heat = Add<HeatGenerator>("Heat");
                heat.fakeTask = Task.buildHeatGenerator;
                heat.heatGenerator = Action<DoSomething>("HeatGenerator", 0f, 1f);
                heat.heatGenerator.gameObject.AddComponent<OnOutLine>();
                // The heat generator gets the sound setup of Level.Sounds.
                Level.Sounds<SPDoSomething>(heat.heatGenerator);
                heat.SuperHeatGenerator = Action<DoSomething>("SuperGenerator", 2f, 1f);
                // The super generator's action is tied to buildSuperHeatGenerator.
                heat.SuperHeatGenerator.task = Task.buildSuperHeatGenerator;
                heat.tabletCollider = At("Tablet", 0f, 0f, 0f).AddComponent<FreeCollider>();
                heat.tabletCollider.gameObject.AddComponent<BoxCollider>();
                // The broken generator model is made under Heat with false and is later expected
                // to be found, that is, active.
                heat.heatGeneratorBroken = Obj("HeatGeneratorBroken", heat.transform, false);
                heat.PSSteam = new[] { Add<ParticleSystem>("Steam", heat.transform) };
                GeneratorBlast blast = Add<GeneratorBlast>("Blast");
                blast.place = new[] { Find<Place>("HousePlace"), Find<Place>("StorePlace") };
                blast.psBrokenPlace = new[] { Add<ParticleSystem>("Ps0", blast.transform), Add<ParticleSystem>("Ps1", blast.transform) };
                blast.mine = new[] { Find<Mine>("GoldMine") };
                Find<Mine>("GoldMine").needToBuild = false;
                blast.psBrokenMine = new[] { Add<ParticleSystem>("Ps2", blast.transform) };
                // RebuildTask holds a single item: buildSuperHeatGenerator, needing one.
                Add<RebuildTask>("Rebuild").task = new[] { new TaskItem { type = Task.buildSuperHeatGenerator, need = 1 } };
                // The custom dialogue list is replaced by one entry with key D_GENERATOR.
                Object.FindObjectOfType<Dialogues>().customDialogues = new List<DialoguesSetup> { new DialoguesSetup { textKey = "D_GENERATOR" } };
            });
            play.StartLevel();
            // The check mark of the first task panel item is taken before the tablet is worked and
            // asserted active afterwards.
            GameObject check = Gui.instance.taskPanel.items[0].check;
            play.Do("click Tablet", "wait 0.3", "click doSome", "wait 8");
            Assert.True(check.activeSelf);
            // Once the work is done the game is expected to be paused and the super generator
            // shown.
            Assert.True(Game.Paused);
            Assert.True(GameObject.Find("SuperGenerator").activeSelf);

            play.Do("wait 10");
            // Ten seconds later the broken model is active, the working generator can no longer be
            // found and both places and the mine are broken.
            Assert.NotNull(GameObject.Find("HeatGeneratorBroken"));
            Assert.Null(GameObject.Find("HeatGenerator"));
            Assert.True(Find<Place>("HousePlace").active.broken);
            Assert.True(Find<Place>("StorePlace").active.broken);
            Assert.True(Find<Mine>("GoldMine").broken);
            // One look output is taken and searched for both the blast message and the new task
            // text.
            string look = play.Do("look");
            Assert.Contains("Генератор взорвался! Нужен сверхгенератор.", look);
            Assert.Contains("Построить сверхгенератор", look);

            // The test clicks Gui, then works the super generator, and expects its task counted
            // once and the completion text shown.
            play.Do("click Gui", "wait 0.5", "click SuperGenerator", "wait 0.3", "click doSome", "wait 8");
            Assert.Equal(1, TaskService.Count(Task.buildSuperHeatGenerator));
            Assert.Contains("Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void WateringGrowsTheOldTreeAndTheGardenAndDoesTheirTasks()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.oldTree, Task.setupWatering);
                OldTree tree = Add<OldTree>("OldTree");
                tree.speedChangeState = 1f;
                tree.delay = 0.5f;
                tree.particles = Obj("Particles", tree.transform, false);
                // Five watering actions line up along x from -10 to 2 in steps of 3, each paired
                // with one brush object under the tree.
                tree.watering = new DoSomething[5];
                tree.brush = new Brush[5];
                for (int i = 0; i < 5; i++)
                {
                    tree.watering[i] = Action<DoSomething>("Watering" + i, -10f + 3f * i, 1f, 1f);
                    tree.brush[i] = new Brush { brush = new[] { Obj("Brush" + i, tree.transform) } };
                }
                Garden garden = Add<Garden>("Garden");
                garden.growTime = 2f;
                // The garden is scaled by 2, yet its water is placed in world space at z 10, which
                // is where the test expects it once the garden has grown.
                garden.transform.localScale = new Vector3(2f, 2f, 2f);
                garden.water = At("Water", 0f, 0f, 10f, garden.transform);
                // The water is given a start point one unit lower, at (0, -1, 10).
                garden.waterStartPos = new Vector3(0f, -1f, 10f);
                garden.gardenPart = new[] { new GardenPart { tree = new[] { Obj("Tree", garden.transform) }, bush = new GameObject[0], grassFloor = Obj("GrassFloor", garden.transform), grass = Obj("Grass", garden.transform) } };
                garden.watering = new[] { Action<DoSomething>("GardenWatering", 4f, 1f, 1f) };
                garden.watering[0].task = Task.setupWatering;
            });
            play.StartLevel();
            // The garden tree starts at zero scale and is expected at unit scale after watering.
            Assert.Equal(Vector3.zero, GameObject.Find("Tree").transform.localScale);
            play.Do("click GardenWatering", "wait 0.3", "click doSome", "wait 8");
            Assert.Equal(Vector3.one, GameObject.Find("Tree").transform.localScale);
            Assert.Equal(new Vector3(0f, 0f, 10f), GameObject.Find("Water").transform.position);
            Assert.Contains("Сад готов", play.Log);
            Assert.Equal(1, TaskService.Count(Task.setupWatering));

            for (int i = 0; i < 5; i++)
            {
                // Each watering action is clicked and worked; the wait after it is 8 seconds for i
                // = 2 and 1 second otherwise, since among 0 to 4 only 2 gives a remainder of 2
                // when divided by 3.
                play.Do("click Watering" + i, "wait 0.3", "click doSome", "wait " + (i % 3 == 2 ? 8 : 1));
            }
            OldTree oldTree = Find<OldTree>("OldTree");
            // Brush0's scale is compared with unit scale within 0.01.
            Assert.True(Vector3.Distance(Vector3.one, GameObject.Find("Brush0").transform.localScale) < 0.01f);
            // Right after the loop the tree is not done; eight more seconds finish it.
            Assert.False(oldTree.done);
            play.Do("wait 8");
            Assert.True(oldTree.done);
            Assert.True(GameObject.Find("Particles").activeSelf);
            // The material's total opacity is compared with 1 to one decimal place.
            Assert.Equal(1f, oldTree.leave4Mat.GetFloat("_TotalOpacity"), 1);
            Assert.Contains("Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void CoreStabiliserNeedsPowerThenItsCyclesStageTheVisualsAndDoItsTask()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.coreStabilizer);
                // The power bridge stands at (-6, 0, 10) with a mesh filter and renderer, and its
                // own action to build it.
                PowerBridge bridge = At("PowerBridge", -6f, 0f, 10f).AddComponent<PowerBridge>();
                bridge.gameObject.AddComponent<MeshFilter>();
                bridge.gameObject.AddComponent<MeshRenderer>();
                bridge.doSomething = Action<DoSomething>("Bridge", -6f, 1f);
                // The core special takes two workers and runs four cycles, with 5 metal set per
                // cycle and one second for a full crew.
                Special special = Level.Entity<Special>("CoreSpecial", new Vector3(0f, 0f, 1f), "W1", "W2");
                special.maxWorkers = 2;
                special.maxCycles = 4;
                special.durationForMaxWorkersIn = 1f;
                special.resPerCycle = new List<ResItem> { new ResItem(Res.metal, 5) };
                Core core = Add<Core>("Core");
                core.special = special;
                core.task = Task.coreStabilizer;
                core.animaTimeDelay = 1f;
                core.bridges = new[] { bridge };
                // Fill is given the field names and a count of six; the test later reads
                // brokenBlades[5] and blades[2].
                Fill(core, "brokenBlades", 6);
                Fill(core, "blades", 6);
                // Each blade gets a disabled renderer and starts inactive, so a blade seen active
                // later has been switched on by the core.
                foreach (GameObject blade in core.blades)
                {
                    blade.AddComponent<MeshRenderer>().enabled = false;
                    blade.SetActive(false);
                }
                core.newCore = Obj("NewCore", core.transform, false);
                core.ligth = Obj("Light", core.transform, false);
                core.blade = Obj("Blade", core.transform);
                core.engineBig = Obj("EngineBig", core.transform);
                Animator(core.blade);
                Animator(core.engineBig);
                core.arc = Obj("Arc", core.transform);
                core.arc.AddComponent<MeshRenderer>();
            });
            play.StartLevel();
            play.Do("click CoreSpecial", "wait 0.3");
            // Before the bridge is built, clicking the special shows the warning the test expects
            // while power is missing.
            Assert.Contains("warningText: Нет энергии", play.Do("look"));

            play.Do("click Bridge", "wait 0.3", "click doSome", "wait 8");
            // The child named forceField must exist under PowerBridge for transform.Find to return
            // it; it is expected active once the bridge is built.
            Assert.True(GameObject.Find("PowerBridge").transform.Find("forceField").gameObject.activeSelf);

            // Invite is clicked twice to fill both worker slots.
            play.Do("click CoreSpecial", "wait 0.3", "click specialUI/invite", "click specialUI/invite", "wait 3");
            Core c = Object.FindObjectOfType<Core>();
            // Three seconds in, cap2 and the third blade are active but the new core is not.
            Assert.True(c.cap2.activeSelf && c.blades[2].activeSelf);
            Assert.False(c.newCore.activeSelf);
            // Six seconds later the new core, its light, the new material and the blade animator's
            // Start flag show the finished state, and the task is counted once.
            play.Do("wait 6");
            Assert.True(c.newCore.activeSelf);
            Assert.True(c.ligth.activeSelf);
            Assert.False(c.brokenBlades[5].activeSelf);
            Assert.Same(c.newMaterial, c.rendNew.material);
            Assert.True(c.blade.GetComponent<Animator>().GetBool("Start"));
            Assert.Equal(1, TaskService.Count(Task.coreStabilizer));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void DamWorkersInvitedClearTheTrashOneDismissedGoesHomeAndTheDamIsCleaned()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.cleanupDam);
                // The dam entity is given the tags W1, W2 and Out and takes two workers.
                Dam dam = Level.Entity<Dam>("Dam", new Vector3(0f, 0f, 1f), "W1", "W2", "Out");
                dam.maxWorkers = 2;
                dam.gatherTime = 1f;
                dam.throwTime = 0.5f;
                dam.spots = new DamSpot[2];
                for (int i = 0; i < 2; i++)
                {
                    // Two spots, each with two trash objects named by spot index and a or b, so
                    // Trash1b is the second piece of spot 1.
                    dam.spots[i] = new DamSpot { trash = new[] { Obj("Trash" + i + "a", dam.transform), Obj("Trash" + i + "b", dam.transform) } };
                }
            });
            play.StartLevel();
            Dam d = Object.FindObjectOfType<Dam>();
            // Invite is clicked three times but only two slots exist, so the filled slots stay at
            // 2 and the invite button is no longer interactable.
            play.Do("click Dam", "wait 0.3", "click specialUI/invite", "click specialUI/invite", "click specialUI/invite", "wait 0.3");
            Assert.Equal(2, d.FilledSlots);
            Assert.False(Gui.instance.specialUI.invite.Interactable);
            // The test waits for both invited workers to have come.
            Assert.True(play.Until(() => d.waitList.come == 2));
            // Dismissing one worker brings the filled slots and the arrivals down to 1, and the
            // free worker count reads 2.
            play.Do("click specialUI/dismiss", "wait 0.3");
            Assert.Equal(1, d.FilledSlots);
            Assert.Equal(1, d.waitList.come);
            Assert.Equal(2, AgentService.instance.freeWorkersNum);

            // Twenty seconds later the last trash piece is gone, progress is full, the dam is done
            // and its task is counted once.
            play.Do("wait 20");
            Assert.Null(GameObject.Find("Trash1b"));
            Assert.Equal(1f, d.ActivityProgress);
            Assert.True(d.done);
            Assert.Equal(1, TaskService.Count(Task.cleanupDam));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void SortingCenterIsBuiltThenSortsTheAnimalsOfItsColourAndSwitchesColour()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.buildSortingCenter, Task.sortAnimals);
                // The sorter is made as an action with the tags W1, Terminal, Exit, Process, Wait
                // and Spawn.
                AnimalSorter sorter = Action<AnimalSorter>("Sorter", 0f, 1f, 2f, "W1", "Terminal", "Exit", "Process", "Wait", "Spawn");
                // Building the sorter needs 20 credits; switching to type 2 has its own resource
                // list of 10 credits.
                sorter.neededRes.res = new List<ResItem> { new ResItem(Res.credits, 20) };
                // The queue lists red and then green; the test later expects the type to become
                // green.
                sorter.queue = new[] { AnimalSorter.Types.red, AnimalSorter.Types.green };
                sorter.switchTime = 1f;
                sorter.spawnTime = 3f;
                sorter.spawnVariance = 0f;
                sorter.sortTime = 2f;
                sorter.type2 = new CallRes { res = new List<ResItem> { new ResItem(Res.credits, 10) } };
                sorter.scan = Obj("Scan", sorter.transform, false);
                Fill(sorter, "holoMesh", 1);
                // Three animal prefabs, one for each type index 0 to 2 cast to AnimalSorter.Types,
                // each with an Idle clip and a Speed parameter of 1.
                sorter.animalPrefabs = new Animal[3];
                for (int i = 0; i < 3; i++)
                {
                    Animal animal = sorter.animalPrefabs[i] = Prefab<Animal>("Animal" + i, false);
                    animal.type = (AnimalSorter.Types)i;
                    animal.anim = Animator(animal.gameObject, Anim("Idle", 1f));
                    animal.anim.runtimeAnimatorController.parameters["Speed"] = 1f;
                }
            });
            play.StartLevel();
            AnimalSorter sorter = Object.FindObjectOfType<AnimalSorter>();
            play.Do("click Sorter", "wait 0.3", "click animalSorterUI/doSome");
            // Until polls for up to 12 seconds until sorting has begun; by then the build task is
            // counted and the scan is active.
            Assert.True(play.Until(() => sorter.Sorting, 12f));
            Assert.Equal(1, TaskService.Count(Task.buildSortingCenter));
            Assert.True(GameObject.Find("Scan").activeSelf);
            Assert.Contains("sortText: Сортировка", play.Do("look"));
            // The test clicks the ground and the sorter again, then hovers the type1 button to
            // read its hint.
            play.Do("wait 4", "click Ground", "click Sorter", "wait 0.3", "hover animalSorterUI/type1", "wait 0.3");
            Assert.Contains("hint/text: Одного цвета", play.Do("look"));
            // Unity names an instance of the Animal1 prefab Animal1(Clone), so this finds a
            // spawned animal of type 1.
            Assert.NotNull(GameObject.Find("Animal1(Clone)"));
            Assert.Equal(0, TaskService.Count(Task.sortAnimals));

            // Choosing type2 switches the sorter to green; eight seconds later the type-1 animal
            // is gone and the sorting task is counted once.
            play.Do("click animalSorterUI/type2", "wait 8");
            Assert.Equal(AnimalSorter.Types.green, sorter.type);
            Assert.Null(GameObject.Find("Animal1(Clone)"));
            Assert.Equal(1, TaskService.Count(Task.sortAnimals));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void EggsGatheredFlyIntoTheIncubatorWhichTurnsWhileItGrowsThem()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.growUpEggs);
                // The nest's list already holds one egg from Gather; Add makes it give two,
                // matching the amount of 2 expected after gathering.
                Gather<DropResourceEgg>("Nest", Res.egg, 1).givesRes.Add(new ResItem(Res.egg, 1));
                Special special = Level.Entity<Special>("IncubatorSpecial", new Vector3(2f, 0f, 1f), "W1");
                special.maxWorkers = 1;
                special.maxCycles = 2;
                special.durationForMaxWorkersIn = 2f;
                special.resPerCycle = new List<ResItem> { new ResItem(Res.egg, 1) };
                special.task = Task.growUpEggs;
                // The incubator sits under the special, with a speed and acceleration of 90.
                Incubator incubator = Add<Incubator>("Incubator", special.transform);
                incubator.incubator = special;
                incubator.speed = 90f;
                incubator.acceleration = 90f;
                Fill(incubator, "egg", 2);
                Fill(incubator, "eggCompliteTop", 2);
                // Both eggs start inactive and are expected active once gathered.
                foreach (GameObject egg in incubator.egg)
                {
                    egg.SetActive(false);
                }
            });
            play.StartLevel();
            Incubator incubator = Object.FindObjectOfType<Incubator>();
            // The centre is tilted 20 degrees about x before the run, so the later check that its
            // x angle stays between 19.9 and 20.1 shows that turning kept the tilt.
            incubator.centerIncubator.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
            play.Do("click Nest", "wait 12");
            Assert.Equal(2, Res.instance.Amount(Res.egg));
            Assert.True(incubator.egg[0].activeSelf && incubator.egg[1].activeSelf);

            // One invite fills the single worker slot.
            play.Do("click IncubatorSpecial", "wait 0.3", "click specialUI/invite", "wait 4");
            Assert.True(incubator.needMove);
            Assert.NotEqual(Quaternion.identity, incubator.centerIncubator.transform.localRotation);
            // It turns about its own axis and keeps its tilt.
            Assert.InRange(incubator.centerIncubator.transform.localEulerAngles.x, 19.9f, 20.1f);
            play.Do("wait 6");
            // Six seconds later two cycles at one egg each account for the egg amount going from 2
            // to 0, and the task is counted once.
            Assert.False(incubator.eggCompliteTop[1].activeSelf);
            Assert.Equal(0, Res.instance.Amount(Res.egg));
            Assert.Equal(1, TaskService.Count(Task.growUpEggs));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void PlantedFlowerWateredTakesManureAtIntervalsAndGrows()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Tasks(Task.growFlowers);
                PlantFlower plant = Action<PlantFlower>("Plant", -4f, 1f, 1f);
                // The flower is made as its own action and set as the plant's flower.
                ManureFlower flower = plant.flower = Action<ManureFlower>("Flower", -2f, 1f, 1f);
                // oneOff is off; the test works the flower three times.
                flower.oneOff = false;
                flower.neededRes.res = new List<ResItem> { new ResItem(Res.metal, 5) };
                flower.waterSystem = Action<DoSomething>("Watering", 0f, 1f, 1f);
                // Three grow times of 2 seconds and a last grow time of 2 seconds.
                flower.growTime = new[] { 2f, 2f, 2f };
                flower.lastGrowTime = 2f;
                flower.manureIcon = Obj("ManureIcon", flower.transform, false);
                // One bud animator with four states, the last one 4 seconds long.
                flower.animators = new[] { Animator(Obj("Bud", flower.transform), Anim("State1", 1f), Anim("State2", 1f), Anim("State3", 1f), Anim("State4", 4f)) };
            });
            play.StartLevel();
            play.Do("click Plant", "wait 0.3", "click doSome", "wait 6", "wait 3");
            ManureFlower flower = Object.FindObjectOfType<ManureFlower>();
            Assert.True(flower.gameObject.activeSelf);
            Assert.False(flower.manureIcon.activeSelf);
            // After planting, the flower is active, has no manure icon and its animator runs at
            // speed 0.5.
            Assert.Equal(0.5f, flower.animators[0].speed);

            play.Do("click Watering", "wait 0.3", "click doSome", "wait 6");
            // Watering brings up the manure icon.
            Assert.True(flower.manureIcon.activeSelf);
            // Each round feeds the flower: the icon hides at once and comes back after 7 seconds
            // in rounds 1 and 2 but not after round 3, so i < 3 gives true, true, false.
            for (int i = 1; i <= 3; i++)
            {
                play.Do("click Flower", "wait 0.3", "click doSome", "wait 0.3");
                Assert.False(flower.manureIcon.activeSelf);
                play.Do("wait 7");
                Assert.Equal(i < 3, flower.manureIcon.activeSelf);
            }
            // After the last round the animator runs at speed 2 and the flowers task is counted
            // once.
            Assert.Equal(2f, flower.animators[0].speed);
            Assert.Equal(35, Res.instance.Amount(Res.metal));
            Assert.Equal(1, TaskService.Count(Task.growFlowers));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void MethaneSourcesDropMethaneThatFliesToTheBrokenShipAndCloseWhenEnough()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The methane task needs two.
                Tasks(2, Task.methane);
                Drop<DropResourceMetan>(Res.methane);
                // BrokenShip is a plain object at (10, 0, -4); the methane drops are expected to
                // pass within 3 units of it.
                At("BrokenShip", 10f, 0f, -4f);
                for (int i = 0; i < 2; i++)
                {
                    // The two sources stand at x -2 and 2, each dropping one methane when done.
                    MetanSource source = Action<MetanSource>("Metan" + i, -2f + 4f * i, 1f, 1f);
                    source.oneOff = false;
                    source.gameObject.AddComponent<DropResAfterDone>().givesRes = new List<ResItem> { new ResItem(Res.methane, 1) };
                }
            });
            play.StartLevel();
            play.Do("click Metan0", "wait 0.3", "click doSome", "wait 10");
            // After the first source the methane is 1 and the second source's collider is still
            // on.
            Assert.Equal(1, Res.instance.Amount(Res.methane));
            Assert.True(GameObject.Find("Metan1").GetComponent<Collider>().enabled);
            play.Do("click Metan1", "wait 0.3", "click doSome");
            Vector3 ship = GameObject.Find("BrokenShip").transform.position;
            float closest = float.MaxValue;
            // 500 steps of 0.02 seconds cover 10 seconds of play; the smallest distance of any
            // drop icon from the ship is kept, since a drop may exist for only part of that time.
            for (int i = 0; i < 500; i++)
            {
                play.Do("wait 0.02");
                foreach (DropResourceMetan drop in Object.FindObjectsOfType<DropResourceMetan>())
                {
                    closest = Mathf.Min(closest, Vector3.Distance(drop.icon.position, ship));
                }
            }
            Assert.True(closest < 3f);
            // By the end no drop is left, methane reads 2 and both sources have their colliders
            // off.
            Assert.Empty(Object.FindObjectsOfType<DropResourceMetan>());
            Assert.Equal(2, Res.instance.Amount(Res.methane));
            Assert.False(GameObject.Find("Metan0").GetComponent<Collider>().enabled);
            Assert.False(GameObject.Find("Metan1").GetComponent<Collider>().enabled);
            Assert.Contains("Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void CompletionSetsOffFireworksThenTheSunSetsNightFlowersBlossomAndSpotlightsComeOn()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                // The firework system does not loop.
                Add<FireworksScene>("Fireworks").fireworksPS = new[] { Ps("Firework") };
                Sunset sunset = Add<Sunset>("Sunset");
                sunset.sun = Add<Light>("Sun");
                sunset.skyColor2 = new Color32(10, 20, 60, 255);
                sunset.spotlight = new[] { Add<Light>("Spotlight", null, false) };
                NightFlower flower = Add<NightFlower>("NightFlower");
                flower.animator = Animator(flower.gameObject);
                // The flower's animator starts disabled and is expected enabled, with pollen
                // playing and its light turned green, after sunset.
                flower.animator.enabled = false;
                flower.pSystem = new[] { Ps("Pollen", flower.transform, true) };
                flower.light = Add<Light>("Glow", flower.transform, false);
                flower.lightColor = Color.green;
                sunset.nightFlower = new[] { flower };
            });
            play.StartLevel();
            play.Do("click Crystals");
            // Until waits for the firework to play after Crystals is clicked.
            Assert.True(play.Until(() => GameObject.Find("Firework").GetComponent<ParticleSystem>().isPlaying));
            play.Do("wait 1");
            Light sun = Find<Light>("Sun");
            play.Do("click Gui", "wait 2");
            // Two seconds after the Gui click the sun's intensity lies between 0.2 and 0.9.
            Assert.InRange(sun.intensity, 0.2f, 0.9f);

            play.Do("wait 12");
            // Twelve seconds later the sun is inactive.
            Assert.False(sun.gameObject.activeSelf);
            NightFlower flower = Find<NightFlower>("NightFlower");
            Assert.True(flower.animator.enabled);
            Assert.True(flower.pSystem[0].isPlaying);
            Assert.Equal(Color.green, flower.light.color);
            // The spotlight intensity is compared with 5.2 to one decimal place.
            Assert.Equal(5.2f, Find<Light>("Spotlight").intensity, 1);
            // The Color32 is converted to Color, each channel divided by 255, so it compares with
            // the float colour in the render settings.
            Assert.Equal((Color)new Color32(10, 20, 60, 255), RenderSettings.ambientSkyColor);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void HeavyRainPlaysAndLightningFlashesTheLightAndDrainsTheColour()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                Light sun = Add<Light>("Sun");
                // The sun is tagged DirectionalLight.
                sun.tag = "DirectionalLight";
                Thunder thunder = Add<Thunder>("Thunder");
                thunder.havyRain = true;
                // The thunder delay is given as the pair 4 and 5.
                thunder.delay = new Vector2(4f, 5f);
                thunder.thunderSound = new[] { Clip("Thunder1") };
                // A straight curve from 0 to 1; right after start the camera's red channel is
                // expected to be this same curve object.
                thunder.channelCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
                thunder.havyRainPS = Ps("HeavyRain", thunder.transform, true);
                thunder.cloudPS = Ps("Clouds", thunder.transform, true);
            });
            play.StartLevel();
            Thunder thunder = Object.FindObjectOfType<Thunder>();
            UnityStandardAssets.ImageEffects.ColorCorrectionCurves curves = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
            Assert.Equal(0.8f, curves.saturation);
            Assert.Same(thunder.channelCurve, curves.redChannel);
            Light sun = Find<Light>("Sun");
            // Saturation starts at 1 and intensity at 0 so that the samples set the minimum and
            // maximum; last starts at the sun's current intensity.
            float saturation = 1f, intensity = 0f, last = sun.intensity;
            int flashes = 0;
            // 200 steps of 0.02 seconds cover 4 seconds of play.
            for (int i = 0; i < 200; i++)
            {
                play.Do("wait 0.02");
                saturation = Mathf.Min(saturation, curves.saturation);
                intensity = Mathf.Max(intensity, sun.intensity);
                // Each flash of the show brightens from the default light.
                flashes += sun.intensity > last && last == thunder.defIntensity ? 1 : 0;
                last = sun.intensity;
            }
            Assert.True(saturation < 0.3f);
            Assert.True(intensity > 3f);
            Assert.True(flashes >= 2);
            // The thunder plays the one clip it was given, and the rain sound loops.
            Assert.Equal("Thunder1", thunder.aSourceThunder.clip.name);
            Assert.True(thunder.havyRainPS.isPlaying && thunder.cloudPS.isPlaying);
            Assert.True(thunder.aSourceRain.isPlaying && thunder.aSourceRain.loop);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void TruckLaunchedOnAnIntroLineDrivesToTheRecyclingAndOpensTheDustbins()
    {
        using (Play play = new Play())
        {
            // parkedDone is captured by the parked mover's OnComplete callback, so the test can
            // see that it fired during level start.
            bool parkedDone = false;
            play.Piece(level =>
            {
                WasteRecycling recycling = Action<WasteRecycling>("Recycling", 2f, 1f, 2f, "Spot1", "Spot2", "Spot3", "Spot4");
                recycling.truckAnim = Animator(Obj("Truck", recycling.transform), Anim("Open", 1f));
                recycling.dustbinAnim = new[] { Animator(Obj("Dustbin", recycling.transform), Anim("Open", 1f)) };
                recycling.mover = At("TruckBody", -10f, 0f, 3f).AddComponent<Mover>();
                MoverLauncher launcher = Add<MoverLauncher>("Launcher");
                launcher.mover = recycling.mover;
                launcher.dialogIndex = 1;
                launcher.startNode = "TruckStart";
                launcher.endNode = "TruckStop";
                // The truck route starts at x -10, z 4 with the start tag TruckStart; the branch
                // puts TruckStop at x -10 + 14 = 4.
                launcher.link = Level.Route(At("TruckRoad", -10f, 0f, 4f), "TruckStart");
                Branch(launcher.link, 14f, "TruckStop");
                // A second truck that already stands at its stop.
                MoverLauncher parked = Add<MoverLauncher>("ParkedLauncher");
                parked.mover = At("Parked", 4f, 0f, 4f).AddComponent<Mover>();
                parked.mover.OnComplete = () => parkedDone = true;
                parked.link = launcher.link;
                // Start and end are the same node, so this mover has no distance to cover; its
                // OnComplete is expected to have fired by the time StartLevel returns.
                parked.startNode = parked.endNode = "TruckStop";
            });
            play.StartLevel();
            Assert.True(parkedDone);
            WasteRecycling recycling = Object.FindObjectOfType<WasteRecycling>();
            // When the level has started the truck has left (-10, 0, 3), but recycling is not done
            // yet.
            Assert.NotEqual(new Vector3(-10f, 0f, 3f), recycling.mover.transform.position);
            Assert.False(recycling.done);
            play.Do("wait 4");
            // Four seconds later the truck is within 0.2 of (4, 0, 4), the TruckStop point, and
            // the truck's Open state plays.
            Assert.True(Vector3.Distance(new Vector3(4f, 0f, 4f), recycling.mover.transform.position) < 0.2f);
            Assert.True(recycling.done);
            Assert.True(recycling.truckAnim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
            play.Do("wait 3");
            // Three seconds later the dustbin's Open state plays.
            Assert.True(recycling.dustbinAnim[0].GetCurrentAnimatorStateInfo(0).IsName("Open"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void BridgesAndTheTruckSendTheBusesOnStopByStop()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                BusCtrl bus = Add<BusCtrl>("BusCtrl");
                bus.road = Object.FindObjectOfType<Road>();
                // The bus route starts at x -10 with one start tag for each of the three buses.
                bus.roadLink = Level.Route(At("BusRoad", -10f, 0f, 4f), "B1Start", "B2Start", "B3Start");
                // With the link at x -10, the stops fall at x -4, -2 and 0 and the end of the way
                // at x 4.
                Branch(bus.roadLink, 6f, "B1Stop1");
                Branch(bus.roadLink, 8f, "B2Stop1");
                Branch(bus.roadLink, 10f, "B1Stop2");
                Branch(bus.roadLink, 14f, "EndWay");
                bus.busMover = new Mover[3];
                for (int i = 0; i < 3; i++)
                {
                    // The buses stand at x -10 in a column at z 3, 2 and 1.
                    bus.busMover[i] = At("Bus" + i, -10f, 0f, 3f - i).AddComponent<Mover>();
                }
                Bridge bridge = Action<Bridge>("Bridge1", -6f, 1f, 2f);
                bridge.neededRes.res = new List<ResItem> { new ResItem(Res.credits, 20) };
                BridgeConstructionSequence sequence = Add<BridgeConstructionSequence>("Sequence", bridge.transform);
                sequence.anim = Animator(sequence.gameObject, Anim("Open", 2f));
                sequence.plane = Add<MeshRenderer>("Plane", sequence.transform);
                // The plane's tint alpha is set to 0.8 and is expected to be back at 0.8 once the
                // bridge is done.
                sequence.plane.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));
                sequence.fx1 = Obj("Fx1", sequence.transform, false);
                bridge.sequence = sequence;
                bus.firstBridge = bridge;
                bus.truck = Action<DoSomething>("BusTruck", -2f, 1f);
                bus.secondBridge = Action<DoSomething>("Bridge2", 2f, 1f);
            });
            play.StartLevel();
            play.Do("click Bridge1", "wait 0.3", "click doSome", "wait 3");
            BridgeConstructionSequence sequence = Object.FindObjectOfType<BridgeConstructionSequence>();
            Assert.True(sequence.plane.gameObject.activeSelf);
            Assert.True(sequence.anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
            play.Do("wait 6");
            Assert.True(sequence.fx1.activeSelf);
            Assert.Equal(0.8f, sequence.plane.material.GetColor("_TintColor").a, 1);
            Transform[] buses = { GameObject.Find("Bus0").transform, GameObject.Find("Bus1").transform, GameObject.Find("Bus2").transform };
            // After the first bridge, bus 0 stands at B1Stop1 (-4, 0, 4) while bus 1 has not left
            // (-10, 0, 2).
            Assert.True(Vector3.Distance(new Vector3(-4f, 0f, 4f), buses[0].position) < 0.2f);
            Assert.Equal(new Vector3(-10f, 0f, 2f), buses[1].position);

            play.Do("click BusTruck", "wait 0.3", "click doSome", "wait 10");
            // After the truck, bus 0 moves on to B1Stop2 at x 0 and bus 1 to B2Stop1 at x -2.
            Assert.True(Vector3.Distance(new Vector3(0f, 0f, 4f), buses[0].position) < 0.2f);
            Assert.True(Vector3.Distance(new Vector3(-2f, 0f, 4f), buses[1].position) < 0.2f);
            play.Do("click Bridge2", "wait 0.3", "click doSome", "wait 20");
            // After the second bridge all three buses stand at EndWay, x 4.
            foreach (Transform bus in buses)
            {
                Assert.True(Vector3.Distance(new Vector3(4f, 0f, 4f), bus.position) < 0.2f);
            }
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void EachStageDoneMovesTheCameraOnAndSwitchesTheFueling()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                CameraFollow follow = Camera.main.gameObject.AddComponent<CameraFollow>();
                follow.stage = new[] { Action<DoSomething>("Stage0", -2f, 1f) };
                // Index 0 keeps the camera's current position and index 1 is the target (6, 20,
                // -14), one position more than there are stages.
                follow.cameraPos = new[] { Camera.main.transform.position, new Vector3(6f, 20f, -14f) };
                follow.speed = 5f;
                follow.fuelings = new Fueling[2];
                for (int i = 0; i < 2; i++)
                {
                    follow.fuelings[i] = At("Fueling" + i, 2f * i, 0f, 1f).AddComponent<Fueling>();
                    Level.Route(follow.fuelings[i].gameObject, "W1");
                    follow.fuelings[i].maxSlots = 1;
                    // Only Fueling0 starts enabled; each fueling has one slot.
                    follow.fuelings[i].enabled = i == 0;
                }
            });
            play.StartLevel();
            CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
            Assert.True(follow.fuelings[0].CanAccept());
            play.Do("click Stage0", "wait 0.3", "click doSome", "wait 8");
            // The == operator on Vector3 compares within a small tolerance, unlike the exact
            // Assert.Equal.
            Assert.True(new Vector3(6f, 20f, -14f) == Camera.main.transform.position);
            // After the stage the first fueling no longer accepts and the second one does.
            Assert.False(follow.fuelings[0].CanAccept());
            Assert.True(follow.fuelings[1].CanAccept());
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void OnCompletionTheShipJumpsThroughItsAnimationEventsAndTheRocketFliesAway()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                GameObject ship = At("Ship", 6f, 0f, 8f);
                // The Jump clip gets 4 and then time and name pairs, from OpenBridge at 0.5 to
                // ThisIsEnd at 3.9; the animator starts disabled with Jump as its default state.
                Animator animator = Animator(ship, Anim("Jump", 4f, 0.5f, "OpenBridge", 1f, "ShipMove", 1.5f, "Boom", 2f, "CloseBridge", 2.5f, "StartLift", 3.9f, "ThisIsEnd"));
                animator.runtimeAnimatorController.defaultState = "Jump";
                animator.enabled = false;
                ShipJump jump = ship.AddComponent<ShipJump>();
                jump.sail = Obj("Sail", ship.transform);
                jump.sail.AddComponent<MeshRenderer>();
                jump.boomPS = new[] { Ps("Boom", ship.transform) };
                ShipCtrl ctrl = ship.AddComponent<ShipCtrl>();
                ctrl.shipGO = Obj("Hull", ship.transform);
                ShipAway away = At("Rocket", -6f, 0f, 8f).AddComponent<ShipAway>();
                away.FlyDelay = 1f;
                away.shipAndPart = new[] { away.gameObject.AddComponent<MeshRenderer>() };
                away.onCamera = new[] { Ps("Trail", away.transform) };
            });
            play.StartLevel();
            play.Do("click Crystals", "wait 10", "click Gui", "wait 2.5");
            ShipCtrl ctrl = Object.FindObjectOfType<ShipCtrl>();
            // After the Crystals click, the completion dialogue and 2.5 more seconds, the ship's
            // animator is still disabled.
            Assert.False(ctrl.GetComponent<Animator>().enabled);
            play.Do("wait 3");
            // Three seconds later the ship moves, the bridge part is in Close, the ship plays
            // ShipAnimation and the boom plays.
            Assert.True(ctrl.shipMoving);
            Assert.True(ctrl.bridgePart1.GetCurrentAnimatorStateInfo(0).IsName("Close"));
            Assert.True(ctrl.shipAnimator.GetCurrentAnimatorStateInfo(0).IsName("ShipAnimation"));
            Assert.True(ctrl.GetComponent<ShipJump>().boomPS[0].isPlaying);
            play.Do("wait 2");
            // Two seconds later the hull's parent is the connect point and the animator is
            // disabled again.
            Assert.Same(ctrl.conectPoint.transform, ctrl.shipGO.transform.parent);
            Assert.False(ctrl.GetComponent<Animator>().enabled);

            ShipAway away = Object.FindObjectOfType<ShipAway>();
            // The rocket ends under the camera, its local x between 38 and 40.5, casting no shadow
            // and with its trail active and playing.
            Assert.Same(Camera.main.transform, away.transform.parent);
            Assert.InRange(away.transform.localPosition.x, 38f, 40.5f);
            Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, away.shipAndPart[0].shadowCastingMode);
            Assert.True(away.onCamera[0].gameObject.activeSelf && away.onCamera[0].isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void RocketIsRaisedOnThePlatformAndLaunchesOnceTheFlyCentreIsDone()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                StartPlatform platform = Add<StartPlatform>("StartPlatform");
                platform.doSomething = Action<DoSomething>("Raise", -2f, 1f);
                platform.FlyCenter = Action<DoSomething>("FlyCenter", 2f, 1f);
                platform.start_part_0 = Obj("Part0", platform.transform);
                platform.start_part_0.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                platform.animator = Animator(platform.gameObject, Anim("Raise", 2f));
                platform.animator.runtimeAnimatorController.defaultState = "Raise";
                // The Raise clip turns Part0 from (0, 0, 90) to (330, 0, 90).
                platform.animator.runtimeAnimatorController.animationClips[0].curves = new[] { new TransformCurve { path = "Part0", property = "localEulerAngles", from = new Vector3(0f, 0f, 90f), to = new Vector3(330f, 0f, 90f) } };
                platform.animator.enabled = false;
                platform.ship = Obj("Rocket", platform.transform);
                // The speed curve rises straight from 0 to 1.
                platform.speedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
                platform.delay = 1f;
                platform.preStartPS = new[] { Ps("Smoke", platform.transform) };
                platform.onStartPS = new[] { Ps("Flame", platform.transform) };
            });
            play.StartLevel();
            play.Do("click Raise", "wait 0.3", "click doSome", "wait 8");
            StartPlatform platform = Object.FindObjectOfType<StartPlatform>();
            // == gives Unity's approximate comparison; eulerAngles reports 330 and not -30, as the
            // angles are read back in the range 0 to 360.
            Assert.True(new Vector3(330f, 0f, 90f) == platform.start_part_0.transform.eulerAngles);
            // The rocket stays at its local origin until the fly centre is done, then stands 100
            // along local z, checked to one decimal place.
            Assert.Equal(Vector3.zero, platform.ship.transform.localPosition);

            play.Do("click FlyCenter", "wait 0.3", "click doSome", "wait 8");
            Assert.Equal(100f, platform.ship.transform.localPosition.z, 1);
            Assert.True(platform.preStartPS[0].isPlaying && platform.onStartPS[0].isPlaying);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    [Fact]
    public void TrackCarriesTheEngineToItsPlaceWhileThePlatformIsBuiltAndTheCoreStarts()
    {
        using (Play play = new Play())
        {
            play.Piece(level =>
            {
                DoSomething track = Action<DoSomething>("Track", 0f, 1f, 3f);
                Level.Sounds<SPDoSomething>(track);
                MeshBuildSystem build = track.gameObject.AddComponent<MeshBuildSystem>();
                // Three build meshes, and a final state object that starts inactive and is
                // expected active at the end.
                build.states = new[] { new Mesh(), new Mesh(), new Mesh() };
                build.finalState = Obj("Final", track.transform, false);
                PlatformUpdate update = track.gameObject.AddComponent<PlatformUpdate>();
                update.buildSystem = build;
                update.platform = Obj("Platform", track.transform, false);
                update.platformState = new[] { new Mesh(), new Mesh() };
                TrackCtrl ctrl = track.gameObject.AddComponent<TrackCtrl>();
                ctrl.doSomething = track;
                // The Move clip gets 5 and the pairs 1 with EngineStartMove and 4.5 with StartPS;
                // a Start transition leads into it.
                ctrl.animator = Animator(track.gameObject, Anim("Move", 5f, 1f, "EngineStartMove", 4.5f, "StartPS"));
                ctrl.animator.runtimeAnimatorController.transitions["Start"] = "Move";
                ctrl.engine = At("Engine", -6f, 0f, 10f);
                Animator(ctrl.engine);
                // The engine starts at (-6, 0, 10) and is expected exactly at (6, 0, 10) at the
                // end.
                ctrl.endEnginePos = new Vector3(6f, 0f, 10f);
                ctrl.coreDelay = 1f;
                ctrl.freeCollider = At("TrackTop", 0f, 2f, 1f).AddComponent<FreeCollider>();
                // The free collider's box starts disabled and is expected enabled four seconds
                // into the work.
                ctrl.freeCollider.gameObject.AddComponent<BoxCollider>().enabled = false;
                ctrl.onCompletePS = new[] { Ps("Sparks", track.transform, true) };
            });
            play.StartLevel();
            play.Do("click Track", "wait 0.3", "click doSome", "wait 4");
            TrackCtrl ctrl = Object.FindObjectOfType<TrackCtrl>();
            // Four seconds in, the track's own collider is off and the platform is shown.
            Assert.False(ctrl.GetComponent<Collider>().enabled);
            Assert.True(ctrl.freeCollider.GetComponent<Collider>().enabled);
            Assert.True(GameObject.Find("Platform").activeSelf);

            play.Do("wait 8");
            // Eight seconds later the engine has no parent, stands at its end point, both Start
            // flags are set and the sparks play.
            Assert.Null(ctrl.engine.transform.parent);
            Assert.Equal(ctrl.endEnginePos, ctrl.engine.transform.position);
            Assert.True(ctrl.bladesAnimator.GetBool("Start") && ctrl.engine.GetComponent<Animator>().GetBool("Start"));
            Assert.True(ctrl.onCompletePS[0].isPlaying);
            PlatformUpdate update = ctrl.GetComponent<PlatformUpdate>();
            // The platform's mesh is the second of its two states.
            Assert.Same(update.platformState[1], update.platformMesh.mesh);
            Assert.True(GameObject.Find("Final").activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
