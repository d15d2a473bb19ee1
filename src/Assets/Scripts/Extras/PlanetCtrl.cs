/*
 * Shows or hides a planet's child objects together with its collider, and turns a click on the
 * planet into a move from the ship view to the map.
 */
using UnityEngine;

public class PlanetCtrl : MonoBehaviour {
	public GameObject[] planetComponent;

	public void ShowPlanet(bool show)
	{
		foreach(GameObject c in planetComponent) {
			c.SetActive(show);
		}
		GetComponent<Collider>().enabled = show;
	}

	public void ColliderState(bool enable)
	{
		GetComponent<Collider>().enabled = enable;
	}
	
	/// <summary>
	/// Clicks count only while the camera is still, and the menu buttons take priority over the
	/// extra buttons.
	/// </summary>
	void OnMouseDown()
	{
		if (!CameraPosition.instance.animator.enabled) {
			if (MenuButtons.instance.showing && !MenuButtons.instance.blockedButtons) {
				MenuButtons.instance.ToMap();
			} else {
				if (ExtraButtons.instance != null) {
					if (!ExtraButtons.instance.blockedButtons) {
						if (ExtraButtons.instance.showing) {
							CameraPosition.instance.FromShipToMap();
							ExtraButtons.instance.Show(false);
						}
					}
				}
			}
		}
	}
}
