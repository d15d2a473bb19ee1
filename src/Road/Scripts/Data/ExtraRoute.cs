/*
 * Serializable named route of nodes, edges, goals and receivers. Its constructor adds a
 * zero-offset node 0 and a goal on that node tagged Main.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExtraRoute {
    public string name;
    public List<ExtraNode> nodes = new List<ExtraNode>();
    public List<Edge> edges = new List<Edge>();
    public List<GoalNode> goals = new List<GoalNode>();
    public List<Receiver> receivers = new List<Receiver>();

    public ExtraRoute(string name) {
        this.name = name;
        nodes.Add(new ExtraNode(Vector3.zero));
        // add main house node
        goals.Add(new GoalNode(0) {tag="Main"});
    }
}
