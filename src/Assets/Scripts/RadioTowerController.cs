/*
 * Runs a build activity, then hands over to the main activity. When building completes, the main
 * activity and the capsule collider are enabled, and focus follows if the build activity had it.
 * Finishing the main activity turns off both colliders.
 */
using System;
using UnityEngine;

public class RadioTowerController : MonoBehaviour
{
    public Action onComlite = () => { };

    public Special buildActivity;
	public DoSomething mainActivity;
	public BoxCollider bCollider;
	public CapsuleCollider cCollider;

	void Start()
	{
		mainActivity.enabled = false;
		buildActivity.OnActivityComplete += OnBuiltComplete;

		mainActivity.DontUseBuildSystem();
		buildActivity.InitializeBuildSystem();

		mainActivity.OnActionComplete += () => {
			cCollider.enabled = false;
			bCollider.enabled = false;
		};
	}

	void OnBuiltComplete()
	{
		buildActivity.enabled = false;
		mainActivity.enabled = true;
		cCollider.enabled = true;
		bCollider.enabled = false;
		onComlite();

		if (buildActivity.haveFocus)
		{
			Gui.instance.Focus(mainActivity);
		}
	}
}
