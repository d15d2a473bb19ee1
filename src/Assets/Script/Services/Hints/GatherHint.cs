/*
 * Shows its first dialog on start and has no later steps; it stays up while the first entity's
 * send cost is affordable and some entity is reachable.
 */
using System.Collections.Generic;
using UnityEngine;

public class GatherHint : Hint
{
    public List<GatherEntity> entities;

    protected override void OnStart()
    {
        ToState(0);
    }
    protected override void ProcessEvents()
    {
    }
    void ToState(int newState)
    {
        state = newState;
        ShowDialog(dialogs[state]);
    }

    protected override bool Validate()
    {
        if (!entities[0].sendRes.Have())
            return false;
        return entities.Find(e => e.ExistWay) != null;
    }
}
