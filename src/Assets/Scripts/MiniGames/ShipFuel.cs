/*
 * A gatherable fuel load: an arriving agent is put to work holding this object's first child as
 * baggage, and once gathering completes each waiting agent walks to the ship node tagged loadNode.
 * There it puts the baggage down, the ship accepts loadType after half a second, the agent goes
 * home and this object is deactivated.
 */
using System.Collections;
using UnityEngine;

public class ShipFuel : GatherEntity
{
    public int loadType;
    public string loadNode;
    public Ship ship;

    protected override void OnGatherComplete()
    {
        foreach (var item in waitList.GetEnumerable())
        {
            var node = ship.Link.FirstWithTag(loadNode);

            AgentService.instance.FindPathToNode(node.realNode, item);
            item.DoWork(OnComeToShip, Agent.Tool.baggage, node);
        }
    }

    public override void OnAgentCome(Agent agent)
    {
        waitList.Come(agent);
        agent.SetStateManually(Agent.State.atWork);

        agent.body.inventory.SetBaggageTool(new AgentTool(transform.GetChild(0).gameObject, agent.body.HandBone));
        agent.body.TakeTool(Agent.Tool.baggage);
    }

    private void OnComeToShip(Agent agent)
    {
        agent.SetStateManually(Agent.State.atWork);
        StartCoroutine(PutBaggage(agent));
    }

    private IEnumerator PutBaggage(Agent agent)
    {
        agent.body.PutToolForMove();
        yield return new WaitForSeconds(0.5f);

        ship.Accept(loadType);
        waitList.Remove(agent);

        agent.body.TakeTool(Agent.Tool.none);
        agent.ReturnToHome();

        gameObject.SetActive(false);
    }
}
