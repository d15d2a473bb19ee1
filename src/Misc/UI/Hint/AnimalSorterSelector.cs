/*
 * Shows a same-color hint when the sorter already has this button's type; otherwise it falls back
 * to the resource hint and cost scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimalSorterSelector : ResSelector {
	AnimalSorter sorter;
	AnimalSorter.Types type;

	public AnimalSorterSelector(UIButton btn, CallRes res, AnimalSorter sorter, AnimalSorter.Types type) : base(btn, res) {
		this.sorter = sorter;
		this.type = type;
	}

	protected override string ChooseHint() {
		if (sorter.type == type) {
			return Loc.GetText("SAME_COLOR");
		}
		return base.ChooseHint();
	}
}
