/*
 * Animates an old tree coming back to life as its watering actions finish. Each frame it counts
 * the finished DoSomething entries and grows the matching brush groups from zero to their recorded
 * scale. It also steps the tree through five visual stages, each fading a shader value from 0 to 1
 * after a delay. A stage can only advance while fewer stages are shown than waterings are done.
 * After the fifth stage it sets done and reports the oldTree task.
 */
using UnityEngine;
using DG;
using DG.Tweening;

public class OldTree : MonoBehaviour {

	public float speedChangeState;
	public float delay;

	[HideInInspector]
	public float currentDelay;

	[HideInInspector]
	public float statePos;

	public Material treeMat;
	public Material leave3Mat;
	public Material leave4Mat;
	public Material flowersMat;

	public Renderer oldTree;
	public Renderer leaves3;
	public Renderer leaves4;
	public Renderer floawers;

	public bool done;
	public GameObject particles;

	public Brush[] brush;
	public DoSomething[] watering;

	[HideInInspector]
	public int totalState;

	[HideInInspector]
	public int currentState;

	/// <summary>
	/// Scales must be recorded before they are zeroed. The materials are copied first so that
	/// shader changes affect only this tree's renderers and not the shared asset.
	/// </summary>
	void Start () {
		MaterialInst();

		SetBrushSize();
		SetBrushSizeZero();
		currentDelay = delay;
	}

	void Update () {

		CheckWatering();
		totalState = GetTotalState();
		UpdateState();
		
	}

	int GetTotalState()
	{
		int total = 0;
		for (int i = 0; i < watering.Length; i++)
		{
			if (watering[i].done)
			{
				total ++;
			}
		}
		return total;
	}

	/// <summary>
	/// Five stages run in sequence. Stages 0 and 1 move the trunk texture sliders, 2 and 3 fade in
	/// the two leaf layers, and 4 turns on the particles and fades in the flowers. Each block
	/// re-checks currentState after the previous block may have advanced it, so one stage can
	/// finish and the next stage's delay can start counting in the same frame. The delay counts
	/// down only while the tree is behind the watering count.
	/// </summary>
	void UpdateState()
	{
		if (currentState != totalState)
		{
			if (currentState == 0 && totalState > currentState && GetCurrentDelay() <= 0)
			{
				UpdateStatePos();
				treeMat.SetFloat("_SliderTex2", statePos);

				if (statePos >= 1)
				{
					SetNextState();
				}
			}
		}
		if (currentState != totalState)
		{
			if (currentState == 1 && totalState > currentState && GetCurrentDelay() <= 0)
			{
				UpdateStatePos();
				treeMat.SetFloat("_SliderTex3", statePos);

				if (statePos >= 1)
				{
					SetNextState();
				}
			}
		}
		if (currentState != totalState)
		{
			if (currentState == 2 && totalState > currentState && GetCurrentDelay() <= 0)
			{
				// Unlike UpdateStatePos this does not clamp, so the last value written can be
				// slightly above 1.
				statePos += 1 / speedChangeState * Time.deltaTime;
				leave3Mat.SetFloat("_TotalOpacity", statePos);

				if (statePos >= 1)
				{
					SetNextState();
				}
			}
		}
		if (currentState != totalState)
		{
			if (currentState == 3 && totalState > currentState && GetCurrentDelay() <= 0)
			{
				statePos += 1 / speedChangeState * Time.deltaTime;
				leave4Mat.SetFloat("_TotalOpacity", statePos);

				if (statePos >= 1)
				{
					SetNextState();
				}
			}
		}
		if (currentState != totalState)
		{
			if (currentState == 4 && totalState > currentState && GetCurrentDelay() <= 0)
			{
				if (!particles.activeInHierarchy)
				{
					particles.SetActive(true);
				}
				statePos += 1 / speedChangeState * Time.deltaTime;
				flowersMat.SetFloat("_TotalOpacity", statePos);

				if (statePos >= 1)
				{
					SetNextState();
					done = true;
					TaskService.Set(Task.oldTree, 1);
				}
			}
		}
	}

