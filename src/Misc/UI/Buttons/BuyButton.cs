/*
 * Extends the base button so its count badge shows and hides with it, and shows an integer count
 * as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : UIButton {
	public GameObject countBg;
	public Text countText;

	protected override void ShowImpl() {
		base.ShowImpl();
		countBg.SetActive(true);
	}

	protected override void HideImpl() {
		base.HideImpl();
		countBg.SetActive(false);
	}

	public void SetCount(int count) {
		countText.text = count.ToString();
	}
}
