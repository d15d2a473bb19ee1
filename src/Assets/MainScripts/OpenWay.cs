/*
 * Clears the obstacle on roadLink once the number of OnActionComplete events from the listed
 * DoSomething objects equals their count. An empty list never clears it.
 */
using UnityEngine;

public class OpenWay : MonoBehaviour {


	public DoSomething[] doSomething;
	public RoadLink roadLink;

	int needDosomething;
	int currentDoSomething;

	void Start () {
		needDosomething = doSomething.Length;
		currentDoSomething = 0;
		foreach (var d in doSomething)
		{
			d.OnActionComplete += CheckWay;
		}
	}

	void CheckWay()
	{
		currentDoSomething++;
		if (currentDoSomething == needDosomething)
		{
			roadLink.ClearObstalce();
		}
	
	}


}
