/*
 * Serializable name, description and icon passed to the building info panel.
 */
using UnityEngine;

[System.Serializable]
public class BuildInfo {
	[LocKey]
	public string name;
	[LocKey]
	public string description;
	public Sprite icon;
}
