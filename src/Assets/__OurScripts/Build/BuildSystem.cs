/*
 * Base for staged construction. Subclasses report how many stage steps exist and apply each stage
 * in ChangeState, while this class turns elapsed time or a 0–1 progress value into a stage index.
 * Initialize must run first to set the step size. StartBuilding then shows stage 0, and State is
 * advanced either by MUpdate, called each frame by its owner, or by SetManually.
 */
using UnityEngine;

public abstract class BuildSystem : MonoBehaviour
{
    public GameObject tablet;
    /// <summary>
    /// A value of -1 means building has not started; StartBuilding sets it to 0.
    /// </summary>
    public int State { get; private set; } = -1;
    public System.Action onChangeState = () => { };
    public SelectableEntity selectableEntity;

    [HideInInspector]
    public float buildTime;
    float timer;
    float step;
    int statesNum;

    protected abstract int GetStatesNum();
    protected abstract void ChangeState();

    public void Initialize(float buildTime, bool manualSwitch)
    {
        statesNum = GetStatesNum();
        if (!manualSwitch)
        {
            this.buildTime = buildTime;
            // Seconds per stage: with buildTime 6 and 3 steps, a new stage comes every 2 seconds.
            step = buildTime / statesNum;
        }
        else
        {
            step = 1f / statesNum;
        }
        selectableEntity = GetComponent<SelectableEntity>();
    }

    public void Initialize(float buildTime, bool manualSwitch, SelectableEntity se)
    {
        selectableEntity = se;
        statesNum = GetStatesNum();
        if (!manualSwitch)
        {
            this.buildTime = buildTime;
            step = buildTime / statesNum;
        }
        else
        {
            step = 1f / statesNum;
        }
    }

    public void SetManually(float progress)
    {
        // Progress is a fraction. With step 0.25, progress 0.6 gives stage 2, and ChangeState runs
        // only when the stage actually changes.
        int newState = (int)(progress / step);
        if (newState != State)
        {
            State = newState;
            ChangeState();
        }
    }

    public void StartBuilding()
    {
        if (tablet != null)
            tablet.SetActive(false);
        State = 0;
        timer = 0;
        ChangeState();
    }

    public void MUpdate()
    {
        timer += Time.deltaTime;
        if (timer >= step)
        {
            // The excess time carries over to the next stage, and at most one stage advances per
            // frame.
            timer -= step;
            State++;
            ChangeState();
            // The GUI is moved only for stages that have a listed position.
            if (State < selectableEntity.guiPositionState.Length)
            {
                selectableEntity.buildGui.transform.localPosition = selectableEntity.guiPositionState[State];
            }
        }
    }
}
