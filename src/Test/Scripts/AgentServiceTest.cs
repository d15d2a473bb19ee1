/*
 * On a left click, raycasts up to 999 units onto the Ground layer and finds the nearest road node.
 * It then asks AgentService for the nearest agent and stops if there is none. Otherwise it draws a
 * Vectrosity spline from the agent through its findInfo.path nodes and sends the agent to work.
 * The arrival callback OnAgentCome immediately marks the work done.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

public class AgentServiceTest : MonoBehaviour
{
	void Update ()
    {
		if(Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
                out hit, 999, LayerMask.GetMask("Ground")))
            {
                int id = Road.instance.NearestNode(hit.point);
                var agent = AgentService.instance.FindNearest(id);
                if (agent == null)
                    return;

                List<Vector3> path = new List<Vector3>();
                // The drawn path starts at the agent's position, then follows the node positions
                // in findInfo.path order.
                path.Add(agent.transform.position);
                for (int i = 0; i < agent.findInfo.path.Count; i++)
                {
                    path.Add(Road.instance[agent.findInfo.path[i]]);
                }
                var line = new VectorLine("PathLine", new List<Vector3>(301), 2.0f, LineType.Continuous);
                line.MakeSpline(path.ToArray(), 300, false);
                line.Draw3D();

                if (agent != null)
                    agent.DoWork(OnAgentCome, Agent.Tool.none, null);
            }
        }
	}

    void OnAgentCome(Agent a)
    {
        a.WorkIsDone();
    }
}
