using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoadTests
{
    // From a to d by a short way over b or a long one over c, and a node e that no edge reaches.
    private static Road TwoWays()
    {
        Road road = new GameObject("Road").AddComponent<Road>();
        foreach (Vector3 p in new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 1), new Vector3(1, 0, -3), new Vector3(2, 0, 0), new Vector3(9, 0, 9) })
        {
            road.AddNode(p);
        }
        // a–b–d is about 1.41 + 1.41 = 2.83 long and a–c–d about 3.16 + 3.16 = 6.32, so the way
        // over b is the short one. Initialize comes after all edges are added.
        road.AddEdge(0, 1);
        road.AddEdge(1, 3);
        road.AddEdge(0, 2);
        road.AddEdge(2, 3);
        road.Initialize();
        return road;
    }

    [Fact]
    public void FindPathTakesTheShortestWayAndNoneToAnUnlinkedNode()
    {
        using (Play play = new Play())
        {
            Road road = TwoWays();
            road.drawInPlayMode = true;
            play.Do("wait 0.1");
            Assert.DoesNotContain("Exception", play.Log);
            Assert.Equal(new List<int> { 0, 1, 3 }, road.FindPath(0, 3));
            Assert.Equal(new List<Vector3> { road[0], road[1], road[3] }, road.FindPathV3(0, 3));
            // Node e has no edge, so both searches give null rather than an empty list.
            Assert.Null(road.FindPath(0, 4));
            Assert.Null(road.FindPathV3(0, 4));

            road.SetObstacle(1);
            Assert.Equal(new List<int> { 0, 2, 3 }, road.FindPath(0, 3));
            // The obstacle on b turns the search over c, except for the search that ignores
            // obstacles.
            Assert.Equal(new List<int> { 0, 1, 3 }, road.FindPathIgnoreObstacles(0, 3));

            // A node f one unit past c, with a long edge from b: b is closer to a, yet the way over c is shorter.
            int f = road.AddNode(new Vector3(1, 0, -4));
            // a–b–f is about 1.41 + 5 = 6.41 long, and a–c–f about 3.16 + 1 = 4.16.
            road.AddEdge(1, f);
            road.AddEdge(2, f);
            road.Initialize();
            Assert.Equal(new List<int> { 0, 2, f }, road.FindPath(0, f));
        }
    }
}
