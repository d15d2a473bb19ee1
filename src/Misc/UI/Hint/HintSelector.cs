/*
 * Base for per-button hint strategies: entering shows the shared hint, sets its text from
 * ChooseHint, then lets the subclass show a cost scroll; Hide closes both.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class HintSelector {
	public void OnMouseEnter() {
		Gui.instance.hint.Show();
		SetHint();
		ShowScroll();
	}

	public void Hide() {
		Gui.instance.hint.Hide();
		Gui.instance.scroll.Hide();
	}

	public void SetHint() {
		Gui.instance.hint.SetHint(ChooseHint());
	}

	protected abstract string ChooseHint();
	protected abstract void ShowScroll();
}
