/*
 * A totem built through DoSomething. When complete, it tells every connected place it is built.
 */
using UnityEngine;
using UnityEngine.UI;

public class Totem : DoSomething
{
    public Place[] connections;
    public DoSomething[] DoSomeConnection;

    public bool build;
    public Animator animator;

    public ObsSprite coSprite;

    protected override void SetYourUI()
    {
        ui = Gui.instance.doSomeUI;
    }

    public override void Initialize()
    {

        base.Initialize();
        OnActionStart += () => { animator.enabled = true; };
        OnActionComplete += () =>
        {
            foreach (var place in connections)
                place.TotemIsBuilt();
        };
        // A prebuilt totem disables its collider. Otherwise each connection is marked missing and
        // its free place is updated with false.
        if (build)
            coll.enabled = false;
        else
            foreach (var place in connections)
            {
                place.TotemIsMissing();
                place.freePlace.UpdatePlaceState(false);
            }
    }

    public override void SetInfoIcon()
    {
        base.SetInfoIcon();
        buildGui.SetCharOdsIcon(coSprite.GetNecessarySprite(this));

        // While not doing its action, hovering replaces the no-way marker with the info icon.
        // Leaving hides the info and, if there is still no path, restores the marker.
        actionOnMouseEnter += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                    buildGui.HideIcon();
                buildGui.ShowInfoIconChar(this);
            }
        };

        actionOnMouseExit += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                    buildGui.ShowNoWay();
                buildGui.HideInfoIconChar();
            }
        };
    }
}
