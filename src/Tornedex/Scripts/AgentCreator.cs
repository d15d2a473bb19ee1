/*
 * Builds a ready agent by cloning the agent prefab and initializing it with a movement strategy, a
 * home and a spot. It then gives the agent's body a fresh inventory: tool clones attached to the
 * hand bone, plus a separate flying robot driven by its own animator controller. Whether the new
 * agent starts hidden or idling depends on whether its home found a main house.
 */
using UnityEngine;

public class AgentCreator : MonoBehaviour
{
    public GameObject agentPrefab;
    public GameObject constructTool;
    public GameObject flyingRobot;
    public GameObject hammerTool;
    public GameObject boerTool;
    public GameObject weldingTool;
    public GameObject trashBoxTool;
    public GameObject pickTool;
    public GameObject vacuumTool;
    public GameObject tabletTool;
    public GameObject fishingRodTool;

    public RuntimeAnimatorController constructAnimator;
    public RuntimeAnimatorController flyRobotAnimator;

    public Agent Create(AgentHome home, GoalNode spot)
    {
        var agent = Instantiate(agentPrefab).GetComponent<Agent>();
        agent.Initialize(MoveStrategy.Create(agent.transform), home, spot);
        agent.body.inventory = CreateInventory(agent.body);
        // With a main house, new agents stay inactive until the home queue releases them;
        // otherwise they stand visible at their spot and start their idle animation.
        if (home.MainHouseExist)
        {
            agent.gameObject.SetActive(false);
        }
        else
        {
            agent.body.PlayIdleWithOffset();
        }
        return agent;
    }

    /// <summary>
    /// Each tool object is cloned per agent, so no two agents share a tool instance; only the
    /// construct tool gets its own animator controller.
    /// </summary>
    private Inventory CreateInventory(Body body)
    {
        var inventory = new Inventory
        {
            construct = new ConstructTool(Instantiate(constructTool), body.HandBone, constructAnimator),
            hammer = new AgentTool(Instantiate(hammerTool), body.HandBone),
            boer = new AgentTool(Instantiate(boerTool), body.HandBone),
            weldingTool = new AgentTool(Instantiate(weldingTool), body.HandBone),
            trashBox = new AgentTool(Instantiate(trashBoxTool), body.HandBone),
            pick = new AgentTool(Instantiate(pickTool), body.HandBone),
            vacuum = new AgentTool(Instantiate(vacuumTool), body.HandBone),
            tablet = new AgentTool(Instantiate(tabletTool), body.HandBone),
            fishingRod = new AgentTool(Instantiate(fishingRodTool), body.HandBone)
        };

        var robot = Instantiate(flyingRobot);
        inventory.flyingRobot = robot.GetComponent<Animator>();
        inventory.flyingRobot.runtimeAnimatorController = flyRobotAnimator;

        // SetupAllArray runs after every field is filled, and HideAll then leaves the agent
        // empty-handed at the start.
        inventory.SetupAllArray();
        inventory.HideAll();
        return inventory;
    }
}
