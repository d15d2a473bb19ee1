/*
 * Replaces every base show, hide and pointer visual with direct image toggling and sprite swaps,
 * so it ignores the newMode and spriteSwap settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class CancelButton : UIButton {
	protected override void ShowImpl() {
		image.enabled = true;
	}

	protected override void HideImpl() {
		image.enabled = false;
	}
	
	protected override void OnDownImpl() {
		image.sprite = pressed;
	}
	
	protected override void OnUpImpl() {
		image.sprite = defaultSprite;
	}

	protected override void OnEnterImpl() {
		image.sprite = highlightedSprite;
	}
	
	protected override void OnExitImpl() {
		image.sprite = defaultSprite;
	}
}
