/*
 * Component pairing a RoadLink with an array of node ids.
 */
using UnityEngine;

public class LinkNodes : MonoBehaviour {
    public RoadLink link;
    public int[] nodesId;
}
