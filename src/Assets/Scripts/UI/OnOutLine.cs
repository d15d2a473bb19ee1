/*
 * Turns the outline components on while the mouse hovers or the entity is focused. It hides the
 * hover outline while the pointer is over GUI.
 */
using UnityEngine;
using System;

public class OnOutLine : MonoBehaviour {
    [HideInInspector] public bool onSlelect;
    public bool onMouse;
    public cakeslice.Outline[] selectObject;
    public Action onObject = () => { };
    public Action outObject = () => { };
    bool mouseOnGui = false;

    /// <summary>
    /// Focus sets outline color 1 and keeps the outline through mouse exit; losing focus sets color
    /// 0 and hides it. When a gather action completes with state 0, a mouse exit is simulated so
    /// the hover outline clears.
    /// </summary>
    public virtual void Start () {
        OnOffLine (false);
        SelectableEntity se = GetComponent<SelectableEntity> ();
        if (se != null) {
            se.OnGetFocus += () => {
                OnOffLine (true, 1);
                onSlelect = true;
                onObject ();
            };
            se.OnLoseFocus += () => {
                OnOffLine (false, 0);
                onSlelect = false;
            };
        }

        GatherEntity ge = GetComponent<GatherEntity> ();
        if (ge != null) {
            ge.OnActionComlete += () => {
                if (ge.state == 0)
                    OnMouseExit ();
            };
        }
    }

    public void OnMouseEnter () {
        OnOffLine (true);
        onMouse = true;
        onObject ();
    }

    /// <summary>
    /// A selected object keeps its outline, but outObject fires in either case.
    /// </summary>
    public void OnMouseExit () {
        if (!onSlelect)
            OnOffLine (false);
        outObject ();
        onMouse = false;
    }

    /// <summary>
    /// Leaves the outline color as it was; only the two-argument overload changes color.
    /// </summary>
    public void OnOffLine (bool active) {
        for (int i = 0; i < selectObject.Length; i++) {
            selectObject [i].enabled = active;
        }
    }

    public void OnOffLine (bool active, int IDColor) {
        for (int i = 0; i < selectObject.Length; i++) {
            selectObject [i].enabled = active;
            selectObject [i].color = IDColor;
        }
    }

    /// <summary>
    /// mouseOnGui records that the hover outline was hidden because of GUI. OnMouseEnter then runs
    /// again once the pointer leaves the GUI while still over the object.
    /// </summary>
    void CheckOutOnGUI () {
        if (onMouse && Gui.mouseOverGui && !mouseOnGui) {
            if (!onSlelect) {
                OnOffLine (false);
                mouseOnGui = true;
            }
        } else if (onMouse && !Gui.mouseOverGui && mouseOnGui) {
            OnMouseEnter ();
            mouseOnGui = false;
        }
    }

    void Update () {
        CheckOutOnGUI ();
    }
}
