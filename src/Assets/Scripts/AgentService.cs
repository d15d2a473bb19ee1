using System.Collections.Generic;
using System;
using UnityEngine;

public class AgentService: MonoBehaviour {
    private List<Agent> list = new List<Agent>();
    private AgentHome home;
    public static AgentService instance;
    public AgentCreator creator;

    /// <summary>
    /// Recounted on every read by scanning all agents, and Update reads it each frame.
    /// </summary>
    public int freeWorkersNum {
        get {
            int num = 0;
            foreach(Agent a in list) {
                if(a.Free) {
                    num++;
                }
            }
            return num;
        }
    }

    public int allWorkersNum {
        get {
            int num = 0;
            foreach(Agent a in list) {
                if(a.state != Agent.State.blocked) {
                    num++;
                }
            }
            return num;
        }
    }

    public List<Agent> GetList() {
        return list;
    }

    /// <summary>
    /// Throws on an empty list, so call it only right after AddAgent.
    /// </summary>
    public Agent LastCreated() {
        return list[list.Count-1];
    }

    public void Initialize(AgentHome home, int workers) {
        // Sets the static instance here, not in Awake, so it exists only once Initialize has run.
        instance = this;
        this.home = home;

        // if main house exist, creates workers to it, otherwise to fuelings
        if(home.MainHouseExist) {
            for(int i = 0; i < workers; i++) {
                AddAgent(home.mainHouse.goal);
            }
        } else {
            // Each fueling gets at most f.workers agents, one per spot, in key order.
            foreach(Fueling f in home.fueling) {
                // saves agents to child's dictionary
                var agnts = new List<Agent>();
                int i = 0;
                foreach(GoalNode g in f.spots.Keys) {
                    if(i >= f.workers) {
                        break;
                    }
                    AddAgent(g);
                    agnts.Add(LastCreated());
                    i++;
                }

                // Spots are written only after the key loop ends, since changing the dictionary
                // during enumeration can throw.
                foreach(Agent w in agnts) {
                    f.spots[w.spot] = w;
                }
            }
        }
    }

    void Update() {
        Gui.instance.SetWorkersNum(freeWorkersNum, allWorkersNum);
        TaskService.Set(Task.workers, allWorkersNum);
    }

    public void AddAgent(GoalNode spot) {
        if(spot == null) {
            // A null spot falls back to the main house; without one, no agent is created.
            if(home.mainHouse == null) {
                return;
            }
            spot = home.mainHouse.goal;
        }
        Agent body = creator.Create(home, spot);
        list.Add(body);
        // The count is read after the add, so names start at "Worker 1".
        body.name = "Worker " + list.Count;
    }

    public void RemoveAgent(Agent agent) {
        list.Remove(agent); 
        GameObject.Destroy(agent.gameObject);
    }

    public void ReturnAllWorkersToBase() {
        foreach(Agent ag in list) {
            if(ag.state != Agent.State.goingToWork) {
                continue;
            }
            
            ag.ReturnToHome();
        }
    }

    public void OnMissionAccomplished() {
        List<Agent> agents = instance.GetList();
        foreach(Agent ag in agents) {
            if(ag.state != Agent.State.goingToBase && ag.state != Agent.State.goingToWork) {
                continue;
            }
            (ag as Worker).OnMissionAccomplished();
        }
    }

    public Agent FindNearest(int target) {
        // Clears the used flags from earlier searches so every free agent is a candidate again.
        PrepareAgents();
        List<Agent> agents = GetFreeAgent(target);
        if(agents.Count == 0) {
            return null;
        }
        return agents[0];
    }

    // finds nearest workers
    public Agent[] FindNearest(List<GoalNode> goals, int workers) {
        if(freeWorkersNum < workers) {
            return null;
        }

        if(goals.Count == 1) {
            return FindNearest(goals[0], workers);
        }
        
        PrepareAgents();
        // Each goal takes its own agent; used marks it so later goals skip it. The goals list
        // needs at least the given number of workers.
        Agent[] nearest = new Agent[workers];
        for(int i = 0; i < workers; i++) {
            List<Agent> agents = GetFreeAgent(goals[i].realNode);
            nearest[i] = agents.Count > 0 ? agents[0] : null;
            if(nearest[i] == null) {
                // On failure, agents already picked stay marked used until the next PrepareAgents.
                return null;
            }
            nearest[i].findInfo.goal = goals[i];
            nearest[i].findInfo.used = true;
        }
        return nearest;
    }

    // finds nearest worker from range of goals
    public Agent FindNearestAmong(List<GoalNode> goals) {
        if(freeWorkersNum < 1) {
            return null;
        }

        PrepareAgents();
        Agent nearest = null;
        float min = float.PositiveInfinity;
        // GetFreeAgent overwrites every agent's path for each goal, so the winner's path is kept
        // here and restored after the loop.
        List<int> bestPath = null;

        Action<Agent> SetBest = (a) => 
        {
            nearest = a;
            min = nearest.findInfo.distance;
            bestPath = nearest.findInfo.path;
        };

        for(int i = 0; i < goals.Count; i++) {
            List<Agent> agents = GetFreeAgent(goals[i].realNode);
            Agent ag = agents.Count > 0 ? agents[0] : null;
            // find nearest
            if(nearest == null) {
                SetBest(ag);
                ag.findInfo.goal = goals[i];
            } else {
                // The comparison is strict, so on equal distance the earlier goal is kept.
                if(ag.findInfo.distance < min) {
                    SetBest(ag);
                    ag.findInfo.goal = goals[i];
                }
            }
        }

        if(nearest != null) {
            nearest.findInfo.path = bestPath;
        }

        return nearest;
    }

    // finds path and saves it to param
    public void FindPathToNode(int node, Agent agent) {
        FindInfo info = agent.findInfo;
        info.path = Road.instance.FindPath(node, agent.Position);
        if(info.path == null) {
            // Infinity makes unreachable agents sort last.
            info.distance = float.PositiveInfinity;
            return;
        }

        if(info.path.Count == 0) {
            // An empty path means the agent is already at the node.
            info.distance = 0.0f;
            return;
        }
        // The distance is the cost the search left on the target node.
        info.distance = Road.instance.findNodes[node].cost;
    }

    /// <summary>
    /// Sends the nearest agents to one goal; they are not marked used.
    /// </summary>
    private Agent[] FindNearest(GoalNode goal, int workers) {
        PrepareAgents();
        List<Agent> list = GetFreeAgent(goal.realNode);
        if(list.Count < workers) {
            return null;
        }

        Agent[] nearest = new Agent[workers];
        for(int i = 0; i < workers; i++) {
            nearest[i] = list[i];
            nearest[i].findInfo.goal = goal;
        }
        return nearest;
    }

    private List<Agent> GetFreeAgent(int target) {
        List<Agent> freeAgent = new List<Agent>();
        foreach(Agent a in list) {
            // Agents already taken in this search are skipped.
            if(a.Free && !a.findInfo.used) {
                FindPathToNode(target, a);
                freeAgent.Add(a);
            }
        }
        freeAgent.Sort((Agent a, Agent b) => a.findInfo.distance.CompareTo(b.findInfo.distance));
        return freeAgent;
    }

    private void PrepareAgents() {
        // Busy agents keep their findInfo untouched.
        foreach(Agent a in list) {
            if(!a.Free) {
                continue;
            }
            a.findInfo.Reset();
        }
    }
}
