/*
 * Keeps fueling slots, one per goal node tagged W1 up to the number maxSlots, each holding its
 * agent or null when free. CanAccept and GetFreeSpot look for a null slot. SwitchToAnotherFueling
 * hands work over by disabling this station, enabling the other and sending every occupant home.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fueling : Entity {

    public int workers;
    public int maxSlots;

    public Dictionary<GoalNode, Agent> spots = new Dictionary<GoalNode, Agent>();

    public override void Initialize()
    {
        base.Initialize();
        for (int i = 0; i < maxSlots; i++)
        {
            GoalNode goal = Link.FirstWithTag("W" + (i + 1).ToString());
            // Add throws if two tags give the same node.
            spots.Add(goal, null);
        }
    }

    public void SwitchToAnotherFueling(Fueling another)
    {
        enabled = false;
        another.enabled = true;
        foreach (var spot in spots)
        {
            if (spot.Value != null)
            {
                spot.Value.ReturnToHome();
            }
        }
        // Iterates a copy of the keys, since assigning through the indexer while enumerating the
        // dictionary itself invalidates the enumerator.
        foreach (var goal in new List<GoalNode>(spots.Keys))
        {
            spots[goal] = null;
        }
    }

    protected override void UpdateLogic()
    {
    }

    public bool CanAccept()
    {
        // A disabled station never accepts, even with free slots.
        if (enabled == false)
            return false;
        foreach (var spot in spots)
        {
            if (spot.Value == null)
                return true;
        }
        return false;
    }

    public GoalNode GetFreeSpot()
    {
        foreach (var spot in spots)
        {
            if (spot.Value == null)
                return spot.Key;
        }
        return null;
    }
}