	/// <summary>
	/// Resets progress to 0 and restarts the delay before the next stage; the previous stage's
	/// shader value stays as last written.
	/// </summary>
	void SetNextState()
	{
		statePos = 1;
		currentState ++;
		statePos = 0;
		currentDelay = delay;
	}


	/// <summary>
	/// Stores each brush object's authored scale as its grow target, and gives every brush the same
	/// starting delay before it grows.
	/// </summary>
	void SetBrushSize()
	{
		for (int i = 0; i < brush.Length; i++)
		{
			brush[i].brushSize = new Vector3[brush[i].brush.Length];
			for (int b = 0; b < brush[i].brush.Length; b++)
			{
				brush[i].brushSize[b] = brush[i].brush[b].transform.localScale;
			}
			brush[i].delay = delay;
		}
	}

	void SetBrushSizeZero()
	{
		for (int i = 0; i < brush.Length; i++)
		{
			for (int b = 0; b < brush[i].brush.Length; b++)
			{
				brush[i].brush[b].transform.localScale = new Vector3(0,0,0);
			}
			
		}
	}

	void MaterialInst()
	{
		treeMat = new Material(treeMat);
		oldTree.material = treeMat;

		leave3Mat = new Material(leave3Mat);
		leaves3.material = leave3Mat;

		leave4Mat = new Material(leave4Mat);
		leaves4.material = leave4Mat;

		flowersMat = new Material(flowersMat);
		floawers.material = flowersMat;
	}

	void CheckWatering()
	{
		for (int i = 0; i < watering.Length; i++)
		{

			// Brush i is paired with watering i, so brush needs at least as many entries as
			// watering.
			if (watering[i].done && !brush[i].growupDone)
			{
				GrowBrush(i);
			}
		}
	}

	/// <summary>
	/// Waits out the brush's own delay, then lerps each object from its current scale toward its
	/// stored size by the accumulated fraction. Because the start is the current scale, growth
	/// eases out rather than running linearly. For example, speedChangeState 2 adds about 0.5 per
	/// second, so grow reaches 1 after about 2 seconds and the brush is marked done.
	/// </summary>
	void GrowBrush(int brushNumber)
	{
		if (brush[brushNumber].delay <= 0)
		{
			for (int i = 0; i < brush[brushNumber].brush.Length; i++)
			{
				Vector3 startVector = brush[brushNumber].brush[i].transform.localScale;
				Vector3 endVector = brush[brushNumber].brushSize[i];
				float grow = brush[brushNumber].currentGrow + 1/speedChangeState * Time.deltaTime;
				if (grow >= 1)
				{
					grow = 1;
					brush[brushNumber].growupDone = true;
				}
				brush[brushNumber].brush[i].transform.localScale = Vector3.Lerp(startVector, endVector, grow);
			}
			brush[brushNumber].currentGrow += 1/speedChangeState * Time.deltaTime;
		}
		else
			brush[brushNumber].delay -= Time.deltaTime;
	}

	/// <summary>
	/// Decrements currentDelay as a side effect, so each call takes one frame's time off the delay.
	/// </summary>
	float GetCurrentDelay()
	{
		return currentDelay -= Time.deltaTime;
	}

	/// <summary>
	/// Adds 1/speedChangeState per second, clamped to 1; for example, speedChangeState 4 takes 4
	/// seconds to go from 0 to 1.
	/// </summary>
	void UpdateStatePos()
	{
		statePos = Mathf.Min(statePos + 1/speedChangeState * Time.deltaTime, 1);
	}


}
[System.Serializable]
public class Brush
{
	public GameObject[] brush;
	public Vector3[] brushSize;
	public bool growupDone;
	public float currentGrow;
	public float delay;
}
