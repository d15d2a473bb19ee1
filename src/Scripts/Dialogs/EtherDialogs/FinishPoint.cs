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
        string _emptySlot = "W" + emptySlot;
        emptySlot++;

        if (emptySlot > 4)
            emptySlot = 1;

        return _emptySlot;
    }

    private int emptySlot = 1;
}
