/*
 * Empty class whose only member is a parameterless constructor.
 */
using UnityEngine;

public class University
{
	public University()
	{
	}
}
