/*
 * Turns gameplay events into achievement progress for the active profile. Initialize points the
 * callbacks of the sibling Res, TaskService and GameCompletion components, and the fail callback
 * of Gui, at private handlers here. From then on, resource gains and spends, task events, level
 * completion and failure all feed AddAchieveAmount. Three private flags record, during the level,
 * whether workers were hired and whether a metal or quartz store was built, and the completion
 * handler reads them. Every increment adds to the stored AchieveValue, queues a popup when Check
 * passes, and saves the profile.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class AchieveListener : MonoBehaviour
{
    /// <summary>
    /// Assigned in Initialize and null until then.
    /// </summary>
    public static AchieveListener instance;
    public Action placeDescroyed;
    /// <summary>
    /// These three flags start false and are only set to true in this class: by TaskCheck for
    /// workers and by OnBuildPlace for the stores. OnCompliteLevel awards the matching "no ..."
    /// achievement while a flag is still false.
    /// </summary>
    private bool hireWorkers;
    private bool buildMetalStore;
    private bool buildQuartzStore;

    /// <summary>
    /// Must run before any resource, task or completion event, and needs Res, TaskService and
    /// GameCompletion on the same GameObject and Gui.instance already set. Each callback is
    /// assigned with "=", so any listener held there before is replaced rather than chained.
    /// </summary>
    public void Initialize()
    {
        instance = this;
        GetComponent<Res>().addListener = ResAdd;
        GetComponent<Res>().spendListener = ResSpend;
        GetComponent<TaskService>().taskListener = TaskCheck;
        GetComponent<GameCompletion>().CompletedListener = OnCompliteLevel;
        Gui.instance.failListener = OnFail;
    }

    /// <summary>
    /// Adds the whole gained amount to the matching achievement; for example, gaining 50 quartz
    /// adds 50 to the quartz progress. Resource types not listed are ignored.
    /// </summary>
    private void ResAdd(int ResType, int count)
    {
        switch (ResType)
        {
           case Res.credits:
                AddAchieveAmount(AchievementList.Types.gold, count);
                break;
            case Res.quartz:   
                AddAchieveAmount(AchievementList.Types.quartz, count);
                break;
            case Res.metal:
                AddAchieveAmount(AchievementList.Types.metal, count);
                break;
            case Res.crystal:
                AddAchieveAmount(AchievementList.Types.crystals, count);
                break;
        }
    }
    /// <summary>
    /// Crystals have no spend achievement, so spending them, like any unlisted type, records
    /// nothing.
    /// </summary>
    private void ResSpend(int ResType, int count)
    {
        switch (ResType)
        {
            case Res.credits:
                AddAchieveAmount(AchievementList.Types.spendGold, count);
                break;
            case Res.quartz:   
                AddAchieveAmount(AchievementList.Types.spendQuartz, count);
                break;
            case Res.metal:
                AddAchieveAmount(AchievementList.Types.spendMetal, count);
                break;
        }
        
    }

    /// <summary>
    /// The count argument is ignored and each event adds 1. Both worker tasks count toward the
    /// worker achievement, but only Task.workers marks workers as hired for noHireWorker.
    /// </summary>
    public void TaskCheck(int task, int count)
    {
        switch ((Task) task)
        {
            case Task.fullWorkers:
                AddAchieveAmount(AchievementList.Types.worker);
                break;
            case Task.workers:
                hireWorkers = true;
                AddAchieveAmount(AchievementList.Types.worker);
                break;
            case Task.killNenuphar:
                AddAchieveAmount(AchievementList.Types.killNenuphar);
                break;
        }
    }

    /// <summary>
    /// Runs once per completed level through GameCompletion. MoreThan runs first, so
    /// resource-maximum achievements see the holdings at the moment of completion.
    /// </summary>
    private void OnCompliteLevel()
    {
        SceneSetup ss = FindObjectOfType<SceneSetup>();
        MoreThan();
        if (AllUpAndDefH4())
            AddAchieveAmount(AchievementList.Types.bestHouses);
        if (AllUniversity())
            AddAchieveAmount(AchievementList.Types.allUniversity);
        // DateTime.Hour is the local hour, 0 to 23, so the condition holds for hours 0 to 5.
        // Finishing at 03:40 awards noSleep; finishing at 06:00 does not.
        float hour = DateTime.Now.Hour;
        if ((hour > 24 || hour >= 0) && (hour < 6 || hour <= 5))
            AddAchieveAmount(AchievementList.Types.noSleep);
        if(!buildMetalStore)
            AddAchieveAmount(AchievementList.Types.noMetalStore);
        if(!buildQuartzStore)
            AddAchieveAmount(AchievementList.Types.noQuartzStore);
        if(!hireWorkers)
            AddAchieveAmount(AchievementList.Types.noHireWorker);
        
        //комплит up location
        if (LevelsOrder.GetLevelsRange(LevelsOrder.Location.earth).x == ss.level)
            AddAchieveAmount(AchievementList.Types.firstStart);
        // Each location is finished when the current level equals the last level (y) of its range.
        // The first level (x) of earth gives firstStart instead.
        if (LevelsOrder.GetLevelsRange(LevelsOrder.Location.earth).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc1);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.clark).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc2);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.yefremov).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc3);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.sheckley).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc4);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.asimov).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc5);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.wells).y == ss.level)
        {
            AddAchieveAmount(AchievementList.Types.loc6);
            AddAchieveAmount(AchievementList.Types.allLoc);
        }
        // The star and expert checks cover levels 1 through the last level of wells and are
        // re-evaluated on every completion. Once they hold, each further completion adds 1 more.
        if (Persistent.activeProfile.progress.AllStars(3, new Vector2Int(1, LevelsOrder.GetLevelsRange(LevelsOrder.Location.wells).y)))
            AddAchieveAmount(AchievementList.Types.allStars);
        if (Persistent.activeProfile.progress.AllExpert(new Vector2Int(1, LevelsOrder.GetLevelsRange(LevelsOrder.Location.wells).y)))
            AddAchieveAmount(AchievementList.Types.locExpert);
        if (LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsPratt).y == ss.level)
            AddAchieveAmount(AchievementList.Types.loc7);
        if(LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsEvans).y == ss.level)
        {
            AddAchieveAmount(AchievementList.Types.loc8);
            AddAchieveAmount(AchievementList.Types.allColLoc);
        }
        // This second range runs from the first level of WhereIsPratt to the last level of
        // WhereIsEvans.
        if(Persistent.activeProfile.progress.AllStars(3, new Vector2Int(LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsPratt).x, LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsEvans).y)))
            AddAchieveAmount(AchievementList.Types.allColStars);
        if (Persistent.activeProfile.progress.AllExpert(new Vector2Int(LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsPratt).x, LevelsOrder.GetLevelsRange(LevelsOrder.Location.WhereIsEvans).y)))
            AddAchieveAmount(AchievementList.Types.locColExpert);
        if(ss.level == 48)
            AddAchieveAmount(AchievementList.Types.toGather);
        if (ss.level == 49)
            AddAchieveAmount(AchievementList.Types.lifesaver);
    }

    /// <summary>
    /// Returns false when there are no places. Otherwise it is true only if every place is a house4
    /// with both defence and upgrade done, and one other building or one unfinished house is enough
    /// to fail.
    /// </summary>
    bool AllUpAndDefH4()
    {
        Place[] ps = TaskService.instance.places;
        if (ps.Length == 0) return false;
        foreach (Place place in ps)
            if (!(place.currentBuild == Place.Type.house4
                && place.currentHouse.defence
                && place.currentHouse.upgrade))
                return false;
        return true;
    }

    /// <summary>
    /// Same shape as AllUpAndDefH4: there must be at least one place and every place must be a
    /// university.
    /// </summary>
    bool AllUniversity()
    {
        Place[] ps = TaskService.instance.places;
        if (ps.Length == 0) return false;
        foreach (Place place in ps)
            if (place.currentBuild != Place.Type.university)
                return false;
        return true;
    }

    /// <summary>
    /// Compares each current holding with the requiredAmount of its max achievement. When the
    /// holding reaches it, the whole holding is added, not the difference; for example, with a
    /// requirement of 1000, holding 1200 credits adds 1200. Below the threshold nothing is added.
    /// </summary>
    void MoreThan()
    {
        if (Res.instance.Amount(Res.credits) >= Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.maxGold).requiredAmount)
            AddAchieveAmount(AchievementList.Types.maxGold, Res.instance.Amount(Res.credits));
        if(Res.instance.Amount(Res.quartz) >= Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.maxQuartz).requiredAmount)
            AddAchieveAmount(AchievementList.Types.maxQuartz, Res.instance.Amount(Res.quartz));
        if(Res.instance.Amount(Res.metal) >= Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.maxMetal).requiredAmount)
            AddAchieveAmount(AchievementList.Types.maxMetal, Res.instance.Amount(Res.metal));
        if(Res.instance.Amount(Res.crystal) >= Persistent.activeProfile.achieve.GetAchieve(AchievementList.Types.maxCrystals).requiredAmount)
            AddAchieveAmount(AchievementList.Types.maxCrystals, Res.instance.Amount(Res.crystal));
    }

    /// <summary>
    /// Failures only count toward expertLife when the profile is in expert mode.
    /// </summary>
    private void OnFail()
    {
        if (Persistent.activeProfile.mode == GameMode.expert)
            AddAchieveAmount(AchievementList.Types.expertLife);
    }

    public void OnUpdatePlace()
    {
        AddAchieveAmount(AchievementList.Types.upHouses);
    }

    public void OnDefencePlace()
    {
        AddAchieveAmount(AchievementList.Types.defHouses);
    }
    /// <summary>
    /// Any of the four house tiers adds 1 to houses. The two stores and the university each add to
    /// their own achievement and to buildings, and the stores also set their flags.
    /// </summary>
    public void OnBuildPlace(Task task)
    {
        switch (task)
        {
            case Task.house1:
                AddAchieveAmount(AchievementList.Types.houses);
                break;
            case Task.house2:
                AddAchieveAmount(AchievementList.Types.houses);
                break;
            case Task.house3:
                AddAchieveAmount(AchievementList.Types.houses);
                break;
            case Task.house4:
                AddAchieveAmount(AchievementList.Types.houses);
                break;
            case Task.metalStore:
                buildMetalStore = true;
                AddAchieveAmount(AchievementList.Types.metalStore);
                AddAchieveAmount(AchievementList.Types.buildings);
                break;    
            case Task.quartzStore:
                buildQuartzStore = true;
                AddAchieveAmount(AchievementList.Types.quartzStore);
                AddAchieveAmount(AchievementList.Types.buildings);
                break;
            case Task.university:
                AddAchieveAmount(AchievementList.Types.university);
                AddAchieveAmount(AchievementList.Types.buildings);
                break;
        }
    }

    public void OnDestroyPlace()
    {
        AddAchieveAmount(AchievementList.Types.destroyer);
    }

    /// <summary>
    /// The location is added to the profile's coin record and keenEye gains 1 for every coin. The
    /// location enum's order then decides the extra achievement: any location up to and including
    /// wells counts toward allCoin.
    /// </summary>
    public void AddCoin(LevelsOrder.Location location)
    {
        Persistent.activeProfile.achieve.findingCoint.Add(location);
        AddAchieveAmount(AchievementList.Types.keenEye);
        if (location <= LevelsOrder.Location.wells)
            AddAchieveAmount(AchievementList.Types.allCoin);
        else if (location == LevelsOrder.Location.WhereIsPratt)
            AddAchieveAmount(AchievementList.Types.prattCoin);
        else if (location == LevelsOrder.Location.WhereIsEvans)
            AddAchieveAmount(AchievementList.Types.evansCoin);
    }

    public void ShipFullHP()
    {
        AddAchieveAmount(AchievementList.Types.fullHP);
    }

    public void throughAsteroid()
    {
        AddAchieveAmount(AchievementList.Types.throughAsteroids);
    }
    /// <summary>
    /// Single-step overload used by every event that counts occurrences instead of amounts.
    /// </summary>
    public void AddAchieveAmount(AchievementList.Types type)
    {
        AddAchieveAmount(type, 1);
    }

    /// <summary>
    /// Adds to the stored amount and asks the AchieveValue's Check whether to announce it. When
    /// Check returns true, the name is logged and the value is queued with AchievePost.
    /// </summary>
    public void AddAchieveAmount(AchievementList.Types type, int addValue)
    {
        AchieveValue value = Persistent.activeProfile.achieve.GetAchieve(type);
        value.amount += addValue;
        if (value.Check())
        {
            Debug.Log(value.name);
            AchievePost.instance.AddAchieveToShow(value);
        }
        // The profile is saved after every single increment, so one level completion that awards
        // several achievements triggers several saves.
        Persistent.Instance.SaveProfile();
    }
}
