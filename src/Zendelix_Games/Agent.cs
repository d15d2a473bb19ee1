using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Agent : MonoBehaviour
{
    public static readonly HashSet<Tool> emptyHandTools = new HashSet<Tool>{
        Tool.none,
        Tool.order,
        Tool.talk,
        Tool.openBox,
        Tool.pushButton
    };

    public static bool EmptyTool(Tool tool)
    {
        return emptyHandTools.Contains(tool);
    }

    public static bool WithTool(Tool tool)
    {
        return !emptyHandTools.Contains(tool);
    }

    public delegate void AgentCome(Agent agent);

    public enum State
    {
        atBase,
        goingToBase,
        atWork,
        goingToWork,
        reserved, //need a simple state in work to assign workers on places
        blocked, //sometimes robot blocked by others
        waiting, //waiting when worker put a tools or do it slowly
        idle //worker can run but he should stay, it's a base, but with some castomization
    }

    public enum Tool
    {
        none,
        construct,
        hammer,
        boer,
        weldingTool,
        trashBox,
        pick,
        baggage,
        vacuum,
        hammerUp,
        trashBox2,
        vacuumUp,
        order,
        talk,
        openBox,
        pushButton,
        tablet,
        fishingRod,
        Count
    }

    /// <summary>
    /// Body
    /// </summary>
    public Body body;
    /// <summary>
    /// Base movement strategy
    /// </summary>
    public MoveStrategy move;

    /// <summary>
    /// You need to be Free to set your job (DoWork)
    /// </summary>
    public State state { get; protected set; }

    /// <summary>
    /// True if Free for new Job
    /// </summary>
    public bool Free => (state == State.atBase || state == State.goingToBase || state == State.idle) && nextJob == null;

    /// <summary>
    /// True if working or waiting at work
    /// </summary>
    public bool InWork => state == State.atWork || state == State.waiting;

    protected Job currentJob;
    protected Job nextJob;

    /// <summary>
    /// Current(last) minNode, next, init point
    /// </summary>
    public PassPath pass;

    /// <summary>
    /// Binded agent real place
    /// </summary>
    public GoalNode spot;
    protected AgentHome home;

    /// <summary>
    /// Current position in road
    /// </summary>
    public PathPosition Position => new PathPosition(pass.previous, pass.next, transform.position);

    /// <summary>
    /// The distance to the last point on the full road
    /// </summary>
    public float RemainDistance => pass.remainsDist;

    /// <summary>
    /// It's true in transition from Spot to Main spot
    /// </summary>
    public bool InTransition { get; protected set; }

    public abstract void WorkIsDone();
    public abstract void ToWaitState();
    public abstract void ToWorkState();

    protected abstract void DoJob(Job job);

    public void Initialize(MoveStrategy move, AgentHome home, GoalNode spot)
    {
        this.move = move;
        this.home = home;
        this.spot = spot;
        pass = new PassPath(spot.realNode);
        transform.position = Road.instance[spot.realNode];
        transform.rotation = Quaternion.LookRotation(Vector3.right);
        body = new Body(transform);
        state = State.atBase;
        move.pass = pass;

    }

    public void SetStateManually(State state)
    {
        this.state = state;
    }

    /// <summary>
    /// Give agent any work
    /// </summary>
    /// <param name="OnAgentCome">The callback get called whe you come to target</param>
    public void DoWork(AgentCome OnAgentCome, Tool tool, GoalNode goal = null)
    {
        DoWork(new Job { goal = goal, OnAgentCome = OnAgentCome, tool = tool, state = State.goingToWork });
    }

    public void DoWork(Job job)
    {
        if (job.goal == null)
        {
            job.goal = findInfo.goal;
        }
        if (job.path == null)
        {
            job.path = findInfo.path;
        }

        if (InTransition)
        {
            nextJob = job;
            return;
        }

        if (state == State.atBase)
        {
            state = State.reserved;
            currentJob = job;
            if (job.path == null)
                Debug.LogError("Can't find the way. Path is null.");

            home.AddToQueue(this);
        }
        else
        {
            DoJob(job);
        }
    }

    public void CancelWork()
    {
        if (state == State.reserved) //I want do you, but still prepearing
        {
            state = State.atBase;
            StopAllCoroutines();
            home.RemoveFromQueue(this);
        }
        else if (InTransition)
        {
            if (nextJob == null)
            {
                nextJob = GoingToBaseJob();
            }
            else
            {
                nextJob = null;
            }
        }
        else
        {
            ReturnToHome();
        }
    }

    protected virtual void OnTransitionComplete(string debugMsg)
    {
        InTransition = false;
        if (nextJob != null)
        {
            nextJob.path = Road.instance.FindPath(nextJob.goal.realNode, Position);
            DoJob(nextJob);
        }
    }

    public void YourTurn()
    {
        Run();
    }
    protected abstract void Run();

    public void ReturnToHome()
    {
        if (state == State.reserved)
        {
            CancelWork();
            return;
        }

        if (InTransition)
        {
            nextJob = GoingToBaseJob();
        }
        else
        {
            DoJob(GoingToBaseJob());
        }
    }

    protected Job GoingToBaseJob()
    {
        home.AssignSpot(this);
        if (spot == null)
            Debug.LogError("Spot is null");
        var goingToBase = new Job
        {
            OnAgentCome = OnComeToBase,
            tool = Tool.none,
            goal = spot,
            state = State.goingToBase
        };
        goingToBase.path = Road.instance.FindPath(goingToBase.goal.realNode, Position);
        return goingToBase;
    }

    protected void OnComeToBase(Agent agent)
    {
        state = State.atBase;
        if (home.MainHouseExist)
        {
            body.Hide();
        }
        else
        {
            body.ToIdle();
        }
    }

    public FindInfo findInfo = new FindInfo();
}
