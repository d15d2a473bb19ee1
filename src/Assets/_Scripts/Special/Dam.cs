/*
 * Runs a trash-clearing job in which agents are invited one per DamSpot, vacuum that spot's trash
 * pieces one at a time and carry each piece to a shared Out node. Each spot cycles through its
 * State values: invite, gathering for gatherTime, goingToThrow, throwing for throwTime. It then
 * returns to gathering or, when its trash is gone, passes the agent to another free spot or sends
 * it home. UpdateLogic advances the timers, and the callbacks given to Agent.DoWork move a spot
 * into its timed states. Progress is the share of all trash removed; at full progress the cleanup
 * task is set once.
 */
using UnityEngine;

public class Dam : SelectableEntity, ISpecial
{
    public SpecialPolicy uiPolicy;

    public int maxWorkers;
    public float gatherTime;
    public float throwTime;

    public DamSpot[] spots;
    GoalNode outGoal;

    public bool done;
    public bool ActivityComplete
    {
        get { return done; }
    }

    /// <summary>
    /// Sums over all spots: with trash counts 4 and 6 and left 1 and 6, gathered is 3 of 10, giving
    /// 0.3.
    /// </summary>
    public float ActivityProgress
    {
        get
        {
            int gatheredTrash = 0;
            int allTrash = 0;
            for (int i = 0; i < spots.Length; i++)
            {
                gatheredTrash += spots[i].trash.Length - spots[i].left;
                allTrash += spots[i].trash.Length;
            }
            return (float)gatheredTrash / allTrash;
        }
    }
    public int FilledSlots
    {
        get { return waitList.count; }
    }
    /// <summary>
    /// Counts spots that still have trash, whether or not an agent holds them.
    /// </summary>
    public int MaxSlots
    {
        get { return FreeSpotsCount(); }
    }

    public BuildInfo GetBuildInfo()
    {
        return uiPolicy.info;
    }

    /// <summary>
    /// Expects GetNextSpot to find a spot; the agent nearest that spot's node is claimed and walks
    /// there with the vacuum, arriving in OnAgentCome.
    /// </summary>
    public void InviteWorker()
    {
        EventManager.Add(this, GameEvent.inviteWorker);

        DamSpot freeSpot = GetNextSpot();
        Agent nearestAgent = AgentService.instance.FindNearest(freeSpot.goal.realNode);

        freeSpot.agent = nearestAgent;
        freeSpot.state = DamSpot.State.invite;
        waitList.Add(nearestAgent);

        nearestAgent.DoWork(OnAgentCome, Agent.Tool.vacuum, freeSpot.goal);
        SetupGui();
    }

    /// <summary>
    /// Picks whom to release: first the invited agent with the most distance still to walk, then
    /// any agent walking between its spot and Out, then the first in the wait list. The spot is
    /// freed, so GetNextSpot can offer it again.
    /// </summary>
    public void DismissWorker()
    {
        float distance = 0f;
        Agent agent = null;
        foreach (Agent a in waitList.GetEnumerable())
        {
            if (SpotByAgent(a).state == DamSpot.State.invite && a.pass.remainsDist > distance)
            {
                distance = a.pass.remainsDist;
                agent = a;               
            }
        }
        if (agent == null)
        {
            foreach (Agent a in waitList.GetEnumerable())
            {
                DamSpot spot = SpotByAgent(a);
                if (spot.state == DamSpot.State.goingToGather || spot.state == DamSpot.State.goingToThrow)
                {
                    agent = a;
                    break;
                }
            }
        }
        if (agent == null)
        {
            agent = waitList[0];
        }

        if (agent != null)
        {
            SpotByAgent(agent).agent = null;
            waitList.Remove(agent);
            agent.ReturnToHome();
        }
        SetupGui();
    }

    protected override void SetYourUI()
    {
        ui = Gui.instance.specialUI;
    }

    public override void Initialize()
    {
        base.Initialize();
        outGoal = Link.FirstWithTag("Out");

        // Spot i gets the goal tagged W1, W2 and so on; maxWorkers must not exceed spots.Length,
        // and each spot starts with all its trash left.
        for (int i = 0; i < maxWorkers; i++)
        {
            spots[i].goal = Link.FirstWithTag("W" + (i + 1).ToString());
            spots[i].left = spots[i].trash.Length;
        }
    }

