/*
 * Serializable list of player profiles with the index of the active one. Adding a profile makes it
 * active. Removals shift the index so it keeps pointing at the same profile, or at the nearest one
 * left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ProfileList
{
	public List<Profile> list = new List<Profile>();
	public int active;


	public Profile Active
	{
		get
		{
			// Any index outside the list yields null, including the -1 left after the only profile
			// is removed.
			if (active >= 0 && active < list.Count)
			{
				return list[active];
			}
			else
			{
				return null;
			}
		}
	}

	public void AddNewProfile(string name)
	{
		Profile profile = new Profile(name);
		profile.mode = GameMode.normal;

		list.Add(profile);
		active = list.Count - 1;
	}

	public void RemoveActive()
	{
		list.RemoveAt(active);
		if (active >= list.Count) active--;
	}

	public void RemoveProfile(int nPlayer)
	{
		if (nPlayer == this.active)
		{
			RemoveActive();
			return;
		}
		
		list.RemoveAt(nPlayer);
		// Removing a profile before the active one moves the later ones down, so the index
		// follows; e.g. active 2, remove 0 → active 1.
		if (active > nPlayer) active--;

	}

	public int FindProfileNumber(Profile profile)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (profile == list[i])
			{
				return i;
			}
		}
		return -1;
	}

	public string GetNameActive()
	{
		return list[active].name;
	}

	public string GetName(int nPlayer)
	{
		return list[nPlayer].name;
	}
}
