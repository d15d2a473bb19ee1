using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base entity for Gather, Special, House buildings, Tower and Stall.
/// </summary>
public abstract class Entity : Editable
{
    /// <summary>
    /// Invokes on mouse enter
    /// </summary>
    public Action actionOnMouseEnter = () => { };
    /// <summary>
    /// Invokes on mouse exit
    /// </summary>
    public Action actionOnMouseExit = () => { };
    /// <summary>
    /// Invokes on mouse down
    /// </summary>
    public Action actionOnMouseDown = () => { };
    public GameObject[] disablingList;

    /// <summary>
    /// Received units of agents.
    /// </summary>
    public WaitingList waitList = new WaitingList();   

    /// <summary>
    /// Service property, Link is a <see cref="RoadLink"/>.
    /// </summary>
    public RoadLink Link { get; private set; }          

    /// <summary>
    /// Is this entity doing it's activity.
    /// If building is house, then sending agents, else specific actions like wood cutting or cone gathering and so on.
    /// </summary>
    public bool Doing { get; protected set; }
    /// <summary>
    /// Check's the road ways for agents.
    /// </summary>
    public bool ExistWay => Link.existWay;

    public bool AllWorkersCome => waitList.allCome;

    public bool Working => Doing && waitList.allCome;

    /// <summary>
    /// Default agents tags
    /// </summary>
    public static readonly string[] defaultTags = { "W1", "W2", "W3", "W4", "W5", "W6", "W7", "W8", "W9", "W10", "W11", "W12" };

    protected Collider coll;

    protected bool mHover;

    public float timer;

    CursorSetting.Cursors myCursor;
    /// <summary>
    /// The setter pushes the cursor only while hovered. OnMouseEnter applies the stored value when
    /// hovering starts.
    /// </summary>
    public CursorSetting.Cursors MyCursor
    {
        get { return myCursor; }
        set
        {
            myCursor = value;
            if (mHover)
                CursorSetting.instance.SetNecessaryCursor(value);
        }
    }

    public virtual void Initialize()
    {
        Link = GetComponent<RoadLink>();
        coll = GetComponent<Collider>();
    }

	/// <summary>
	/// AlwaysUpdate runs every frame, even when paused. UpdateLogic runs only when unpaused and a
	/// road way exists.
	/// </summary>
	void Update ()
	{
	    AlwaysUpdate();

	    if (!Game.Paused)
	    {
	        if (ExistWay)
	            UpdateLogic();
	    }
	}

    public void OnMouseEnter()
    {
        mHover = true;
        actionOnMouseEnter();
        CursorSetting.instance.SetNecessaryCursor(myCursor);
    }

    public void OnMouseExit()
    {
        mHover = false;
        actionOnMouseExit();

        // Leaving always restores the normal cursor, whatever myCursor holds.
        CursorSetting.instance.SetNecessaryCursor(CursorSetting.Cursors.Normal);
    }

    public void OnMouseDown()
    {
        // Clicks that land on the GUI are ignored.
        if (!Gui.mouseOverGui)
        {
            OnEntityClick();    //When the mouse click on building then will Invoke this method
            actionOnMouseDown();  
        } 
    }

    public virtual void OnEntityClick()
    {

    }

    public virtual void SetEnalbe(bool value)
    {
        coll.enabled = value;
        foreach (var o in disablingList)
            if (o != null)
                o.SetActive(value);
    }

    /// <summary>
    /// Arriving agents wait until the last expected one comes; then all of them switch to work
    /// together.
    /// </summary>
    public virtual void OnAgentCome(Agent agent)
    {
        waitList.Come(agent);
        if (AllWorkersCome)
        {
            waitList.ToWork();
            OnAllWorkersCome();
        }
        else
            agent.ToWaitState();
    }

    public void SendInNodes(int workers, Agent.Tool tool, params string[] tags)
    {
        List<GoalNode> nodes = Link.AllGoalsWithTags(tags);
        Agent[] found = AgentService.instance.FindNearest(nodes, workers);
        waitList.Send(found, OnAgentCome, tool);
    }
    public void SendInNodes(string route, int workers, Agent.Tool tool, params string[] tags)
    {
        List<GoalNode> nodes = Link.AllRouteGoalsWithTags(route, tags);
        Agent[] found = AgentService.instance.FindNearest(nodes, workers);
        waitList.Send(found, OnAgentCome, tool);
    }
    /// <summary>
    /// Tools are given by position in the found array. Agents beyond the end of the tool array get
    /// Agent.Tool.none.
    /// </summary>
    public void SendInNodes(int workers, Agent.Tool[] tool, params string[] tags)
    {
        List<GoalNode> nodes = Link.AllGoalsWithTags(tags);
        Agent[] found = AgentService.instance.FindNearest(nodes, workers);
        waitList.Set(found);
        // Каждому присвоим свой инструмент
        for (int i = 0; i < found.Length; i++)
        {
            // если инструмент есть - выдадим его!
            if (i < tool.Length)
            {
                found[i].DoWork(OnAgentCome, tool[i]);
            }
            // иначе просто выдадим инструмент "none"
            else
            {
                found[i].DoWork(OnAgentCome, Agent.Tool.none);
            }
        }
    }

    public virtual void CheckMouseCursor()
    {
        if (ExistWay)
        {
            MyCursor = CursorSetting.Cursors.Normal;
        }
        else
        {
            MyCursor = CursorSetting.Cursors.NoWay;
        }
    }

    public virtual void WayIsClear()
    {

    }
    protected abstract void UpdateLogic();
    public virtual void OnAllWorkersCome()
    {

    }
    protected virtual void AlwaysUpdate()
    {

    }
}
