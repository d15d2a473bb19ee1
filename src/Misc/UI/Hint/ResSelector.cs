/*
 * Chooses a hint from a cost, checking worker shortage first, then missing resources, else the
 * active key; entering also shows the cost scroll at a stored x position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResSelector : HintSelector {
	protected string activeKey;
	protected CallRes res;
	float x;

	public ResSelector(UIButton btn, CallRes res) {
		activeKey = btn.activeHintKey;
		this.res = res;
		x = btn.AnchoredX;
	}

	public ResSelector(string hint, float xPos, CallRes res) {
		activeKey = hint;
		this.res = res;
		x = xPos;
	}

	protected override string ChooseHint() {
		string text = activeKey;
		// Example: a cost of 2 workers with 1 free gives NO_WORKER even when resources suffice,
		// while a cost of 0 workers skips this check.
		if (res.workers > 0 && res.workers > AgentService.instance.freeWorkersNum) {
			text = "NO_WORKER";
		} else if (!res.res.Have()) {
			text = "NOT_ENOUGH_RESOURCES";
		}
		return Loc.GetText(text);
	}

	protected override void ShowScroll() {
		Gui.instance.scroll.Show(res, x);
	}
}
