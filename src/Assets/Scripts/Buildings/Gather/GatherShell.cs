using UnityEngine;

/// <summary>
/// Several playable agents can get to this entity and get wolt from the boxes.
/// </summary>
public class GatherShell : GatherEntity
{
    public Container container;
    GatherItem[] list;

    protected override void Start()
    {
        base.Start();
        list = new GatherItem[container.list.Count];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = container.list[i].GetComponent<GatherItem>();
            list[i].SetShell(this);
        }
        // There is one state per container item, so each item takes one gather.
        state = list.Length;
   }

    protected override void SendWorkers()
    {
        // The slot counts from 1 as items are used: with 3 items and state 3 the tag is "W1", with
        // state 2 it is "W2".
        int slot = list.Length - state + 1;
        SendInNodes(sendRes.workers, tool, "W" + slot);
    }

    protected override void OnGatherComplete()
    {
        base.OnGatherComplete();
        
        // This runs after base lowered state: with 3 items, the first gather leaves state 2 and
        // hides index 3-2-1 = 0.
        list[list.Length - state - 1].Hide();
    }
}
