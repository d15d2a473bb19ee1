/*
 * An Entity that can take UI focus. Clicking it while enabled asks Gui to focus it; Focus shows
 * and sets up its EntityUI, and UnFocus hides it. Its BuildGui is parented to it and shows a
 * progress bar while Doing, plus a no-way icon when the entity is unreachable. These are refreshed
 * when the enable state, arriving agents or way clearing change. Subclasses choose their UI in
 * SetYourUI, which Initialize calls.
 */
using UnityEngine;
using System;

public abstract class SelectableEntity : Entity
{
    public EntityUI ui;
    public BuildGui buildGui;
    public float duration;
    public Vector3 guiPosition;
    public Vector3[] guiPositionState;
    public bool haveFocus { get; private set; }

    //worntext and worncondition
    [HideInInspector]
    public string warnText;
    public Func<bool> warnCondition;

    public Action OnGetFocus = delegate { };
    public Action OnLoseFocus = delegate { };

    public override void Initialize() {
        base.Initialize();
        SetYourUI();

        if (!Link.existWay) {
            MyCursor = CursorSetting.Cursors.NoWay;
        } else
            MyCursor = CursorSetting.Cursors.Normal;
    }

    /// <summary>
    /// The bar shows timer over duration, so 3 of 6 seconds is 0.5.
    /// </summary>
    protected override void AlwaysUpdate() {
        buildGui.ProgressBarVisible = Doing;
        if (Doing)
            buildGui.ProgressBar(timer / duration);
    }

    public virtual void SetBuildGui(BuildGui buildGui) {
        this.buildGui = buildGui;
        buildGui.transform.SetParent(transform);
        buildGui.transform.localPosition = guiPosition;

        SetInfoIcon();
    }

    public override void SetEnalbe(bool value) {
        base.SetEnalbe(value);
        SetInfoIcon();
    }

    public virtual void SetInfoIcon()
    {
        // The icon is hidden when a way exists or the collider is off; otherwise it shows the
        // no-way icon.
        if (ExistWay || !coll.enabled)
        {
            buildGui.HideIcon();
        }
        else
        {
            buildGui.ShowNoWay();
        }
    }

    public void Focus() {

        haveFocus = true;
        OnGetFocus();
        // An unreachable entity highlights the path from the main link's node.
        if (!ExistWay)
            PathHighlighter.instance.HighLight(Link.main.realNode);

        ShowGui();
        SetupGui();
    }

    /// <summary>
    /// The haveFocus guard makes OnLoseFocus and HideGui run only after a matching Focus.
    /// </summary>
    public void UnFocus() {
        if (haveFocus) {
            haveFocus = false;
            OnLoseFocus();
            HideGui();
        }
    }

    /// <summary>
    /// A null condition means no warning.
    /// </summary>
    public virtual bool IsWarnCondition()
    {
        if (warnCondition != null)
            return warnCondition();

        return false;
    }

    public virtual string GetWarnText()
    {
        return warnText;
    }

    public override void OnAgentCome(Agent agent) {
        base.OnAgentCome(agent);
        SetupGui();
    }

    public override void OnEntityClick() {
        if (enabled)
            Gui.instance.Focus(this);
    }

    public override void WayIsClear() {
        SetupGui();
        SetInfoIcon();
        MyCursor = CursorSetting.Cursors.Normal;
    }

    protected void ShowGui() {
        ui.Show(this);
    }

    protected void HideGui() {
        ui.Hide();
    }

    public void SetupGui() {
        if (haveFocus)
            ui.Setup();
    }

    protected abstract void SetYourUI();
}
