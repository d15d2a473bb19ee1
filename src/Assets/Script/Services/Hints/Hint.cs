/*
 * Base for tutorial hints: each frame Update decides whether a hint starts, keeps running, closes
 * or finishes, while subclasses supply the steps through OnStart, ProcessEvents and Validate. The
 * static activeHint allows one running hint at a time, and a running hint pauses the game. A hint
 * closed by failed validation or an unexpected player action can start again later, after coolDown
 * in the second case, while Done, set by terminationEvent or Skip, ends it for good. Dialogs are
 * indexed by state, and each dialog can name arrows to show.
 */
using UnityEngine;

public abstract class Hint : MonoBehaviour, Skipable
{
    public DialoguesSetup[] dialogs;
    public ArrowInfo[] arrowInfo;
    public GameEvent startEvent;
    public GameEvent terminationEvent;
    /// <summary>
    /// Seconds to wait before restarting after an unexpected player action; cdTimer starts at -1,
    /// so a new hint has no wait.
    /// </summary>
    public float coolDown;
    public float cdTimer = -1f;
    /// <summary>
    /// Indexes into dialogs for the dialog before the first step and the one after termination; -1
    /// means none.
    /// </summary>
    public int introDialog = -1;
    public int finalDialog = -1;

    protected bool started;
    /// <summary>
    /// Current step and index of its dialog; -1 while the intro waits for a tap.
    /// </summary>
    protected int state;
    protected UIButton btn;
    // not change or mulitple hint show without Pause - bug.
    static Hint activeHint;

    public bool Done { get; protected set; }

    void Update()
    {
        // A finished hint only handles its outro: a tap while EscMenu is not shown clears
        // finalDialog and closes the dialog, so later frames do nothing.
        if (Done)
        {
            // Show outro dialog.
            if (started && finalDialog >= 0 && Input.GetMouseButtonUp(0) && !EscMenu.instance.showed)
            {
                finalDialog = -1;
                Hide();
            }
            return;
        }

        // The hint is done on terminationEvent even if it never started; only a running hint shows
        // the outro, and it unpauses the game so play resumes behind it.
        if (EventManager.Occur(terminationEvent))
        {
            Done = true;

            if (btn != null)
            {
                btn.SetOnHoverChanged(null);
                Gui.instance.arrows[0].Hide();
            }

            if (started)
            {
                if (finalDialog >= 0)
                {
                    ShowDialog(dialogs[finalDialog]);
                    Game.Paused = false;
                }
                else
                {
                    Hide();
                }
            }
            return;
        }

        // Runs every frame for an unfinished hint, started or not.
        CustomUpdate();

        if (started)
        {
            // Losing the preconditions closes the hint with no cooldown, so it may restart as soon
            // as they hold again.
            if (!Validate())
            {
                Hide();
                return;
            }

            // Any other player action closes the hint and makes it wait coolDown before it can
            // start again.
            if (EventManager.MadeSomething() && !ExpectedEvent())
            {
                cdTimer = coolDown;
                Hide();
                return;
            }

            // Waiting for a tap.
            if (state == -1)
            {
                // The tap that ends the intro starts the first step and returns, so ProcessEvents
                // does not also see it.
                if (Input.GetMouseButtonUp(0) && !EscMenu.instance.showed)
                {
                    OnStart();
                    return;
                }
            }
            else
            {

                ProcessEvents();
            }
        }
        else
        if (cdTimer > 0)
        {
            // The cooldown runs down only while unpaused. Once it is not positive, the hint starts
            // when no other hint is active, tips are enabled, its start event fired or is none,
            // and Validate and CanStart both agree.
            if (!Game.Paused)
                cdTimer -= Time.deltaTime;
        }
        else
        if (activeHint == null && !Persistent.activeProfile.options.disableTips)
            if (startEvent == GameEvent.none || EventManager.Occur(startEvent))
                if (Validate() && CanStart())
                    StartHint();
    }
    protected virtual void CustomUpdate()
    {
    }
    protected abstract void OnStart();
    protected abstract void ProcessEvents();
    protected abstract bool Validate();

