/*
 * When the DoSomething on this object completes, drops givesRes around its position, passing a
 * height half a unit below it and DropResDistance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropResAfterDone : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DoSomething doSomething = GetComponent<DoSomething>();
        doSomething.OnActionComplete += delegate
        {
            DropService.Drop(givesRes, transform.position, transform.position.y - 0.5f, DropResDistance);
        };
	}
	
    public List<ResItem> givesRes;
    public float DropResDistance;
}
