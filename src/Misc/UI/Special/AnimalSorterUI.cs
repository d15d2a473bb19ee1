/*
 * Extends the generic do-something panel for an animal sorter with three color buttons, a sorting
 * label and a progress bar. Until the sorter is built it defers entirely to the base panel. Once
 * built, states are checked in order: a timed action running, sorting running, or idle with the
 * color buttons. Each color button gets a selector tied to its own type and cost. A button is
 * disabled when its cost is unaffordable or its color is already the current type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AnimalSorterUI : DoSomethingUI {
	public UIButton type1;
	public UIButton type2;
	public UIButton type3;
	public Text sortText;
	public RectTransform sortProgressbarBg;
	public RectTransform sortProgressbarFill;

	AnimalSorter sorter;

	protected override void AsCast() {
		// The base cast runs first so the inherited panel logic also has its entity.
		base.AsCast();
		sorter = entity as AnimalSorter;
	}

	protected override void Prepare() {
		base.Prepare();
		// Selectors are rebuilt on every Show, since Prepare runs each time.
		type1.SetSelector(new AnimalSorterSelector(type1, sorter.type1, sorter, AnimalSorter.Types.red));
		type2.SetSelector(new AnimalSorterSelector(type2, sorter.type2, sorter, AnimalSorter.Types.green));
		type3.SetSelector(new AnimalSorterSelector(type3, sorter.type3, sorter, AnimalSorter.Types.blue));
		sortText.text = Loc.GetText("SORTING");
	}

	protected override void HideAll() {
		base.HideAll();
		type1.Hide();
		type2.Hide();
		type3.Hide();
		sortText.gameObject.SetActive(false);
		sortProgressbarBg.gameObject.SetActive(false);
	}
	
	protected override void UpdateState() {
		if (!sorter.built) {
			base.UpdateState();
		} else if (sorter.Doing) {
			// Example: timer 3 of duration 6 fills the shared progress to half.
			Gui.instance.process.SetFillAmount(sorter.timer / sorter.duration);
		} else if (sorter.Sorting) {
			// The fill width is SortProgress times 700, e.g. 0.25 gives 175, and the bar keeps its
			// height.
			sortProgressbarFill.sizeDelta = new Vector2(sorter.SortProgress * 700, sortProgressbarFill.sizeDelta.y);
		} else {
			type1.Interactable = sorter.type1.Have() && sorter.type != AnimalSorter.Types.red;
			type2.Interactable = sorter.type2.Have() && sorter.type != AnimalSorter.Types.green;
			type3.Interactable = sorter.type3.Have() && sorter.type != AnimalSorter.Types.blue;
		}
	}

	protected override void ShowNecessary() {
		if (!sorter.built) {
			base.ShowNecessary();
		} else if (sorter.Doing) {
			Gui.instance.process.Show(GetSwitchedSprite());
			// Cancel is offered only until every worker has arrived.
			if (!sorter.AllWorkersCome) {
				Gui.instance.process.ShowCancel();
			}
		} else if (sorter.Sorting) {
			sortText.gameObject.SetActive(true);
			sortProgressbarBg.gameObject.SetActive(true);
		} else {
			type1.Show();
			type2.Show();
			type3.Show();
		}
	}

	/// <summary>
	/// Maps the color being switched to to the matching button's icon; any other value throws.
	/// </summary>
	Sprite GetSwitchedSprite() {
		if (sorter.switchedType == AnimalSorter.Types.red) {
			return type1.icon.sprite;
		}
		if (sorter.switchedType == AnimalSorter.Types.green) {
			return type2.icon.sprite;
		}
		if (sorter.switchedType == AnimalSorter.Types.blue) {
			return type3.icon.sprite;
		}
		throw new Exception("Unknown color type: " + sorter.switchedType);
	}

	public void SetType1() {
		sorter.SetType1();
	}

	public void SetType2() {
		sorter.SetType2();
	}

	public void SetType3() {
		sorter.SetType3();
	}
}
