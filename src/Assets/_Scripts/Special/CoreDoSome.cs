/*
 * Gives a DoSomething a NO_POWER warning that stays while any of its PowerBridges is unbuilt, and
 * refreshes its GUI each time a bridge finishes its action.
 */
using UnityEngine;

public class CoreDoSome : MonoBehaviour {

    public PowerBridge[] bridges;
    public DoSomething doSome;

    // Use this for initialization
    void Start () {
        doSome.warnText = Loc.GetText("NO_POWER");
        doSome.warnCondition = WarnCondition;

        foreach (var bridge in bridges)
        {
            bridge.doSomething.OnActionComplete += doSome.SetupGui;
        }
    }

    bool WarnCondition()
    {
        foreach (var bridge in bridges)
        {
            if(!bridge.Built)
            {
                return true;
            }
        }
        return false;
    }
	
}
