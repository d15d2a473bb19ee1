/*
 * Points the player at the first metal button of the place menu for an idle place holding a metal
 * store; targets must be reachable and, when asked, focused.
 */
using UnityEngine;

public class OrderingHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.placeUI.metalButtons[0];
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        Place p = entity as Place;
        if (p == null)
            return false;
        return p.currentBuild == Place.Type.storeMetal && !p.Doing;
    }

    protected override SelectableEntity GetTarget(bool withFocus)
    {
        return entities.Find(e => e.ExistWay && CheckType(e) && (!withFocus || e.haveFocus));
    }
}
