/*
 * Points the player at the destroy button for an idle place holding a house1 build; targets must
 * also be reachable and, when focus is asked for, focused.
 */
using UnityEngine;

public class DestroyHouseHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.placeUI.destroy;
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        Place p = entity as Place;
        if (p == null)
            return false;
        return p.currentBuild == Place.Type.house1 && !p.Doing;
    }

    protected override SelectableEntity GetTarget(bool withFocus)
    {
        return entities.Find(e => e.ExistWay && CheckType(e) && (!withFocus || e.haveFocus));
    }
}
