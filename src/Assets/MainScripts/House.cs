/*
 * A house on a place: it pays rent on a timer and can gain an upgrade and a defence, each adding
 * to the rent and to the resources returned when it is demolished. Place drives it. Place calls
 * UpdateLogic each frame unless a build or destroy is running, and calls StartUpgrade or
 * StartDefence to begin work. It calls the OnStart and OnComplete particle methods when the
 * workers arrive and when the action ends. OnSetActive resets the upgrade and defence flags, Place
 * sets them on completion, and UpdateMesh shows them through parts.
 */
using System.Collections.Generic;
using UnityEngine;

public class House : PlaceBuild
{
    public HouseParts parts;

    public bool upgrade;
    public bool defence;

    public float rentaDuration;
    public float rentaTimer;

    public CallRes upgradeRes;
    public CallRes defenceRes;

    public List<ResItem> returnWithUpgradeRes;
    public List<ResItem> returnWithDefenceRes;

    public List<ResItem> rentaRes;
    public List<ResItem> rentaUpgradeRes;
    public List<ResItem> rentaDefenceRes;

    public ParticleSystem[] onStartUpgradePS;
    public ParticleSystem[] onStartDefencePS;

    /// <summary>
    /// Turns off looping on the upgrade effects so they finish their current cycle, then restarts
    /// the built-house effects in a loop.
    /// </summary>
    public void OnCompleteUpgradePS()
    {
        foreach (var upgradePS in onStartUpgradePS)
        {
            var main = upgradePS.main;
            main.loop = false;
        }
        foreach (var ps in onCompleteBuildPS)
        {
            var main = ps.main;
            main.loop = true;
            ps.Play();
        }
    }

    public void OnCompleteDefencePS()
    {
        foreach (var defencePS in onStartDefencePS)
        {
            var main = defencePS.main;
            main.loop = false;
        }
        foreach (var ps in onCompleteBuildPS)
        {
            var main = ps.main;
            main.loop = true;
            ps.Play();
        }
    }

    /// <summary>
    /// The reverse of OnCompleteUpgradePS: the idle building effects stop looping while the upgrade
    /// effects loop for as long as the work runs.
    /// </summary>
    public void OnStartUpgradePS()
    {
        foreach (var ps in onCompleteBuildPS)
        {
            var main = ps.main;
            main.loop = false;
        }
        foreach (var upgradePS in onStartUpgradePS)
        {
            var main = upgradePS.main;
            main.loop = true;
            upgradePS.Play();
        }
    }

    public void OnStartDefencePS()
    {
        foreach (var ps in onCompleteBuildPS)
        {
            var main = ps.main;
            main.loop = false;
        }
        foreach (var defencePS in onStartDefencePS)
        {
            var main = defencePS.main;
            main.loop = true;
            defencePS.Play();
        }
    }

    /// <summary>
    /// Rent accrues only while the house is uncovered, not broken and the game has started. During
    /// an action it keeps accruing until all workers have arrived. With noRentWithoutDefence set, a
    /// house without defence earns nothing.
    /// </summary>
    public override void UpdateLogic()
    {
        if (!place.Covered && !broken && (!place.Doing || !place.AllWorkersCome) && Game.Started)
        {
            if (SceneSetup.instance.noRentWithoutDefence && !defence) return;
            UpdateRent();
        }
    }

    public override void ReturnResources()
    {
        // Copies returnRes, so adding the upgrade and defence refunds does not grow the configured
        // list.
        var res = new List<ResItem>(returnRes);
        if (upgrade)
        {
            for (var i = 0; i < returnWithUpgradeRes.Count; i++)
            {
                res.Add(returnWithUpgradeRes[i]);
            }
        }
        if (defence)
        {
            for (var i = 0; i < returnWithDefenceRes.Count; i++)
            {
                res.Add(returnWithDefenceRes[i]);
            }
        }
        DropRes(res);
    }

    /// <summary>
    /// Place.SetActiveBuild calls this each time the house becomes the active building, so a newly
    /// built house starts plain and intact.
    /// </summary>
    public override void OnSetActive()
    {
        upgrade = false;
        defence = false;
        broken = false;
    }

    public override void OnStartBuild()
    {
        parts.HideAll();
    }

    public override void OnStartDestroy()
    {
        parts.StopPart();
        if (upgrade)
        {
            parts.StopUpgrade();
        }
    }

    public void OnCancelDestoy()
    {
        parts.PlayPart();
        if (upgrade)
        {
            parts.PlayUpgrade();
        }
    }

    public void OnCancelUpgrade()
    {
        parts.upPart.SetActive(false);
    }

    /// <summary>
    /// A broken house hides every part; otherwise the base part is shown and the upgrade and
    /// defence parts follow their flags.
    /// </summary>
    public override void UpdateMesh()
    {
        base.UpdateMesh();

        if (broken)
        {
            parts.HideAll();
            return;
        }

        parts.SetPartVisibility(true);
        parts.SetUpgradeVisibility(upgrade);
        parts.SetDefenceVisibility(defence);

    }

    /// <summary>
    /// The timer is reset to zero rather than reduced by rentaDuration, so the frame's overshoot is
    /// dropped. For example, with rentaDuration 10, a frame ending at 10.02 pays out, and the next
    /// payout needs another full 10 seconds. The payout is the base rent plus the upgrade and
    /// defence extras for each one the house has.
    /// </summary>
    void UpdateRent()
    {
        rentaTimer += Time.deltaTime;
        if (rentaTimer >= rentaDuration)
        {
            rentaTimer = 0;
            var res = new List<ResItem>(rentaRes);
            if (upgrade)
            {
                res.AddRange(rentaUpgradeRes);
            }
            if (defence)
            {
                res.AddRange(rentaDefenceRes);
            }
            DropRes(res);
        }

    }

    /// <summary>
    /// place.action is set before StartSomething so that Place runs the upgrade branches when the
    /// work starts and ends; the upgrade lasts buildDuration.
    /// </summary>
    public void StartUpgrade()
    {
        place.action = Place.Action.upgrade;
        parts.PrepareToUpgrade(buildDuration);
        StartSomething(upgradeRes, GameEvent.sendToUpgradeHouse, buildDuration, Agent.Tool.none);
    }

    public void StartDefence()
    {
        place.action = Place.Action.defence;
        StartSomething(defenceRes, GameEvent.sendToDefenceHouse, buildDuration, Agent.Tool.none);
    }

}
