/*
 * A clickable resource node that players harvest in one or more timed cycles. A click is accepted
 * only when a path exists, no cycle is running, state is above zero and sendRes can be paid.
 * MakeAction then pays the cost and dispatches workers through waitList. The timer in UpdateLogic,
 * which Entity.Update runs only while unpaused and reachable, advances only after OnAllWorkersCome
 * marks every worker as arrived. When the timer reaches duration, state drops by one, givesRes is
 * scattered nearby and OnGatherComplete releases the workers, hiding the node once state reaches
 * zero. The gui and the cursor are kept in step with the path, the cost and the progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// People can go to this entity and get resources by making action. 
/// </summary>
public class GatherEntity : Entity
{
    /// <summary>
    /// Deactivated in OnGatherComplete once state reaches zero.
    /// </summary>
    public GameObject toHide;

    public List<ResItem> givesRes;
    /// <summary>
    /// Paid in MakeAction. Its Have() check gates both canMakeAction and the cursor choice, and its
    /// workers count is forced to at least 1 in Initialize.
    /// </summary>
    public CallRes sendRes;
    /// <summary>
    /// Invoked from OnGatherComplete after every finished cycle, not just the last.
    /// </summary>
    public Action OnActionComlete = () => { };
    /// <summary>
    /// Invoked from OnAllWorkersCome, the moment the timer starts counting.
    /// </summary>
    public Action OnActionStart = () => { };
    /// <summary>
    /// Seconds counted only after all workers have arrived. Travel time is not included.
    /// </summary>
    public float duration;
    /// <summary>
    /// Passed to waitList.Send so the dispatched agent works with this tool.
    /// </summary>
    public Agent.Tool tool;
    /// <summary>
    /// In a case when there is need of more then one check-in. OnAllStatesComlete must подменить список, with new <see cref="GatherItem"/>.
    /// </summary>
    protected Action OnAllStatesComplete;

    //EFFECTS
    public ParticleSystem[] onStartPS;
    public ParticleSystem[] onCompletePS;
    /// <summary>
    /// Spread distance passed to DropService.Drop for the dropped resources.
    /// </summary>
    public float dropResDistance;

    /// <summary>
    /// Set in the inspector or instantiated from guiPrefab in Initialize. Start swaps a null gui
    /// for NullGatherGUI.Null, so later calls need no null check.
    /// </summary>
    public GatherGUI gui;

    /// <summary>
    /// Multiplied per axis by the entity's local scale. For example, (0, 2, 0) with scale (1, 1.5,
    /// 1) gives a local position of (0, 3, 0).
    /// </summary>
    public Vector3 guiPosition;
    public GatherGUI guiPrefab;
    public Sprite guiIcon;

    /// <summary>
    /// Cycles left to gather. Each completed cycle subtracts one, and zero or below counts as
    /// empty, so the default of 1 means a single harvest.
    /// </summary>
    public int state = 1;    // как состояние падающего дерева. идет уменьшения к нулю (или к маху, например, при добыче с хранилища) 

    public bool empty => state <= 0;
    public bool canMakeAction
    {
        get { return ExistWay && !Doing && !empty && sendRes.Have(); }
    }

    public override void Initialize()
    {
        base.Initialize();

        // A workers value of zero is replaced by 1, so at least one agent is always requested.
        if (sendRes.workers == 0)
            sendRes.workers = 1;

        if (guiPrefab != null)
        {
            gui = Instantiate(guiPrefab);
        }

        if (gui != null)
        {
            // Unparenting, resetting the scale and reparenting with world position kept means the
            // gui keeps unit world scale however the entity is scaled.
            gui.transform.SetParent(null);
            gui.transform.localScale = Vector3.one;
            gui.transform.SetParent(transform);
            gui.transform.localPosition = new Vector3(guiPosition.x * transform.localScale.x,
                                                      guiPosition.y * transform.localScale.y,
                                                      guiPosition.z * transform.localScale.z);
            gui.SetDoIcon(guiIcon);
        }
         
        // The progress bar reacts to hover only while a cycle is running; otherwise hovering
        // leaves it hidden.
        actionOnMouseEnter += () =>
        {
            if (Doing)
            {
                gui.ShowProgressBar();
            }
        };

        actionOnMouseExit += () =>
        {
            if (Doing)
            {
                gui.HideProgressBar();
            }
        };
    }

    public override void SetEnalbe(bool value)
    {
        base.SetEnalbe(value);
        // Toggles the gui as well, in addition to the base collider and disablingList handling.
        gui.gameObject.SetActive(value);
    }
    protected virtual void Start()
    {
        if (gui == null)
            gui = NullGatherGUI.Null;
        // Shows the no-way marker at start if the road link has no path; WayIsClear hides it
        // later.
        if (!Link.existWay)
            gui.ShowNoWay();
    }

    /// <summary>
    /// Cursor choice: NoWay without a path, GetResources when sendRes can be paid, and NoWorkers
    /// otherwise.
    /// </summary>
    public override void CheckMouseCursor()
    {
        base.CheckMouseCursor();
        if (!Link.existWay)
        {
            MyCursor = CursorSetting.Cursors.NoWay;
        }
        else
        {
            if (sendRes.Have())
            {
                MyCursor = CursorSetting.Cursors.GetResources;
            }
            else
            {
                MyCursor = CursorSetting.Cursors.NoWorkers;
            }
        }
    }

    protected override void UpdateLogic()
    {
        // The timer runs only while Doing and after every sent worker has come, so the walking
        // time is not counted.
        if (Doing && AllWorkersCome)
        {
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                // Doing is cleared and state decremented before OnGatherComplete, so its empty
                // check and the OnAllStatesComplete check below both see the new state.
                Doing = false;
                state--;
                // Resources drop from a point offset (0.3, 0.2, 0) from the entity, with a ground
                // height 0.5 below it.
                DropService.Drop(givesRes, transform.position + new Vector3(0.3f, 0.2f, 0f), transform.position.y - 0.5f, dropResDistance);
                OnGatherComplete();
                if (empty)
                    OnAllStatesComplete?.Invoke();
            }
            // On the completing frame OnGatherComplete has already reset the timer to 0, so the
            // bar is set to 0 rather than 1.
            gui.SetFillAmount(timer / duration);
        }
    
        // While hovered with a path, the cursor is Normal during a cycle, NoWorkers when the cost
        // can't be paid and GetResources otherwise. The inequality checks avoid re-setting the
        // same cursor every frame.
        if (mHover && Link.existWay)
            if (!sendRes.Have())
            {
                if (!Doing && MyCursor != CursorSetting.Cursors.NoWorkers)
                {
                    MyCursor = CursorSetting.Cursors.NoWorkers;
                }
                else if (Doing && MyCursor != CursorSetting.Cursors.Normal)
                    MyCursor = CursorSetting.Cursors.Normal;
            }
            else 
            {
                if (!Doing && MyCursor != CursorSetting.Cursors.GetResources)
                    MyCursor = CursorSetting.Cursors.GetResources;
                else if (Doing && MyCursor != CursorSetting.Cursors.Normal)
                    MyCursor = CursorSetting.Cursors.Normal;
            }
    }

    public override void OnEntityClick()
    {

        // Clicks while busy, empty or unaffordable do nothing. Only a missing path gives feedback,
        // by highlighting the route to the link's main node.
        if (canMakeAction)
        {
            MakeAction();
            gui.SetFillAmount(0);
        }
        else if (!ExistWay)
            PathHighlighter.instance.HighLight(Link.main.realNode);
    }

    public virtual void MakeAction()
    {
        // Doing and the timer are set before workers are sent, so a click during the walk is
        // rejected by canMakeAction.
        Doing = true;
        timer = 0;
        sendRes.Spend();
        SendWorkers();

        gui.ShowAngentIncoming(true, transform.position);
        EventManager.Add(this, GameEvent.sendToGather);
        // The extra event depends only on the first entry of givesRes: quartz or metal. Other
        // types raise just the generic event.
        if (givesRes.Count > 0)
        {
            if (givesRes[0].type == Res.quartz)
            {
                EventManager.Add(this, GameEvent.sendToGatherQuartz);
            }
            else if (givesRes[0].type == Res.metal)
            {
                EventManager.Add(this, GameEvent.sendToGatherMetal);
            }
        }
    }
    protected virtual void SendWorkers()
    {
        // A single agent, the nearest to any goal node tagged W1 to W12, is sent regardless of
        // sendRes.workers.
        Agent agent = AgentService.instance.FindNearestAmong(Link.AllGoalsWithTags(defaultTags));
        waitList.Send(agent, OnAgentCome, tool);
    }

    protected virtual void OnGatherComplete()
    {
        gui.HideProgressBar();
        // The link's obstacle is cleared and the workers are released on every cycle. Hiding
        // happens only after the last one.
        Link.ClearObstalce();
        waitList.WorkIsDone();
        if (empty)
        {
            if (coll != null)
                coll.enabled = false;
            if (toHide != null)
                toHide.SetActive(false);
        }
        timer = 0;
        OnActionComlete();
        CompleteParticleSystem();

        MyCursor = CursorSetting.Cursors.Normal;
    }

    void StartParticleSystem()
    {
        foreach (var v in onStartPS)
            if (v != null)
                v.Play();
    }
    /// <summary>
    /// Start effects are not stopped abruptly. They stop looping and destroy themselves once their
    /// particles finish, while the completion effects play.
    /// </summary>
    protected void CompleteParticleSystem()
    {
        foreach (var v in onStartPS)
            if (v != null)
            {
                var ma = v.main;
                ma.loop = false;
                ma.stopAction = ParticleSystemStopAction.Destroy;
            }
        foreach (var v in onCompletePS)
            if (v != null)
                v.Play();
    }

    /// <summary>
    /// Called when a path appears, so the no-way marker is removed and the resource cursor offered.
    /// </summary>
    public override void WayIsClear()
    {
        gui.HideNoWay();
        MyCursor = CursorSetting.Cursors.GetResources;
    }

    /// <summary>
    /// Reached through Entity.OnAgentCome when the last worker arrives. This starts the visible
    /// cycle: the bar if hovered, the action callback and the start effects.
    /// </summary>
    public override void OnAllWorkersCome()
    {
        if (mHover)
            gui.ShowProgressBar();
        gui.ShowAngentIncoming(false, transform.position);
        OnActionStart();
        StartParticleSystem();
    }
}
