/*
 * Panel for the main house: while hiring runs it shows shared progress with the hire icon and
 * always offers cancel; otherwise it shows the hire button, enabled when the worker cost is
 * affordable.
 */
using UnityEngine;

public class MainHouseUI : EntityUI {
	public UIButton hireWorker;

	MainHouse mainHouse;

	protected override void AsCast() {
		mainHouse = entity as MainHouse;
	}

	protected override void Prepare() {
		// Wraps the worker cost in a new CallRes on each Prepare for the resource hint and scroll.
		hireWorker.SetSelector(new ResSelector(hireWorker, new CallRes(mainHouse.workerCost)));
	}

	protected override void HideAll() {
		BaseHideAll();
		hireWorker.Hide();
	}

	protected override void UpdateState() {
		if (mainHouse.Doing) {
			Gui.instance.process.SetFillAmount(mainHouse.timer / mainHouse.duration);
		} else {
			hireWorker.Interactable = mainHouse.workerCost.Have();
		}
	}

	protected override void ShowNecessary() {
		if (mainHouse.Doing) {
			Gui.instance.process.Show(hireWorker.icon.sprite);
			Gui.instance.process.ShowCancel();
		} else {
			hireWorker.Show();
		}
	}

	public void HireWorker() {
		mainHouse.Hire();
	}

	public override void Cancel() {
		mainHouse.Cancel();
	}
}
