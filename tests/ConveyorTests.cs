using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Build;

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
            foreach (string tag in nodes[i].tags.Split(' '))
            {
                route.goals.Add(new GoalNode(i + 1) { tag = tag });
            }
        }
        for (int i = 0; i + 1 < edges.Length; i += 2)
        {
            route.edges.Add(new Edge(edges[i], edges[i + 1]));
        }
        return link;
    }

    private static Animator Animated(GameObject go, params string[] states)
    {
        return Animator(go, System.Array.ConvertAll(states, s => Anim(s, 0.5f)));
    }

    // The conveyor: two workers' spots and their inputs, a trunk that splits in two and then in four, to four gates;
    // three switchers pick the way.
    public static MatOffset Conveyor(SpawnConveyor spawn = null)
    {
        GameObject go = spawn != null ? spawn.gameObject : Obj("Conveyor");
        go.transform.position = new Vector3(-6f, 0f, -4f);
        go.AddComponent<BoxCollider>();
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
            ConveyorSwitcher sw = switches[i] = Add<ConveyorSwitcher>("Switch" + (i + 1));
            sw.transform.position = new Vector3(-4f + 4f * i, 0f, 7f);
            sw.gameObject.AddComponent<BoxCollider>();
            Level.Route(sw.gameObject, "W1");
            Animated(sw.gameObject, "Turn1", "Turn2");
            sw.oneOff = false;
            sw.duration = 1f;
            sw.neededRes = new CallRes { workers = 1 };
            sw.tool = Agent.Tool.pushButton;
        }
        GameObject item = Prefab<MeshRenderer>("Crate", false).gameObject;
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
        conveyor.needed = new[] { 2, 2, 2, 2 };
        Fill(conveyor, "gatherEntityGUI", 4);
        Fill(conveyor, "gateAnim", 4);
        foreach (Animator gate in conveyor.gateAnim)
        {
            Animated(gate.gameObject, "Open", "Close");
        }
        return belt;
    }

    private static void ConveyorLevel(int level)
    {
        GameObject.Find("EntryPoint").GetComponent<SceneSetup>().task = new[] { new TaskItem { type = Task.ConveyorGate, need = 4 } };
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
            play.Do("click Conveyor", "wait 0.3", "click invite", "click invite", "wait 15");
            Assert.Equal(new[] { 2, 0, 0, 0 }, conveyor.loaded);
            Assert.Equal(1, TaskService.Count(Task.ConveyorGate));
            Assert.True(conveyor.gateAnim[0].GetCurrentAnimatorStateInfo(0).IsName("Close"));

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
}
