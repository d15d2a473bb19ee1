/*
 * Holds a road graph of positioned nodes and undirected edges that refer to nodes by index. At
 * startup it extends the graph with the routes carried by every RoadLink in the scene, then
 * answers shortest-path queries. Initialize must run before any search, because it appends the
 * route nodes and then builds findNodes, which holds the per-node adjacency and search state.
 * FindPath is a Dijkstra-style search whose open list is a plain list scanned for the lowest cost.
 * It shares target, heap, way and findNodes across calls, so two searches must not interleave.
 */
using System.Collections.Generic;
using UnityEngine;

public class Road : MonoBehaviour
{
    public bool optimized = true;
    public bool drawInPlayMode;

    public static Road instance;
    /// <summary>
    /// Holds every RoadLink found by Initialize. CheckWays and InitializeLinks walk this array, so
    /// both depend on Initialize having run.
    /// </summary>
    private RoadLink[] links;

    public static bool ignoreObstacles;

    public List<Node> nodes = new List<Node>();
    public List<Edge> edges = new List<Edge>();

    /// <summary>
    /// Indexed the same way as nodes and sized to nodes.Count near the end of Initialize. It holds
    /// the links, distances, cost, parent and the closed and obstacle flags that the search uses.
    /// </summary>
    public FindNode[] findNodes;
    /// <summary>
    /// Holds the current search result. PrepareToFind replaces it with a new list, so a list that
    /// FindPath has already returned is not altered by later searches.
    /// </summary>
    private List<int> way = new List<int>();
    /// <summary>
    /// An unordered open list. AddToHeap does not check for duplicates, so a node whose cost drops
    /// twice can appear in it more than once.
    /// </summary>
    private List<int> heap = new List<int>();
    private int target;
    private bool isFind;

    private int testFrom = -1;

    public Vector3 this[int id] { get { return nodes[id].position; } }

