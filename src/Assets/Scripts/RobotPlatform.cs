/*
 * A platform filled by workers who are invited one at a time, each sent to the goal node tagged W
 * plus its slot number. Arrivals count toward maxWorkers and drive the progress bar. When the last
 * worker arrives, OnDone fires and the collider turns off. After completionTime of animation, the
 * task is credited and the waiting agents are removed from the agent service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RobotPlatform : SelectableEntity, ISpecial
{
	public System.Action OnActivityComplete = () => { };
	public System.Action OnCycleComplete = () => { };
	public System.Action OnDone = () => { };
	public System.Action OnStartWork = () => { };
	public System.Action OnStopWork = () => { };

	public bool ActivityComplete => allWorkersIn;
	/// <summary>
	/// With 2 of 4 workers arrived, this reads 0.5.
	/// </summary>
	public float ActivityProgress => (float)incomingWorkers / (float)maxWorkers;
	public int FilledSlots => waitList.count;
	public int MaxSlots => maxWorkers;

	public Task task;
	public int maxWorkers;
	public int incomingWorkers;
	public SpecialPolicy uiPolicy;
	public Agent.Tool tool;

	public Sprite doIcon;
	public bool allWorkersIn;
	public float completionTime;
	public Vector3 endPosBoxPlatform;
	public Vector3 endSizeBoxPlatform;
	public Animator animator;

	public BuildInfo GetBuildInfo()
	{
		return uiPolicy.info;
	}

	protected override void SetYourUI()
	{
		ui = Gui.instance.specialUI;
	}

	void Start()
	{
		buildGui.SetDoIcon(doIcon);
		buildGui.ProgressBar(0);
	}

	protected override void UpdateLogic()
	{
		if (incomingWorkers > 0 && !allWorkersIn)
		{
			float progress = (float)incomingWorkers / (float)maxWorkers;
			buildGui.ProgressBarVisible = true;
			buildGui.ProgressBar(progress);
		}
		else
		{
			buildGui.ProgressBarVisible = false;
		}
	}

	public void InviteWorker()
	{
		EventManager.Add(this, GameEvent.inviteWorker);
		// The tag uses the count from before this agent is added, so the first invite goes to W1
		// and the second to W2.
		GoalNode node = Link.FirstWithTag("W" + (waitList.count + 1));
		var agent = AgentService.instance.FindNearest(node.realNode);
		waitList.Add(agent);
		agent.DoWork(OnAgentCome, tool, node);

		SetupGui();
		buildGui.ProgressBarVisible = true;
	}

	public void DismissWorker()
	{
		waitList.SendLastToBase();

		// After the last agent is sent back, the count is rebuilt from the wait list instead of
		// being decremented.
		var agentList = waitList.GetEnumerable() as List<Agent>;
		incomingWorkers = agentList.Count;

		SetupGui();

		if (incomingWorkers == 0)
		{
			buildGui.ProgressBarVisible = false;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		OnActivityComplete += () => { };
	}

	public override void OnAgentCome(Agent agent)
	{
		waitList.Come(agent);
		incomingWorkers++;

		// Completion needs exact equality with maxWorkers.
		allWorkersIn = incomingWorkers == maxWorkers;

		if (allWorkersIn)
		{
			OnComplete();
		}

		SetupGui();
	}

	private void OnComplete()
	{
		OnDone();
		coll.enabled = false;

		StartCoroutine(PlayComplete());

		UnFocus();
		SetupGui();
	}

	private System.Collections.IEnumerator PlayComplete()
	{
		animator.enabled = true;

		yield return new WaitForSeconds(completionTime);

		// Task.none skips the task credit.
		if (task != Task.none)
		{
			TaskService.Add(task, 1);
		}

		foreach (var agent in waitList.GetEnumerable())
		{
			AgentService.instance.RemoveAgent(agent);
		}
	}

}
