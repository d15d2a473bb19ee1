/*
 * Always shows one fixed localized hint key and no cost scroll, whatever the button state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedSelector : HintSelector {
	string key;

	public LockedSelector(string key) {
		this.key = key;
	}

	protected override string ChooseHint() {
		return Loc.GetText(key);
	}

	protected override void ShowScroll() {
	}
}
