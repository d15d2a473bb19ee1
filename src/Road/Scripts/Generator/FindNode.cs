/*
 * Holds per-node search state for pathfinding. To fill the links, set linksNum, call
 * InitializeLinks, and then call AddLink once per link. Sort orders links by ascending distance.
 * Prepare resets closed, cost and parent before each search.
 */
using UnityEngine;

public class FindNode {
    // indicates is node obstacle
    public bool obstacle;
    // indicates is node closed
    public bool closed;
    // all distance
    public float cost;
    // connected nodes indexes
    public int[] links;
    // connected nodes distances
    public float[] distances;
    // count of links
    public int linksNum;
    // parent node for backtrack
    public int parent;
    // current links
    private int ilink;

    public FindNode() {
        closed = false;
        cost = 0.0f;
        linksNum = 0;
        ilink = 0;
        obstacle = false;
        parent = -1;
    }

    public void InitializeLinks() {
        links = new int[linksNum];
        distances = new float[linksNum];
    }

    public void AddLink(int node, float distance) {
        // Writes into the next free slot. The arrays hold exactly linksNum entries.
        links[ilink] = node;
        distances[ilink] = distance;
        ilink++;
    }

    // Bubble sort
    public void Sort() {
        for(int i = 0; i < linksNum - 1; i++) {
            for(int j = 0; j < linksNum - i - 1; j++) {
                // Swaps distance and link together so they stay paired. For example, distances 5,2
                // with links A,B become 2,5 with B,A.
                if(distances[j] > distances[j+1]) {
                    float prevCost = distances[j];
                    distances[j] = distances[j+1];
                    distances[j+1] = prevCost;

                    int prevNode = links[j];
                    links[j] = links[j+1];
                    links[j+1] = prevNode;
                }
            }
        }
    }

    public void Prepare() {
        closed = false;
        // Infinite cost marks the node as unreached until the search relaxes it.
        cost = float.PositiveInfinity;
        parent = -1;
    }
}
