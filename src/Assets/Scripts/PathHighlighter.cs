/*
 * Lays a trail of decals from the main house goal toward a target node and reveals one decal every
 * delay seconds. Once all decals are shown, it destroys them about a second later. Walkable decals
 * run up to the first obstacle node, and blocked decals run beyond it. Initialize must run before
 * HighLight, because it sets home and the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathHighlighter : MonoBehaviour {

    private AgentHome home;
    public static PathHighlighter instance;
    public float step;
    public Transform walkablePrefab;
    public Transform blockedPrefab;
    private List<Transform> list = new List<Transform>();

    public void Initialize(AgentHome home) {
        instance = this;
        this.home = home;
    }

    private float liveTimer;
    private float passed;
    private bool showed;
    private float timer;
    private int cur;
    private const float delay = 0.03f;

    public void HighLight(int to) {
        if(home.mainHouse == null) {
            return;
        }

        Clear();
        this.liveTimer = 1.0f;

        // The path ignores obstacles. The loop stops i at the first obstacle index, or at
        // path.Count if there is none.
        List<int> path = Road.instance.FindPathIgnoreObstacles(home.mainHouse.goal.realNode, to);
        int point = -1;
        int i = 0;
        for(; i < path.Count; i++) {
            if(Road.instance.findNodes[path[i]].obstacle) {
                point = path[i];
                break;
            }
        }

        Vector3 offset = new Vector3(0, 0.01f, 0);
        List<Vector3> points = new List<Vector3>(i + 1);
        // Nodes 0..i are included, so the walkable trail reaches the obstacle node itself.
        for(int c = 0; c <= i && c < path.Count; c++) {
            points.Add(Road.instance[path[c]] + offset);
        }
        // An empty path still gives one decal, at the target node.
        if(points.Count == 0) {
            points.Add(Road.instance[to] + offset);
        }
        
        this.passed = 0.0f;
        // The start decal stays active. SetupPrefabs hides the others, which is why cur starts at
        // 0.
        var start = Instantiate(walkablePrefab, points[0], walkablePrefab.rotation);
        list.Add(start);
        this.showed = true;
        this.timer = delay;
        this.cur = 0;

        SetupPrefabs(points, walkablePrefab);
        if(point != -1) {
            List<Vector3> remainPath = new List<Vector3>();
            // Collection restarts at obstacle index i, so the blocked trail begins where the
            // walkable one ended.
            for(; i < path.Count; i++) {
                remainPath.Add(Road.instance[path[i]] + offset);
            }
            SetupPrefabs(remainPath, blockedPrefab);
        }
    }

    /// <summary>
    /// Places a decal every step along the polyline. The leftover distance in passed carries across
    /// segments and across both calls. For example, with step 1, passed 0.4 and a segment of 2.5,
    /// decals land at 0.6 and 1.6, and passed becomes 0.9.
    /// </summary>
    private void SetupPrefabs(List<Vector3> points, Transform prefab) {
        for(int i = 1; i < points.Count; i++) {
            Vector3 dif = (points[i] - points[i-1]);
            float distance = dif.magnitude;
            float p = 0.0f;
            // Segments too short to reach the next decal only add their length to passed.
            if(passed + distance < step) {
                passed += distance;
                continue;
            }
            
            // while (next decal is on current piece of road)
            do
            {
                // place decal
                p += step - passed;
                Vector3 position = points[i-1] + dif.normalized * p;
                this.passed = 0.0f;
                var current = Instantiate(prefab, position, prefab.rotation);
                current.gameObject.SetActive(false);
                list.Add(current);
            } while(distance - p >= step);

            passed = distance - p;
        }
    }

    void Update() {
        if(this.showed) {
            this.timer -= Time.deltaTime;
            if(this.timer <= 0.0f) {
                this.timer = delay;
                this.cur++;
                // The reveal ends after the last decal. Only then does liveTimer count down to
                // Clear.
                if(this.cur == list.Count) {
                    this.showed = false;
                    return;
                }
                list[this.cur].gameObject.SetActive(true);
            }
        }
        else if(this.liveTimer > 0) {
            this.liveTimer -= Time.deltaTime;
            if(this.liveTimer <= 0) {
                Clear();
            }
        }
    }

    private void Clear() {
        foreach(var t in list) {
            Destroy(t.gameObject);
        }
        list.Clear();
    }
}
