/*
 * Serializable per-level progress for a profile, with one item per level numbered from 1, plus
 * queries over it. Items whose bestTime is still -1 count as unplayed. That is how the furthest
 * level reached is found.
 */
using System;
using UnityEngine;

[Serializable]
public class ProfileProgress
{
	public int lastLevel;
	public ProfileProgressItem[] items;

	public ProfileProgress()
	{
		items = new ProfileProgressItem[LevelsOrder.MaxLevel];

		for (int i = 0; i < LevelsOrder.MaxLevel; i++)
		{
			items[i] = new ProfileProgressItem();
			items[i].level = i+1;
		}
	}

	/// <summary>
	/// Pads an items array shorter than LevelsOrder.MaxLevel, keeping the existing entries and
	/// appending fresh unplayed ones; a longer array is left as it is.
	/// </summary>
	public void ProgressVerification()
	{
		if (items.Length < LevelsOrder.MaxLevel)
		{
			ProfileProgressItem[] itemNew = new ProfileProgressItem[LevelsOrder.MaxLevel];
			for (int i = 0; i < itemNew.Length; i++)
			{
				if (i < items.Length)
				{
					itemNew[i] = items[i];
				}
				else
				{
					itemNew[i] = new ProfileProgressItem();
					itemNew[i].level = i + 1;
				}
			}
			items = itemNew;
		}
	}
	/// <summary>
	/// Returns the level just before the first unplayed item; e.g. levels 1–3 timed and level 4 at
	/// -1 gives 3. If no item is unplayed, it returns the upper bound of the WhereIsEvans range.
	/// </summary>
	public int GetLevelsProgress()
	{
		for (int i=0; i < items.Length; i++)
		{
			if (items[i].bestTime < 0)
				return items[i].level - 1;
		}

		return LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsEvans).y;
	}

	public int GetNextProgressLevel()
	{
		var levelRange = LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsEvans);
		return Mathf.Clamp(GetLevelsProgress() + 1, 0, levelRange.y);
	}

	/// <summary>
	/// nLevel counts from 1; a level beyond the array gives null.
	/// </summary>
	public ProfileProgressItem GetLevelData(int nLevel)
	{
		if (items.Length <= nLevel-1)
			return null;

		return items[nLevel-1];
	}

	public ProfileProgressItem[] GetLevelsData(int[] level)
	{
		ProfileProgressItem[] prgItems = new ProfileProgressItem[level.Length];

		for (int i = 0; i < level.Length; i++)
			prgItems[i] = GetLevelData(level[i]);

		return prgItems;
	}

	/// <summary>
	/// Compares every field except level; a null reference item counts as no difference.
	/// </summary>
	public static bool IsDiffernceInProgress(ProfileProgressItem refernceItem, ProfileProgressItem item)
	{
		if (refernceItem == null)
			return false;

		if (refernceItem.bestTime != item.bestTime)
			return true;
		if (refernceItem.stars != item.stars)
			return true;
		if (refernceItem.relax != item.relax)
			return true;
		if (refernceItem.normal != item.normal)
			return true;
		if (refernceItem.expert != item.expert)
			return true;

		return false;
	}

	/// <summary>
	/// levelRange counts from 1 and includes both ends, so (1, 5) checks indices 0 to 4.
	/// </summary>
	public bool AllStars(int starCount, Vector2Int levelRange)
	{ 
		for (int i = levelRange.x-1; i < levelRange.y; i++)
		{
			if (items[i].stars < starCount)
			{
				return false;
			}	
		}
		return true;
	}

	public bool AllExpert(Vector2Int levelRange)
	{
		for (int i = levelRange.x-1; i < levelRange.y; i++)
		{
			if (!items[i].expert)
			{
				return false;
			}	
		}

		return true;
	}
}

[Serializable]
public class ProfileProgressItem
{
	public int level;
	public int stars;
	public float bestTime = -1;
	public bool relax;
	public bool normal;
	public bool expert;
}
