/*
 * Guides the player through building one place type, moving among four dialog states as the place
 * menu changes between its HouseBuilding, House and Building pages. OnStart picks the menu button
 * for buildType and the state matching the page already open. ProcessEvents advances on selection
 * events. ToState shows that state's dialog, aims the first arrow in state 0 and tells the base
 * class whether the button matters in the new state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildPlaceHint : Hint
{
    public List<Place> places;
    public Place.Type buildType;

    protected override void OnStart()
    {
        // Maps buildType to its button in the place menu; a type not listed here leaves btn
        // unchanged.
        if (buildType == Place.Type.house1)
            btn = Gui.instance.placeUI.researcherTent;
        else
            if (buildType == Place.Type.storeMetal)
            btn = Gui.instance.placeUI.storeMetal;
        else
            if (buildType == Place.Type.storeQuartz)
            btn = Gui.instance.placeUI.storeQuartz;
        else
            if (buildType == Place.Type.house2)
            btn = Gui.instance.placeUI.touristHouse;
        else
            if (buildType == Place.Type.house3)
            btn = Gui.instance.placeUI.planetaryHotel;
        else
            if (buildType == Place.Type.house4)
            btn = Gui.instance.placeUI.spaceMansion;
        else
            if (buildType == Place.Type.university)
            btn = Gui.instance.placeUI.university;

        // State 0 unless some place is focused, free and reachable; otherwise the state follows
        // whichever menu page is already open.
        if (places.Find(p => p.haveFocus && p.free && p.ExistWay) == null)
            ToState(0);
        else
            if (Gui.instance.placeUI.state == PlaceUI.State.HouseBuilding)
            ToState(1);
        else
            if (Gui.instance.placeUI.state == PlaceUI.State.House)
            ToState(2);
        else
            if (Gui.instance.placeUI.state == PlaceUI.State.Building)
            ToState(3);
    }
    protected override void ProcessEvents()
    {
        // Deselecting from any later state returns to 0 before the per-state checks, so the state
        // 0 check below can still fire in the same frame.
        if (EventManager.Occur(GameEvent.unSelectEntity) && state > 0)
            ToState(0);

        if (state == 0)
        {
            if (EventManager.Occur(GameEvent.selectHouseBuilding))
                ToState(1);
        }
        else
        if (state == 1)
        {
            if (EventManager.Occur(GameEvent.selectHouse))
                ToState(2);
            else
            if (EventManager.Occur(GameEvent.selectBuilding))
                ToState(3);
        }
        else
        if (state == 2)
        {
            if (EventManager.Occur(GameEvent.selectHouseBuilding))
                ToState(1);
        }
        else
        if (state == 3)
        {
            if (EventManager.Occur(GameEvent.selectHouseBuilding))
                ToState(1);
        }
    }
    protected void ToState(int newState)
    {
        state = newState;
        ShowDialog(dialogs[state]);
        if (state == 0)
        {
            // In state 0 the arrow points at the first free place, 2 units right and 35 up in UI
            // space; with no free place the hint closes and StateIsChanged is not reached.
            Place emptyPlace = places.Find(p => p.free);
            if (emptyPlace == null)
            {
                Hide();
                return;
            }
            Vector2 pos = Gui.instance.WorldToUIPoint(emptyPlace.transform.position, new Vector2(2f, 35f));
            Gui.instance.arrows[0].SetAnchoredPos(pos);
        }
        // The button counts only on the page where it appears: house1 to house4 in state 2,
        // storeMetal to university in state 3, relying on the enum order. For example house3 gives
        // true in state 2 and false in state 3.
        StateIsChanged((buildType >= Place.Type.house1 && buildType <= Place.Type.house4 && state == 2) || (buildType >= Place.Type.storeMetal && buildType <= Place.Type.university && state == 3));
    }

    protected override bool Validate()
    {
        // The first place stands in for all when reading the cost of buildType, so places must not
        // be empty.
        if (!places[0][buildType].buildRes.Have())
            return false;
        return places.Find(p => p.ExistWay) != null;
    }
}
