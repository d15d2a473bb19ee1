/*
 * Holds an agent's tool objects and maps each Agent.Tool value to the object shown for it, so Body
 * can show, scale or hide a tool by its enum value alone. SetupAllArray fills the lookup array and
 * must run before ShowTool, SetScale or HideAll; the baggage slot is filled only by
 * SetBaggageTool. The construction tool is paired with a flying robot animator that
 * OpenConstruction and CloseConstruction drive together.
 */
using UnityEngine;

/// <summary>
/// Инвентарь агента
/// </summary>
public class Inventory
{
    public ConstructTool construct;
    public Animator flyingRobot;

    public AgentTool hammer;
    public AgentTool boer;
    public AgentTool weldingTool;
    public AgentTool trashBox;
    public AgentTool pick;
    public AgentTool baggage;
    public AgentTool vacuum;
    public AgentTool tablet;
    public AgentTool fishingRod;

    /// <summary>
    /// Indexed by the enum's int value; any slot not assigned stays null.
    /// </summary>
    public AgentTool[] all = new AgentTool[(int)Agent.Tool.Count];

    public void SetupAllArray()
    {
        all[(int)Agent.Tool.none] = null;
        all[(int)Agent.Tool.construct] = construct;
        all[(int)Agent.Tool.hammer] = hammer;
        all[(int)Agent.Tool.boer] = boer;
        all[(int)Agent.Tool.weldingTool] = weldingTool;
        all[(int)Agent.Tool.trashBox] = trashBox;
        all[(int)Agent.Tool.pick] = pick;
        all[(int)Agent.Tool.vacuum] = vacuum;

        // These variants reuse an existing object, so showing or scaling hammerUp acts on the
        // hammer model.
        all[(int)Agent.Tool.hammerUp] = hammer;
        all[(int)Agent.Tool.trashBox2] = trashBox;
        all[(int)Agent.Tool.vacuumUp] = vacuum;

        // Actions with nothing held map to null; HideAll skips these through the null-conditional
        // call.
        all[(int)Agent.Tool.order] = null;
        all[(int)Agent.Tool.talk] = null;
        all[(int)Agent.Tool.openBox] = null;
        all[(int)Agent.Tool.pushButton] = null;

        all[(int)Agent.Tool.tablet] = tablet;
        all[(int)Agent.Tool.fishingRod] = fishingRod;

    }

    /// <summary>
    /// SetupAllArray leaves the baggage slot alone, so it stays null until this is called.
    /// </summary>
    public void SetBaggageTool(AgentTool baggage)
    {
        this.baggage = baggage;
        all[(int)Agent.Tool.baggage] = baggage;
    }

    /// <summary>
    /// Отобразить модель инструмента tool
    /// </summary>
    public void ShowTool(Agent.Tool tool)
    {
        if (Agent.EmptyTool(tool))
        {
            HideAll();
            return;
        }

        // Show parents the model to the hand at scale 0; Body.Update then raises the scale from
        // the animator's tool scale parameter.
        all[(int)tool].Show();
    }

    /// <summary>
    /// Установить масштаб в соответствии с переданым значением, если tool валидный
    /// </summary>
    public void SetScale(Agent.Tool tool, float scale)
    {
        if (Agent.WithTool(tool))
            all[(int)tool].SetScale(scale);
    }

    public void OpenConstruction()
    {
        construct.Open();

        // Open has just detached the tool from the hand, so the robot appears where the tool
        // opened.
        flyingRobot.transform.position = construct.transform.position;
        flyingRobot.gameObject.SetActive(true);
        flyingRobot.SetBool("Complete", false);
        flyingRobot.Play("start");
    }

    public void CloseConstruction()
    {
        construct.Close();
        flyingRobot.SetBool("Complete", true);
    }

    public void HideAll()
    {
        foreach(var t in all)
            t?.Hide();
        
        // The robot is deactivated unconditionally, so flyingRobot must be assigned before this is
        // called.
        flyingRobot.gameObject.SetActive(false);
    }
}
