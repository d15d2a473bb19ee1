/*
 * Drives the quartz mine's working visuals. StartWork plays the fans and laser, loops the smoke
 * and work particles, and starts a coroutine that scales the crystal from zero to full in step
 * with mine.timer over mine.duration. StopWork reverses this and stops the coroutine, letting the
 * particles finish their current cycle instead of cutting them off.
 */
using System.Collections;
using UnityEngine;
using DG;
using DG.Tweening;

public class QuartzMineParts : MineParts {

	public Animator fans;
	public Animator laser;

	public GameObject quartsCrystal;
	public ParticleSystem[] tubeSmoke;
	public ParticleSystem[] onWorkPS;

	bool inPlay;


	public Mine mine;

	public override void StartWork()
	{
		inPlay = true;

		fans.Play("Fans");
		laser.SetBool(AnimHash.workingParam, true);
		StartCoroutine(PlayCristal());

		foreach (var smoke in tubeSmoke)
		{
			var ma = smoke.main;
			ma.loop = true;
			smoke.Play();
		}

		foreach (var ps in onWorkPS)
		{
			var ma = ps.main;
			ma.loop = true;
			ps.Play();
		}
	}

	public override void StopWork()
	{
		inPlay = false;

		fans.Play(AnimHash.emptyState);
		laser.SetBool(AnimHash.workingParam, false);

		StopAllCoroutines();

		foreach (var smoke in tubeSmoke)
		{
			var ma = smoke.main;
			ma.loop = false;
		}

		foreach (var ps in onWorkPS)
		{
			var ma = ps.main;
			ma.loop = false;
		}
	}

	IEnumerator PlayCristal()
	{
		while (inPlay)
		{
			// For example, a duration of 20 and a timer of 5 give scale 0.25; Lerp clamps values
			// past 1.
			float r = 1f / mine.duration * mine.timer;
			quartsCrystal.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one, r);
			yield return null;
		}
	}

}
