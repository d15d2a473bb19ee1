/*
 * Once the house is upgraded, shows an already-upgraded hint and no cost scroll; otherwise it acts
 * as a resource selector for the upgrade cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSelector : ResSelector {
	House house;

	public UpgradeSelector(UIButton btn, House house) : base(btn, house.upgradeRes) {
		this.house = house;
	}

	protected override string ChooseHint() {
		if (house.upgrade) {
			return Loc.GetText("ALREADY_UPGRADED");
		}
		return base.ChooseHint();
	}

	protected override void ShowScroll() {
		if (!house.upgrade) {
			base.ShowScroll();
		}
	}
}