    protected override void UpdateLogic()
    {
        // The done flag makes the task be set only once.
        if (!done && ActivityProgress == 1)
        {
            done = true;
            TaskService.Set(Task.cleanupDam, 1);
        }       
        foreach (var spot in spots)
        {
            if (spot.agent == null) continue;
            if (spot.state == DamSpot.State.gathering)
            {
                spot.timer += Time.deltaTime;
                if (spot.timer >= gatherTime)
                {
                    spot.timer = 0;
                    spot.state = DamSpot.State.goingToThrow;
                    // Pieces are hidden from the front: with 5 pieces, index 0 goes while left is
                    // 5, then index 1 when left is 4.
                    spot.trash[spot.trash.Length - spot.left].SetActive(false);
                    spot.left--;
                    AgentService.instance.FindPathToNode(outGoal.realNode, spot.agent);
                    spot.agent.DoWork(OnComeToOut, Agent.Tool.none, outGoal);
                }
            }
            else if (spot.state == DamSpot.State.throwing)
            {
                spot.timer += Time.deltaTime;
                if (spot.timer >= throwTime)
                {
                    spot.timer = 0;
                    if (spot.left > 0)
                    {
                        spot.state = DamSpot.State.goingToGather;
                        AgentService.instance.FindPathToNode(spot.goal.realNode, spot.agent);
                        spot.agent.DoWork(OnComeToGather, Agent.Tool.vacuum, spot.goal);
                    }
                    else
                    {
                        // This spot has no trash left, so GetNextSpot cannot return it; the agent
                        // is moved to the other spot before this spot's agent is cleared.
                        DamSpot another = GetNextSpot();
                        if (another != null)
                        {
                            another.state = DamSpot.State.goingToGather;
                            another.agent = spot.agent;
                            AgentService.instance.FindPathToNode(another.goal.realNode, another.agent);
                            another.agent.DoWork(OnComeToGather, Agent.Tool.vacuum, another.goal);
                        }
                        else
                        {
                            // No spot needs work, so the agent leaves the wait list and goes home.
                            waitList.Remove(spot.agent);
                            spot.agent.ReturnToHome();
                        }
                        spot.agent = null;
                    }
                }
            }
        }
    }

    public override void OnAgentCome(Agent agent)
    {
        waitList.Come(agent);
        SpotByAgent(agent).state = DamSpot.State.gathering;
        agent.ToWorkState();
        SetupGui();
    }

    /// <summary>
    /// True while any spot is in the timed gathering state.
    /// </summary>
    public bool Cleaning()
    {
        foreach (var spot in spots)
        {
            if (spot.state == DamSpot.State.gathering)
                return true;
        }
        return false;
    }

    public int FreeSpotsCount()
    {
        int count = 0;
        foreach (var spot in spots)
        {
            if (spot.left > 0)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Returns the first spot with no agent and trash left, or null.
    /// </summary>
    public DamSpot GetNextSpot()
    {
        foreach (var spot in spots)
        {
            if (spot.agent == null && spot.left > 0)
                return spot;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the agent holds no spot; its callers use the result without a null check.
    /// </summary>
    private DamSpot SpotByAgent(Agent agent)
    {
        foreach (var spot in spots)
        {
            if (spot.agent == agent)
                return spot;
        }
        return null;
    }

    void OnComeToOut(Agent agent)
    {
        SpotByAgent(agent).state = DamSpot.State.throwing;
    }

    void OnComeToGather(Agent agent)
    {
        DamSpot spot = SpotByAgent(agent);
        agent.ToWorkState();
        spot.state = DamSpot.State.gathering;
    }
}

/// <summary>
/// Per-spot state: left counts trash pieces still shown, agent is the worker holding the spot, and
/// timer measures the current gathering or throwing phase.
/// </summary>
[System.Serializable]
public class DamSpot
{
    public GameObject[] trash;
    public int left;
    public Agent agent;
    [HideInInspector]
    public GoalNode goal;
    public State state;
    public float timer;

    /// <summary>
    /// Listed in the order one work cycle goes through.
    /// </summary>
    public enum State
    {
        none, invite, goingToGather, gathering, goingToThrow, throwing
    }
}
