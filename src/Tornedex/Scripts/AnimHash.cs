/*
 * Precomputes Animator hashes for trigger tags, parameters, states and per-tool state names, so
 * animation code can compare and set them as ints instead of hashing strings. Each ToolsAnimHash
 * derives seven state hashes for one tool by prefixing its name with phase words, with optional
 * overrides for the launch and working phases. The tools array and the finishStates set collect
 * those entries for lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimHash
{
    public static readonly int updateScaleTag = Animator.StringToHash("UpdateScale");
    public static readonly int finishTag = Animator.StringToHash("Finish");
    public static readonly int launchTag = Animator.StringToHash("Launch");
    public static readonly int moveTag = Animator.StringToHash("Move");
    public static readonly int accelerateTag = Animator.StringToHash("Accelerate");
    public static readonly int decelerateTag = Animator.StringToHash("Decelerate");
    /// <summary>
    /// moveTag and moveParam hash the same string, so they hold equal values; only the names
    /// separate their uses.
    /// </summary>
    public static readonly int moveParam = Animator.StringToHash("Move");
    public static readonly int idleAnimParam = Animator.StringToHash("IdleAnim");
    public static readonly int toolParam = Animator.StringToHash("Tool");
    public static readonly int toolScaleParam = Animator.StringToHash("ToolScale");
    public static readonly int workingParam = Animator.StringToHash("Working");
    public static readonly int openedParam = Animator.StringToHash("Opened");
    public static readonly int speedParam = Animator.StringToHash("Speed");

    public static readonly int idleHelloState = Animator.StringToHash("Idle_hello");
    public static readonly int idleState = Animator.StringToHash("Idle");
    public static readonly int openState = Animator.StringToHash("Open");
    public static readonly int closeState = Animator.StringToHash("Close");
    public static readonly int emptyState = Animator.StringToHash("Empty");
    public static readonly int workState = Animator.StringToHash("Work");
    public static readonly int playState = Animator.StringToHash("Play");

    /// <summary>
    /// These entries follow the same order as the Agent.Tool enum from none to fishingRod, so a
    /// Tool value cast to int lines up with its entry in tools; keep both lists in step when adding
    /// a tool.
    /// </summary>
    public static readonly ToolsAnimHash empty = new ToolsAnimHash("empty");
    public static readonly ToolsAnimHash construct = new ToolsAnimHash("construct");
    public static readonly ToolsAnimHash hammer = new ToolsAnimHash("hammer");
    public static readonly ToolsAnimHash boer = new ToolsAnimHash("boer");
    public static readonly ToolsAnimHash weldingTool = new ToolsAnimHash("wt");
    public static readonly ToolsAnimHash trashBox = new ToolsAnimHash("tb");
    public static readonly ToolsAnimHash pick = new ToolsAnimHash("pick");
    public static readonly ToolsAnimHash baggage = new ToolsAnimHash("baggage");
    public static readonly ToolsAnimHash vacuum = new ToolsAnimHash("vacuum");
    /// <summary>
    /// hammerUp and vacuumUp reuse the base tool's states and change only the working state.
    /// trashBox2 changes both launch and working. The four empty-handed actions use the empty
    /// tool's states with their own launch and working.
    /// </summary>
    public static readonly ToolsAnimHash hammerUp = new ToolsAnimHash("hammer", "hammerUp");
    public static readonly ToolsAnimHash trashBox2 = new ToolsAnimHash("tb", "tb2", "tb2");
    public static readonly ToolsAnimHash vacuumUp = new ToolsAnimHash("vacuum", "vacuumUp");
    public static readonly ToolsAnimHash order = new ToolsAnimHash("empty", "order", "order");
    public static readonly ToolsAnimHash talk = new ToolsAnimHash("empty", "talk", "talk");
    public static readonly ToolsAnimHash openBox = new ToolsAnimHash("empty", "openBox", "openBox");
    public static readonly ToolsAnimHash pushButton = new ToolsAnimHash("empty", "pushButton", "pushButton");
    public static readonly ToolsAnimHash tablet = new ToolsAnimHash("tablet");
    public static readonly ToolsAnimHash fishingRod = new ToolsAnimHash("fishingRod");

    public static readonly ToolsAnimHash[] tools = {
        empty, construct, hammer, boer, weldingTool, trashBox, pick, baggage, vacuum, hammerUp,
        trashBox2, vacuumUp, order, talk, openBox, pushButton, tablet, fishingRod
    };

    /// <summary>
    /// The empty entry contributes its Finish hash to this set, while every other entry contributes
    /// its Put hash.
    /// </summary>
    public static readonly HashSet<int> finishStates = new HashSet<int>
    {
        empty.finish, construct.putForMove, hammer.putForMove, boer.putForMove, weldingTool.putForMove,
        trashBox.putForMove, pick.putForMove, baggage.putForMove, vacuum.putForMove, hammerUp.putForMove,
        trashBox2.putForMove, vacuumUp.putForMove, order.putForMove, talk.putForMove, openBox.putForMove,
        pushButton.putForMove, tablet.putForMove, fishingRod.putForMove
    };
}
public class ToolsAnimHash
{
    public readonly int accelerate;
    public readonly int decelerate;
    public readonly int take;
    public readonly int launch;
    public readonly int finish;
    public readonly int putForMove;
    public readonly int working;

    /// <summary>
    /// Example: "pick" yields the hashes of Accelerate_pick, Decelerate_pick, Take_pick,
    /// Launch_pick, Working_pick, Finish_pick and Put_pick.
    /// </summary>
    public ToolsAnimHash(string name)
        : this(name, name, name)
    { }

    /// <summary>
    /// The second argument only replaces the working-phase name; launch keeps the base name.
    /// </summary>
    public ToolsAnimHash(string name, string overrideWorkingAnim)
        : this(name, name, overrideWorkingAnim)
    { }

    public ToolsAnimHash(string name, string overrideLaunch, string overrideWorking)
    {
        accelerate = Animator.StringToHash("Accelerate_" + name);
        decelerate = Animator.StringToHash("Decelerate_" + name);
        take = Animator.StringToHash("Take_" + name);
        launch = Animator.StringToHash("Launch_" + overrideLaunch);
        working = Animator.StringToHash("Working_" + overrideWorking);
        finish = Animator.StringToHash("Finish_" + name);
        putForMove = Animator.StringToHash("Put_" + name);
    }
}
