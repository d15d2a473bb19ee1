/*
 * Builds a conveyor scene and plays it in two ways. The scene has a belt route with worker spots,
 * inputs and a trunk that branches to gate ends, a MatOffset belt, and three switchers. Conveyor
 * attaches either a Conveyor component with four gates or, when a SpawnConveyor is passed, hands
 * the same belt and switchers to it. The first test invites two workers and routes items into
 * every gate. The second runs trolley waves that arrive on rails and are loaded through the
 * switchers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class ConveyorTests
{
    // Nodes of a RoadLink's route at the offsets given, with tags for goals ("S2 S3" tags one node twice) and edges.
    private static RoadLink Belt(GameObject go, (float x, float z, string tags)[] nodes, params int[] edges)
    {
        RoadLink link = Level.Route(go);
        ExtraRoute route = link.routes[0];
        for (int i = 0; i < nodes.Length; i++)
        {
            route.nodes.Add(new ExtraNode(new Vector3(nodes[i].x, 0f, nodes[i].z)));
            // Splitting on spaces gives one goal per tag, all on the same node.
            foreach (string tag in nodes[i].tags.Split(' '))
            {
                route.goals.Add(new GoalNode(i + 1) { tag = tag });
            }
        }
        // Edges are read as pairs, and a trailing unpaired value is ignored by the i + 1 bound.
        for (int i = 0; i + 1 < edges.Length; i += 2)
        {
            route.edges.Add(new Edge(edges[i], edges[i + 1]));
        }
        return link;
    }

    private static Animator Animated(GameObject go, params string[] states)
    {
        // Every named state gets a half-second animation.
        return Animator(go, System.Array.ConvertAll(states, s => Anim(s, 0.5f)));
    }

    // The conveyor: two workers' spots and their inputs, a trunk that splits in two and then in four, to four gates;
    // three switchers pick the way.
    private static MatOffset Conveyor(SpawnConveyor spawn = null)
    {
        // With a spawn given, the belt and switchers hang off the spawn's own object; otherwise a
        // fresh "Conveyor" object is made.
        GameObject go = spawn != null ? spawn.gameObject : Obj("Conveyor");
        go.transform.position = new Vector3(-6f, 0f, -4f);
        go.AddComponent<BoxCollider>();
        // Following the numbering above, 0-1 and 0-2 reach the worker spots, 3-5 and 4-5 join the
        // inputs, 5-6 is the trunk, 6-7 and 6-8 split it in two, and the last four pairs split it
        // into the four ends E4 to E7.
        Belt(go, new[] { (-1f, -1f, "W1"), (1f, -1f, "W2"), (-1f, -2f, "Input1"), (1f, -2f, "Input2"), (0f, -3f, "Out S1"), (0f, -6f, "E1 S2 S3"),
            (-2f, -8f, "E2 S4 S5"), (2f, -8f, "E3 S6 S7"), (-3f, -10f, "E4"), (-1f, -10f, "E5"), (1f, -10f, "E6"), (3f, -10f, "E7") },
            0, 1, 0, 2, 3, 5, 4, 5, 5, 6, 6, 7, 6, 8, 7, 9, 7, 10, 8, 11, 8, 12);
        MatOffset belt = Add<MatOffset>("Belt", go.transform);
        belt.activeLine = belt.nextLine = MatOffset.Line.First;
        belt.maxSpeed = 4f;
        belt.timeSlowDown = 0.5f;
        ConveyorSwitcher[] switches = new ConveyorSwitcher[3];
        for (int i = 0; i < switches.Length; i++)
        {
            // Switch1 to Switch3 sit at x = -4, 0 and 4.
            ConveyorSwitcher sw = switches[i] = Action<ConveyorSwitcher>("Switch" + (i + 1), -4f + 4f * i, 7f, 1f);
            Animated(sw.gameObject, "Turn1", "Turn2");
            sw.oneOff = false;
            sw.tool = Agent.Tool.pushButton;
        }
        GameObject item = Prefab<MeshRenderer>("Crate", false).gameObject;
        // The spawn variant returns here, so it never gets a Conveyor component, gates or worker
        // limits.
        if (spawn != null)
        {
            spawn.matOffset = belt;
            spawn.switches = switches;
            spawn.itemPrefab = item;
            return belt;
        }
        Conveyor conveyor = go.AddComponent<Conveyor>();
        conveyor.matOffset = belt;
        conveyor.switches = switches;
        conveyor.itemPrefab = item;
        conveyor.maxWorkers = 2;
        // Two items per gate, which is what the test expects in loaded once all gates are filled.
        conveyor.needed = new[] { 2, 2, 2, 2 };
        Fill(conveyor, "gatherEntityGUI", 4);
        Fill(conveyor, "gateAnim", 4);
        // Each gate's animator gets Open and Close states, and the test checks Close after a gate
        // fills.
        foreach (Animator gate in conveyor.gateAnim)
        {
            Animated(gate.gameObject, "Open", "Close");
        }
        return belt;
    }

    private static void ConveyorLevel(int level)
    {
        Tasks(4, Task.ConveyorGate);
        Conveyor();
    }

    [Fact]
    public void InvitedWorkersFeedTheConveyorAndTheSwitchersRouteItemsIntoEveryGate()
    {
        using (Play play = new Play())
        {
            play.Piece(ConveyorLevel);
            play.StartLevel();
            Conveyor conveyor = GameObject.Find("Conveyor").GetComponent<Conveyor>();
            // Selecting the conveyor, inviting two workers and waiting 15 seconds fills the first
            // gate with two items before any switch is touched.
            play.Do("click Conveyor", "wait 0.3", "click invite", "click invite", "wait 15");
            Assert.Equal(new[] { 2, 0, 0, 0 }, conveyor.loaded);
            Assert.Equal(1, TaskService.Count(Task.ConveyorGate));
            Assert.True(conveyor.gateAnim[0].GetCurrentAnimatorStateInfo(0).IsName("Close"));

            // Each switch is pressed in this order, with 10 seconds for items to run. After all
            // three, the other three gates each hold two items and the task count reaches 4.
            foreach (string sw in new[] { "Switch2", "Switch1", "Switch3" })
            {
                play.Do("click " + sw, "wait 0.3", "click doSome", "wait 10");
            }
            Assert.Equal(new[] { 2, 2, 2, 2 }, conveyor.loaded);
            Assert.Equal(4, TaskService.Count(Task.ConveyorGate));
            Assert.Contains("leftDialog/root/content: Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }

    // Rocks for three trolleys, which come by rails to the ends of the conveyor's ways: first one trolley, then two.
    private static void TrolleyLevel(int level)
    {
        Tasks(Task.loadTrolley);
        SpawnConveyor spawn = Add<SpawnConveyor>("Rocks conveyor");
        Conveyor(spawn);
        spawn.loadCount = 2;
        spawn.spawnTime = 1f;
        // The first wave uses only trolley 0, and the second uses trolleys 1 and 2, each after at
        // least 5 seconds.
        spawn.waves = new[] { new TrolleyWave { minWaitTime = 5f, available = new[] { true, false, false } }, new TrolleyWave { minWaitTime = 5f, available = new[] { false, true, true } } };
        GameObject rails = Obj("Rails");
        // The rails share the spawn's position, so their route offsets line up with the belt's.
        rails.transform.position = spawn.transform.position;
        // Numbered from 1, each pair 1-2, 3-4 and 5-6 joins a trolley's start to its load point.
        RoadLink link = Belt(rails, new[] { (-3f, -14f, "Start0"), (-3f, -11f, "Load0"), (-1f, -14f, "Start1"), (-1f, -11f, "Load1"), (2f, -14f, "Start2"), (2f, -9f, "Load2"), (0f, -20f, "End") }, 1, 2, 3, 4, 5, 6);
        spawn.trolley = new Trolley[3];
        for (int i = 0; i < 3; i++)
        {
            Trolley trolley = spawn.trolley[i] = Add<Trolley>("Trolley" + i);
            trolley.id = i;
            trolley.link = link;
            trolley.gatherGui = Add<GatherEntityGUI>("gatherGui", trolley.transform);
        }
    }

    [Fact]
    public void RocksSwitchedIntoTheWaitingTrolleysLoadEveryWave()
    {
        using (Play play = new Play())
        {
            play.Piece(TrolleyLevel);
            play.StartLevel();
            SpawnConveyor spawn = GameObject.Find("Rocks conveyor").GetComponent<SpawnConveyor>();
            play.Do("wait 3");
            // Nothing moves before the Crystals click.
            Assert.Equal(SpawnConveyor.State.none, spawn.state);

            play.Do("click Crystals", "wait 8");
            Assert.Equal(SpawnConveyor.State.moveOut, spawn.state);
            // After 8 seconds the first trolley leaves with its cargo at full scale, while trolley
            // 1's cargo is still at zero scale until it is loaded.
            Assert.Equal(Vector3.one, spawn.trolley[0].cargo.transform.localScale);
            play.Do("wait 5");
            Assert.Equal(SpawnConveyor.State.loading, spawn.state);
            Assert.Equal(Vector3.zero, spawn.trolley[1].cargo.transform.localScale);
            // Switch2 and then Switch1 send rocks toward the two trolleys of the second wave.
            play.Do("click Switch2", "wait 0.3", "click doSome", "wait 8", "click Switch1", "wait 0.3", "click doSome", "wait 12");
            Assert.True(spawn.Done);
            Assert.Equal(1, TaskService.Count(Task.loadTrolley));
            // Every trolley must end within 0.5 units of the rails' End node.
            Assert.All(spawn.trolley, t => Assert.True(Vector3.Distance(Road.instance[t.link.FirstWithTag("End").realNode], t.transform.position) < 0.5f));
            Assert.Contains("leftDialog/root/content: Отличная работа, колония растёт!", play.Do("look"));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
