/*
 * Common base for building parts that can be shown, set up, started and stopped.
 */
using UnityEngine;

public abstract class FactoryParts : MonoBehaviour
{
    protected bool partsVisible;
	public abstract bool Visible
	{
		get;
		set;
	}

	public abstract void Initialize();

	public abstract void Run();

	public abstract void Stop();
}
