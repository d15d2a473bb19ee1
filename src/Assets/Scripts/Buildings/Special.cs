/*
 * A work building that agents are invited into one at a time, up to maxWorkers. Work starts as
 * soon as at least one invited agent has arrived and resPerCycle can be paid. The timer grows in
 * proportion to the number of arrived workers, so a full crew finishes a cycle in
 * durationForMaxWorkersIn seconds. StateComplete then counts the cycle and drops gives. It either
 * pays for the next cycle, pauses when resources run out, or, after maxCycles, finishes the
 * activity by releasing workers, adding the task and disabling the collider. The working and
 * consumed flags decide whether an arriving agent starts work, joins it or waits, and the particle
 * systems and an optional BuildSystem follow the progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes what additional effects should take place when working.
/// </summary>
public class Special : SelectableEntity, ISpecial
{
    [Serializable] public class SpecialSprite
    {
        public Sprite doIcon;   // значек специального действия  
    }

    /// <summary>
    /// Activity is complete by reaching a specified number of cycles
    /// </summary>
    public Action OnActivityComplete = () => { };

    /// <summary>
    /// The action will be performed on completion of each cycle
    /// </summary>
    public Action OnCycleComplete = () => { };

    /// <summary>
    /// The action will be performed on start to work
    /// </summary>
    public Action OnStartWork = () => { };

    /// <summary>
    /// The action will be performed on stopping work
    /// </summary>
	public Action OnStopWork = () => { };

    public SpecialPolicy uiPolicy;

    /// <summary>
    /// The task of the village that will be completed according to this structure
    /// </summary>
    public Task task;

    public int buildType;

    // workers
    /// <summary>
    /// Time for maximum number of workers in sec
    /// </summary>
    public float durationForMaxWorkersIn;
    /// <summary>
    /// Paid once per cycle: first in UpdateLogic when someone has arrived, then at each
    /// StateComplete. It is also shown by ShowRes and passed to needResGui.
    /// </summary>
    public List<ResItem> resPerCycle;
    public Agent.Tool tool;
    /// <summary>
    /// Sets each worker's share of the speed and is reported as MaxSlots.
    /// </summary>
    public int maxWorkers;
    /// <summary>
    /// A negative value makes completeCycles always false, so the building cycles without end.
    /// </summary>
    public int maxCycles;
    
    public List<ResItem> gives;
    /// <summary>
    /// True sends everyone to base at once; false lets the wait list finish work normally.
    /// </summary>
    public bool immediatelyGoHomeAfterWorkIsDone;

    /// <summary>
    /// True between StartWork and StopWork. Only then does the timer advance.
    /// </summary>
    bool working;
    /// <summary>
    /// Whether the current cycle's resources are paid. Agents arriving while it is false are put to
    /// waiting.
    /// </summary>
    bool consumed;

    NeedResGui needResGui;
    public int curCycle;
    /// <summary>
    /// For example, with maxCycles 3, true once curCycle reaches 3.
    /// </summary>
    public bool completeCycles
    {
        get { return maxCycles < 0 ? false : curCycle >= maxCycles; }
    }
    public bool ActivityComplete
    {
        get { return completeCycles; }
    }
    /// <summary>
    /// Fraction of the current cycle only. It is used as the bar value when maxCycles is not
    /// positive.
    /// </summary>
    public float ActivityProgress
    {
        get { return timer / durationForMaxWorkersIn; }
    }
    public Sprite doIcon;                   // значек специального действия  
    public SpecialSprite sSprite;

    public int FilledSlots
    {
        get { return waitList.count; }
    }

    public int MaxSlots
    {
        get { return maxWorkers; }
    }

    private BuildSystem buildSystem;

    //EFFECTS
    public bool progressivePS;
    public ParticleSystem[] onStartPS;
    public ParticleSystem[] onCompletePS;
    public float dropResDistance;
    public Vector3 flyResTargetOffset;

    public BuildInfo GetBuildInfo()
    {
        return uiPolicy.info;
    }

    void Start()
    {
        buildGui.SetDoIcon(sSprite.doIcon);
    }
    public void InviteWorker()
    {
        EventManager.Add(this, GameEvent.inviteWorker);

        // Each new worker targets the next slot tag, so with two already listed the third goes to
        // node W3, and the nearest agent to that node is chosen.
        GoalNode goal = Link.FirstWithTag("W" + (waitList.count + 1));
        Agent agent = AgentService.instance.FindNearest(goal.realNode);
        waitList.Add(agent);
        agent.DoWork(OnAgentCome, tool, goal);
        this.SetupGui();
    }
    public void DismissWorker()
    {
        // The last listed worker leaves first. When the list becomes empty, work stops and the
        // start effects stop looping.
        waitList.SendLastToBase();
        if (waitList.empty)
            StopWork();
        this.SetupGui();
    }

    protected override void SetYourUI()
    {
        this.ui = Gui.instance.specialUI;
    }
    public override void Initialize()
    {
        base.Initialize();

        buildSystem = GetComponent<BuildSystem>();
        // The build system starts at state 0; its State later picks the progressive effect and may
        // trigger StartBuilding.
        if (buildSystem != null)
            InitializeBuildSystem();

        // When the activity ends, start effects finish and destroy themselves, completion effects
        // play and the icons are hidden.
        OnActivityComplete += () =>
        {
            foreach (var v in onStartPS)
                if (v != null)
                {
                    var ma = v.main;
                    ma.loop = false;
                    ma.stopAction = ParticleSystemStopAction.Destroy;
                }
            foreach (var c in onCompletePS)
                if (c != null)
                    c.Play();
            buildGui.gameObject.SetActive(false); // hide icons
        };

        // When progressivePS is false, every start effect loops on StartWork. Otherwise only the
        // effect indexed by the build system's State plays, and each state change starts the next
        // one.
        if (!progressivePS)
            OnStartWork += () =>
              {
                  foreach (var v in onStartPS)
                      if (v != null)
                      {
                          var ma = v.main;
                          ma.loop = true;
                          v.Play();
                      }
              };
        else
        {
            OnStartWork += () =>
             {
                 if (buildSystem != null && onStartPS.Length > buildSystem.State)
                     if (onStartPS[buildSystem.State] != null)
                     {
                         var ma = onStartPS[buildSystem.State].main;
                         ma.loop = true;
                         onStartPS[buildSystem.State].Play();
                     }
             };
            if (buildSystem != null)
                buildSystem.onChangeState += () =>
                  {
                      if (onStartPS.Length > buildSystem.State)
                      {
                          if (onStartPS[buildSystem.State] != null)
                          {
                              var ma = onStartPS[buildSystem.State].main;
                              ma.loop = true;
                              if (!onStartPS[buildSystem.State].isPlaying)
                                  onStartPS[buildSystem.State].Play();
                          }
                          // The previous state's effect winds down. For example, at State 2 effect
                          // 2 loops while effect 1 stops looping and is destroyed when done.
                          if (buildSystem.State > 0)
                              if (onStartPS[buildSystem.State - 1] != null)
                              {
                                  var ma = onStartPS[buildSystem.State - 1].main;
                                  ma.loop = false;
                                  ma.stopAction = ParticleSystemStopAction.Destroy;
                              }
                      }
                  };
        }
        // Stopping only ends looping without destroying, so a later StartWork can play the same
        // systems again.
        OnStopWork += () =>
        {
            foreach (var v in onStartPS)
                if (v != null)
                {
                    var ma = v.main;
                    ma.loop = false;
                }
        };
    }

    protected override void UpdateLogic()
    {
        if (working)
        {
            float progressPerWorker = 1f / maxWorkers;
            // Speed scales with the arrived workers. For example, with maxWorkers 4, two arrivals
            // and a duration of 10, the timer gains 0.5 per second, so a cycle takes 20 s.
            timer += Time.deltaTime * progressPerWorker * waitList.come;

            // Overall progress across cycles. For example, with maxCycles 4, curCycle 1 and the
            // timer at half the duration: (1 + 0.5) / 4 = 0.375.
            float progress = maxCycles > 0 ? (curCycle + timer / durationForMaxWorkersIn) / maxCycles : ActivityProgress;

            buildGui.ProgressBarVisible = true;
            buildGui.ProgressBar(progress);
            if (buildSystem != null)
                buildSystem.SetManually(progress);

            // Checked after the bar update, so the bar may show slightly past the cycle end for
            // one frame.
            if (timer >= durationForMaxWorkersIn)
                StateComplete();

            if (needResGui.showCloud)
                needResGui.Show(false);
        }
        else
        {
            // Idle with someone present: pay and start as soon as resources allow, while
            // needResGui updates every frame to show what is missing.
            if (waitList.come > 0)
            {
                if (resPerCycle.Have())
                {
                    resPerCycle.Spend();
                    ShowRes();
                    consumed = true;
                    // A build system still at State -1 is started before the first work begins.
                    if (buildSystem != null && buildSystem.State == -1)
                        buildSystem.StartBuilding();
                    StartWork();
                }
                needResGui.ManualUpdate();
            }
            else if (waitList.come == 0)
            {
                if (needResGui.showCloud)
                    needResGui.Show(false);
            }
        }
    }

    public void InitializeBuildSystem()
    {
        buildSystem.Initialize(0, true);
    }

    void StateComplete()
    {
        // The duration is subtracted rather than zeroed, so extra time carries into the next
        // cycle.
        timer -= durationForMaxWorkersIn;

        curCycle++;
        OnCycleComplete();

        if (completeCycles)
        {
            // After the final cycle, workers leave, the task is recorded, the collider is disabled
            // and focus is dropped before OnActivityComplete. The gives drop below still happens
            // on every cycle, including this one.
            if (immediatelyGoHomeAfterWorkIsDone)
                waitList.SendEveryoneToBase(0);
            else
                waitList.WorkIsDone();
            if (task != Task.none)
                TaskService.Add(task);
            coll.enabled = false;
            UnFocus();
            OnActivityComplete();
        }
        else if (resPerCycle.Have())
        {
            resPerCycle.Spend();
            ShowRes();
            consumed = true;
        }
        else                    // закончились ресурсы
        {
            // Out of resources: workers wait and work stops. Because consumed is false,
            // UpdateLogic pays again once resources return.
            consumed = false;
            waitList.ToWait();
            StopWork();
        }


        // выбросить то, что выдает здание специализации
        DropService.Drop(gives, transform.position + new Vector3(0.3f, 0.2f, 0f), transform.position.y - 0.5f, dropResDistance);
        SetupGui();
    }

    public void SetNeedResGui(NeedResGui needResGui)
    {
        // Must be set before UpdateLogic runs, because UpdateLogic uses needResGui without a null
        // check.
        this.needResGui = needResGui;
        needResGui.transform.SetParent(transform);
        needResGui.transform.localPosition = Vector3.zero;
        needResGui.Initialize(GetComponent<RoadLink>(), waitList, resPerCycle);
    }

    void StartWork()
    {
        // The guard makes repeated calls harmless, so OnStartWork fires once per start.
        if (!working)
        {
            working = true;
            waitList.ToWork();
            OnStartWork();

        }
    }
    void StopWork()
    {
        if (working)
        {
            working = false;

            OnStopWork();
        }
    }

    /// <summary>
    /// Unlike the base entity, work need not wait for every worker. Any arrival starts or joins
    /// once the cycle is paid, and otherwise waits.
    /// </summary>
    public override void OnAgentCome(Agent agent)
    {
        waitList.Come(agent);
        if (consumed)
        {
            if (working)
                agent.ToWorkState();
            else
                StartWork();
        }
        else
            agent.ToWaitState();

        SetupGui();
    }

    void ShowRes()
    {
        for (int i = 0; i < resPerCycle.Count; i++)
        {
            // Only types ordered below crystal fly. Each spawns at its GUI counter and flies to
            // the building plus flyResTargetOffset showing "-amount", launched 0.5 s apart by
            // index.
            if (resPerCycle[i].type < Res.crystal)
            {
                Vector3 target = Gui.instance.GetResTarget(resPerCycle[i].type);
                DropResource prefab = DropService.instance.prefabs[resPerCycle[i].type];
                DropResource dropRes = Instantiate(prefab, target, prefab.transform.rotation);

                dropRes.targetPos = transform.position + flyResTargetOffset;

                float time = 0.5f * i;

                dropRes.waitTimer = 1f;

                dropRes.text.text = "-" + resPerCycle[i].amount;
                dropRes.StartFlyToSpecial(time);
            }
        }
    }
}
