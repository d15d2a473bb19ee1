/*
 * Runs a timed action that needs resources and workers. DoSome spends neededRes and sends agents,
 * UpdateLogic counts the timer only after every worker has arrived, and OnComplete fires when the
 * timer reaches duration. An optional BuildSystem on the same object is stepped with the timer and
 * can drive staged particle effects. Other scripts hook in through OnActionStart, OnActionComplete
 * and OnWasCancel and read done; Cancel gives the resources back. ObsSprite picks an icon by the
 * first required resource.
 */
using UnityEngine;
using System;

public class DoSomething : SelectableEntity {

    public DoSomethingPolicy uiPolicy;

    public bool done;
    public CallRes neededRes;
    public Agent.Tool tool;
    public Agent.Tool[] toolCustom;
    public bool immediatelyGoHomeAfterWorkIsDone;
    protected BuildSystem buildSystem;

    /// <summary>
    /// When false the action can be repeated: completion only refreshes the GUI instead of marking
    /// done.
    /// </summary>
    public bool oneOff = true;
    public Task task = Task.none;
    public GameEvent triggeringEvent = GameEvent.sendToDoSomething;

    public bool progressivePS;
    public ParticleSystem[] onStartPS;
    public ParticleSystem[] onCompletePS;
    public ParticleSystem[] stopOnStartPS;

    /// <summary>
    /// These start as empty lambdas, so they can be invoked with no subscriber without a null
    /// reference.
    /// </summary>
    public Action OnActionStart = () => { };
    public Action OnActionComplete = () => { };
    public Action OnWasCancel = () => { };

    protected override void SetYourUI()
    {
        ui = Gui.instance.doSomeUI;
    }

    public override void Initialize()
    {
        base.Initialize();
        buildSystem = GetComponent<BuildSystem>();
        if (buildSystem != null)
        {
            buildSystem.Initialize(duration, false);
        }

        // On completion, the complete effects play and the start effects stop looping, so they
        // finish their current cycle and raise the stop callback.
        OnActionComplete += () =>
        {
            foreach (var _ps in onCompletePS)
            {
                if (_ps != null)
                {
                    _ps.Play();
                }
            }
            foreach (var _ps in onStartPS)
            {
                if (_ps != null)
                {
                    var _main = _ps.main;
                    _main.loop = false;
                    _main.stopAction = ParticleSystemStopAction.Callback;
                }
            }
        };

        OnActionStart += () =>
        {
            foreach (var _ps in stopOnStartPS)
            {
                var _main = _ps.main;
                _main.loop = false;
                _main.stopAction = ParticleSystemStopAction.Callback;
            }
        };
        // Without progressivePS, every start effect plays at once when all workers arrive.
        if (!progressivePS)
        {
            OnActionStart += () =>
            {
                foreach (var _ps in onStartPS)
                {
                    if (_ps != null)
                    {
                        _ps.Play();
                    }
                }
            };
        }
        else if (buildSystem != null)
        {
            // Progressive mode ties effects to build stages: on reaching State 2, onStartPS[2]
            // plays and onStartPS[1] stops looping; states beyond the array do nothing.
            buildSystem.onChangeState += delegate
            {
                if (onStartPS.Length > buildSystem.State)
                {
                    if (onStartPS[buildSystem.State] != null)
                    {
                        onStartPS[buildSystem.State].Play();
                    }
                    if (buildSystem.State > 0 && onStartPS[buildSystem.State - 1] != null)
                    {
                        var _main = onStartPS[buildSystem.State - 1].main;
                        _main.loop = false;
                        _main.stopAction = ParticleSystemStopAction.Callback;
                    }
                }
            };
        }
    }

    protected override void UpdateLogic()
    {
        // Time only counts once every sent worker has arrived.
        if (Doing && AllWorkersCome)
        {
            timer += Time.deltaTime;
            if (buildSystem != null)
                buildSystem.MUpdate();
            if (timer >= duration)
            {
                OnComplete();
            }
        }
    }

    public void DontUseBuildSystem()
    {
        buildSystem = null;
    }

    /// <summary>
    /// OnActionComplete is raised last, so subscribers such as warning checks already see done set
    /// and the collider off.
    /// </summary>
    public virtual void OnComplete()
    {
        Doing = false;
        if (oneOff)
        {
            done = true;
            if (task != Task.none)
            {
                TaskService.Add(task, 1);
            }
            coll.enabled = false;
            UnFocus();
            Link.ClearObstalce();
        }
        else
        {
            SetupGui();
        }

        // Either every worker is sent home at once or the wait list handles the end of work.
        if (immediatelyGoHomeAfterWorkIsDone)
        {
            waitList.SendEveryoneToBase(0f);
        }
        else
        {
            waitList.WorkIsDone();
        }
        OnActionComplete();
    }

    /// <summary>
    /// The timer restarts at zero and resources are spent before the workers are sent.
    /// </summary>
    public virtual void DoSome()
    {
        Doing = true;
        if (uiPolicy != null && uiPolicy.icon != null)
        {
            buildGui.SetDoIcon(uiPolicy.icon);
        }
        timer = 0f;
        neededRes.Spend();
        SendWorkers();
        SetupGui();

        EventManager.Add(this, triggeringEvent);

        buildGui.HideIcon();
        if (uiPolicy != null && uiPolicy.icon != null)
        {
            buildGui.SetDoIcon(uiPolicy.icon);
        }
    }

    /// <summary>
    /// Returns the spent resources and calls the workers back; done is untouched, so the action can
    /// be started again.
    /// </summary>
    public virtual void Cancel()
    {
        Doing = false;
        neededRes.Return();
        waitList.CancelWork();
        SetupGui();
        OnWasCancel();

        SetInfoIcon();
    }

    /// <summary>
    /// The last worker to arrive starts the build system and fires OnActionStart.
    /// </summary>
    public override void OnAgentCome(Agent agent)
    {
        base.OnAgentCome(agent);
        if (AllWorkersCome)
        {
            if (buildSystem != null)
            {
                buildSystem.StartBuilding();
            }
            OnActionStart();
        }
    }

    /// <summary>
    /// With no custom list every worker uses tool; otherwise the per-worker tool array is passed.
    /// </summary>
    protected virtual void SendWorkers()
    {
        if (toolCustom == null || toolCustom.Length == 0)
        {
            SendInNodes(neededRes.workers, tool, defaultTags);
        }
        else
        {
            SendInNodes(neededRes.workers, toolCustom, defaultTags); 
        }
    }
}
[System.Serializable]
public class ObsSprite
{
    public Sprite gold;
    public Sprite metal;
    public Sprite quartz;
    public Sprite scientsPoint;

    /// <summary>
    /// Reads only the first required resource, so neededRes.res must not be empty. Credits map to
    /// gold and crystal to scientsPoint; any other type gives null.
    /// </summary>
    public Sprite GetNecessarySprite(DoSomething ds)
    {
        if (ds.neededRes.res[0].type == Res.credits)
        {
            return gold;
        }
        else if (ds.neededRes.res[0].type == Res.quartz)
        {
            return quartz;
        }
        else if (ds.neededRes.res[0].type == Res.crystal)
        {
            return scientsPoint;
        }
        else if (ds.neededRes.res[0].type == Res.metal)
        {
            return metal;
        }
        return null;
    }
}
