/*
 * Points the player at the repair button for an occupied, idle place whose active build is broken,
 * using reachable and, when asked, focused targets.
 */
using UnityEngine;

public class RepairPlaceHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.placeUI.repair;
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        Place p = entity as Place;
        if (p == null)
            return false;
        return !p.free && !p.Doing && p.active.broken;
    }

    protected override SelectableEntity GetTarget(bool withFocus)
    {
        return entities.Find(e => e.ExistWay && CheckType(e) && (!withFocus || e.haveFocus));
    }
}
