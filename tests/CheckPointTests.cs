/*
 * Builds a level piece with four checkpoint rings and one finish point, then plays it through.
 * Clicking the rings in order sends a worker along the road, through each ring, to the finish slot
 * W1. Once the second route is shown, clicking a ring outside it plays a sound and shows that
 * ring's wrong marker. Clicking D and then A sends a worker to W2 and completes the showAllWay
 * task. Rings builds the scene, Node turns a tagged road node into a world position, and Arrived
 * polls the agent list until a worker stands at a finish slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Build;
using static Play;

public class CheckPointTests
{
    // Rings A-D beside the road; the first route runs A B C D, the second D A, both to the slots of one finish point.
    private static void Rings(int level)
    {
        Tasks(Task.showAllWay);
        CheckPointCtrl ctrl = Add<CheckPointCtrl>("CheckPoints");
        ctrl.gameObject.AddComponent<CheckPointRun>();
        ctrl.task = Task.showAllWay;
        CheckPoint[] rings = new CheckPoint[4];
        for (int i = 0; i < rings.Length; i++)
        {
            // The indexer on "ABCD" names the rings RingA to RingD, and the next line places them
            // at x = -8, -4, 0 and 4, all at z = 2.
            CheckPoint ring = rings[i] = Add<CheckPoint>("Ring" + "ABCD"[i], ctrl.transform);
            ring.transform.position = new Vector3(-8f + 4f * i, 0f, 2f);
            ring.myCollider = ring.gameObject.AddComponent<BoxCollider>();
            Level.Route(ring.gameObject);
            ring.wrongRing = Add<MeshRenderer>("wrongRing", ring.transform, false).gameObject;
            ring.wayRing = Add<MeshRenderer>("wayRing", ring.transform, false).gameObject;
            ring.selectRing = Add<MeshRenderer>("selectRing", ring.transform, false).gameObject;
        }
        FinishPoint finish = Add<FinishPoint>("Finish");
        finish.transform.position = new Vector3(4f, 0f, 1f);
        finish.roadLink = Level.Route(finish.gameObject, "W1", "W2", "W3", "W4");
        // The click order uses all four rings, while the two way routes below share the finish:
        // the first passes A B C D, the second D A.
        ctrl.chackPointArrays = new[] { new CheckPointArray { cheackPoints = rings } };
        ctrl.wayPointArrays = new[]
        {
            new CheckPointArray { cheackPoints = rings, FinishPoint = finish },
            new CheckPointArray { cheackPoints = new[] { rings[3], rings[0] }, FinishPoint = finish }
        };
    }

    private static Vector3 Node(string entity, string tag)
    {
        // Finds the entity by its scene name, takes the first node of its RoadLink carrying the
        // tag, and maps that node's realNode through the road to a position.
        return Road.instance[GameObject.Find(entity).GetComponent<RoadLink>().FirstWithTag(tag).realNode];
    }

    // Waits until a worker stands at work at the finish and gives him.
    private static Agent Arrived(Play play, string slot)
    {
        // A match needs the atWork state and a distance under 0.2 units from the slot's node, so a
        // worker still walking in does not count.
        Func<Agent, bool> there = a => a.state == Agent.State.atWork && Vector3.Distance(a.transform.position, Node("Finish", slot)) < 0.2f;
        // Until polls for up to 20 seconds, and Single then fails the test if none or more than
        // one worker matches.
        Assert.True(play.Until(() => AgentService.instance.GetList().Any(there), 20f));
        return AgentService.instance.GetList().Single(there);
    }

    [Fact]
    public void RingsClickedInOrderSendWorkersAlongTheRoutesAWrongRingIsAMistake()
    {
        using (Play play = new Play())
        {
            play.Piece(Rings);
            play.StartLevel();
            string look = play.Do("look");
            // Ring numbers 1 and 4 in the look dump follow the rings' place in the first route.
            Assert.Contains("CheckPoints/RingA/number: 1", look);
            Assert.Contains("CheckPoints/RingD/number: 4", look);
            play.Do("wait 4");
            play.Do("click RingA", "click RingB", "click RingC", "click RingD");
            Agent first = Arrived(play, "W1");
            List<int> path = first.pass.path;
            // Along the road, into each ring in turn.
            Assert.All(path.Skip(1).Select((node, i) => Road.instance.HaveEdge(path[i], node)), Assert.True);
            Vector3[] rings = "ABCD".Select(r => Node("Ring" + r, "Main")).ToArray();
            // Filtering the path to ring positions must give exactly A, B, C, D in that order,
            // each once.
            Assert.Equal(rings, path.Select(n => Road.instance[n]).Where(rings.Contains));

            // The second route's rings take clicks once shown.
            play.Do("wait 3");
            // The sound is checked to be silent first, so playing after the click can only come
            // from clicking RingB, which the second route does not contain.
            Assert.False(SamplePlayer.Instance.aSource.isPlaying);
            play.Do("click RingB");
            Assert.True(SamplePlayer.Instance.aSource.isPlaying);
            Assert.True(GameObject.Find("CheckPoints/RingB").GetComponent<CheckPoint>().wrongRing.activeSelf);
            // The correct order for the second route is D and then A.
            play.Do("wait 4", "click RingD", "click RingA");
            Arrived(play, "W2");
            Assert.True(TaskService.Completed(Task.showAllWay));
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
