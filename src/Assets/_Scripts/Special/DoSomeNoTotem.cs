/*
 * Gives the DoSomething on this object a NO_TOTEM warning until totemConection is done, refreshing
 * its GUI when the totem completes.
 */
using UnityEngine;

public class DoSomeNoTotem : MonoBehaviour {

    private DoSomething doSomething;

    public Totem totemConection;

	// Use this for initialization
	void Start () {
        doSomething = GetComponent<DoSomething>();
        doSomething.warnText = Loc.GetText("NO_TOTEM");
        doSomething.warnCondition = WarnCondition;

        totemConection.OnActionComplete += doSomething.SetupGui;
	}

    bool WarnCondition()
    {
        return !totemConection.done;
    }
	

}
