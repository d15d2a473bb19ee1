/*
 * Gives a DoSomething a POW_ENGINE warning until core is done, and refreshes its GUI when core
 * completes.
 */
using UnityEngine;

public class CoreCheck : MonoBehaviour {

    public DoSomething core;
    public DoSomething doSome;

    // Use this for initialization
    void Start() {
        doSome.warnText = Loc.GetText("POW_ENGINE");
        doSome.warnCondition = WarnCondition;
        core.OnActionComplete += doSome.SetupGui;
	}

    bool WarnCondition()
    {
        return !core.done;
    }
}
