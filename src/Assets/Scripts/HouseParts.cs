/*
 * Groups a house's parts and toggles them. Animators are enabled to play and disabled to pause,
 * and objects are shown per slot. On the yefremov location the upgrade is a garden with grass
 * instead of a vane and upper part.
 */
using UnityEngine;

[System.Serializable]
public class HouseParts
{
	public Animator part;
	public Animator vane;
	public GameObject upPart;
	public GameObject garden;
	public GameObject grass;
	public GameObject defPart;

    public Construction vaneConstruction;
	public Construction gardenConstruction;
	/// <summary>
	/// Set by PrepareToUpgrade and null until then, so UpdateUpConstruction needs that call first.
	/// </summary>
	private Construction upConstruction;

	public void PlayPart()
	{
		part.enabled = true;
	}

	public void StopPart()
	{
		part.enabled = false;
	}

	public void PlayUpgrade()
	{
		vane.enabled = true;
	}

	public void StopUpgrade()
	{
		vane.enabled = false;
	}

	public void SetPartVisibility(bool visible)
	{
		part.gameObject.SetActive(visible);
	}

	public void SetUpgradeVisibility(bool visible)
	{
		if (SceneSetup.instance.location == LevelsOrder.Location.yefremov)
		{
			garden.SetActive(visible);
			grass.SetActive(visible);
		}
		else
		{
			vane.gameObject.SetActive(visible);
			upPart.SetActive(visible);
		}
	}

	public void SetDefenceVisibility(bool visible)
    {
		defPart.SetActive(visible);
	}

	public void HideAll()
    {
		SetPartVisibility(false);
		SetUpgradeVisibility(false);
		SetDefenceVisibility(false);
	}

	public void PrepareToUpgrade(float duration)
	{
		if (SceneSetup.instance.location == LevelsOrder.Location.yefremov)
		{
			garden.SetActive(true);
			// Grass stays hidden while the garden builds; SetUpgradeVisibility shows it later.
			grass.SetActive(false);
			upConstruction = gardenConstruction;
		}
		else
		{
			upPart.SetActive(true);
			upConstruction = vaneConstruction;
		}
		upConstruction.PrepareToBuild(duration);
	}

	public void UpdateUpConstruction()
    {
		upConstruction.Update();
    }
}
