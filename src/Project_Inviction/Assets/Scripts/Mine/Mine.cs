/*
 * Runs a mine as an entity with three states: unbuilt, broken or mining, chosen in that order by
 * UpdateLogic. Build or Repair goes through StartAction, which spends a CallRes and sends workers
 * with hammers; the timer only advances once all of them have arrived, and CompleteAction clears
 * both flags. While mining, InviteWorker sends agents in, OnAgentCome starts the parts for the
 * first one, and UpdateMining drops resources every miningTime until capacity runs out and the
 * mine closes.
 */
using UnityEngine;
using System.Collections;

public class Mine : SelectableEntity
{
	public MinePolicy uiPolicy;
	public GameObject tablet;
	public Construction construction;
	public MineParts parts;
	public MeshFilter mesh;
	public Mesh normalMesh, brokenMesh;
	public Material normalMat, brokenMat;
	public BrokenDecor brokenDecor;

	public int maxWorkers;
	public bool needToBuild;
	public bool broken;
	public int capacity;
	public float miningTime;
	public CallRes repairRes;

	public int miningAmountPerWorker;
	[ResWithLabel] public int miningResource;


	CallRes usedRes;
	[SerializeField] public ParticleSystem[] onBuildPS;

	public MineSprite mSprite;

//=====================================================		
	public bool empty { get { return capacity <= 0; } }
	public int workersInside { get { return waitList.come; } }

	public System.Action onStartBuild = () => { };
	public System.Action actionBuildComplite = () => { };

	public CallRes BuildRes
	{
		get
		{
			// Picks the scene's build cost for the mined resource; any other resource gives null.
			if(miningResource == Res.credits)
				return SceneSetup.instance.goldMineBuildCost;
			if (miningResource == Res.metal)
				return SceneSetup.instance.metalMineBuildCost;
			if (miningResource == Res.quartz)
				return SceneSetup.instance.quartzMineBuildCost;
			return null;
		}
	}

	bool onBuildOrRepair;

	public override void Initialize()
	{
		base.Initialize();

		// A mine that still has to be built never starts broken, so building alone makes it
		// usable.
		if (needToBuild)
			broken = false;

		parts.Initialize();
		UpdateMesh();

		// These particle hooks are shared by build and repair. StartAction resets onBuildOrRepair,
		// so the start hook fires once per action.
		onStartBuild += () =>
		{
			foreach (ParticleSystem tsPS in onBuildPS)
			{
				var main = tsPS.main;
				main.loop = true;
				tsPS.Play();
			}
		};
		actionBuildComplite += () =>
		{
			foreach (ParticleSystem tsPS in onBuildPS)
			{
				var main = tsPS.main;
				main.loop = false;
			}
		};
	}

    private void Start()
    {
		buildGui.SetRentaIcon(mSprite.GetNecessarySprite(this));

		closeBorder.SetActive(false);
	}

	protected override void SetYourUI()
	{
		ui = Gui.instance.mineUI;
	}
	
	protected override void AlwaysUpdate()
	{
		base.AlwaysUpdate();
		bool showTimer = false;
		// The mining progress bar shows only for a working mine that is hovered or focused; timer
		// over miningTime gives its fill.
		if(!needToBuild && !broken && !Doing)
		{
			if(mHover || haveFocus)
            {
				buildGui.RentaProgressBarVisible = true;
				buildGui.RentaProgressBar(timer / miningTime);
				showTimer = true;
			}
		}

        if (!showTimer)
        {
			buildGui.RentaProgressBarVisible = false;
		}
	}

	public override void SetInfoIcon()
	{
		if (!ExistWay)
		{
			buildGui.ShowNoWay();
		}
		else if(broken && !needToBuild)
		{
			buildGui.ShowBroken();
		}
		else
		{
			buildGui.HideIcon();
		}
	}

    public void UpdateMesh()
    {
		tablet.SetActive(needToBuild);
		mesh.gameObject.SetActive(!needToBuild);
		// The tablet shows only while the mine is unbuilt, and the parts appear only when it is
		// built and not broken.
		mesh.mesh = broken ? brokenMesh : normalMesh;
		mesh.GetComponent<MeshRenderer>().material = broken ? brokenMat : normalMat;
		parts.Visible = !broken && !needToBuild;
		brokenDecor.Update(!needToBuild && broken);
	}

