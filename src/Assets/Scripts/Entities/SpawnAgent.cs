/*
 * Holds a blocked agent here from Start, then releases it to idle and adds one to the
 * liberate-workers task when the way clears.
 */
using UnityEngine;

public class SpawnAgent : Entity
{
    Agent agent;

    void Start()
    {
        AgentService.instance.AddAgent(Link.main);
        // Takes the agent that AddAgent has just created.
        agent = AgentService.instance.LastCreated();
        agent.SetStateManually(Agent.State.blocked);
        agent.body.Show();
        agent.body.PlayIdleWithOffset();
    }
    protected override void UpdateLogic()
    {
    }

    public override void WayIsClear()
    {
        agent.SetStateManually(Agent.State.idle);
        agent.body.SetRandomIdleParam();
        agent.body.ToIdleHello();

        TaskService.Add(Task.liberateWorkers, 1);
    }
}
