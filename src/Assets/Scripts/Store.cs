/*
 * A building place that trades resources. StartOption sends workers to order through the chosen
 * option, and DropExchangeResources spills that option's result. Its parts are hidden while
 * building and shown only when not broken.
 */
using UnityEngine;

public class Store : PlaceBuild
{
	public float exchangeDuration;
	public FactoryParts parts;
	[HideInInspector] public CallRes[] options;
	[HideInInspector] public ResList[] exchangeResult;
	[HideInInspector] public int selectedOption;

	public void DropExchangeResources()
	{
		DropRes(exchangeResult[selectedOption].res);
	}

	public override void ReturnResources()
	{
		DropRes(returnRes);
	}

	public override void OnStartBuild()
	{
		parts.Visible = false;
	}

	public override void OnSetActive()
	{
		broken = false;
	}

	public void OnCompleteExchangePS()
	{
	}

	public void StartOption(int opt)
	{
		selectedOption = opt;
		place.action = Place.Action.exchange;
		place.duration = exchangeDuration;
		place.usedRes = options[opt].res;
		place.SendInNodes(route, options[opt].workers, Agent.Tool.order, "Exit");
		place.DoSome(OrderingEvent());
	}

	public override void UpdateMesh()
	{
		base.UpdateMesh();
		parts.Visible = !broken;
	}

	/// <summary>
	/// The event follows the first resource of the first result, not of the selected option. Metal
	/// gives the metal event, quartz the quartz event, and anything else none.
	/// </summary>
	private GameEvent OrderingEvent()
	{
		if (exchangeResult[0].res[0].type == Res.metal)
			return GameEvent.sendToOrderMetal;
		else if (exchangeResult[0].res[0].type == Res.quartz)
			return GameEvent.sendToOrderQuartz;

		return GameEvent.none;
	}
}
