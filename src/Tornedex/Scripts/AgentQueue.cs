/*
 * Keeps a first-in, first-out list of agents waiting to leave, releasing at most one per delay
 * interval each time its owner ticks it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AgentQueue
{
    List<Agent> list = new List<Agent>();
    float timer;
    float delay;

    public AgentQueue(float delay)
    {
        this.delay = delay;
    }

    public void Add(Agent agent)
    {
        list.Add(agent);
    }

    public void Remove(Agent agent)
    {
        // Removing an agent that is not in the list only logs a warning.
        if (!list.Remove(agent))
        {
            Debug.LogWarning("There is no such worker " + agent.name + " to remove from queue");
            return;
        }
    }

    public void Update()
    {
        // With delay 0.4, the timer resets after each release, and the next agent goes on the
        // first tick where the timer is at or below zero. An empty queue lets the timer run down,
        // so the next arrival leaves on the following tick.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        if (list.Count > 0 && timer <= 0)
        {
            timer = delay;
            list[0].YourTurn();
            list.RemoveAt(0);
        }
    }
}
