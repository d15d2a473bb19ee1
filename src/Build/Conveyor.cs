/*
 * Runs a worker-driven sorting belt. Invited agents take numbered spots, and each working spot
 * makes an item every miningTime. Items ride from their input node onto the belt and wait in a
 * queue that spaces them out. They then follow the chain of routes that MatOffset reports for its
 * active line, until the last route credits that line's loaded count. Three ConveyorSwitchers pick
 * which of four lines MatOffset should change to; MatOffset brakes the belt to zero, swaps lines
 * and calls back, so items whose route is off the new chain freeze. Filling a line blocks it and
 * closes its gate, and filling all four sends the workers away and stops the belt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class Conveyor : SelectableEntity, ISpecial
{
	public SpecialPolicy uiPolicy;
	public Animator anim;
	public Animator doorAnim;
	public Animator[] gateAnim;
	public float miningTime = 2;//s

	public MatOffset matOffset;
	public ConveyorSwitcher[] switches;
	public int maxWorkers;
	public GameObject itemPrefab;
	public GatherEntityGUI[] gatherEntityGUI;
	public Sprite gateDoIcon;

	/// <summary>
	/// Per-line targets and counts, indexed 0..3 for MatOffset.Line First..Fourth.
	/// </summary>
	public int[] needed = new int[4];
	public int[] loaded = new int[4];

	/// <summary>
	/// Counts down the gap before the next queued item may enter the belt; while it is positive,
	/// newly arriving items are parked in spawnQueue.
	/// </summary>
	float queueTimer;
	ConveyorSpot[] spots;
	/// <summary>
	/// Seven routes with ids 0..6, built from the link tags S1/E1 to S7/E7; GetPathID picks three
	/// of them per line.
	/// </summary>
	ConveyorRoute[] routes = new ConveyorRoute[7];
	List<ConveyorItem> items = new List<ConveyorItem>();
	List<ConveyorItem> spawnQueue = new List<ConveyorItem>();
	/// <summary>
	/// The route ids of the active line, refreshed whenever MatOffset finishes a switch.
	/// </summary>
	int[] moveId;

	bool working = false;
	public Action onStartWork = () => {};
	public Action onStopWork = () => {};


	public bool ActivityComplete { get => false; }

	public float ActivityProgress
	{
		get
		{
			int have = 0;
			int need = 0;
			for (int i = 0; i < 4; i++)
			{
				// Surplus deliveries on one line are capped by Min, so they cannot make up for a
				// shortfall on another line.
				have += Mathf.Min(loaded[i], needed[i]);
				need += needed[i];
			}
			return (float)have / need;
		}
	}

	public int FilledSlots => waitList.count;

	public int MaxSlots => maxWorkers;

	public BuildInfo GetBuildInfo()
	{
		return uiPolicy.info;
	}

	public void InviteWorker()
	{
		EventManager.Add(this, GameEvent.inviteWorker);
		// The spot is chosen by the current waitList count, so spots fill in order W1, W2 and so
		// on, and DismissWorker frees them from the last one back.
		var spot = spots[waitList.count];
		var agent = AgentService.instance.FindNearest(spot.goal.realNode);
		spot.agent = agent;
		waitList.Add(agent);
		agent.DoWork(OnAgentCome, Agent.Tool.boer, spot.goal);
		SetupGui();
	}

	public void DismissWorker()
	{
		spots[waitList.last].working = false;
		waitList.SendLastToBase();
		if (waitList.empty)
			StopWork();
		SetupGui();
	}

	protected override void SetYourUI()
	{
        ui = Gui.instance.specialUI;
	}
	
	public override void Initialize()
	{
		foreach (var gui in gatherEntityGUI)
		{
            gui.SetDoIcon(gateDoIcon);
            gui.SetFillAmount(0);
		}
		base.Initialize();

		for (int i = 0; i < routes.Length; i++)
		{
			routes[i] = new ConveyorRoute(i);
			// Route i runs from the node tagged "S(i+1)" to the node tagged "E(i+1)"; for example
			// routes[0] goes from S1 to E1.
			routes[i].path = Road.instance.FindPathV3(Link.FirstWithTag("S" + (i + 1)).realNode, Link.FirstWithTag("E" + (i + 1)).realNode);
		}

		spots = new ConveyorSpot[maxWorkers];
		for (int i = 0; i < maxWorkers; i++)
		{
			spots[i] = new ConveyorSpot();
			spots[i].goal = Link.FirstWithTag("W" + (i + 1));
		}
		foreach (var sw in switches)
			sw.OnSwitch = OnSwitch;

		moveId = matOffset.GetCurrentPathId();
		matOffset.OnSwitch = MatOffsetIsSwitched;
	}

	protected override void UpdateLogic()
	{
		if (matOffset.speed > 0)
		{
			anim.enabled = true;
			anim.speed = matOffset.speed / matOffset.maxSpeed;
		}
		else
		{
			anim.enabled = false;
		}

		// Mining and the entry queue pause while the active line is full. Items already on the
		// belt keep moving in the loop below.
		if (working && !Loaded(matOffset.activeLine))
		{
			for (int i = 0; i < maxWorkers; i++)
			{
				if (spots[i].working)
				{
					spots[i].timer += Time.deltaTime;
					if (spots[i].timer >= miningTime)
					{
						spots[i].timer = 0;
						PutItem(i + 1);
					}
				}
			}

			if (queueTimer > 0)
			{

				queueTimer -= Time.deltaTime;
				if (queueTimer <= 0)
				{
					if (spawnQueue.Count > 0)
					{
						//Spawn new item
						var item = spawnQueue[0];
						spawnQueue.RemoveAt(0);
						item.Start();
						// Spacing is miningTime divided by the number of workers present; with
						// miningTime 2 and two workers, a queued item enters every second.
						queueTimer = miningTime / waitList.come;
					}
				}
			}
		}

		float step = matOffset.speed * Time.deltaTime;
		// Iterates backwards because MUpdate can call OnArrive, which may remove the current item
		// from the list.
		for (int i = items.Count - 1; i >= 0; i--)
		{
			items[i].MUpdate(step);
		}
		for (int i = 0; i < gatherEntityGUI.Length; i++)
		{
			// Fill is the loaded fraction of each line, for example 3 of 6 shows half.
			gatherEntityGUI[i].SetFillAmount((float)loaded[i] / needed[i]);
		}
	}

	public override void OnAgentCome(Agent agent)
	{
		waitList.Come(agent);
		agent.ToWorkState();
		// The belt starts with the first worker to arrive; later arrivals only add a working spot.
		if (waitList.come == 1)
		{
			StartWork();
		}
		SpotByAgent(agent).working = true;
		SetupGui();
	}

	public bool AllLoaded()
	{
		for (int i = 0; i < 4; i++)
		{
			if (loaded[i] < needed[i])
				return false;
		}
		return true;
	}

	public bool Loaded(MatOffset.Line turn)
	{
		// Line values start at 1, so First maps to index 0 and Fourth to index 3.
		int index = (int)turn - 1;
		return loaded[index] >= needed[index];
	}

	public void OnSwitch(ConveyorSwitcher switcher)
	{
		// The switch only requests a line; MatOffset applies it once the belt has braked to zero.
		matOffset.SwitchTo(GetTargetTurnPath());
	}

	private void MatOffsetIsSwitched()
	{
		moveId = matOffset.GetCurrentPathId();
		foreach (var item in items)
		{
			// Items still on their input path (routeId -1) and items waiting in the queue are left
			// alone, so the queue's spacing is kept.
			if (item.routeId != -1 && !spawnQueue.Contains(item))
			{
				if (moveId.Contain(item.routeId))
					item.Start();
				else
					item.Stop();
			}
		}
	}

	MatOffset.Line GetTargetTurnPath()
	{
		// Switch 0 chooses between the pair First/Second and the pair Third/Fourth, and switch 1
		// or switch 2 then chooses within that pair; for example states 1, any, 1 select Fourth.
		if (switches[0].state == 0)
			return switches[1].state == 0 ? MatOffset.Line.First : MatOffset.Line.Second;
		else
			return switches[2].state == 0 ? MatOffset.Line.Third : MatOffset.Line.Fourth;
	}

	void StartWork()
	{
		working = true;
		matOffset.Run();
		onStartWork();
	}

	void StopWork()
	{
		working = false;
		matOffset.Stop();
		onStopWork();
	}

	void PutItem(int i)
	{
		var item_go = Instantiate(itemPrefab);
		var item = new ConveyorItem()
		{
			transform = item_go.transform,
			OnArrive = OnArrive
		};
		// The spot number i selects the "Input" tag, so spot 1 feeds from Input1 toward the shared
		// "Out" node; route id -1 marks this approach path.
		var start = Link.FirstWithTag("Input" + i).realNode;
		var path = Road.instance.FindPathV3(start, Link.FirstWithTag("Out").realNode);
		item.transform.position = Road.instance[start];
		item.MoveOnPath(path, -1);
		items.Add(item);
	}

	void OnArrive(ConveyorItem item)
	{
		if (item.routeId == -1)
		{
			// An item leaving its input path joins route 0. If an item entered recently it waits
			// frozen in the queue; otherwise it goes straight on and starts the spacing timer.
			item.MoveOnPath(routes[0].path, 0);
			if (queueTimer > 0)
			{
				item.Stop();
				spawnQueue.Add(item);
			}
			else
				queueTimer = miningTime / waitList.come;
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				if (moveId[i] == item.routeId)
				{
					// Position 2 is the last route of the chain. moveId[2] is 3..6 for lines
					// First..Fourth, so subtracting 3 gives the line index.
					if (i == 2)
					{
						int lineIndex = moveId[i] - 3;
						// Items that arrive after the line is full are destroyed without counting.
						if (loaded[lineIndex] < needed[lineIndex])
						{
							loaded[lineIndex]++;

							if (loaded[lineIndex] == needed[lineIndex])
							{
								LineIsLoaded(lineIndex);
							}
						}
						Destroy(item.transform.gameObject);
						items.Remove(item);
					}
					else
					{
						int nextRouteId = moveId[i + 1];
						// Hands the item to the next route in the active chain, for example route
						// 1 to route 3 on line First.
						item.MoveOnPath(routes[nextRouteId].path, nextRouteId);
					}
					break;
				}
			}
		}
	}

	private void LineIsLoaded(int index)
	{
		gatherEntityGUI[index].gameObject.SetActive(false);
		// Blocks the currently active line, which is the line the final item arrived on, so the
		// belt brakes until another line is chosen.
		matOffset.BlockLine(matOffset.activeLine);
        gateAnim[index].Play(AnimHash.closeState);
        TaskService.Add(Task.ConveyorGate);
        // Once all four lines are full, the building stops taking input: its collider is disabled,
        // the workers go back to base and the lights stop pulsing.
        if (AllLoaded())
		{
			coll.enabled = false;
			UnFocus();
			waitList.SendEveryoneToBase();
			matOffset.LightOff();
			StopWork();
		}
	}

	ConveyorSpot SpotByAgent(Agent agent)
	{
		foreach (var spot in spots)
		{
			if (spot.agent == agent)
				return spot;
		}
		return null;
	}


}
public class ConveyorRoute
{
	public int id;
	/// <summary>
	/// ConveyorRoute pairs an id with its waypoint path.
	/// </summary>
	public ConveyorRoute next;
	public List<Vector3> path;
	public ConveyorRoute(int id)
	{
		this.id = id;
	}
}
/// <summary>
/// A belt item that walks its path's waypoints at a step length supplied each frame, and reports
/// the end of a path through OnArrive.
/// </summary>
public class ConveyorItem
{
	public int state;
	int target;
	Vector3 dir;
	public int routeId;
	public Transform transform;
	bool moving;
	List<Vector3> path;

	public Action<ConveyorItem> OnArrive;

	public void MUpdate(float step)
	{
		if (!moving)
			return;
		var dist = Vector3.Distance(transform.position, path[target]);
		// When the step reaches the waypoint, the leftover length step - dist carries toward the
		// next waypoint, so speed stays even across corners; at most one waypoint is passed per
		// frame.
		if (step >= dist)
		{   //Reach target
			transform.position = path[target];
			if (target == path.Count - 1)
			{
				//Arrive
				moving = false;
				// moving is cleared before the callback so that a MoveOnPath call inside OnArrive
				// can start the item on its next route.
				OnArrive(this);
			}
			else
			{   //Switch to next route
				target++;
				dir = path[target] - transform.position;
				dir.Normalize();
				transform.position += dir * (step - dist);
			}
		}
		else
			transform.position += dir * step;
	}

	public void MoveOnPath(List<Vector3> path, int routeId)
    {
		this.path = path;
		this.routeId = routeId;
		target = 0;
		// Aims at the first waypoint of the new path; when that point is where the item already
		// stands, the next MUpdate reaches it at once and moves on.
		dir = path[target] - transform.position;
		dir.Normalize();
		moving = true;
	}

	public void Start()
	{
		moving = true;
	}

	public void Stop()
	{
		moving = false;
	}
}

public class ConveyorSpot
{
	public float timer;
	public GoalNode goal;
	public bool working;
	public Agent agent;
}
public class ConveyorSwitcher : DoSomething
{

	public Action<ConveyorSwitcher> OnSwitch;
	public int state = 0;

	public int[] enableId
	{
		get => state == 0 ? id0 : id1;
	}
	public int[] disableId
	{
		get => state == 0 ? id1 : id0;
	}

	public int[] id0;
	public int[] id1;

	Animator anim;
	public override void Initialize()
	{
		base.Initialize();
		OnActionComplete += Switch;
		anim = GetComponent<Animator>();
	}

	void Switch()
    {
        // Toggles between 0 and 1 and notifies the owner, which then requests the matching line
        // from MatOffset.
        state = (state == 0) ? 1 : 0;
		OnSwitch(this);
		SetupGui();
	}

	public override void OnAllWorkersCome()
	{
		// State 0 plays "Turn1" and state 1 plays "Turn2".
		anim.Play("Turn" + (state + 1));
	}
}
/// <summary>
/// MatOffset scrolls the belt textures for the active line, ramps its speed, switches lines only at
/// a standstill, and pulses that line's two lights.
/// </summary>
public class MatOffset : MonoBehaviour
{
	public enum Line
	{
		First = 1,
		Second = 2,
		Third = 3,
		Fourth = 4
	}

	public MeshRenderer[] lineMesh;
	public Light[] lights;
	public int maxLines = 4;
	/// <summary>
	/// A blocked line makes the belt brake even while working; the flags are indexed by line value
	/// minus 1.
	/// </summary>
	bool[] available = new bool[] { true, true, true, true };

	/// <summary>
	/// Keeps each mesh's scroll offset so it survives SwitchMaterial replacing the material; eight
	/// slots cover mesh ids 0..7.
	/// </summary>
	Vector2[] matOffset = new Vector2[8];
	public float lightIntens;
	public float lightSpeed;
	public float maxSpeed;
	public float speed;
	public float timeSlowDown;
	public float lightAngle;
	public Line activeLine;
	public Line nextLine;
	public Material lineMat;
	public Material lineXMat;
	bool working = false;
	bool stopLights = false;

	public Action OnSwitch;

	public int[] GetCurrentPathId()
    {
		return GetPathID((int)activeLine);
    }

	public void SwitchTo(Line line)
	{
		nextLine = line;
	}

	public void Run()
	{
		working = true;
	}

	public void Stop()
	{
		working = false;
	}

	public void LightOff()
	{
		stopLights = true;
	}

	public void BlockLine(Line line)
    {
        available[(int)line - 1] = false;
    }

    public void UnBlockAllLines()
    {
        for (int i = 0; i < available.Length; i++)
        {
            available[i] = true;
        }
    }

    void Awake()
	{
		int[] id = GetPathID((int)activeLine);
		// Matching nextLine to activeLine means no switch is pending at startup.
		nextLine = activeLine;
		SwitchMaterial(id);
	}

	void Update()
	{
		UpdateLine();
		if (lights.Length > 0)
			UpdateLights();
	}

	void UpdateLine()
	{
		int[] id = GetPathID((int)activeLine);
		LineMove(id);
		// The belt speeds up only while running, with no switch pending and the active line
		// unblocked; otherwise it brakes.
		if (working && activeLine == nextLine && available[(int)activeLine - 1])
			UpdateSpeed(1);
		else
		{
			if (speed > 0)
				UpdateSpeed(-1);
			// Clamp sets speed to exactly 0 at the bottom, so this test holds once braking ends
			// and the pending line is applied.
			if (Mathf.Approximately(speed, 0) && activeLine != nextLine)
			{
				SwitchLine();
			}
		}
	}

	void UpdateSpeed(int dir)
	{
		// Speed changes by maxSpeed/timeSlowDown per second; with maxSpeed 2 and timeSlowDown 1, a
		// full stop or full start takes one second.
		speed += dir * maxSpeed / timeSlowDown * Time.deltaTime;
		speed = Mathf.Clamp(speed, 0, maxSpeed);
	}

	void SwitchLine()
	{
		activeLine = nextLine;
		SwitchMaterial(GetPathID((int)activeLine));
		// At 90 degrees the cosine is 0, so the new line's lights start dark and then pulse.
		lightAngle = 90;
		OnSwitch?.Invoke();
	}

	void UpdateLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			// Every light fades by 1 intensity per second; only the active line's pair is raised
			// again, so lights of other lines die out.
			lights[i].intensity -= Time.deltaTime;
		}
		if (stopLights)
			return;
		lightAngle -= lightSpeed * Time.deltaTime;
		if (lightAngle <= 0)
			lightAngle = 360;
		lightIntens = Mathf.Abs(Mathf.Cos(lightAngle * Mathf.Deg2Rad));
		// Line L owns lights 2L-2 and 2L-1; for example Second uses lights 2 and 3.
		lights[((int)activeLine * 2) - 1].intensity = lightIntens;
		lights[((int)activeLine * 2) - 2].intensity = lightIntens;
	}

	void LineMove(int[] ID)
	{
		for (int i = 0; i < ID.Length; i++)
		{
			// Ids outside lineMesh, such as 7 with a shorter mesh array, are skipped.
			if (ID[i] < lineMesh.Length)
			{
				Material lmat = lineMesh[ID[i]].materials[0];
				matOffset[ID[i]] = new Vector2(lmat.mainTextureOffset.x, lmat.mainTextureOffset.y - speed * Time.deltaTime);
				lmat.mainTextureOffset = matOffset[ID[i]];
				lmat.SetTextureOffset("_BumpMap", matOffset[ID[i]]);
			}
		}
	}

	void SwitchMaterial(int[] ID)
	{
		for (int i = 0; i < lineMesh.Length; i++)
		{
			// Meshes on the active chain get lineMat and all others get lineXMat, with the stored
			// offsets reapplied so the texture does not jump.
			if (i == ID[0] || i == ID[1] || i == ID[2] || i == ID[3])
			{
				lineMesh[i].material = lineMat;
				lineMesh[i].materials[0].mainTextureOffset = matOffset[i];
				lineMesh[i].materials[0].SetTextureOffset("_BumpMap", matOffset[i]);
			}
			else
			{
				lineMesh[i].material = lineXMat;
				lineMesh[i].materials[0].mainTextureOffset = matOffset[i];
				lineMesh[i].materials[0].SetTextureOffset("_BumpMap", matOffset[i]);
			}
		}
	}

	int[] GetPathID(int path)
	{
		// Every chain starts at id 0 and ends with id 7. The middle pair depends on the line:
		// First is 1,3; Second is 1,4; Third is 2,5; Fourth is 2,6. Conveyor walks only the first
		// three entries as routes.
		int[] id = new int[4];
		id[0] = 0;
		id[3] = 7;
		if (path == 1)
		{
			id[1] = 1;
			id[2] = 3;
		}
		else if (path == 2)
		{
			id[1] = 1;
			id[2] = 4;
		}
		else if (path == 3)
		{
			id[1] = 2;
			id[2] = 5;
		}
		else if (path == 4)
		{
			id[1] = 2;
			id[2] = 6;
		}
		return id;
	}
}
