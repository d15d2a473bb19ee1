/*
 * Null-object GatherGUI: every override does nothing, so callers can hold this instead of null and
 * call it freely.
 */
using UnityEngine;

public class NullGatherGUI : GatherGUI {
    public static NullGatherGUI Null;

    public override void ShowNoWay () { }

    public override void HideNoWay () { }

    public override void ShowProgressBar () { }

    public override void HideProgressBar () { }

    public override void SetFillAmount (float fillAmount) { }

    public override void SetDoIcon (Sprite sprite) { }

    public override void ShowAngentIncoming (bool show, Vector3 iconPos) { }
}