	public void ToBrokenState()
	{
		broken = true;
		UpdateMesh();
		SetInfoIcon();
		SetupGui();
	}

    protected override void UpdateLogic()
    {
        if(needToBuild)
        {
            UpdateBuilding();
            return;
        }
        if(broken)
        {
            UpdateRepair();
            return;
        }
        UpdateMining();
    }

    void UpdateBuilding()
    {
        if (Doing)
        {
            // Time counts only while every sent worker has arrived, so a late worker delays
            // completion.
            if (AllWorkersCome)
            {
                construction.Update();

                timer += Time.deltaTime;
                if (timer >= duration)
				{
                    OnBuildComplete();
                    // A finished build or repair resets the rent icon to the single-worker sprite.
                    buildGui.SetRentaIcon(mSprite.res1);
				}
					

				if (!onBuildOrRepair)
				{
                    onStartBuild.Invoke();
                    onBuildOrRepair = true;
				}
                
            }
        }
    }

    void UpdateRepair()
    {
        if (Doing)
        {
            if (AllWorkersCome)
            {
				timer += Time.deltaTime;
                if (timer >= duration)
				{
                    OnRepairComplete();
                    buildGui.SetRentaIcon(mSprite.res1);
				}

                if (!onBuildOrRepair)
                {
                    onStartBuild.Invoke();
                    onBuildOrRepair = true;
                }

            }
        }
    }

    void UpdateMining()
    {
        if (workersInside > 0)
        {

            timer += Time.deltaTime;
            if(timer >= miningTime)
            {
                // Subtracting keeps the overshoot: with miningTime 5 and a frame that ends at 5.1,
                // the next cycle starts at 0.1.
                timer -= miningTime;
                DropResources();
                SetupGui();
                
            }
        }
    }

    void OnRepairComplete()
    {
        CompleteAction();
        actionBuildComplite();
    }

    void OnBuildComplete()
    {
        needToBuild = false;
        CompleteAction();
        actionBuildComplite();
    }

    private void CompleteAction()
    {
        Doing = false;
        broken = false;
        timer = 0;
        UpdateMesh();
        waitList.WorkIsDone();
        SetupGui();
        SetInfoIcon();

    }


    void DropResources()
    {
		var drop = new System.Collections.Generic.List<ResItem>();
		for (int i = 0; i < workersInside; i++)
		{
			if (capacity <= 0)
				break;
            
            // The last share is trimmed so that the total equals capacity. With 10 per worker,
            // capacity 15 and two workers, the drops are 10 and 5, and capacity ends at -5.
            int amount = miningAmountPerWorker;
			capacity -= amount;
			if (capacity <= 0)
				amount += capacity;
            drop.Add(new ResItem(miningResource, amount));
			
		}
		// Drops land 2.2 right and 1.2 up from the mine, with a floor half a unit below it.
		DropService.Drop(drop, transform.position + Vector3.right * 2.2f + Vector3.up * 1.2f, transform.position.y - 0.5f, dropResDistance);
		// An exhausted mine stops, sends its workers home, closes and counts toward the
		// achievement for its resource.
		if (capacity <= 0)
        {
            parts.StopWork();
             
            waitList.SendEveryoneToBase(0.33f);
            onStopWork();
            StartCoroutine(ShowClose(waitList));
            if (miningResource == Res.credits)
                AchieveListener.instance.AddAchieveAmount(AchievementList.Types.mineGold);
            else if (miningResource == Res.quartz)
                AchieveListener.instance.AddAchieveAmount(AchievementList.Types.mineQuartz);
            else if (miningResource == Res.metal)
                AchieveListener.instance.AddAchieveAmount(AchievementList.Types.mineMetal);
        }
    }

	public float dropResDistance;

	public GameObject closeBorder;

