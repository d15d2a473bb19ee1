/*
 * A DoSomething that plays a Sequence stretched to the action's duration when the action starts.
 * It sends the nearest matching agent to do the work. While the action is idle, hovering switches
 * the build GUI between a character info icon and the no-way marker.
 */
using UnityEngine;

public class Bridge : DoSomething
{
    public Sequence sequence;
    public ObsSprite coSprite;

    public override void Initialize()
    {
        base.Initialize();
        // The sequence length is matched to the action duration before Play is hooked to
        // OnActionStart.
        sequence.length = duration;
        OnActionStart += sequence.Play;
    }

    protected override void SendWorkers()
    {
        // Only one agent is sent: the nearest among all goal nodes carrying the entity's default
        // tags.
        Agent agent = AgentService.instance.FindNearestAmong(Link.AllGoalsWithTags(Entity.defaultTags));
        waitList.Send(agent, OnAgentCome, tool);
    }

    public override void SetInfoIcon()
    {
        base.SetInfoIcon();
        buildGui.SetCharOdsIcon(coSprite.GetNecessarySprite(this));
        actionOnMouseEnter += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                {
                    buildGui.HideIcon();
                }
                buildGui.ShowInfoIconChar(this);
            }
        };
        actionOnMouseExit += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                {
                    buildGui.ShowNoWay();
                }
                buildGui.HideInfoIconChar();
            }
        };
    }
}
