/*
 * Checks fuel before loading and shows the first one missing, then falls back to the resource
 * checks; the cost scroll shows only once AllLoaded holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipStartSelector : ResSelector {
	Ship ship;

	public ShipStartSelector(string hintKey, UIButton btn, Ship ship) : base(hintKey, btn.AnchoredX, ship.neededRes) {
		this.ship = ship;
	}

	protected override string ChooseHint() {
		if (!ship.Fueled) {
			return Loc.GetText("SHIP_NOTFUELED");
		}
		if (!ship.Loaded) {
			return Loc.GetText("SHIP_NOTLOADED");
		}
		return base.ChooseHint();
	}

	protected override void ShowScroll() {
		if (ship.AllLoaded) {
			base.ShowScroll();
		}
	}
}
