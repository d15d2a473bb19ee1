/*
 * Moat variant that swaps instantly between the hologram and a rock object instead of animating.
 * It replaces Start completely, so none of the base Start subscriptions or scale reset run.
 */
using UnityEngine;

public class HologramMoat : Hologram
{
    public GameObject moatRock;
    public override void Start()
    {
        DoSomething doSomething = GetComponent<DoSomething>();
        OnOutLine outLine = GetComponent<OnOutLine>();

        outLine.onObject += delegate ()
        {
            if (!isBuild)
            {
                ShowHolograme(true);
            }
        };

        outLine.outObject += delegate ()
        {
             ShowHolograme(false);
        };

        if (doSomething != null)
        {
            // Once the action starts, isBuild stays true and hovering no longer brings the
            // hologram back.
            doSomething.OnActionStart += delegate ()
            {
                isBuild = true;
                ShowHolograme(false);
            };

            nameplateIcon.sprite = doSomething.uiPolicy.icon;
        }
    }

    /// <summary>
    /// The hologram and the rock are always in opposite states, so showing the preview hides the
    /// rock.
    /// </summary>
    void ShowHolograme(bool show)
    {
        hologramObject.SetActive(show);
        moatRock.SetActive(!show);
    }
}
