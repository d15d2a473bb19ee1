/*
 * Hands clicking over from a DoSomething to a Special: at first only the DoSomething's collider is
 * on, and on completion the colliders swap, the action is marked done, any task is credited by one
 * and the GUI may focus the Special.
 */
using UnityEngine;

public class Fishing : MonoBehaviour
{
    public DoSomething doSome;
    public Special special;

    void Awake()
    {
        var colliderS = special.GetComponent<Collider>();
        colliderS.enabled = false;
        var colliderD = doSome.GetComponent<Collider>();
        colliderD.enabled = true;

        doSome.OnActionComplete += () =>
        {
            colliderS.enabled = true;
            colliderD.enabled = false;

            doSome.done = true;

            if (doSome.task != Task.none)
                TaskService.Add(doSome.task, 1);

            if (doSome.haveFocus)
                Gui.instance.Focus(special);
        };
    }
}
