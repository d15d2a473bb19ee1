/*
 * Panel for an entity with one timed action: while the action runs it shows shared progress with
 * the policy icon, otherwise one button enabled by resource availability. The first Prepare stores
 * the button's hint, icon and info in the entity's uiPolicy, and every later Prepare copies them
 * back from it.
 */
using UnityEngine;

public class DoSomethingUI : EntityUI {
	public UIButton doSome;

	DoSomething special;


	protected override void AsCast() {
		special = entity as DoSomething;
	}

	protected override void Prepare() {
		// Only the first panel shown for this entity fills uiPolicy, so the icon and info set here
		// become the entity's for good.
		if (special.uiPolicy == null) {
			special.uiPolicy = new DoSomethingPolicy {
				hint = doSome.activeHintKey,
				icon = doSome.icon.sprite,
				info = info
			};
		}
		doSome.SetSelector(new ResSelector(special.uiPolicy.hint, doSome.AnchoredX, special.neededRes));
		doSome.icon.sprite = special.uiPolicy.icon;
		info = special.uiPolicy.info;
	}

	protected override void HideAll() {
		BaseHideAll();
		doSome.Hide();
	}

	protected override void UpdateState() {
		if (special.Doing) {
			Gui.instance.process.SetFillAmount(special.timer / special.duration);
		} else {
			doSome.Interactable = special.neededRes.Have();
		}
	}

	protected override void ShowNecessary() {
		if (special.Doing) {
			Gui.instance.process.Show(special.uiPolicy.icon);
			// Cancel is offered only until all workers have arrived.
			if (!special.AllWorkersCome) {
				Gui.instance.process.ShowCancel();
			}
		} else {
			doSome.Show();
		}
	}

	public void DoSome() {
		special.DoSome();
	}

	public override void Cancel() {
		special.Cancel();
	}
}
