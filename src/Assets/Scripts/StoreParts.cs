/*
 * Visible toggles every object in hideList. Run plays the market animator's play state, while
 * Initialize and Stop do nothing.
 */
using UnityEngine;

public class StoreParts : FactoryParts
{
    public GameObject[] hideList;

	public Animator market;
	public Animator antenna;

	public override bool Visible
	{
		get
		{
			return partsVisible;
		}
		set
		{
			partsVisible = value;

			foreach (var go in hideList)
			{
				go.SetActive(value);
			}
		}
	}

	public override void Initialize()
	{

	}

	public override void Run()
	{
		market.Play(AnimHash.playState);
	}

	public override void Stop()
	{
	}
}
