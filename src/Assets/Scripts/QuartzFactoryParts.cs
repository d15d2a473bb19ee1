/*
 * Visible shows or hides the doors, fans and laser together. Run starts the fan animation and sets
 * the laser's Running flag; Stop plays the Empty state and clears that flag.
 */
using UnityEngine;

public class QuartzFactoryParts : FactoryParts
{
	public Animator doors;
	public Animator fans;
	public Animator laser;

	public override bool Visible
	{
		get
		{
			return partsVisible;
		}
		set
		{
			partsVisible = value;

			doors.gameObject.SetActive(value);
			fans.gameObject.SetActive(value);
			laser.gameObject.SetActive(value);
		}
	}

	public override void Initialize()
	{
	}

	public override void Run()
	{
		fans.Play("Fans");
		laser.SetBool("Running", true);
	}

	public override void Stop()
	{
		fans.Play("Empty");
		laser.SetBool("Running", false);
	}
}
