/*
 * Picks the button's active or disabled hint key by its Interactable state and shows no cost
 * scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultSelector : HintSelector {
	UIButton btn;

	public DefaultSelector(UIButton btn) {
		this.btn = btn;
	}

	protected override string ChooseHint() {
		return Loc.GetText(btn.Interactable ? btn.activeHintKey : btn.disabledHintKey);
	}

	protected override void ShowScroll() {
	}
}
