/*
 * A building lot that holds at most one building from list, indexed by Type, and runs one timed
 * action on it at a time. Callers start work through Build, Upgrade, Exchange and similar methods,
 * which hand off to the building. DoSome spends resources and marks the place busy. UpdateLogic
 * advances the timer once all workers have come, and OnAllWorkersCome starts the action's effects.
 * OnActionComplete applies the result, updates task counters and achievements, and resets action.
 * Cancel undoes a running action and refunds usedRes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Place : SelectableEntity
{
    public enum Action
    {
        none,
        build,
        destroy,
        repair,
        upgrade,
        defence,
        exchange
    }
    /// <summary>
    /// Each value's number is the index of its building in list, so list must follow this order.
    /// house1 to house4 and storeMetal to university are treated as contiguous ranges.
    /// </summary>
    public enum Type
    {
        free,
        house1,
        house2,
        house3,
        house4,
        storeMetal,
        storeQuartz,
        university
    }

    /// <summary>
    /// Selects the branch taken in OnAllWorkersCome, OnActionComplete and Cancel; it goes back to
    /// none after completion or cancel.
    /// </summary>
    [HideInInspector]
    public Action action;

    /// <summary>
    /// Spent in DoSome and added back in Cancel; a completed action keeps it spent.
    /// </summary>
    [HideInInspector]
    public List<ResItem>
        usedRes;//список реса, потраченого при стройке. При отмене строительства будвет вернут

    public Type currentBuild;
    public PlaceBuild active;
    public PlaceBuild[] list;

    public FreePlace freePlace;


    public bool Covered { get; private set; }

    /// <summary>
    /// Starts true; while it is false, a free place shows the red marker and WayIsClear does not
    /// turn it blue.
    /// </summary>
    public bool HaveTotem { get; private set; } = true;

    public bool free
    {
        get { return currentBuild == Type.free; }
    }
    public bool IsHouse
    {
        get { return currentBuild >= Type.house1 && currentBuild <= Type.house4; }
    }
    /// <summary>
    /// Null unless the current type is a house; the entry is cast with as, so a non-House entry
    /// also gives null.
    /// </summary>
    public House currentHouse
    {
        get { return IsHouse ? list[(int)currentBuild] as House : null; }
    }
    public Store currentStore
    {
        // The university falls inside this range, so it is accessed as a Store as well.
        get { return currentBuild >= Type.storeMetal && currentBuild <= Type.university ? list[(int)currentBuild] as Store : null; }
    }

    public Material buildingsNormalMat;
    public Material buildingsBrokenMat;

    public GameObject preBuildPlace;

    public PlaceSprite pSprite;

    public PlaceBuild this[Type type]
    {
        get { return list[(int)type]; }
    }

    /// <summary>
    /// Both start with empty handlers, so they can be invoked without a null check.
    /// </summary>
    public System.Action<Action> OnActionStarted = (Action actionType) => { };
    public System.Action<Action> OnActionCompleted = (Action actionType) => { };

    /// <summary>
    /// Tags each building with its type, prepares each store's parts and starts its idle effects if
    /// it is intact, and counts a building placed in the scene toward the tasks. Only an intact
    /// building counts, which matches ToBrokenState removing counts on break. Entries from house1
    /// to university are used without a null check; the loop at the end skips null entries, such as
    /// a possible empty slot for free.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        for (var i = Type.house1; i <= Type.university; i++)
        {
            list[(int)i].buildType = i;
        }
        for (var i = Type.storeMetal; i <= Type.university; i++)
        {
            (list[(int)i] as Store).parts.Initialize();
            if (!list[(int)i].broken)
            {
                list[(int)i].OnCompleteBuildPS();
            }
        }
        if (!free)
        {
            active.UpdateMesh();
            TaskService.Add(Task.buildAllPlaces);
            if (!active.broken)
            {
                UpdateBuildTask(1);
                UpdateHouseUpDefTask(1);
            }
        }
        foreach (var item in list)
        {
            if (item != null) item.construction.preBuildPlace = preBuildPlace;
        }
    }



    void Start()
    {
        // A free lot is blue only when both the totem and a way exist.
        freePlace.UpdatePlaceState(HaveTotem && ExistWay);
        SetPositionUI();
        if (currentBuild != Type.free)
        {
            // The collider takes the building's volume only when something is built; a free lot
            // keeps its scene collider.
            SetColliderVolume(list[(int)currentBuild].colliderVolume);
        }
        if (currentHouse != null)
        {
            buildGui.SetRentaIcon(pSprite.GetNecessarySprite(currentHouse));
        }
    }

    /// <summary>
    /// Overwrites the costs, exchange results and build, repair, destroy and demolish-return
    /// resources of the three store buildings from one policy.
    /// </summary>
    public void SetMarketPolicy(MarketPolicy policy)
    {
        var metalStore = list[(int) Type.storeMetal] as Store;
        metalStore.options = policy.metalCosts;
        metalStore.exchangeResult = policy.metalExchangeResult;
        metalStore.buildRes = policy.metalBuild;
        metalStore.repairRes = policy.metalRepair;
        metalStore.destroyRes = policy.metalDestroy;
        metalStore.returnRes = policy.metalDemolishReturn;

        var quartStore = list[(int)Type.storeQuartz] as Store;
        quartStore.options = policy.quartzCosts;
        quartStore.exchangeResult = policy.quartzExchangeResult;
        quartStore.buildRes = policy.quartzBuild;
        quartStore.repairRes = policy.quartzRepair;
        quartStore.destroyRes = policy.quartzDestroy;
        quartStore.returnRes = policy.quartzDemolishReturn;

        var universeStore = list[(int) Type.university] as Store;
        universeStore.options = policy.univerCosts;
        universeStore.exchangeResult = policy.univerExchangeResult;
        universeStore.buildRes = policy.univerBuild;
        universeStore.repairRes = policy.univerRepair;
        universeStore.destroyRes = policy.univerDestroy;
        universeStore.returnRes = policy.univerDemolishReturn;
    }

    protected override void SetYourUI()
    {
        ui = Gui.instance.placeUI;
    }

    public void SetPositionUI()
    {
        // Each building has its own UI offset; the free lot uses guiPosition.
        if (currentBuild > Type.free)
            buildGui.transform.localPosition = list[(int) currentBuild].positionUI;
        else
            buildGui.transform.localPosition = guiPosition;
    }


    protected override void AlwaysUpdate()
    {
        base.AlwaysUpdate();
        var lockBar = false;

        // The rent bar shows only for an intact, idle house that is hovered or focused. The fill
        // is rentaTimer / rentaDuration, so 3 of 10 seconds shows 0.3.
        if (!free && currentHouse != null && !currentHouse.broken && !Doing && (mHover || haveFocus))
        {
            buildGui.RentaProgressBarVisible = true;
            buildGui.RentaProgressBar(currentHouse.rentaTimer / currentHouse.rentaDuration);
            lockBar = true;
        }
        if (!lockBar)
        {
            buildGui.RentaProgressBarVisible = false;
        }
    }

    /// <summary>
    /// Priority order: a disabled collider (as when covered) hides the icon, then a missing way,
    /// then a broken building, then a house lacking the defence that noRentWithoutDefence requires;
    /// otherwise no icon is shown.
    /// </summary>
    public override void SetInfoIcon()
    {
        if (!coll.enabled)
        {
            buildGui.HideIcon();
        }
        else
        {
            if (!ExistWay)
            {
                buildGui.ShowNoWay();
            }
            else
            {
                if (active != null && active.broken)
                {
                    buildGui.ShowBroken();
                }
                else
                {
                    if (currentHouse != null)
                    {
                        if (SceneSetup.instance.noRentWithoutDefence && !currentHouse.defence)
                        {
                            buildGui.ShowNeedDefence();
                        }
                        else
                        {
                            buildGui.HideIcon();
                        }
                    }
                    else
                    {
                        buildGui.HideIcon();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Task counters drop only if the building was intact, so breaking it twice does not subtract
    /// twice.
    /// </summary>
    public void ToBrokenState()
    {
        if (!free)
        {
            if (!active.broken)
            {
                UpdateBuildTask(-1);
                UpdateHouseUpDefTask(-1);
            }
            active.broken = true;
        }


        // A running action is completed at once through OnActionComplete, which applies its result
        // and resets action; the mesh and GUI refresh afterwards.
        if (Doing)
        {
            timer = 0;
            OnActionComplete();
        }

        if (!free)
        {
            active.UpdateMesh();
            SetInfoIcon();
            SetupGui();
        }
    }

    protected override void UpdateLogic()
    {
        // Progress counts only once all workers have arrived.
        if (Doing && waitList.allCome)
        {
            if (action == Action.build || action == Action.destroy)
            {
                // For stores, the store parts appear once construction reaches stage 4 while
                // building, and disappear below stage 4 while demolishing.
                active.construction.Update();
                if (currentStore != null)
                {
                    if (action == Action.build)
                    {
                        if (active.construction.CurrentState >= 4 && !currentStore.parts.Visible)
                        {
                            currentStore.parts.Visible = true;
                        }
                    }
                    else if (action == Action.destroy)
                    {
                        if (active.construction.CurrentState < 4 && currentStore.parts.Visible)
                        {
                            currentStore.parts.Visible = false;
                        }
                    }
                }
            }
            else if (action == Action.upgrade)
            {
                currentHouse.parts.UpdateUpConstruction();
            }

            // The timer counts seconds; with duration 30, completion fires on the first frame
            // where the sum reaches 30.
            timer += Time.deltaTime;
            if (timer >= duration)
            {
                OnActionComplete();
            }
        }
        // The building's own logic, such as rent, runs for every action except build and destroy,
        // including none.
        if (!free && action != Action.build && action != Action.destroy)
        {
            active.UpdateLogic();
        }
    }

    void SetColliderVolume(ColliderSizeCenter volume)
    {

        var col = coll as BoxCollider;
        col.size = volume.size;
        col.center = volume.center;
    }

    /// <summary>
    /// Runs the completion effects, then applies the action's result, frees the workers and raises
    /// OnActionCompleted while action still holds the finished value. Doing is cleared first, so
    /// the GUI refresh at the end sees the place as idle.
    /// </summary>
    void OnActionComplete()
    {
        Doing = false;

        if (action == Action.build)
        {
            list[(int) currentBuild].OnCompleteBuildPS();
        }
        else if (action == Action.destroy)
        {
            list[(int)currentBuild].OnCompleteDestroyPS();
            SetPositionUI();
        }
        else if (action == Action.repair)
        {
            list[(int) currentBuild].OnCompleteRepairPS();
        }
        else if (action == Action.upgrade)
        {
            ((House)list[(int) currentBuild]).OnCompleteUpgradePS();
        }
        else if (action == Action.defence)
        {
            ((House)list[(int) currentBuild]).OnCompleteDefencePS();
        }
        else if (action == Action.exchange)
        {
            ((Store)list[(int) currentBuild]).OnCompleteExchangePS();
        }


        if (action == Action.build)
        {
            if (currentHouse != null)
            {
                currentHouse.parts.SetPartVisibility(true);
                currentHouse.parts.PlayPart();
            }
            list[(int)currentBuild].OnCompleteBuildPS();

            // A new build counts as one more built place for buildAllPlaces and for its type's
            // task.
            UpdateBuildTask(1);
            UpdateAchieve();
            SetInfoIcon();
            TaskService.Add(Task.buildAllPlaces);

        }
        else if (action == Action.destroy)
        {
            // Counts were already removed if the building broke, so only an intact building
            // subtracts here.
            if (!active.broken)
            {
                UpdateBuildTask(-1);
                UpdateHouseUpDefTask(-1);
            }
            if (AchieveListener.instance != null)
            {
                AchieveListener.instance.OnDestroyPlace();
            }
            TaskService.Add(Task.buildAllPlaces, -1);
            // Resources are returned before switching to free, because ReturnResources reads the
            // building's upgrade and defence flags.
            active.ReturnResources();
            list[(int)currentBuild].OnCompleteDestroyPS();

            SetActiveBuild(Type.free);
            SetPositionUI();
            freePlace.UpdatePlaceState();
            SetInfoIcon();
            // A free lot uses a fixed 6×1×6 collider resting on the ground.
            var col = new ColliderSizeCenter();
            col.size = new Vector3(6, 1, 6);
            col.center = new Vector3(0, .5f, 0);
            SetColliderVolume(col);
        }
        else if (action == Action.repair)
        {
            active.broken = false;
            active.UpdateMesh();

            if (currentHouse != null){
                currentHouse.parts.SetPartVisibility(true);
            }
            list[(int)currentBuild].OnCompleteRepairPS();
            SetInfoIcon();
            // Repair restores the counts that ToBrokenState removed, including those for upgrade
            // and defence.
            UpdateBuildTask(1);
            UpdateAchieve();
            UpdateHouseUpDefTask(1);
        }
        else if (action == Action.upgrade)
        {
            currentHouse.upgrade = true;
            currentHouse.parts.SetUpgradeVisibility(true);
            currentHouse.parts.PlayUpgrade();
            UpdateUpTask(1);
            UpdateAchieve();
            SetInfoIcon();
            AchieveListener.instance.OnUpdatePlace();
        }
        else if (action == Action.defence)
        {
            currentHouse.defence = true;
            currentHouse.parts.SetDefenceVisibility(true);
            UpdateDefTask(1);
            UpdateAchieve();
            SetInfoIcon();
            AchieveListener.instance.OnDefencePlace();
        }
        else if (action == Action.exchange)
        {
            currentStore.DropExchangeResources();
            currentStore.parts.Stop();
        }

        waitList.WorkIsDone();
        // Handlers receive the finished action; it is reset to none only after they run.
        OnActionCompleted(action);
        action = Action.none;

        SetupGui();

        if (currentHouse != null)
        {
            buildGui.SetRentaIcon(pSprite.GetNecessarySprite(currentHouse));
        }
    }

    /// <summary>
    /// Hides the previous building before activating the new one. Choosing free shows the freePlace
    /// markers instead. OnSetActive runs before the object is enabled and before UpdateMesh, so the
    /// mesh reflects the reset state.
    /// </summary>
    public void SetActiveBuild(Type buildType)
    {
        currentBuild = buildType;
        if (active != null)
        {
            active.gameObject.SetActive(false);
            active = null;
        }
        if (buildType == Type.free)
        {
            freePlace.gameObject.SetActive(true);
        }
        else
        {
            freePlace.gameObject.SetActive(false);
            active = list[(int)buildType];
            active.OnSetActive();
            active.gameObject.SetActive(true);
            active.UpdateMesh();
        }
    }

    public override void SetEnalbe(bool value)
    {
        base.SetEnalbe(value);
        SetInfoIcon();
    }

    public void TotemIsMissing()
    {
        HaveTotem = false;
    }

    public void TotemIsBuilt()
    {
        HaveTotem = true;
        // Shows the blue marker directly, without checking ExistWay.
        freePlace.UpdatePlaceState(true);
        SetupGui();
    }

    /// <summary>
    /// Disabling the collider also hides the info icon in SetInfoIcon, and Covered stops house
    /// rent.
    /// </summary>
    public void Cover()
    {
        Covered = true;
        coll.enabled = false;
    }
    public void Uncover()
    {
        Covered = false;
        coll.enabled = true;
    }

    /// <summary>
    /// Maps the building type onto Task by offset, so Task.house1 and the tasks from
    /// Task.metalStore onward must follow the same order as Type. For example, house3 adds to
    /// Task.house1 + 2. A free lot adds nothing.
    /// </summary>
    void UpdateBuildTask(int v)
    {
        if (currentBuild >= Type.house1 && currentBuild <= Type.house4)
        {
            TaskService.Add(Task.house1 + (currentBuild - Type.house1), v);
        }
        else if (currentBuild >= Type.storeMetal && currentBuild <= Type.university)
        {
            TaskService.Add(Task.metalStore + (currentBuild - Type.storeMetal), v);
        }
    }

    void UpdateAchieve()
    {
        // A free lot reports Task.none.
        var task = Task.none;
        if (currentBuild >= Type.house1 && currentBuild <= Type.house4)
        {
            task = Task.house1 + (currentBuild - Type.house1);
        }
        else if (currentBuild >= Type.storeMetal && currentBuild <= Type.university)
        {
            task = Task.metalStore + (currentBuild - Type.storeMetal);
        }
        AchieveListener.instance.OnBuildPlace(task);
    }

    void UpdateHouseUpDefTask(int v)
    {
        if (currentHouse != null)
        {
            if (currentHouse.upgrade)
            {
                UpdateUpTask(v);
            }
            if (currentHouse.defence)
            {
                UpdateDefTask(v);
            }
        }
    }

    /// <summary>
    /// Meant for house types only: the offset from house1 picks the matching upgrade task, and
    /// likewise the defence task below.
    /// </summary>
    void UpdateUpTask(int v)
    {
        TaskService.Add(Task.house1Up + (currentBuild - Type.house1), v);
    }
    void UpdateDefTask(int v)
    {
        TaskService.Add(Task.house1Def + (currentBuild - Type.house1), v);
    }

    public override void WayIsClear()
    {
        base.WayIsClear();
        // Only a free lot that has its totem turns blue; built places don't show the marker.
        if (free && HaveTotem)
        {
            freePlace.UpdatePlaceState();
        }
    }

    /// <summary>
    /// Effects start only when all workers have come, matching UpdateLogic, which holds the timer
    /// until then. For a build, the collider and UI position switch to the new building here.
    /// OnActionStarted fires whatever the action is.
    /// </summary>
    public override void OnAllWorkersCome()
    {
        if (action == Action.destroy)
        {
            if (currentHouse != null)
            {
                currentHouse.parts.HideAll();
            }
            list[(int)currentBuild].OnStartDestroyPS();

        }
        else if (action == Action.exchange)
        {
            currentStore.parts.Run();
        }
        else if (action == Action.build)
        {
            list[(int)currentBuild].OnStartBuildPS();
            SetColliderVolume(list[(int)currentBuild].colliderVolume);
            SetPositionUI();
        }
        else if (action == Action.repair)
        {
            list[(int)currentBuild].OnStartRepairPS();
        }
        else if (action == Action.upgrade)
        {
            ((House)list[(int)currentBuild]).OnStartUpgradePS();
        }
        else if (action == Action.defence)
        {
            ((House)list[(int)currentBuild]).OnStartDefencePS();
        }
        OnActionStarted(action);
    }

    /// <summary>
    /// Spends usedRes up front so that Cancel can refund that list. Doing is set and the timer
    /// zeroed, so UpdateLogic starts counting once the workers arrive.
    /// </summary>
    public void DoSome(GameEvent ev)
    {
        EventManager.Add(this, ev);
        Doing = true;
        timer = 0;
        Res.instance.Spend(usedRes);
        buildGui.ProgressBarVisible = true;
        buildGui.SetDoIcon(pSprite.GetNecessarySprite(this));
        buildGui.HideIcon();
        SetupGui();
    }

    /// <summary>
    /// Undoes the visuals for each action. A cancelled build returns the lot to free, a cancelled
    /// house demolition restarts its parts, and a cancelled upgrade hides the upgrade part. Other
    /// actions only refund and release the workers. Task counters are not touched here.
    /// </summary>
    public void Cancel()
    {
        if (action == Action.build)
        {
            SetActiveBuild(Type.free);
            preBuildPlace.SetActive(false);

        }
        else if (action == Action.destroy)
        {
            if (currentHouse != null)
            {
                currentHouse.OnCancelDestoy();
            }
        }
        else if (action == Action.upgrade)
        {
            if (currentHouse != null)
            {
                currentHouse.OnCancelUpgrade();
            }
        }
        Doing = false;
        action = Action.none;
        Res.instance.Add(usedRes);
        waitList.CancelWork();
        if (active != null && active.broken)
        {
            buildGui.ShowBroken();
        }

        SetupGui();
    }

    public void Build(Type build)
    {

        list[(int)build].StartBuild();
    }

    public void DestroyCurrentBuild()
    {
        active.StartDestroy();
    }

    public void Repair()
    {
        active.StartRepair();
    }

    public void Upgrade()
    {
        currentHouse.StartUpgrade();
    }

    public void Defence()
    {
        currentHouse.StartDefence();
    }

    public void Exchange(int option)
    {
        currentStore.StartOption(option);
    }
}
