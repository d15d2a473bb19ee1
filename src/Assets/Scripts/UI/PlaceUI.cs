/*
 * Drives the action panel for a building plot (Place) by overriding the EntityUI hooks. On a free
 * plot it shows a two-level menu: ShowHouseFactoriesMenu, then ShowHouseButtons or
 * ShowFactoriesButtons, with state recording which submenu is open so that UpdatePlaceButtons
 * refreshes only the visible buttons. On an occupied plot it shows destroy plus repair, upgrade
 * and defence for houses, or exchange buttons for stores. The seven build choices share one index
 * order across buildLocks, locks, GetSelector and ShowLocks: 0–3 are the houses, 4–5 the metal and
 * quartz stores, and 6 the university. Lock flags replace hints with LockedSelector and keep
 * buttons non-interactable. The public button methods forward straight to Place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlaceUI : EntityUI
{
    /// <summary>
    /// Set by the three menu methods and reset to none by ShowNecessary.
    /// </summary>
    public  State              state;
    public  BuildInfo[]        allInfo;
    public  UIButton           chooseHouse;
    public  UIButton           chooseFactories;
    public  UIButton           back;
    public  UIButton           researcherTent;
    public  UIButton           touristHouse;
    public  UIButton           planetaryHotel;
    public  UIButton           spaceMansion;
    public  UIButton           storeMetal;
    public  UIButton           storeQuartz;
    public  UIButton           university;
    public  UIButton           upgrade;
    public  UIButton           defence;
    public  UIButton           repair;
    public  UIButton           destroy;
    public  BuyButton[]        metalButtons;
    public  BuyButton[]        quartzButtons;
    public  BuyButton[]        univerButtons;
    public  Image[]            locks;
    public  Image              upLock;
    public  Image              defLock;
    public  Image              destrLock;
    public  Image              houseRepairLock;
    public  Image              upDone;
    public  Image              defDone;
    /// <summary>
    /// Indexed 0–6 in the shared order: houses 1–4, metal store, quartz store, university.
    /// </summary>
    public bool[]              buildLocks;
    public bool                lockUpgrade;
    public bool                lockDefence;
    public bool                lockDestroy;
    public bool                lockHouseRepair;
    
    Place                   place;

    #region PlaceTitleUI
    /// <summary>
    /// Caches the plot and gives each build button a hint selector using the build cost (buildRes)
    /// of that type, taken from the place indexer.
    /// </summary>
    protected override void AsCast()
    {
        place = entity as Place;
        
        researcherTent.SetSelector(GetSelector(0, researcherTent, place[Place.Type.house1].buildRes));
        touristHouse  .SetSelector(GetSelector(1, touristHouse,   place[Place.Type.house2].buildRes));
        planetaryHotel.SetSelector(GetSelector(2, planetaryHotel, place[Place.Type.house3].buildRes));
        spaceMansion  .SetSelector(GetSelector(3, spaceMansion,   place[Place.Type.house4].buildRes));
        storeMetal    .SetSelector(GetSelector(4, storeMetal,     place[Place.Type.storeMetal] .buildRes));
        storeQuartz   .SetSelector(GetSelector(5, storeQuartz,    place[Place.Type.storeQuartz].buildRes));
        university    .SetSelector(GetSelector(6, university,     place[Place.Type.university] .buildRes));
    }

    /// <summary>
    /// Indices below 4 are houses, so a locked index 2 shows "UNAVAILABLE_HOUSE" and a locked index
    /// 5 shows "UNAVAILABLE_FACTORY". An unlocked index shows the cost hint instead.
    /// </summary>
    HintSelector GetSelector(int build, UIButton btn, CallRes res)
    {
        return buildLocks[build] ? (HintSelector)new LockedSelector(build < 4? "UNAVAILABLE_HOUSE": "UNAVAILABLE_FACTORY") : new ResSelector(btn, res);
    }
    
    /// <summary>
    /// The metal and quartz stores get their own buttons, and any other current building falls back
    /// to the university buttons.
    /// </summary>
    BuyButton[] GetStoreButtons()
    {
        return place.currentBuild==Place.Type.storeMetal? metalButtons: place.currentBuild==Place.Type.storeQuartz? quartzButtons: univerButtons;
    }


    public void SetLockedButton()
    {
        researcherTent.locked = buildLocks[0];
        touristHouse.locked   = buildLocks[1];
        planetaryHotel.locked = buildLocks[2];
        spaceMansion.locked   = buildLocks[3];
        storeMetal.locked     = buildLocks[4];
        storeQuartz.locked    = buildLocks[5];
        university.locked     = buildLocks[6];
        
        repair.locked  = lockHouseRepair;
        upgrade.locked = lockUpgrade;
        defence.locked = lockDefence;
        destroy.locked = lockDestroy;
    }
    
    /// <summary>
    /// Hides every button, lock overlay, done marker and the warning, so each menu method can start
    /// from a blank panel and show only its own buttons.
    /// </summary>
    protected override void HideAll()
    {
        BaseHideAll();
        researcherTent.Hide();
        touristHouse.Hide();
        planetaryHotel.Hide();
        spaceMansion.Hide();
        storeMetal.Hide();
        storeQuartz.Hide();
        university.Hide();
        upgrade.Hide();
        defence.Hide();
        destroy.Hide();
        chooseHouse.Hide();
        chooseFactories.Hide();
        back.Hide();
        repair.Hide();
        
        foreach(BuyButton i in metalButtons) i.Hide();
        foreach(BuyButton i in quartzButtons) i.Hide();
        foreach(BuyButton i in univerButtons) i.Hide();
        
        foreach(Image i in locks) i.enabled = false;
        upLock.enabled  = false;
        defLock.enabled = false;
        destrLock.enabled = false;
        houseRepairLock.enabled = false;
        
        upDone.gameObject.SetActive(false);
        defDone.gameObject.SetActive(false);
        Gui.instance.warning.Hide();
    }
    
    
    /// <summary>
    /// A running action always shows the progress panel. Otherwise the extended normal mode is used
    /// only for an occupied plot that has both a way and a totem.
    /// </summary>
    protected override void SetMainPanel()
    {
        if (place.Doing)
        {
            Gui.instance.mainPanel.ToProgressMode();
            return;
        }
        if (!place.free)
        {
            if (place.ExistWay && place.HaveTotem) Gui.instance.mainPanel.ToNormalModeWithPart();
            else                                   Gui.instance.mainPanel.ToNormalMode();
        }
        else Gui.instance.mainPanel.ToNormalMode();
    }


    protected override void SetBuildInfo()
    {
        // allInfo is indexed by the numeric value of Place.Type, so its order must follow that
        // enum.
        info = allInfo[(int) place.currentBuild];
        Gui.instance.buildingInfo.Setup(info);
        
        if (place.IsHouse)
        {
            House house = place.currentHouse;
            // For example, with noRentWithoutDefence on, an intact, undefended house that is idle
            // or upgrading is flagged as earning no rent, while a broken house is not flagged.
            bool noRent = SceneSetup.instance.noRentWithoutDefence && !house.defence && !house.broken
                       && (place.action == Place.Action.upgrade || place.action == Place.Action.none);
            Gui.instance.buildingInfo.ShowHouseInfo(house.upgrade, house.defence, noRent);
        }
    }
    
    
    protected override void BeforeSetup()
    {
        if (place.active != null)
        {
            // The repair lock applies only to houses; a store always gets the cost hint for
            // repair.
            repair. SetSelector(place.IsHouse && lockHouseRepair ? (HintSelector) new LockedSelector("UNAVAILABLE_HOUSEREPAIR") : new ResSelector(repair, place.active.repairRes));
            destroy.SetSelector(lockDestroy? (HintSelector) new LockedSelector("UNAVAILABLE_DESTROY"): new ResSelector(destroy, place.active.destroyRes));
        }
        
        if (place.IsHouse)
        {
            upgrade.SetSelector(lockUpgrade ? (HintSelector) new LockedSelector("UNAVAILABLE_UPGRADE") : new UpgradeSelector(upgrade, place.currentHouse));
            defence.SetSelector(lockDefence ? (HintSelector) new LockedSelector("UNAVAILABLE_DEFENCE") : new DefenceSelector(defence, place.currentHouse));
        }
        else if (place.currentStore != null)
        {
            // The loop runs over the store's options, so the chosen button array must have at
            // least that many entries. Each exchange hint gets the amount from the matching
            // exchangeResult.
            UIButton[] bb = GetStoreButtons();
            for (int i=0; i<place.currentStore.options.Length; ++i)
                bb[i].SetSelector(new ExchangeSelector(bb[i], place.currentStore.options[i], place.currentStore.exchangeResult[i].res.Amount()));
        }
    }


    protected override void UpdateState()
    {
        // On a free plot only the build buttons are refreshed, and during an action only the
        // progress fill (timer / duration). Buttons on an occupied plot are refreshed only when it
        // has a way and a totem.
        if (place.free) UpdatePlaceButtons();
        else if (place.Doing) Gui.instance.process.SetFillAmount(place.timer/place.duration);
        else if (place.ExistWay && place.HaveTotem)
        {
            if (place.currentHouse != null) UpdateHouseButtons(place.currentHouse);
            else if (place.currentStore != null) UpdateStoreButtons(place.currentStore);
        }
    }
    
    
    protected override void ShowNecessary()
    {
        state = State.none;
        // A missing totem shows the warning and nothing else.
        if (!place.HaveTotem) { Gui.instance.warning.ShowNoTotem(); return; }
        if (place.Doing)
        {
            Gui.instance.process.Show(GetDoingSprite());
            // Cancel is offered only until all workers have arrived.
            if (!place.AllWorkersCome) Gui.instance.process.ShowCancel();
            return;
        }
        if (place.free) ShowHouseFactoriesMenu();
        else
        {
            destroy.Show();
            if (lockDestroy) destrLock.enabled = true;
        }
        
        if (place.IsHouse)
        {
            if (place.currentHouse.broken)
            {
                if (lockHouseRepair) houseRepairLock.enabled = true;
                repair.Show();
            }
            else
            {
                if (lockUpgrade) upLock.enabled = true;
                if (lockDefence) defLock.enabled = true;
                upgrade.Show();
                defence.Show();
                House house = place.currentHouse;
                // An upgrade or defence that is already done locks its button and shows the done
                // marker. This overrides the lock value set by SetLockedButton.
                upgrade.locked = house.upgrade;
                defence.locked = house.defence;
                upDone.gameObject.SetActive(house.upgrade);
                defDone.gameObject.SetActive(house.defence);
            }
        }
        if (place.currentStore!=null)
        {
            if (place.currentStore.broken) repair.Show();
            else
            {
                ResList[] rr = place.currentStore.exchangeResult;
                BuyButton[] bb = GetStoreButtons();
                // This loop runs over the buttons and indexes exchangeResult by the same i, so
                // exchangeResult must be at least as long as the button array.
                for (int i=0; i<bb.Length; ++i)
                {
                    bb[i].SetCount(rr[i].res.Amount());
                    bb[i].Show();
                }
            }
        }
    }

    /// <summary>
    /// A build shows the icon of the matching build button, and an exchange shows the icon of the
    /// button for the selected option. Any other combination returns null.
    /// </summary>
    Sprite GetDoingSprite()
    {
        if      (place.action == Place.Action.build)   
            switch (place.currentBuild)
            {
                case Place.Type.house1   : return researcherTent.icon.sprite;
                case Place.Type.house2   : return touristHouse.icon.sprite;
                case Place.Type.house3   : return planetaryHotel.icon.sprite;
                case Place.Type.house4   : return spaceMansion.icon.sprite;
                case Place.Type.storeMetal : return storeMetal.icon.sprite;
                case Place.Type.storeQuartz: return storeQuartz.icon.sprite;
                case Place.Type.university: return university.icon.sprite;
            }
        
        else if (place.action == Place.Action.repair)   return repair.icon.sprite;
        else if (place.action == Place.Action.destroy)  return destroy.icon.sprite;
        else if (place.action == Place.Action.upgrade)  return upgrade.icon.sprite;
        else if (place.action == Place.Action.defence)  return defence.icon.sprite;
        else if (place.action == Place.Action.exchange)
        {
            switch (place.currentBuild)
            {
                case Place.Type.university  : return univerButtons[place.currentStore.selectedOption].icon.sprite;
                case Place.Type.storeMetal  : return metalButtons [place.currentStore.selectedOption].icon.sprite;
                case Place.Type.storeQuartz : return quartzButtons[place.currentStore.selectedOption].icon.sprite;
            }
        }
        return null;
    }
    #endregion
    
    #region TheUpdatingOfButtons
    
    /// <summary>
    /// Only the open submenu is refreshed; in the HouseBuilding or none state nothing changes. A
    /// button is usable only when it is unlocked and its build cost is available.
    /// </summary>
    void UpdatePlaceButtons()
    {
        if (state == State.House)
        {
            researcherTent.Interactable = !buildLocks[0] && place[Place.Type.house1].buildRes.Have();
            touristHouse.Interactable   = !buildLocks[1] && place[Place.Type.house2].buildRes.Have();
            planetaryHotel.Interactable = !buildLocks[2] && place[Place.Type.house3].buildRes.Have();
            spaceMansion.Interactable   = !buildLocks[3] && place[Place.Type.house4].buildRes.Have();
        }
        else if (state == State.Building)
        {
            storeMetal.Interactable  = !buildLocks[4] && place[Place.Type.storeMetal].buildRes .Have();
            storeQuartz.Interactable = !buildLocks[5] && place[Place.Type.storeQuartz].buildRes.Have();
            university.Interactable  = !buildLocks[6] && place[Place.Type.university].buildRes .Have();
        }
    }
    
    /// <summary>
    /// The destroy button is refreshed whether or not the house is broken.
    /// </summary>
    void UpdateHouseButtons(House house)
    {
        if (house.broken) repair.Interactable = !lockHouseRepair && house.repairRes.Have();
        else
        {
            upgrade.Interactable = !lockUpgrade && !house.upgrade && house.upgradeRes.Have();
            defence.Interactable = !lockDefence && !house.defence && house.defenceRes.Have();
        }
        destroy.Interactable = !lockDestroy && house.destroyRes.Have();
    }
    
    
    /// <summary>
    /// Unlike houses, a store's repair and destroy buttons ignore the lock flags and depend only on
    /// resources.
    /// </summary>
    void UpdateStoreButtons(Store store)
    {
        if (store.broken) repair.Interactable = store.repairRes.Have();
        else
        {
            UIButton[] bb = GetStoreButtons();
            for (int i=0; i<store.options.Length; ++i) bb[i].Interactable = store.options[i].Have();
        }
        destroy.Interactable = store.destroyRes.Have();
    }

    #endregion
    
    #region TheMethodsForButton

    /// <summary>
    /// Shows the lock overlay only for the given indices whose buildLocks entry is set.
    /// </summary>
    void ShowLocks(params int[] builds)
    {
        for (int i=0; i<builds.Length; ++i)
            if (buildLocks[builds[i]]) locks[builds[i]].enabled = true;
    }
    
    public void BuildResearcherTent() { place.Build(Place.Type.house1); }
    public void BuildTouristHouse()   { place.Build(Place.Type.house2); }
    public void BuildPlanetaryHotel() { place.Build(Place.Type.house3); }
    public void BuildSpaceMansion()   { place.Build(Place.Type.house4); }
    public void BuildStoreMetal()     { place.Build(Place.Type.storeMetal);  }
    public void BuildStoreQuartz()    { place.Build(Place.Type.storeQuartz); }
    public void BuildUniversity()     { place.Build(Place.Type.university); }

    public void DestroyBuild()
    {
        place.DestroyCurrentBuild();
    }
    
    public void Repair() { place.Repair(); }

    public void Upgrade() { place.Upgrade();}
    public void Defence() { place.Defence(); }
    
    /// <summary>
    /// The button numbers 1–4 map to option indices 0–3.
    /// </summary>
    public void Exchange1() { place.Exchange(0); }
    public void Exchange2() { place.Exchange(1); }
    public void Exchange3() { place.Exchange(2); }
    public void Exchange4() { place.Exchange(3); }

    public override void Cancel() { place.Cancel(); }
     
    #endregion 

    #region TheMenuSwitchingMethod
    public enum State {none, HouseBuilding, House, Building}
    
    /// <summary>
    /// Each menu method first records the state and posts its GameEvent, then switches the main
    /// panel, clears everything with HideAll and shows only its own buttons.
    /// </summary>
    public void ShowHouseFactoriesMenu()
    {
        state = State.HouseBuilding;
        EventManager.Add(place, GameEvent.selectHouseBuilding);
        Gui.instance.mainPanel.ToNormalMode();
        HideAll();
        chooseHouse.Show();
        chooseFactories.Show();
    }
    
    public void ShowHouseButtons()
    {
        state = State.House;
        EventManager.Add(place, GameEvent.selectHouse);
        Gui.instance.mainPanel.ToNormalModeWithPart();
        HideAll();
        researcherTent.Show();
        touristHouse.Show();
        planetaryHotel.Show();
        back.Show();
        spaceMansion.Show();
        ShowLocks(0, 1, 2, 3);
    }

    public void ShowFactoriesButtons() 
    {
        state = State.Building;
        EventManager.Add(place, GameEvent.selectBuilding);
        Gui.instance.mainPanel.ToNormalModeWithPart();
        HideAll();
        storeMetal.Show();
        storeQuartz.Show();
        university.Show();
        back.Show();
        ShowLocks(4, 5, 6);
    }

    #endregion
}
