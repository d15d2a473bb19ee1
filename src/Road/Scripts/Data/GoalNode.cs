using UnityEngine;

[System.Serializable]
public class GoalNode {
    // node index
    public int node;
    // node id
    public int realNode;
    // goal position offset (node center to goal center direction)
    public Vector3 direction;
    public Vector3 realDirection;
    public string tag;
    public Color color = Color.green;

    public GoalNode(int node) {
        this.node = node;
    }

    /// <summary>
    /// Prints realNode, not the node index, after the tag.
    /// </summary>
    public override string ToString() {
        return tag + ": " + realNode;
    }
}
