/// <summary>
/// Directs the player to the hire-worker button once the main house is selected.
/// </summary>
public class HireWorkerHint : SelectableHint
{
    protected override UIButton GetButton()
    {
        return Gui.instance.mainHouseUI.hireWorker;
    }

    protected override bool CheckType(SelectableEntity entity)
    {
        return entity is MainHouse;
    }
}
