/*
 * Scatters a burst of resource drops. It spawns one pickup per ResItem with a positive amount at
 * the burst point, spreads their landing spots on a 90° fan around it and makes them jump out one
 * after another. Initialize must run first, because the static Drop uses the stored instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropService : MonoBehaviour 
{
	
	public DropResource[] prefabs;
	public float waitTime;
	public static DropService instance;
	private int fiCry;
	
	public void Initialize()
	{
		instance = this;
	}
	
	public static void Drop(List<ResItem> dropRes, Vector3 burstPos, float floorY, float distance)
	{
		if (dropRes.Count > 0)
		{
			if (distance == 0f)
			{
				distance = 3f;
			}
			instance.StartCoroutine(instance.DropResources(dropRes, burstPos, floorY, distance));
		}
	}

	IEnumerator DropResources(List<ResItem> dropRes, Vector3 burstPos, float floorY, float distance)
	{
		floorY += 1.2f;
		
		float maxDegree = 90f;
		float degreeShift = 0f;

		// Angles spread evenly over 90° around +x; e.g. three items get -45°, 0° and 45°, and a
		// single item gets 0°. Items skipped for a zero amount still take their angle slot.
		if (dropRes.Count > 1)
			degreeShift = maxDegree / (dropRes.Count-1); 

		List<Vector3> posList = new List<Vector3>();
		List<DropResource> itemList = new List<DropResource>();

		for (int i = 0; i < dropRes.Count; i++)
		{
			float itemDistance = distance + Random.Range(-0.8f, 0.8f);

			if (dropRes[i].amount > 0)
			{
				float degree = (degreeShift*i - degreeShift/2 * (dropRes.Count-1))*Mathf.Deg2Rad;

				DropResource res = CreateItem(dropRes[i], burstPos);
				Vector3 pos = new Vector3(burstPos.x + Mathf.Cos(degree) * itemDistance,
										  floorY,
										  burstPos.z + Mathf.Sin(degree) * itemDistance);
				posList.Add(pos);
				itemList.Add(res);

				// Only types below Res.startSpecId get a HUD target from Gui here.
				if (dropRes[i].type < Res.startSpecId)
				{
					res.targetPos = GetTargetPosition(dropRes[i].type);
				}
			}
		}
		
		// Landing spots are sorted by z but paired with items in creation order, and each jump
		// starts 0.1 seconds after the one before.
		posList.Sort((v1, v2) => v1.z.CompareTo(v2.z));

		for (int i = 0; i < itemList.Count; i++)
		{
			itemList[i].Jump(posList[i]);
			yield return new WaitForSeconds(0.1f);
		}
	}


	Vector3 GetTargetPosition(int type)
	{
		return Gui.instance.GetResTarget(type);
	}

	DropResource CreateItem(ResItem res, Vector3 burstPos)
	{
		DropResource prefab = prefabs[res.type];
		DropResource item = Instantiate(prefab, burstPos, prefab.transform.rotation);
		item.Setup(res);
		item.waitTimer = waitTime;
		return item;
	}
}
