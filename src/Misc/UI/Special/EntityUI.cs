/*
 * Base panel for a selected entity. Show stores the entity, activates the panel, then runs AsCast,
 * Prepare and Setup in that order, so subclasses cast before building selectors. Setup hides
 * everything, sets the main panel and build info, then shows a no-way warning, an entity warning,
 * or the state and controls. Update refreshes the state every frame while the entity has focus and
 * a way and shows no warning.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class EntityUI : MonoBehaviour {
	public BuildInfo info;
	protected SelectableEntity entity;
	
	public void Show(SelectableEntity entity) {
		this.entity = entity;
		gameObject.SetActive(true);
		AsCast();
		Prepare();
		Setup();
	}
	
	public void Hide() {
		BaseHideAll();
		Gui.instance.hint.Hide();
		Gui.instance.scroll.Hide();
		Gui.instance.CleanupBuildInfo();
		gameObject.SetActive(false);
	}
	
	protected void BaseHideAll() {
		Gui.instance.process.Hide();
		Gui.instance.warning.Hide();
	}

	public void Setup() {
		HideAll();
		BeforeSetup();
		SetMainPanel();
		SetBuildInfo();
		// The warnings take priority, so the state is neither updated nor shown while one is up.
		if (entity.ExistWay) {
			if (entity.IsWarnCondition()) {
				Gui.instance.warning.Show(entity.GetWarnText());
			} else {
				// The state is updated before showing, so the controls appear with current values.
				UpdateState();
				ShowNecessary();
			}
		} else {
			Gui.instance.warning.ShowNoWay();
		}
	}

	protected virtual void SetMainPanel() {
		if (entity.Doing) {
			Gui.instance.mainPanel.ToProgressMode();
		} else {
			Gui.instance.mainPanel.ToNormalMode();
		}
	}

	protected virtual void SetBuildInfo() {
		Gui.instance.buildingInfo.Setup(info);
	}

	public abstract void Cancel();

	void Update() {
		if (entity.haveFocus && entity.ExistWay && !entity.IsWarnCondition()) {
			UpdateState();
		}
	}

	protected virtual void Prepare() {
	}

	protected virtual void BeforeSetup() {
	}

	protected abstract void AsCast();
	protected abstract void HideAll();
	protected abstract void UpdateState();
	protected abstract void ShowNecessary();
}
