using UnityEngine;

public class OnOutLineRadioTower : OnOutLine {
    public override void Start () {
        OnOffLine (false);
        SelectableEntity[] se0 = GetComponents<SelectableEntity> ();
        foreach (SelectableEntity se in se0) {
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
