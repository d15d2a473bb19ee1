/*
 * A trash pile whose gathering sends workers and raises removeTrash; on completion each waiting
 * agent carries a box to a truck spot of the WasteRecycling factory. There the dustbin animation
 * plays, resources drop after two seconds, the clear-all-trash task is credited, and once that
 * task is complete removeAllTrash is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trash : GatherEntity
{
    public WasteRecycling factory;

    protected override void SendWorkers()
    {
        base.SendWorkers();
        EventManager.Add(this, GameEvent.removeTrash);
    }

    protected override void OnGatherComplete()
    {
        OnActionComlete();

        foreach (var item in waitList.GetEnumerable())
        {
            TruckSpot spot = factory.GetMySpot();
            spot.holding = item;

            AgentService.instance.FindPathToNode(spot.goal.realNode, item);
            item.DoWork(a => StartCoroutine(TakeOutTrash(a, spot)), Agent.Tool.trashBox, spot.goal);

            // For each agent sent, the pile is hidden when no state remains, otherwise it sinks
            // half a unit to show it has shrunk.
            if (state <= 0)
                GetComponent<MeshRenderer>().enabled = false;
            else
                transform.Translate(0, -0.5f, 0);
        }

        CompleteParticleSystem();
    }

    private IEnumerator TakeOutTrash(Agent agent, TruckSpot spot)
    {
        agent.ToWorkState();
        factory.dustbinAnim[spot.id].Play("Take");

        yield return new WaitForSeconds(2);

        factory.dustbinAnim[spot.id].Play("TakeRev");
        spot.holding = null;

        DropService.Drop(factory.gives, factory.transform.position + new Vector3(0.3f, 0.2f, 0), transform.position.y - 0.5f, dropResDistance);
        TaskService.Add(Task.clearAllTrash, 1);

        if (TaskService.Completed(Task.clearAllTrash))
            EventManager.Add(this, GameEvent.removeAllTrash);

        waitList.Remove(agent);
        agent.ReturnToHome();
    }
}
