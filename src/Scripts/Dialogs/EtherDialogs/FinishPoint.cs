/*
 * Hands out the finish slot tags W1 to W4 in turn. The bool overload advances the slot and wraps
 * from W4 back to W1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishPoint : MonoBehaviour
{
    public RoadLink roadLink;

    public string GetEmptySlot()
    {
        return "W" + emptySlot;
    }

    public string GetEmptySlot(bool SwitchToNext)
    {
        string slot = "W" + emptySlot;
        emptySlot++;

        if (emptySlot > 4)
            emptySlot = 1;

        return slot;
    }

    private int emptySlot = 1;
}
