/*
 * Serializable pair of node indices that one edge joins.
 */
using UnityEngine;

[System.Serializable]
public class Edge {
    
    public int node1;
    public int node2;

    public Edge(int node1, int node2) {
        this.node1 = node1;
        this.node2 = node2;
    }
}
