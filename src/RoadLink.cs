/*
 * Attaches extra routes to a scene object and tracks whether that object's main goal node can be
 * reached. Road.Initialize resolves each goal's realNode first. Initialize here then picks the
 * first goal tagged Main and, when obstacle is set, blocks that node in the road graph. CheckWay
 * runs through Road.CheckWays.
 */
using UnityEngine;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class RoadLink : MonoBehaviour
{
    public const string mainTag = "Main";

    public int selected;

    public List<ExtraRoute> routes = new List<ExtraRoute>()
    {
        new ExtraRoute("route1")
    };

    public List<string> tags = new List<string>() { "No tag", mainTag, "W1" };

    public bool obstacle;

    public GoalNode main { get; private set; }
    public bool existWay { get; private set; }
    private int numChecked;

    private AgentHome home;
    private Entity entity;
    
    public void Initialize(AgentHome home)
    {
        this.home = home;

        main = FirstWithTag(mainTag);

        entity = GetComponent<Entity>();

        if (obstacle)
            Road.instance.SetObstacle(main.realNode);
    }

    /// <summary>
    /// Checking stops once a way exists. The entity is told only when a way appears on a later
    /// check, not on the first one, so an object that is reachable from the start is never
    /// notified.
    /// </summary>
    public void CheckWay()
    {
        if (entity != null && !existWay)
        {
            existWay = home.ExistWay(main.realNode);

            if (numChecked > 0 && existWay)
            {
                entity.WayIsClear();
            }

            numChecked++;
        }
    }

    /// <summary>
    /// Does nothing unless obstacle is still set, so repeated calls do not clear the node again or
    /// add the task a second time.
    /// </summary>
    public void ClearObstalce()
    {
        if(obstacle)
        {
            obstacle = false;
            Road.instance.ClearObstacle(main.realNode);
            TaskService.Add(Task.clearAllRoads, 1);
        }
    }

    public GoalNode FirstWithTag(string tag)
    {
        foreach (ExtraRoute r in routes)
        {
            foreach (GoalNode n in r.goals)
            {
                if (n.tag == tag)
                    return n;
            }
        }

        return null;
    }

    public List<GoalNode> AllGoalsWithTags(params string[] tags)
    {
        List<GoalNode> goals = new List<GoalNode>();

        foreach(ExtraRoute r in routes)
        {
            foreach(GoalNode node in r.goals)
            {
                if (node.tag.InArray(tags))
                    goals.Add(node);
            }
        }

        return goals;
    }

    /// <summary>
    /// Logs an error and returns null for an unknown route name. Returns an empty list when the
    /// route exists but no goal tag matches.
    /// </summary>
    public List<GoalNode> AllRouteGoalsWithTags(string route, params string[] tags)
    {
        int routeId = RouteIdByName(route);
        if (routeId == -1)
        {
            Debug.LogError("There is no " + route + " route in RoadLink " + name);
            return null;
        }

        return GoalsByTags(routeId, tags);
    }

    List<GoalNode> GoalsByTags(int routeId, params string[] tags)
    {
        List<GoalNode> goals = new List<GoalNode>();

        foreach (GoalNode node in routes[routeId].goals)
        {
            if (node.tag.InArray(tags))
                goals.Add(node);
        }

        return goals;
    }

    int RouteIdByName(string name)
    {
        for(int i = 0; i < routes.Count; i++)
        {
            if (routes[i].name == name)
                return i;
        }

        return -1;
    }
}
