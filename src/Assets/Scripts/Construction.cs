/*
 * Steps a mesh through a list of construction meshes over a given duration, forward for building
 * and backward for destroying. The owner calls one Prepare method and then calls Update every
 * frame. onChangeState fires on each step.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Construction
{
	public MeshFilter mesh;
	public Mesh[] states;
	public GameObject preBuildPlace;

	[HideInInspector] public int state;
	public System.Action onChangeState = () => { };

	private float timer;
	private float step;
	private int inc;

	private int statesNum => states.Length;

	public int CurrentState => state;

	public void PrepareToBuild(float duration)
	{
		inc = 1;
		timer = 0;
		// With 4 meshes and a duration of 8, a new stage comes every 2 seconds.
		step = duration / statesNum;
		state = -1;
		mesh.mesh = null;

		if (preBuildPlace != null)
		{
			preBuildPlace.SetActive(true);

			state = -1;
			mesh.mesh = null;
		}
		else
		{
			state = 0;
			mesh.mesh = states[state];
		}
	}

	public void PrepareToDestroy(float duration)
	{
		inc = -1;
		timer = 0;
		state = statesNum;
		step = duration / (statesNum + 1);
	}

	/// <summary>
	/// state is not clamped at either end, so the caller must stop calling once the duration has
	/// passed.
	/// </summary>
	public void Update()
	{
		timer += Time.deltaTime;

		if (timer >= step)
		{
			timer = timer - step;
			state += inc;
			onChangeState();


			if (state == 0 && preBuildPlace != null)
			{
				preBuildPlace.SetActive(false);
			}

			if (state >= (preBuildPlace != null ? 0 : 1))
			{
				// With preBuildPlace, state 0 maps to states[0]. Without it, state 1 maps to
				// states[0], because state 0 already showed that mesh in PrepareToBuild.
				mesh.mesh = states[state - 1 + (preBuildPlace != null ? 1 : 0)];
			}
		}
	}
}
