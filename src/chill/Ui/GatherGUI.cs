/*
 * Abstract contract for a gathering point's indicators. These are a no-way icon, a progress bar
 * with fill and action icon, and an agent-incoming marker placed at a given position.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class GatherGUI : MonoBehaviour
{
    public abstract void ShowNoWay();
    public abstract void HideNoWay();

    public abstract void ShowProgressBar();

    public abstract void HideProgressBar();
    public abstract void SetFillAmount(float fillAmount);
    public abstract void SetDoIcon(Sprite sprite);
    


    public abstract void ShowAngentIncoming(bool show, Vector3 iconPos);
}
