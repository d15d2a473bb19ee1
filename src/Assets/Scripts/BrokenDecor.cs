/*
 * Shows location-specific decoration on a broken building. All three objects are first hidden,
 * then at most one is shown again. That one is picked by the scene location, and only when the
 * building is broken and the scene allows plants on broken buildings.
 */
using UnityEngine;

[System.Serializable]
public class BrokenDecor
{
	public GameObject green;
	public GameObject desert;
	public GameObject fi;

	public void Update(bool broken)
	{
		if (green != null)
		{
			green.SetActive(false);
		}
		if (desert != null)
		{
			desert.SetActive(false);
		}
		// fi has no null check, unlike the other two, so it must be assigned.
		fi.SetActive(false);

		var location = SceneSetup.instance.location;

		if (!SceneSetup.instance.noPlantsOnBroken)
		{
			if (broken)
			{
				if (location == LevelsOrder.Location.earth)
				{
					if (green != null)
						green.SetActive(true);
				}
				else if (location == LevelsOrder.Location.clark)
				{
					if (desert != null)
						desert.SetActive(true);
				}
				else if (location == LevelsOrder.Location.yefremov)
				{

				}
				else if (location == LevelsOrder.Location.sheckley)
				{
					fi.SetActive(true);
				}
			}
		}
	}
}
