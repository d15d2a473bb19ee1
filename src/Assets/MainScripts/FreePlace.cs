/*
 * Shows the blue marker and hides the red one when the place has a way (or the given flag is
 * true), and the reverse otherwise.
 */
using UnityEngine;

public class FreePlace : MonoBehaviour {

	public Place place;

	public GameObject RedFreePlace;
	public GameObject BlueFreePlace;

	public void UpdatePlaceState()
	{
		BlueFreePlace.SetActive(place.ExistWay);
		RedFreePlace.SetActive(!place.ExistWay);
	}

	public void UpdatePlaceState(bool active)
	{
		BlueFreePlace.SetActive(active);
		RedFreePlace.SetActive(!active);
	}
}
