/// <summary>
/// Directs the player to the action button once a reachable waste-recycling entity is selected.
/// </summary>
public class UnfoldTruckHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.doSomeUI.doSome;
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        return entity is WasteRecycling && entity.ExistWay;
    }
}
