/*
 * Once the house has defence, shows an already-defenced hint and no cost scroll; otherwise it acts
 * as a resource selector for the defence cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefenceSelector : ResSelector {
	House house;

	public DefenceSelector(UIButton btn, House house) : base(btn, house.defenceRes) {
		this.house = house;
	}

	protected override string ChooseHint() {
		if (house.defence) {
			return Loc.GetText("ALREADY_DEFENCED");
		}
		return base.ChooseHint();
	}

	protected override void ShowScroll() {
		if (!house.defence) {
			base.ShowScroll();
		}
	}
}
