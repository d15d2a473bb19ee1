/*
 * Moves up to three buses along road paths between tagged goal nodes. Each bus leg is chained to
 * the completion of the first bridge, the truck or the second bridge action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BusCtrl : MonoBehaviour
{
    public RoadLink roadLink;
    public Road road;
    public Mover[] busMover;

    public DoSomething firstBridge;
    public DoSomething truck;
    public DoSomething secondBridge;

    public GameObject aSourseTrack;
    public GameObject truckGO;

    public IEnumerator BusMove(float delay, Mover busMover, string start, string end )
    {
        // The delay comes before the node lookup, so each leg's path is resolved only when the leg
        // starts.
        yield return new WaitForSeconds(delay);
        GoalNode startI = roadLink.FirstWithTag(start);
        GoalNode endI = roadLink.FirstWithTag(end);
        // The path runs between the first nodes carrying the start and end tags, and the mover
        // starts along it at once.
        List<Vector3> busPath = road.FindPathV3(startI.realNode, endI.realNode);
        busMover.MoveOnPath(busPath);
    }

    void Start()
    {
        firstBridge.OnActionComplete += () =>
        {
            StartCoroutine(BusMove(0f, busMover[0], "B1Start", "B1Stop1"));
        };
        truck.OnActionComplete += () =>
        {
            // When the truck finishes, aSourseTrack is reparented under the truck object.
            aSourseTrack.transform.SetParent(truckGO.transform);
            StartCoroutine(BusMove(2f, busMover[0], "B1Stop1", "B1Stop2"));
            StartCoroutine(BusMove(0f, busMover[1], "B2Start", "B2Stop1"));
        };
        secondBridge.OnActionComplete += () =>
        {
            StartCoroutine(BusMove(0f, busMover[0], "B1Stop2", "EndWay"));
            // Delays of 0, 3.5 and 9.5 seconds stagger the three buses toward the shared EndWay
            // node.
            StartCoroutine(BusMove(3.5f, busMover[1], "B2Stop1", "EndWay"));
            StartCoroutine(BusMove(9.5f, busMover[2], "B3Start", "EndWay"));
        };
    }
}
