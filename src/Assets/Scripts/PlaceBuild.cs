/*
 * Runs the build, destroy and repair jobs of one building place and their particle effects. Each
 * Start method sets place.action, duration and used resources, sends workers, and raises a game
 * event through place.DoSome. The particle methods pair up: a Start method loops and plays its
 * systems, and the matching OnComplete turns looping off. Virtual hooks let subclasses react to
 * start, activation and resource return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaceBuild : MonoBehaviour
{
	public Place place;
	public Vector3 positionUI;
	public Construction construction;
	public Mesh normalMesh;
	public Mesh brokenMesh;
	public BrokenDecor brokenDecor;
	public bool broken;

	public float buildDuration;
	public CallRes buildRes;
	public CallRes repairRes;
	public CallRes destroyRes;
	public List<ResItem> returnRes;
	public Place.Type buildType;
	public string route;
	public ParticleSystem[] onBuildPS;
	public ParticleSystem[] onCompleteBuildPS;
	public ParticleSystem[] onRepairPS;
	public ColliderSizeCenter colliderVolume;

	public float dropResDistance;

	public void OnCompleteBuildPS()
	{
		// With loop off, the build effects finish their current cycle instead of stopping at once,
		// while the completion effects start looping.
		foreach (var ps in onBuildPS)
		{
			var main = ps.main;
			main.loop = false;
		}

		foreach (var ps in onCompleteBuildPS)
		{
			var main = ps.main;
			main.loop = true;
			ps.Play();
		}
	}

	public void OnCompleteDestroyPS()
	{
		foreach (var ps in onBuildPS)
		{
			var main = ps.main;
			main.loop = false;
		}
	}

	public void OnCompleteRepairPS()
	{
		foreach (var ps in onRepairPS)
		{
			var main = ps.main;
			main.loop = false;
		}
		foreach (var ps in onCompleteBuildPS)
		{
			var main = ps.main;
			main.loop = true;
			ps.Play();
		}
	}

	public void OnStartBuildPS()
	{
		foreach (var ps in onBuildPS)
		{
			var main = ps.main;
			main.loop = true;
			ps.Play();
		}
	}

	public void OnStartRepairPS()
	{
		foreach (var ps in onRepairPS)
		{
			var main = ps.main;
			main.loop = true;
			ps.Play();
		}
	}

	public void OnStartDestroyPS()
	{
		foreach (var ps in onBuildPS)
		{
			var main = ps.main;
			main.loop = true;
			ps.Play();
		}
	}

	/// <summary>
	/// Shared path for destroy and repair: workers go to the route's nodes with the given tool,
	/// then the event starts the job.
	/// </summary>
	public void StartSomething(CallRes call, GameEvent ev, float duration, Agent.Tool tool = Agent.Tool.none)
	{
		place.duration = duration;
		place.usedRes = call.res;
		place.SendInNodes(route, call.workers, tool, Entity.defaultTags);
		place.DoSome(ev);
	}

	public void StartBuild()
	{
		place.action = Place.Action.build;
		place.SetActiveBuild(buildType);
		construction.PrepareToBuild(buildDuration);
		place.duration = buildDuration;
		place.usedRes = buildRes.res;

		var goals = place.Link.AllRouteGoalsWithTags(route, Entity.defaultTags);
		var agents = AgentService.instance.FindNearest(goals, buildRes.workers);

		place.waitList.Set(agents);
		// Tools alternate per agent from a random start, so three agents get hammer, pick, hammer
		// or pick, hammer, pick.
		int toolSign = UnityEngine.Random.value > 0.5f ? 1 : -1;
		for (int i = 0; i < agents.Length; i++)
		{
			agents[i].DoWork(place.OnAgentCome, toolSign == 1 ? Agent.Tool.hammer : Agent.Tool.pick);
			toolSign = -toolSign;
		}

		OnStartBuild();

		// The event is sendToBuildHouse1 offset by buildType minus one. buildType 1 gives
		// sendToBuildHouse1 and buildType 2 gives the next event, so both enums must keep matching
		// order.
		place.DoSome((GameEvent)((int)GameEvent.sendToBuildHouse1 + (int)buildType - 1));
	}

	public void StartDestroy()
	{
		place.action = Place.Action.destroy;
		construction.PrepareToDestroy(buildDuration);
		int toolSign = UnityEngine.Random.value > 0.5f ? 1 : -1;
		StartSomething(destroyRes, GameEvent.sendToDestroyPlace, buildDuration, toolSign == 1 ? Agent.Tool.hammer : Agent.Tool.pick);

		OnStartDestroy();
	}

	public void StartRepair()
	{
		place.action = Place.Action.repair;
		StartSomething(repairRes, GameEvent.sendToRepairPlace, buildDuration, Agent.Tool.hammer);
	}

	public virtual void UpdateMesh()
	{
		// Swaps the whole construction mesh and material between normal and broken, then lets
		// brokenDecor show the matching decoration.
		construction.mesh.mesh = broken ? brokenMesh : normalMesh;
		construction.mesh.GetComponent<MeshRenderer>().material = broken ? place.buildingsBrokenMat : place.buildingsNormalMat;
		brokenDecor.Update(broken);
	}

	protected void DropRes(List<ResItem> res)
	{
		// The drop point is 1.7 along x and 1.2 up from the building; the height passed is half a
		// unit below its origin.
		DropService.Drop(res, transform.position + new Vector3(1.7f, 1.2f, 0), transform.position.y - 0.5f, dropResDistance);
	}

	public virtual void OnSetActive() { }
	public virtual void UpdateLogic() { }
	public virtual void ReturnResources() { }
	public virtual void OnStartBuild() { }
	public virtual void OnStartDestroy() { }
}