    /// <summary>
    /// Debug tool. The first L press over Ground stores the nearest node. The second press runs 500
    /// searches from that stored node to the newly picked one, then logs the value Profiler.Stop
    /// returns as milliseconds, along with the path cost and point count.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            RaycastHit hit;

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit,
                                999f, LayerMask.GetMask("Ground")))
            {
                int nearestNode = NearestNode(hit.point);

                if (testFrom == -1)
                    testFrom = nearestNode;
                else
                {
                    Profiler.Start();

                    for (int i = 0; i < 500; i++)
                        FindPath(nearestNode, new PathPosition(testFrom, testFrom, nodes[testFrom].position));

                    double time = Profiler.Stop();
                    Debug.LogFormat("Time={0:0.00} ms, Distance={1}, points={2}.", time,
                        findNodes[nearestNode].cost, way.Count);

                    testFrom = -1;
                }
            }
        }

        if(drawInPlayMode)
        {
            foreach(Edge e in edges)
            {
                Debug.DrawLine(nodes[e.node1].position, nodes[e.node2].position, Color.black);
            }

            for (int i = 1; i < way.Count; i++)
            {
                Debug.DrawLine(nodes[way[i - 1]].position, nodes[way[i]].position, Color.green);
            }
        }
    }

    public void CheckWays()
    {
        foreach(RoadLink l in links)
            l.CheckWay();
    }

    public void SetObstacle(int node)
    {
        findNodes[node].obstacle = true;
    }

    /// <summary>
    /// Reopens the node, then asks every RoadLink to recheck reachability, since clearing the node
    /// may open a way.
    /// </summary>
    public void ClearObstacle(int node)
    {
        instance.findNodes[node].obstacle = false;
        CheckWays();
    }

    #region Initialize

    /// <summary>
    /// The order of steps matters. Receiver attachment points are resolved for all routes before
    /// any route node is added. findNodes is sized only after every node exists. Link counts are
    /// tallied before InitializeLinks is called on each FindNode, and links are added first and
    /// sorted last.
    /// </summary>
    public void Initialize()
    {
        instance = this;

        links = FindObjectsOfType<RoadLink>();

        // This pass runs first so that NearestNode sees only the nodes the graph had before any
        // route was added; as a result, a receiver never attaches to another route's node.
        foreach(RoadLink l in links)
        {
            foreach(ExtraRoute r in l.routes)
            {
                FindAdjacentForReceiver(r, l.transform);
            }
        }

        foreach (RoadLink l in links)
        {
            foreach (ExtraRoute r in l.routes)
            {
                CreateRoute(r, l.transform);
            }
        }

        findNodes = new FindNode[nodes.Count];
        for (int i = 0; i < findNodes.Length; i++)
            findNodes[i] = new FindNode();

        foreach (Edge e in edges)
        {
            findNodes[e.node1].linksNum++;
            findNodes[e.node2].linksNum++;
        }

        foreach (FindNode fn in findNodes)
        {
            fn.InitializeLinks();
        }

        foreach (Edge e in edges)
        {
            float dist = Vector3.Distance(nodes[e.node1].position, nodes[e.node2].position);
            findNodes[e.node1].AddLink(e.node2, dist);
            findNodes[e.node2].AddLink(e.node1, dist);
        }

        foreach (FindNode fn in findNodes)
        {
            fn.Sort();
        }
    }

    public void InitializeLinks(AgentHome home)
    {
        foreach (RoadLink l in links)
            l.Initialize(home);
    }

    /// <summary>
    /// Converts each receiver's route-local offset to world space, then records the closest
    /// existing graph node as the point where CreateRoute will join the route.
    /// </summary>
    void FindAdjacentForReceiver(ExtraRoute route, Transform tr)
    {
        foreach (Receiver r in route.receivers)
        {
            Vector3 pos = PositionByOffset(tr, route.nodes[r.node].offset);
            r.adjacent = NearestNode(pos);
        }
    }

    /// <summary>
    /// Route nodes get global ids from AddNode in route order, and route-local edge indices are
    /// translated through those ids. Receivers are then joined to their adjacent node, and goals
    /// learn their global node.
    /// </summary>
    void CreateRoute(ExtraRoute route, Transform tr)
    {
        for (int n = 0; n < route.nodes.Count; n++)
            route.nodes[n].id = AddNode(PositionByOffset(tr, route.nodes[n].offset));

        foreach (Edge e in route.edges)
            AddEdge(route.nodes[e.node1].id, route.nodes[e.node2].id);

        foreach (Receiver r in route.receivers)
        {
            AddEdge(route.nodes[r.node].id, r.adjacent);
        }


        foreach (GoalNode g in route.goals)
        {
            g.realNode = route.nodes[g.node].id;

            if(g.direction != Vector3.zero)
                g.realDirection = RotateDirection(g.direction, tr.rotation);
        }
    }

    #endregion

    #region Find

    public List<Vector3> PathIdToV3(List<int> pathId)
    {
        List<Vector3> result = new List<Vector3>(pathId.Count);

        for (int i = 0; i < pathId.Count; i++)
        {
            result.Add(nodes[pathId[i]].position);
        }

        return result;
    }

    public List<Vector3> FindPathV3(int source, int target)
    {
        List<int> path = FindPath(target, new PathPosition(source, source, Vector3.zero));
        return path == null ? null : PathIdToV3(path);
    }

    public List<int> FindPath(int source, int target)
    {
        return FindPath(target, new PathPosition(source, source, Vector3.zero));
    }

    public List<int> FindPathIgnoreObstacles(int source, int target)
    {
        ignoreObstacles = true;
        List<int> path = FindPath(target, new PathPosition(source, source, Vector3.zero));
        ignoreObstacles = false;

        return path;
    }

    /// <summary>
    /// Returns null for an out-of-range target, or when the open list runs dry before the target is
    /// reached. When pathPos.Staying is true, previous is the start at cost 0 and next is the first
    /// node opened. Otherwise, previous and next both start at their straight-line distance from
    /// pathPos.position.
    /// </summary>
    public List<int> FindPath(int target, PathPosition pathPos)
    {
        if (target < 0 || target >= nodes.Count)
            return null;

        this.target = target;

        PrepareToFind();

        if (pathPos.Staying)
        {
            findNodes[pathPos.previous].cost = 0;
            if (pathPos.previous == target)
            {
                isFind = true;
            }
            else
            {
                AddToHeap(pathPos.next);
            }
        }
        else
        {
            findNodes[pathPos.previous].cost = Vector3.Distance(nodes[pathPos.previous].position, pathPos.position);
            findNodes[pathPos.next].cost = Vector3.Distance(nodes[pathPos.next].position, pathPos.position);

            // If either end node is the target, the result is just [target] and no search runs.
            if (pathPos.previous == target || pathPos.next == target)
            {
                way.Add(target);
                isFind = true;
            }
            else
            {
                // Both ends are marked closed so neither can relax the other, but both are still
                // pushed and are expanded when popped.
                findNodes[pathPos.previous].closed = true;
                findNodes[pathPos.next].closed = true;

                AddToHeap(pathPos.previous);
                AddToHeap(pathPos.next);
            }
        }

        while (!isFind)
        {
            int next = PopNearestFromHeap();
            if (next == -1)
            {
                return null;
            }

            if (next == target)
                Trace(target);
            else if (optimized)
                ProcessNodeOpt(next);
            else
                ProcessNode(next);

            findNodes[next].closed = true;
        }

        return way;
    }

    void PrepareToFind()
    {
        isFind = false;
        way = new List<int>();
        heap.Clear();
        foreach (FindNode fn in findNodes)
            fn.Prepare();
    }

    void ProcessNode(int node)
    {
        for (int i = 0; i < findNodes[node].linksNum; i++)
        {
            if (!findNodes[findNodes[node].links[i]].closed)
            {
                ProcessAdjacent(node, i);
            }
        }
    }

    /// <summary>
    /// Relaxes one edge. If going through node is cheaper, the neighbour takes the new cost and
    /// records node as its parent. The target is queued even when it is an obstacle, so a blocked
    /// goal node stays reachable. Other obstacle nodes keep the improved cost but are never queued.
    /// </summary>
    void ProcessAdjacent(int node, int i)
    {
        int adj = findNodes[node].links[i];
        float dist = findNodes[node].cost + findNodes[node].distances[i];
        if (dist < findNodes[adj].cost)
        {
            findNodes[adj].cost = dist;
            findNodes[adj].parent = node;

            if (adj == target)
            {
                AddToHeap(adj);
                return;
            }

            if (Walkable(adj))
            {
                AddToHeap(adj);
            }
        }
    }

    /// <summary>
    /// Skips through chains of nodes that have exactly two links. Example: node has cost 5; its
    /// neighbour B (two links) is 3 away; B's next node C (two links) is 4 further on; and C leads
    /// to junction D. The walk closes B and C, sets B.parent = node and C.parent = B, and sums 3 +
    /// 4 = 7. It then queues only C, with cost 5 + 7 = 12. A chain that ends at a dead end or a
    /// closed node is closed without queuing anything.
    /// </summary>
    void ProcessNodeOpt(int node)
    {
        for (int i = 0; i < findNodes[node].linksNum; i++)
        {
            int next = findNodes[node].links[i];
            if (findNodes[next].closed)
                continue;

            if (next == target || findNodes[next].linksNum != 2)
            {
                ProcessAdjacent(node, i);
            }
            else
            {
                if (!Walkable(next))
                    continue;

                findNodes[next].parent = node;

                float dist = findNodes[node].distances[i];

                int previous = node;
                int current = next;

                while (true)
                {
                    findNodes[current].closed = true;

                    if (findNodes[current].linksNum == 1)
                        break;

                    int back = findNodes[current].links[0] == previous ? 1 : 0;
                    int nNext = findNodes[current].links[back];

                    if (findNodes[nNext].closed)
                        break;

                    if (nNext == target || findNodes[nNext].linksNum > 2)
                    {
                        findNodes[current].cost = findNodes[node].cost + dist;
                        AddToHeap(current);
                        break;
                    }

                    findNodes[nNext].parent = current;
                    dist += findNodes[current].distances[back];

                    // An obstacle ends the walk after its parent has been set, but it is neither
                    // queued nor given a cost.
                    if (!Walkable(nNext))
                        break;

                    previous = current;
                    current = nNext;
                }
            }
        }
    }

    /// <summary>
    /// Follows parent links from node back to a node whose parent is -1, then reverses the list so
    /// that way runs from start to target. After more than 999 steps it logs an error and stops
    /// instead of looping forever.
    /// </summary>
    void Trace(int node)
    {
        isFind = true;

        way.Add(node);

        int error = 0;
        while (findNodes[node].parent != -1)
        {
            node = findNodes[node].parent;

            way.Add(node);
            error++;

            if (error > 999)
            {
                Debug.LogError("Infinity cycle");
                break;
            }
        }

        way.Reverse();
    }

    bool Walkable(int node)
    {
        return ignoreObstacles || !findNodes[node].obstacle;
    }

    void AddToHeap(int node)
    {
        heap.Add(node);
    }

    /// <summary>
    /// A linear scan for the lowest cost, where ties go to the earlier entry. Nodes with infinite
    /// cost are never chosen. If no node qualifies, id stays at -1, Remove finds nothing, and
    /// FindPath treats -1 as no path.
    /// </summary>
    int PopNearestFromHeap()
    {
        float min = float.PositiveInfinity;
        int id = -1;

        for (int i = 0; i < heap.Count; i++)
        {
            int n = heap[i];
            if (findNodes[n].cost < min)
            {
                min = findNodes[n].cost;
                id = n;
            }
        }

        heap.Remove(id);

        return id;
    }
    #endregion

    #region Helpers

    public static Vector3 PreciseGroundPosition(Vector3 position)
    {
        Vector3 point;
        if (MyRaycast(new Ray(new Vector3(position.x, 30f, position.z), Vector3.down), out point))
            position = point;
        return position;
    }

    /// <summary>
    /// Returns false only when the physics raycast against the Ground layer misses. After a hit,
    /// each Ground-layer object whose renderer bounds meet the ray gets a temporary MeshCollider
    /// built from its MeshFilter mesh. A hit within 99 units that lies higher than the current
    /// point replaces that point, and the collider is destroyed straight away.
    /// </summary>
    static bool MyRaycast(Ray ray, out Vector3 point)
    {
        point = Vector3.zero;
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 999f, LayerMask.GetMask("Ground")))
        {
            point = hit.point;
        }
        else
            return false;


        GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
        List<GameObject> gRoad = new List<GameObject>();
        int GroundLayer = LayerMask.NameToLayer("Ground");

        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].layer == GroundLayer)
                gRoad.Add(objects[i]);
        }

        for (int i = 0; i < gRoad.Count; i++)
        {
            MeshRenderer mesh = gRoad[i].GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                if (mesh.bounds.IntersectRay(ray))
                {
                    MeshFilter filter = gRoad[i].GetComponent<MeshFilter>();
                    MeshCollider col = filter.gameObject.AddComponent<MeshCollider>();
                    col.sharedMesh = filter.sharedMesh;

                    if (col.Raycast(ray, out hit, 99f)
                        && hit.point.y > point.y)
                    {
                        point = hit.point;
                    }

                    DestroyImmediate(col);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Maps a world position into origin's local space, including scale. PositionByOffset is its
    /// inverse, so with a non-zero scale, PositionByOffset(t, OffsetByPosition(t, p)) gives back p.
    /// </summary>
    public static Vector3 OffsetByPosition(Transform origin, Vector3 position)
    {
        Matrix4x4 matrix = Matrix4x4.TRS(origin.position, origin.rotation, origin.localScale);
        matrix = matrix.inverse;
        return matrix.MultiplyPoint3x4(position);
    }

    public static Vector3 PositionByOffset(Transform origin, Vector3 offset)
    {
        return Matrix4x4.TRS(origin.position, origin.rotation, origin.localScale).MultiplyPoint3x4(offset);
    }

    public static Vector3 RotateDirection(Vector3 direction, Quaternion rotation)
    {
        return Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one).MultiplyPoint3x4(direction);
    }

    public static Vector3 RevRotateDirection(Vector3 direction, Quaternion rotation)
    {
        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
        matrix = matrix.inverse;
        return matrix.MultiplyPoint3x4(direction);
    }

    public static Vector3 GroundPosition(Vector3 position)
    {
        RaycastHit hit;
        if (Physics.Raycast(new Vector3(position.x, 30f, position.z), Vector3.down, out hit,
                                999f, LayerMask.GetMask("Ground")))
        {
            position = new Vector3(position.x, hit.point.y, position.z);
        }
        return position;
    }

    #endregion

    #region Build

    /// <summary>
    /// Searches all nodes by brute force. Returns -1 for an empty graph, and on equal distances the
    /// lower index wins.
    /// </summary>
    public int NearestNode(Vector3 source)
    {
        int nearest = -1;
        float min = float.PositiveInfinity;

        for (int i = 0; i < nodes.Count; i++)
        {
            float distance = Vector3.Distance(nodes[i].position, source);
            if (distance < min)
            {
                nearest = i;
                min = distance;
            }
        }

        return nearest;
    }

    public int AddNode(Vector3 position)
    {
        nodes.Add(new Node(position));
        return nodes.Count - 1;
    }

    /// <summary>
    /// Removes the node and every edge touching it, then decrements the edge indices above it.
    /// Example: deleting node 2 turns edge (3,5) into (2,4).
    /// </summary>
    public void DeleteNode(int node)
    {
        nodes.RemoveAt(node);

        edges.RemoveAll(e => { return e.node1 == node || e.node2 == node; });

        for (int i = 0; i < edges.Count; i++)
        {
            if (edges[i].node1 > node)
                edges[i].node1--;

            if (edges[i].node2 > node)
                edges[i].node2--;
        }
    }

    public bool HaveEdge(int node1, int node2)
    {
        for (int i = 0; i < edges.Count; i++)
        {
            if ((edges[i].node1 == node1 && edges[i].node2 == node2)
                || (edges[i].node1 == node2 && edges[i].node2 == node1))
            {
                return true;
            }
        }

        return false;
    }

    public void AddEdge(int node1, int node2)
    {
        edges.Add(new Edge(node1, node2));
    }

    /// <summary>
    /// Removes every matching edge in either direction. The i-- keeps the loop from skipping the
    /// element that slides into the removed slot.
    /// </summary>
    public void DeleteEdge(int node1, int node2)
    {
        for (int i = 0; i < edges.Count; i++)
        {
            if ((edges[i].node1 == node1 && edges[i].node2 == node2)
                || (edges[i].node1 == node2 && edges[i].node2 == node1))
            {
                edges.RemoveAt(i);
                i--;
            }
        }
    }
    #endregion
}
