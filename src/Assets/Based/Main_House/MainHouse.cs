/*
 * Runs the main house's worker hire. Hire spends workerCost and starts an inherited timer,
 * UpdateLogic counts it up to duration while Doing, and OnHireComplete spawns an agent toward the
 * Exit goal. Cancel refunds the cost. Each step fires its matching public callback first.
 */
using UnityEngine;

public class MainHouse : SelectableEntity
{
	public GoalNode goal;
	
	public System.Action onHireAction = () => {};
	public System.Action onCancelAction = () => { };
	public System.Action onHireComplete = () => { };
	public System.Collections.Generic.List<ResItem> workerCost;

	public UnityEngine.Sprite HireWorker;

	protected override void SetYourUI()
	{
		ui = Gui.instance.mainHouseUI;
	}

	public override void Initialize()
	{
		base.Initialize();
		// Cached once so that each hired agent is sent to the same Exit-tagged node.
		goal = Link.FirstWithTag("Exit");
	}

	protected override void UpdateLogic()
	{
		if (Doing)
		{
			timer += Time.deltaTime;
			if (timer >= duration)
				OnHireComplete();
		}
	}

	public void Hire()
	{
		onHireAction();
		buildGui.SetDoIcon(HireWorker);
        Doing = true;
        timer = 0;
        Res.instance.Spend(workerCost);
        SetupGui();
        EventManager.Add(this, GameEvent.hireWorker);
    }

    public void Cancel()
    {
		onCancelAction();
		Doing = false;
        Res.instance.Add(workerCost);
        SetupGui();
    }

    void OnHireComplete ()
    {
		onHireComplete();
		Doing = false;
        AgentService.instance.AddAgent(goal);
        SetupGui();
		Transform worker = Gui.instance.worker.transform;
		// Grows the GUI worker icon by 0.3 per hire, clamped per axis to 1..1.5; from scale 1 it
		// goes to 1.3, then to 1.6, which is clamped to 1.5.
		worker.localScale += Vector3.one * 0.3f;
		worker.localScale = new Vector3(Mathf.Clamp(worker.localScale.x, 1, 1.5f), Mathf.Clamp(worker.localScale.y, 1, 1.5f), Mathf.Clamp(worker.localScale.z, 1, 1.5f));
		AchieveListener.instance.TaskCheck(19, 1);
	
	}

	
}
