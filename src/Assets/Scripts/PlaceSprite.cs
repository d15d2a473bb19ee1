/*
 * Holds the icon sprites for building actions and picks the one that matches a house's extras or a
 * place's current action. The place lookup falls back to the build sprite when nothing else
 * matches.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaceSprite
{
	public Sprite build;
	public Sprite upgrade;
	public Sprite defence;
	public Sprite destroy;
	public Sprite sciencePoint;
	public Sprite metal1;
	public Sprite metal2;
	public Sprite metal3;
	public Sprite metal4;
	public Sprite quartz1;
	public Sprite quartz2;
	public Sprite quartz3;
	public Sprite quartz4;
	public Sprite house1;
	public Sprite house2;
	public Sprite house3;
	public Sprite house4;
	public Sprite gold1;
	public Sprite gold2;
	public Sprite gold3;
	public Sprite metalStore;
	public Sprite quartzStore;
	public Sprite university;

	/// <summary>
	/// Counts house extras: neither upgrade nor defence gives gold1, exactly one gives gold2, and
	/// both give gold3.
	/// </summary>
	public Sprite GetNecessarySprite(House house)
	{
		if (!house.upgrade && !house.defence)
		{
			return gold1;
		}
		else if (house.upgrade && house.defence)
		{
			return gold3;
		}
		else if (house.upgrade && !house.defence || (!house.upgrade && house.defence))
		{
			return gold2;
		}
		return null;
	}

	/// <summary>
	/// Chooses by place.action first, then by currentBuild, and for exchanges also by the store's
	/// selectedOption from 0 to 3.
	/// </summary>
	public Sprite GetNecessarySprite(Place place)
	{
		if (place.action == Place.Action.destroy)
		{
			return destroy;
		}
		else if (place.action == Place.Action.exchange)
		{
			// An exchange whose option lies outside 0 to 3, or whose building is not a metal
			// store, quartz store or university, drops to the build sprite at the end.
			if (place.currentBuild == Place.Type.storeMetal)
			{
				if (place.currentStore.selectedOption == 0)
				{
					return metal1;
				}
				else if (place.currentStore.selectedOption == 1)
				{
					return metal2;
				}
				else if (place.currentStore.selectedOption == 2)
				{
					return metal3;
				}
				else if (place.currentStore.selectedOption == 3)
				{
					return metal4;
				}
			}
			if (place.currentBuild == Place.Type.storeQuartz)
			{
				if (place.currentStore.selectedOption == 0)
				{
					return quartz1;
				}
				else if (place.currentStore.selectedOption == 1)
				{
					return quartz2;
				}
				else if (place.currentStore.selectedOption == 2)
				{
					return quartz3;
				}
				else if (place.currentStore.selectedOption == 3)
				{
					return quartz4;
				}
			}
			if (place.currentBuild == Place.Type.university)
			{
				return sciencePoint;
			}
		}
		else if (place.action == Place.Action.build)
		{
			if (place.currentBuild == Place.Type.house1)
			{
				return house1;
			}
			else if (place.currentBuild == Place.Type.house2)
			{
				return house2;
			}
			else if (place.currentBuild == Place.Type.house3)
			{
				return house3;
			}
			else if (place.currentBuild == Place.Type.house4)
			{
				return house4;
			}
			else if (place.currentBuild == Place.Type.storeMetal)
			{
				return metalStore;
			}
			else if (place.currentBuild == Place.Type.storeQuartz)
			{
				return quartzStore;
			}
			else if (place.currentBuild == Place.Type.university)
			{
				return university;
			}
		}
		else if (place.action == Place.Action.repair)
		{
			// Repair uses the build sprite.
			return build;
		}
		else if (place.action == Place.Action.upgrade)
		{
			return upgrade;
		}
		else if (place.action == Place.Action.defence)
		{
			return defence;
		}

		return build;
	}
}
