/*
 * Decides where agents park and when they may leave, in two modes chosen by whether a MainHouse
 * exists in the scene. With a main house, every agent's spot is the house goal, and departures go
 * through a timed AgentQueue ticked in Update. Without one, agents spread over Fueling stations,
 * each mapping its spots to the agent occupying them, and an agent leaves at once after giving up
 * its spot. Initialize must run before any other call, since it creates the queue and looks up the
 * house or the stations.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentHome : MonoBehaviour
{
    public MainHouse mainHouse;
    public Fueling[] fueling;

    private AgentQueue queue;

    public bool MainHouseExist => mainHouse != null;

    public void Initialize()
    {
        // 0.4 is the delay in seconds between two agents leaving the queue.
        queue = new AgentQueue(0.4f);
        mainHouse = FindObjectOfType<MainHouse>();
        if (!MainHouseExist)
        {
            // The station list is only filled when there is no main house; every station-mode path
            // below reads it.
            fueling = FindObjectsOfType<Fueling>();
        }
    }

    public void AddToQueue(Agent agent)
    {
        if (MainHouseExist)
        {
            queue.Add(agent);
        }
        else
        {
            // Freeing the spot before YourTurn lets another agent claim it while this one is away.
            ReleaseSpot(agent);
            agent.YourTurn();
        }
    }

    /// <summary>
    /// Finds the station whose spot map has the agent's spot as a key, then clears that entry and
    /// the agent's spot; a spot found in no station is logged and left unchanged.
    /// </summary>
    public void ReleaseSpot(Agent agent)
    {
        if (MainHouseExist)
            return;
        Fueling currentFueling = null;
        foreach (var fuel in fueling)
        {
            if (fuel.spots.ContainsKey(agent.spot))
            {
                currentFueling = fuel;
                break;
            }
        }

        if (currentFueling == null)
        {
            Debug.LogError("Can't find fuel with agent.");
            return;
        }
        currentFueling.spots[agent.spot] = null;
        agent.spot = null;
    }

    public void RemoveFromQueue(Agent agent)
    {
        if (MainHouseExist)
        {
            queue.Remove(agent);
        }
    }

    /// <summary>
    /// In house mode, checks for a path from the house goal; otherwise returns true as soon as any
    /// enabled station has a path to mainNode, and false when none does or none is enabled.
    /// </summary>
    public bool ExistWay(int mainNode)
    {
        if (MainHouseExist)
        {
            return Road.instance.FindPath(mainHouse.goal.realNode, mainNode) != null;
        }
        foreach (var fuel in fueling)
        {
            if (!fuel.enabled)
                continue;
            if (Road.instance.FindPath(fuel.Link.main.realNode, mainNode) != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// In station mode, a station is a candidate only if it can accept an agent and has a path from
    /// the agent's previous node. The winner has the lowest cost, read from Road.findNodes right
    /// after that station's FindPath call. Example: costs 5 then 3 pick the second station; on a
    /// tie the first one seen stays.
    /// </summary>
    public void AssignSpot(Agent agent)
    {
        if (MainHouseExist)
        {
            agent.spot = mainHouse.goal;
        }
        else
        {
            Fueling currentFueling = null;
            float cost = float.PositiveInfinity;
            foreach (var fuel in fueling)
            {
                if (!fuel.CanAccept() || Road.instance.FindPath(agent.pass.previous, fuel.Link.main.realNode) == null)
                    continue;
                var newCost = Road.instance.findNodes[fuel.Link.main.realNode].cost;
                if (currentFueling == null || newCost < cost)
                {
                    cost = newCost;
                    currentFueling = fuel;
                }
            }

            if (currentFueling == null)
            {
                Debug.LogError("Can't find fuel with free spot or with existing way.");
                return;
            }
            agent.spot = currentFueling.GetFreeSpot();
            if (agent.spot == null)
            {
                Debug.LogError("Can't find free spot.");
                return;
            }

            // Recording the agent in the spot map is what later lets ReleaseSpot find and free it.
            currentFueling.spots[agent.spot] = agent;
        }
    }

    void Update()
    {
        // The queue only advances while the game is not paused, so paused time does not count
        // toward the delay.
        if (!Game.Paused && MainHouseExist)
        {
            queue.Update();
        }
    }
}
