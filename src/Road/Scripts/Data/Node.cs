/*
 * Serializable wrapper holding a single node position in space.
 */
using UnityEngine;

[System.Serializable]
public class Node {

    public Vector3 position;

    public Node(Vector3 position) {
        this.position = position;
    }
}
