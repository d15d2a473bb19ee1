/*
 * Hides the flower at start; when the action completes, shows it and begins its first state.
 */
using UnityEngine;
public class PlantFlower : DoSomething
{
	public ManureFlower flower;

	public override void Initialize()
	{
		base.Initialize();
		OnActionComplete += () => { 
			flower.gameObject.SetActive(true);
			flower.BeginFirstState();
		};
	}

	void Start()
	{
		flower.gameObject.SetActive(false);
	}
}
