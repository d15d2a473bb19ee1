/*
 * Launch action for a ship that needs fuel and bags. At start, every ShipFuel object is pointed
 * back here, and Accept counts each delivery and credits the matching task. Starting the action
 * moves the ship and removes its outline, focus and collider.
 */
using UnityEngine;

public class Ship : DoSomething
{
	public ShipCtrl shipCtrl;
	public int needFuel;
	public int needBags;
	public int fuelIn;
	public int bagsIn;

	public bool Fueled => fuelIn >= needFuel;
	public bool Loaded => bagsIn >= needBags;
	public bool AllLoaded => Fueled && Loaded;

	protected override void SetYourUI()
	{
		ui = Gui.instance.shipUI;
	}

	private void Start()
	{
		OnActionStart += shipCtrl.ShipMove;
		OnActionStart += () =>
		{
			GetComponent<OnOutLine>().OnMouseExit();
			Destroy(GetComponent<OnOutLine>());
			UnFocus();
			GetComponent<Collider>().enabled = false;
		};

		foreach (var shipFuel in FindObjectsOfType<ShipFuel>())
		{
			shipFuel.ship = this;
		}
	}

	public void Accept(int loadType)
	{
		if (loadType == (int)Player.LoadTypesForShip.Fuel)
		{
			++fuelIn;
			TaskService.Add(Task.loadFuel, 1);
		}
		else
		{
			++bagsIn;
			TaskService.Add(Task.loadBaggage, 1);
		}
	}
}
