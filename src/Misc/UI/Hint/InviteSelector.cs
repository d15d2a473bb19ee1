/*
 * Hint for inviting a worker: full seats take priority over a lack of free workers, and the
 * one-worker cost scroll appears only while a seat is free.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InviteSelector : HintSelector {
	Func<bool> AllSeatsFilled;
	float x;

	public InviteSelector(Func<bool> AllSeatsFilled, UIButton btn) {
		this.AllSeatsFilled = AllSeatsFilled;
		// The x position is read once here, so later moves of the button do not shift the scroll.
		x = btn.AnchoredX;
	}

	protected override string ChooseHint() {
		string text = "INVITE_WORKER";
		if (AllSeatsFilled()) {
			text = "CANNOT_INVITE";
		} else if (AgentService.instance.freeWorkersNum < 1) {
			text = "NO_WORKER";
		}
		return Loc.GetText(text);
	}

	protected override void ShowScroll() {
		if (!AllSeatsFilled()) {
			Gui.instance.scroll.Show(CallRes.oneWorker, x);
		}
	}
}
