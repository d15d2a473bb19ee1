/*
 * Two-step hint around selecting an entity: state 0 asks for a selection and state 1 points at the
 * action button. Subclasses choose the button and which entities count through GetButton,
 * CheckType and GetTarget. The base CheckType accepts nothing, so selection alone never moves the
 * base class to state 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectableHint : Hint
{
    public List<SelectableEntity> entities;
    public CallRes callRes;
    public bool autoAiming;
    public Vector2 aimOffset;

    protected override void OnStart()
    {
        btn = GetButton();

        if (GetTarget(true) == null)
            ToState(0);
        else
            ToState(1);
    }
    protected override void ProcessEvents()
    {
        if (EventManager.Occur(GameEvent.unSelectEntity))
        {
            Debug.Log("1: UnSelect->0");
            ToState(0);
        }

        if (state == 0)
        {
            // Only a selection that CheckType accepts moves to the button step; unselecting in any
            // state returns to 0.
            if (EventManager.Occur(GameEvent.selectEntity) && CheckType(Gui.instance.selected))
            {
                Debug.Log("0: Select->1");
                ToState(1);
            }
        }
    }

    protected override bool Validate()
    {
        // Needs the worker and resource cost and at least one reachable target.
        return callRes.Have() && GetTarget(false) != null;
    }

    protected virtual UIButton GetButton()
    {
        return null;
    }

    protected virtual bool CheckType(SelectableEntity entity)
    {
        return false;
    }

    /// <summary>
    /// This version ignores CheckType and returns the first reachable entity, focused if withFocus
    /// is set.
    /// </summary>
    protected virtual SelectableEntity GetTarget(bool withFocus)
    {
        return entities.Find(e => e.ExistWay && (!withFocus || e.haveFocus));
    }

    protected virtual void ToState(int newState)
    {
        state = newState;
        ShowDialog(dialogs[state]);
        // With autoAiming the arrow goes to the first reachable target plus aimOffset; the button
        // is linked only in state 1.
        if (state == 0 && autoAiming)
        {
            SelectableEntity des = GetTarget(false);
            Vector2 pos = Gui.instance.WorldToUIPoint(des.transform.position, aimOffset);
            Gui.instance.arrows[0].SetAnchoredPos(pos);
        }

        StateIsChanged(state == 1);
    }
}