    /// <summary>
    /// Marks the hint done before closing it so Update never restarts it.
    /// </summary>
    void Skipable.Skip()
    {
        Done = true;
        Hide();
    }

    /// <summary>
    /// Hover value 1 hides the first arrow; any other value shows it again at its last position.
    /// </summary>
    protected void OnHoverChanged(int hover)
    {
        UnityEngine.Debug.Log(string.Format("Hint({0}).OnHoverChanged {1}", name, hover));
        if (hover == 1)
        {
            Gui.instance.arrows[0].Hide();
        }
        else
        {
            Gui.instance.arrows[0].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Вызвать, когда изменился hint state и btn
    /// </summary>
    /// <param name="stateWithBtn">true, если вызов был после смены state и при этом state связан с кнопкой </param>
    protected void StateIsChanged(bool stateWithBtn)
    {
        // Needs btn assigned. If the pointer already rests on the button no hover change will
        // fire, so the arrow is hidden here at once.
        if (stateWithBtn)
        {
            btn.SetOnHoverChanged(OnHoverChanged);
            if (btn.hover)
            {
                Gui.instance.arrows[0].Hide();
            }
        }
        else
        {
            btn.SetOnHoverChanged(null);
        }
    }

    protected void ShowDialog(DialoguesSetup entry)
    {
        Gui.instance.ShowDialog(entry, this);
        Gui.instance.HideAllArrows();
        // arrows lists decimal indices into arrowInfo separated by commas or spaces; each valid
        // index takes the next arrow slot. For "3,1" slot 0 gets arrowInfo[3] and slot 1 gets
        // arrowInfo[1]. Repeated separators are skipped, and an out-of-range index is logged
        // without using a slot.
        if (!string.IsNullOrEmpty(entry.arrows))
        {
            string ids = entry.arrows;
            int id = -1;
            int arrowIndex = 0;
            for (int i = 0; i < ids.Length; i++)
            {
                if (ids[i] == ',' || ids[i] == ' ')
                {
                    if (id < 0)
                        continue;
                    if (id >= this.arrowInfo.Length)
                    {
                        Debug.LogError("Wrong arrow id: " + id);
                        id = -1;
                    }
                    else
                    {
                        Gui.instance.ShowArrow(arrowIndex, this.arrowInfo[id]);
                        arrowIndex++;
                        id = -1;
                    }
                }
                else
                {
                    if (id == -1)
                    {
                        id = ids[i] - '0';
                    }
                    else
                    {
                        id = id * 10 + ids[i] - '0';
                    }
                }
            }
            // The last index has no separator after it, so it is shown here.
            if (id >= 0)
            {
                if (id >= this.arrowInfo.Length)
                {
                    Debug.LogError("Wrong arrow id: " + id);
                }
                else
                {
                    Gui.instance.ShowArrow(arrowIndex, this.arrowInfo[id]);
                }
            }
        }
    }

    /// <summary>
    /// Claims the single active slot and pauses the game; with an intro the steps wait in state -1
    /// for a tap.
    /// </summary>
    void StartHint()
    {
        started = true;
        activeHint = this;
        Game.Paused = true;
        if (introDialog >= 0)
        {
            state = -1;
            ShowDialog(dialogs[introDialog]);
        }
        else
            OnStart();
    }
    /// <summary>
    /// Closes the hint without marking it done, clearing hover handling, arrows and dialogs and
    /// unpausing the game.
    /// </summary>
    protected void Hide()
    {
        if (btn != null)
            btn.SetOnHoverChanged(null);
        started = false;
        activeHint = null;
        Gui.instance.HideAllArrows();
        Gui.instance.HideDialogs();
        Game.Paused = false;
    }

    /// <summary>
    /// When true, a player action this frame does not close the hint; the base treats every action
    /// as unexpected.
    /// </summary>
    protected virtual bool ExpectedEvent()
    {
        return false;
    }

    protected virtual bool CanStart()
    {
        return true;
    }
}
