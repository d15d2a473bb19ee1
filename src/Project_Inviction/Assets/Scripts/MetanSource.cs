/*
 * Completes a methane source action. Once the methane task is complete or needs at most one more,
 * it disables every methane source's collider, this one included, and unfocuses any source that is
 * selected.
 */
using UnityEngine;

public class MetanSource : DoSomething
{
    public override void OnComplete()
    {
        Doing = false;
        if (oneOff)
        {
            done = true;
            Link.ClearObstalce();
            SetupGui();
        }
        else
        {
            SetupGui();
        }
        waitList.WorkIsDone();
        OnActionComplete();

        if(TaskService.Completed(Task.methane) || TaskService.Needed(Task.methane) <= 1)
        {
            var others = FindObjectsOfType<MetanSource>();
            foreach(MetanSource m in others)
            {
                m.coll.enabled = false;
                if(Gui.instance.selected == m)
                {
                    m.UnFocus();
                }
            }
        }
    }
}
