/*
 * A truck stop that sets itself as the factory on every Trash in the scene. Agents are assigned
 * truck spots by GetMySpot. When the mover completes, OnStart sets done and opens the truck, then
 * the dustbins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WasteRecycling : DoSomething
{
    public List<ResItem> gives;

    public TruckSpot[] spots = new TruckSpot[4];
    
    public Animator truckAnim;
    public Animator[] dustbinAnim;
    public Mover mover;

    /// <summary>
    /// Takes the free spot with the lowest count, with ties going to the earlier index, so counts
    /// 2, 0, 1 pick index 1. If all spots are held, it takes the one whose agent has the least
    /// remaining distance.
    /// </summary>
    public TruckSpot GetMySpot()
    {
        TruckSpot found = null;
        int count = 999;
        foreach (var spot in spots)
            if (spot.holding == null && spot.count < count)
            {
                count = spot.count;
                found = spot;
            }
        if (found == null)
        {
            Debug.LogWarning("Garbage truck can't find free spot. Assign spot with nearest distance from agent to spot.");
            float nearestDistance = float.PositiveInfinity;
            foreach (var spot in spots)
                if (spot.holding.pass.remainsDist < nearestDistance)
                {
                    nearestDistance = spot.holding.pass.remainsDist;
                    found = spot;
                }
        }
        return found;
    }
    public bool SomeoneGoingHere()
    {
        foreach (var spot in spots)
            if (spot.holding != null)
                return true;

        return false;
    }

    protected override void SetYourUI()
    {
        ui = Gui.instance.doSomeUI;
    }

    public override void Initialize()
    {
        base.Initialize();

        foreach (var item in FindObjectsOfType<Trash>())
        {
            item.factory = this;
        }

        // Existing array entries are replaced with new spots, keeping the array length. Each spot
        // is bound to the first goal tagged Spot1, Spot2 and so on.
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = new TruckSpot() { id = i };
            spots[i].goal = Link.FirstWithTag("Spot" + (i + 1));
        }
        coll.enabled = false;
        // Plain assignment replaces any earlier OnComplete handlers. The effect cleanup is added
        // after it.
        mover.OnComplete = () => { StartCoroutine(OnStart()); };

        foreach (var p in onStartPS)
            p.Play();

        mover.OnComplete += () =>
        {
            foreach (var v in onStartPS)
            {
                var main = v.main;
                main.loop = false;
                main.stopAction = ParticleSystemStopAction.Destroy;
            }
        };
    }

    IEnumerator OnStart()
    {
        done = true;
        truckAnim.Play("Open");
        // The dustbins open 2.5 s after the truck's Open animation starts.
        yield return new WaitForSeconds(2.5f);
        foreach (var c in dustbinAnim)
            c.Play(AnimHash.openState);
    }
}

public class TruckSpot
{
    public int id;
    public int count;
    public Agent holding;
    public GoalNode goal;
}
