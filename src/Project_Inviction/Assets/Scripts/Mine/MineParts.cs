/*
 * Base for a mine's animated parts: subclasses supply StartWork and StopWork, and Visible toggles
 * every non-null entry in parts.
 */
using UnityEngine;

public abstract class MineParts : MonoBehaviour
{
    public GameObject[] parts;

	public abstract void StartWork();
	public abstract void StopWork();

	public virtual bool Visible
	{
		set
		{
			foreach (var p in parts)
			{
				if (p != null)
					p.SetActive(value);
			}
		}
	}

	public virtual void Initialize() { }
}
