/*
 * Serializable receiver at a node, with an adjacent index and radius.
 */
using System;
using UnityEngine;

[Serializable]
public class Receiver {
    public int node;
    public int adjacent;
    public float radius = 1.0f;

    public Receiver(int node) {
        this.node = node;
    }
}
