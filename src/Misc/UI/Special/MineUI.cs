/*
 * Panel for a mine with three exclusive phases, checked in order: needs building, broken, then
 * working while not empty. The first two phases show shared progress with cancel until every
 * worker arrives, or else a build or repair button. The working phase shows invite and dismiss
 * buttons, the remaining capacity, a mining-timer fill and worker slots. An empty mine shows none
 * of these controls. The main panel switches to mine mode only when the mine is reachable, intact,
 * built and idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineUI : EntityUI {
	public UIButton build;
	public UIButton repair;
	public UIButton invite;
	public UIButton dismiss;
	public Text capacity;
	public Image mineFiller;
	public GameObject slotsRoot;
	public Image[] slots;
	public Sprite slotEmpty;
	public Sprite slotFilled;

	Mine mine;

	protected override void AsCast() {
		mine = entity as Mine;
	}

	protected override void Prepare() {
		// Seats count as full once the wait list reaches maxWorkers.
		invite.SetSelector(new InviteSelector(() => { return mine.waitList.count >= mine.maxWorkers; }, invite));
		build.SetSelector(new ResSelector(mine.uiPolicy.buildHint, build.AnchoredX, mine.BuildRes));
		repair.SetSelector(new ResSelector(repair, mine.repairRes));
		build.icon.sprite = mine.uiPolicy.buildIcon;
		info = mine.uiPolicy.info;
	}

	protected override void HideAll() {
		BaseHideAll();
		build.Hide();
		repair.Hide();
		invite.Hide();
		dismiss.Hide();
		capacity.gameObject.SetActive(false);
		mineFiller.gameObject.SetActive(false);
		slotsRoot.SetActive(false);
	}

	protected override void SetMainPanel() {
		if (mine.Doing) {
			Gui.instance.mainPanel.ToProgressMode();
		} else if (!mine.ExistWay || mine.broken || mine.needToBuild) {
			Gui.instance.mainPanel.ToNormalMode();
		} else {
			Gui.instance.mainPanel.ToMineMode();
		}
	}

	protected override void UpdateState() {
		if (mine.needToBuild) {
			if (mine.Doing) {
				Gui.instance.process.SetFillAmount(mine.timer / mine.duration);
			} else {
				build.Interactable = mine.BuildRes.Have();
			}
		} else if (mine.broken) {
			if (mine.Doing) {
				Gui.instance.process.SetFillAmount(mine.timer / mine.duration);
			} else {
				repair.Interactable = mine.repairRes.Have();
			}
		} else if (!mine.empty) {
			// Invite needs a free worker and a free seat; dismiss needs at least one worker
			// waiting.
			invite.Interactable = AgentService.instance.freeWorkersNum > 0 && mine.waitList.count < mine.maxWorkers;
			dismiss.Interactable = mine.waitList.count > 0;
			capacity.text = mine.capacity.ToString();
			// Example: timer 2 of miningTime 8 fills a quarter.
			mineFiller.fillAmount = mine.timer / mine.miningTime;
			FillSlots();
		}
	}

	protected override void ShowNecessary() {
		if (mine.needToBuild) {
			if (mine.Doing) {
				Gui.instance.process.Show(mine.uiPolicy.buildIcon);
				if (!mine.AllWorkersCome) {
					Gui.instance.process.ShowCancel();
				}
			} else {
				build.Show();
			}
		} else if (mine.broken) {
			if (mine.Doing) {
				Gui.instance.process.Show(repair.icon.sprite);
				if (!mine.AllWorkersCome) {
					Gui.instance.process.ShowCancel();
				}
			} else {
				repair.Show();
			}
		} else if (!mine.empty) {
			invite.Show();
			dismiss.Show();
			capacity.gameObject.SetActive(true);
			capacity.text = mine.capacity.ToString();
			mineFiller.gameObject.SetActive(true);
			slotsRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Sets exactly three slots, so slots needs at least three images; slot i is filled when more
	/// than i workers are inside, e.g. 2 inside fills slots 0 and 1.
	/// </summary>
	void FillSlots() {
		for (int i = 0; i < 3; i++) {
			slots[i].sprite = mine.workersInside > i ? slotFilled : slotEmpty;
		}
	}

	public void InviteWorker() {
		mine.InviteWorker();
	}

	public void DismissWorker() {
		mine.DismissWorker();
	}

	public void Build() {
		mine.Build();
	}

	public void Repair() {
		mine.Repair();
	}

	public override void Cancel() {
		mine.Cancel();
	}
}