	IEnumerator ShowClose(WaitingList waitingList)
    {
        // Collider, outline and parts are turned off and focus is dropped before waiting for the
        // workers to leave.
        GetComponent<Collider>().enabled = false;
		GetComponent<OnOutLine>().OnOffLine(false);
		GetComponent<MineParts>().StopWork();
		UnFocus();
        // The border appears only after every worker has left and 2 more seconds have passed.
        while (!waitingList.empty)
		{
            yield return null;
		}
		yield return new WaitForSeconds(2);
		closeBorder.GetComponent<Animator>().enabled = true;
		closeBorder.SetActive(true);
	}


	public void StartWork()
	{
		parts.StartWork();
		onStartWork();
	}

	public void StopWork()
	{
		parts.StopWork();
		onStopWork();
	}

	public override void OnAgentCome(Agent agent)
	{
		if (needToBuild)
		{
			base.OnAgentCome(agent);
			return;
		}
		if(broken)
		{
			base.OnAgentCome(agent);
			return;
        }

        // The first arriving worker starts the parts; arrivals for building or repair go to the
        // base handling instead.
        if (waitList.come == 0)
		{
			StartWork();
		}
		waitList.Come(agent);
        agent.ToWorkState();
        SetupGui();
        buildGui.SetRentaIcon(mSprite.GetNecessarySprite(this));
    }

    public System.Action onStartWork = () => { };
	public System.Action onStopWork = () => { };

	//====================================================
	public void InviteWorker()
	{
		EventManager.Add(this, GameEvent.inviteWorker);
		GoalNode node = Link.FirstWithTag("Mine");
		Agent agent = AgentService.instance.FindNearest(node.realNode);
		waitList.Add(agent);
		// Queues the agent nearest to the Mine-tagged node and sends it there with OnAgentCome as
		// its callback.
		agent.DoWork(OnAgentCome, Agent.Tool.none, node);
		SetupGui();
	}

	public void DismissWorker()
	{
		// Removing the last worker stops the parts before that worker is sent home.
		if (waitList.come == 1)
		{
			StopWork();
		}
		waitList.SendLastToBase();
		SetupGui();
		buildGui.SetRentaIcon(mSprite.GetNecessarySprite(this));
	}

	void StartAction(CallRes res)
	{
		Doing = true;
		timer = 0;
		onBuildOrRepair = false;
		usedRes = res;
		// The cost is spent up front, and Cancel returns it through the same usedRes.
		usedRes.Spend();
		SendInNodes(usedRes.workers, Agent.Tool.hammer,  defaultTags);
		SetupGui();
		buildGui.HideIcon();
		buildGui.ProgressBarVisible = true;
		buildGui.SetDoIcon(mSprite.GetNecessarySprite(this));

	}

	public void Build()
	{
		StartAction(BuildRes);
		EventManager.Add(this, GameEvent.sendToBuildMine);

		mesh.gameObject.SetActive(true);
		tablet.SetActive(false);
		construction.PrepareToBuild(duration);
	}

	public void Repair()
	{
		StartAction(repairRes);
		EventManager.Add(this, GameEvent.sendToRepairMine);
	}

	/// <summary>
	/// Requires a prior Build or Repair, since usedRes is set only by StartAction.
	/// </summary>
	public void Cancel()
	{
		Doing = false;
		usedRes.Return();
		waitList.CancelWork();
		SetupGui();
		if(needToBuild)
		{
			mesh.gameObject.SetActive(false);
			tablet.SetActive(true);
		}
		buildGui.ProgressBarVisible = false;
		if(broken)
        {
			buildGui.ShowBroken();
		}
	}

	[System.Serializable]
	public class MineSprite
	{
		public Sprite build;
		public Sprite res1;
		public Sprite res2;
		public Sprite res3;

		/// <summary>
		/// The build sprite wins while an action runs or the mine is broken. Zero or one worker
		/// gives res1, two give res2, three give res3, and more give null.
		/// </summary>
		public Sprite GetNecessarySprite(Mine mine)
		{
			if (mine.Doing || mine.broken)
				return build;
			if (mine.workersInside == 1 || mine.workersInside == 0)
				return res1;
			if (mine.workersInside == 2)
				return res2;
			if (mine.workersInside == 3)
				return res3;
			return null;
		}
	}
}
