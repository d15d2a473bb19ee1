/*
 * Leads the player to a reachable trash container once the truck is done, showing one dialog with
 * the first arrow above that container. It holds back while any container is busy or someone is
 * heading for the truck.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoveTrashHint : Hint
{
    public WasteRecycling truck;
    public List<TrashContainer> entities;

    protected override void OnStart()
    {
        state = 0;
        ShowDialog(dialogs[state]);
        TrashContainer des = entities.Find(e => e.list[0].ExistWay);
        Vector2 pos = Gui.instance.WorldToUIPoint(des.transform.position, Vector2.zero);
        // Validate passed earlier this frame, so a match exists; the arrow sits 20 left and 50 up
        // from the container's UI point.
        pos = new Vector2(pos.x - 20, pos.y + 50);
        Gui.instance.arrows[0].SetAnchoredPos(pos);
    }

    protected override void CustomUpdate()
    {
        // Any trash removal restarts the cooldown, so the hint waits coolDown seconds after the
        // latest removal before it can start.
        if (EventManager.Occur(GameEvent.removeTrash))
        {
            cdTimer = coolDown;
        }
    }

    protected override void ProcessEvents()
    {
    }
    protected override bool Validate()
    {

        GatherEntity ge = entities[0].list[0];
        if (!truck.done || !ge.sendRes.Have())
            return false;
        return entities.Find(e => e.list[0].ExistWay) != null;
    }

    protected override bool CanStart()
    {
        foreach (TrashContainer tc in entities)
            if (tc.Doing())
                return false;

        return !truck.SomeoneGoingHere();
    }
}
