/// <summary>
/// Directs the player to the invite button once a reachable mine is selected.
/// </summary>
public class SendWorkerMineHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.mineUI.invite;
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        return entity is Mine && entity.ExistWay;
    }
}
