/*
 * Sends a free worker along a completed way. PathConsturct joins road paths from the main house
 * through each check point to a free slot at the finish point. SendWorker hands that node list to
 * the first idle agent, and OnCome runs agentOnPlace once on arrival. agentOnPlace must be set
 * before the agent arrives; CheckPointCtrl assigns it right after calling SendWorker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CheckPointRun : MonoBehaviour
{
    [HideInInspector]
    public MainHouse mainHouse;

    public System.Action agentOnPlace;


    public List<int> PathConsturct(CheckPointArray cheackPoint)
    {
        List<int> Path = new List<int>();

        for (int i = 0; i < cheackPoint.cheackPoints.Length; i++)
        {
            if (i == 0)
            {
                GoalNode mainHouse = this.mainHouse.Link.FirstWithTag("Main");
                GoalNode first = cheackPoint.cheackPoints[i].roadLink.FirstWithTag("Main");
                List<int> pathPart = Road.instance.FindPath(mainHouse.realNode, first.realNode);
                // The last node of each leg is dropped because the next leg starts at it. With
                // points P0 and P1, the path is house→P0, P0→P1 and P1→slot, with P0 and P1 each
                // listed once. The final leg is kept whole.
                pathPart.RemoveAt(pathPart.Count - 1);
                foreach (int j in pathPart)
                {
                    Path.Add(j);
                }
            }

            if (i > 0)
            {
                GoalNode prev = cheackPoint.cheackPoints[i - 1].roadLink.FirstWithTag("Main");
                GoalNode curr = cheackPoint.cheackPoints[i].roadLink.FirstWithTag("Main");
                List<int> pathPart = Road.instance.FindPath(prev.realNode,curr.realNode);
                pathPart.RemoveAt(pathPart.Count - 1);
                foreach (int j in pathPart)
                {
                    Path.Add(j);
                }
            }

            if (i == cheackPoint.cheackPoints.Length-1)
            {
                GoalNode curr = cheackPoint.cheackPoints[i].roadLink.FirstWithTag("Main");
                GoalNode last = cheackPoint.FinishPoint.roadLink.FirstWithTag(cheackPoint.FinishPoint.GetEmptySlot());

                List<int> backPath = Road.instance.FindPath(curr.realNode, last.realNode);

                foreach (int j in backPath)
                {
                    Path.Add(j);
                }
            }
        }

        return Path;
    }


    private Agent FindFirstFree()
    {
        List<Agent> agents = AgentService.instance.GetList();

        foreach (var item in agents)
        {
            if (item.Free == true && item.findInfo.used == false)
            {
                return item;
            }
        }

        // Returns null when no agent is both free and unused.
        return null;
    }

    public void SendWorker(CheckPointArray cheackPoint)
    {
        List<int> path = PathConsturct(cheackPoint);

        // GetEmptySlot(true) returns the same slot PathConsturct read, then advances it, so the
        // path must be built first.
        GoalNode lastNode = cheackPoint.FinishPoint.roadLink.FirstWithTag(cheackPoint.FinishPoint.GetEmptySlot(true));

        Agent agent = FindFirstFree();
        agent.findInfo.path = path;
        agent.DoWork(OnCome, Agent.Tool.none, lastNode);
    }

    private void OnCome(Agent agent)
    {
        agent.SetStateManually(Agent.State.atWork);

        agentOnPlace();

        // Cleared so that a later arrival cannot run it again.
        agentOnPlace = null;
    }
}
