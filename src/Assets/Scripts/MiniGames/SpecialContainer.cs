/*
 * Groups the GatherEntity components of a Container's items behind one clickable object. While
 * Condition holds and a way exists, it shows progress as the share of items whose state is no
 * longer positive and turns its collider off when none remain. A click starts the action on the
 * available item with the highest state and raises triggeringEvent, or highlights the path when
 * there is no way; while hovered it keeps the cursor matched to path and worker availability.
 */
using System;
using UnityEngine;

public class SpecialContainer : MonoBehaviour
{
    public Container container;
    public BuildGui buildGui;
    public Func<bool> Condition = () => { return true; };
    public Sprite doIcon;

    [HideInInspector]
    public GatherEntity[] list;

    public GameEvent triggeringEvent;
    int gatherCount;
    bool mHover;
    public CallRes sendRes;
    new Collider collider;
    CursorSetting.Cursors myCursor;

    public bool Doing()
    {
        foreach (var item in list)
        {
            if (item.Doing)
                return true;
        }
        return false;
    }

    void Awake()
    {
        // The container must hold at least one item, since list[0] stands for the whole group in
        // way checks and path highlighting.
        list = new GatherEntity[container.list.Count];

        for (int i = 0; i < list.Length; i++)
        {
            list[i] = container.list[i].GetComponent<GatherEntity>();
        }

        buildGui.SetDoIcon(doIcon);

        collider = GetComponent<Collider>();
    }

    public virtual void Start()
    {
        if(!list[0].ExistWay)
            buildGui.ShowNoWay();

        gatherCount = list.Length;
        sendRes = new CallRes();
        sendRes.workers = 1;
    }

    public virtual void Update()
    {
        if (Condition() && list[0].ExistWay)
        {
            var remaining = 0;
            var doing = 0;

            buildGui.HideIcon();

            if (gatherCount == 0)
                gatherCount = list.Length;

            foreach (var item in list)
            {
                if (item.state > 0)
                    remaining++;

                if (item.Doing)
                    doing++;
            }

            // Progress is finished items over total; with 4 items of which 3 still have state
            // above 0, the bar shows (4 - 3) / 4 = 0.25.
            if (remaining > 0)
            {
                buildGui.ProgressBarVisible = true;
                buildGui.ProgressBar((float)(gatherCount - remaining) / gatherCount);
            }
            else
            {
                buildGui.ProgressBarVisible = false;
                if (collider != null && collider.enabled)
                    collider.enabled = false;
            }
        }
        else
        {
            buildGui.ProgressBarVisible = false;
        }

        if (mHover)
            CheckMouseCursor();
    }

    private void OnMouseDown()
    {
        if (Condition())
        {
            // Starting lastState at -1 lets an item with state 0 be chosen; on ties the first in
            // list order wins because the comparison is strict.
            GatherEntity item = null;
            int lastState = -1;

            foreach (var t in list)
            {
                if (t.canMakeAction && t.state > lastState)
                {
                    lastState = t.state;
                    item = t;
                }
            }

            if (item != null)
            {
                item.MakeAction();
                EventManager.Add(null, triggeringEvent);
            }
            else if (!list[0].ExistWay)
            {
                PathHighlighter.instance.HighLight(list[0].Link.main.realNode);
            }
        }
    }

    /// <summary>
    /// Setting the cursor changes the on-screen cursor only while hovered; otherwise the value is
    /// stored for the next OnMouseEnter.
    /// </summary>
    public CursorSetting.Cursors MyCursor
    {
        get
        {
            return myCursor;
        }
        set
        {
            myCursor = value;

            if (mHover)
                CursorSetting.instance.SetNecessaryCursor(value);
        }
    }

    /// <summary>
    /// Checks run in priority order, no way before no workers before normal, and the setter is
    /// called only on a change, so the cursor service is not hit every frame.
    /// </summary>
    public void CheckMouseCursor()
    {
        if (!list[0].ExistWay)
        {
            if (myCursor != CursorSetting.Cursors.NoWay)
                MyCursor = CursorSetting.Cursors.NoWay;

            return;
        }

        if (!sendRes.HaveWorkers())
        {
            if (myCursor != CursorSetting.Cursors.NoWorkers)
                MyCursor = CursorSetting.Cursors.NoWorkers;

            return;
        }

        if (myCursor != CursorSetting.Cursors.Normal)
            MyCursor = CursorSetting.Cursors.Normal;
    }

    public void OnMouseEnter()
    {
        mHover = true;

        CheckMouseCursor();
        CursorSetting.instance.SetNecessaryCursor(myCursor);
    }

    public void OnMouseExit()
    {
        mHover = false;

        CheckMouseCursor();
        CursorSetting.instance.SetNecessaryCursor(CursorSetting.Cursors.Normal);
    }
}
