/*
 * Visible shows or hides the atom and proton objects together; Initialize, Run and Stop do
 * nothing.
 */
using UnityEngine;

public class UniversityParts : FactoryParts
{
	public GameObject atom;
	public GameObject proton;

	public override bool Visible
	{
		get
		{
			return partsVisible;
		}
		set
		{
			partsVisible = value;

			atom.SetActive(value);
			proton.SetActive(value);
		}
	}

	public override void Initialize()
	{
	}

	public override void Run()
	{
	}

	public override void Stop()
	{
	}
}
