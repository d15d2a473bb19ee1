/*
 * Variant that subscribes to the focus events of every SelectableEntity on the object, without
 * firing onObject or hooking gather completion.
 */
using UnityEngine;

public class OnOutLineRadioTower : OnOutLine {
    public override void Start () {
        OnOffLine (false);
        SelectableEntity[] entities = GetComponents<SelectableEntity> ();
        foreach (SelectableEntity se in entities) {
            if (se != null) {
                se.OnGetFocus += () => {
                    OnOffLine (true, 1);
                    onSlelect = true;
                };
                se.OnLoseFocus += () => {
                    OnOffLine (false, 0);
                    onSlelect = false;
                };
            }
        }
    }
}
