/*
 * Fades out a root or mushroom once either attached activity completes. Its particle systems stop
 * looping and destroy themselves when they finish, and the mesh opacity falls from 1 toward 0.
 */
using System.Collections;
using UnityEngine;
public class RootsAndMashroom : MonoBehaviour
{
	public Special special;
	public DoSomething doSome;
	public MeshRenderer meshRenderer;
	public ParticleSystem[] pSystem;

	private Material material;

	void Start()
	{
		if (special != null)
		{
			special.OnActivityComplete += () =>
			{
				StartCoroutine(HideRoot());
			};
		}

		if (doSome != null)
		{
			doSome.OnActionComplete += () =>
			{
				StartCoroutine(HideRoot());
			};
		}

		if( meshRenderer != null)
		{
			meshRenderer.material = new Material(meshRenderer.material);
		}
	}

	IEnumerator HideRoot()
	{
		foreach (var ps in pSystem)
		{
			var main = ps.main;
			main.loop = false;
			main.stopAction = ParticleSystemStopAction.Destroy;
		}
		float alpha = 1;
		if (meshRenderer != null)
		{
			while (alpha >= 0)
			{
				meshRenderer.material.SetFloat("_Opacity", alpha);
				// Subtracting half of each frame's time takes about two seconds to go from 1 to 0.
				alpha -= Time.deltaTime / 2;
				yield return null;
			}
		}
	}
}
