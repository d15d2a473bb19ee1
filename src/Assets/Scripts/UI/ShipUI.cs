/// <summary>
/// Drives the action panel for a ship. Prepare gives the start button a selector built from the
/// hint in the ship's uiPolicy and takes the info panel from the same policy. While the ship is
/// busy, only the progress bar shows (timer / duration), with cancel until all workers arrive.
/// Otherwise the start button is usable only when the needed resources are present and everything
/// is loaded, and the fuel and cargo bars show fuelIn / needFuel and bagsIn / needBags; for
/// example, 3 of 4 fuel fills 0.75.
/// </summary>
public class ShipUI : EntityUI
{
    public UIButton doSome;
    public ProgressBar fuel;
    public ProgressBar shipment;
    Ship ship;

    protected override void AsCast()
    {
        ship = entity as Ship;
    }

    protected override void Prepare()
    {
        doSome.SetSelector(new ShipStartSelector(ship.uiPolicy.hint, doSome, ship));
        info = ship.uiPolicy.info;
    }


    protected override void HideAll()
    {
        BaseHideAll();
        doSome.Hide();
        fuel.Hide();
        shipment.Hide();
    }


    protected override void UpdateState()
    {
        if (ship.Doing) Gui.instance.process.SetFillAmount(ship.timer/ship.duration);
        else
        {
            doSome.Interactable = ship.neededRes.Have() && ship.AllLoaded; 
            fuel.SetFillAmount(ship.fuelIn / (float)ship.needFuel);
            shipment.SetFillAmount(ship.bagsIn / (float)ship.needBags);
        }
    }


    protected override void ShowNecessary()
    {
        if (ship.Doing)
        {
            Gui.instance.process.Show(doSome.icon.sprite);
            if (!ship.AllWorkersCome) Gui.instance.process.ShowCancel();
        }
        else
        {
            doSome.Show();
            fuel.Show();
            shipment.Show();
        }
    }

    public void DoSome() { ship.DoSome(); }
    public override void Cancel() { ship.Cancel(); }
}
