/*
 * Build stages that hide the next listed object on each stage change. The position in the list is
 * tracked with its own counter rather than State.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockObs : BuildSystem
{
    public List<GameObject> states;

    int curState;

    protected override int GetStatesNum()
    {
        return states.Count - 1;
    }
    protected override void ChangeState()
    {
        states[curState].SetActive(false);
        curState++;
    }
}
