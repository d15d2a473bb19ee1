/*
 * Drives the gold mine's visuals. StartWork enables the wheel animator, sets the elevator's
 * working flag and loops all smoke and work particles; StopWork reverses these.
 */
using UnityEngine;
public class GoldMineParts : MineParts
{
	public Animator elevator;
	public Animator wheel;
	public ParticleSystem[] tubeSmoke;
	public ParticleSystem[] onWorkPS;

	public override void StartWork()
	{
		wheel.enabled = true;
		elevator.SetBool(AnimHash.workingParam, true);
		foreach (ParticleSystem tsPS in tubeSmoke)
		{
			var main = tsPS.main;
			main.loop = true;
			tsPS.Play();
		}
		foreach (ParticleSystem tsPS in onWorkPS)
		{
			var main = tsPS.main;
			main.loop = true;
			tsPS.Play();
		}
	}

	public override void StopWork()
	{
		wheel.enabled = false;
		elevator.SetBool(AnimHash.workingParam, false);
		foreach (ParticleSystem tsPS in tubeSmoke)
		{
			var main = tsPS.main;
			// Only looping is turned off, so each system finishes its current cycle and then stops
			// emitting.
			main.loop = false;
		}
		foreach (ParticleSystem tsPS in onWorkPS)
		{
			var main = tsPS.main;
			main.loop = false;
		}
	}
}
