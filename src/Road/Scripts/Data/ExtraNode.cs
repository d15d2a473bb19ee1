/*
 * Serializable node given by an offset, with id defaulting to -1.
 */
using UnityEngine;

[System.Serializable]
public class ExtraNode {
    public Vector3 offset;
    public int id = -1;

    public ExtraNode(Vector3 offset) {
        this.offset = offset;
    }
}
