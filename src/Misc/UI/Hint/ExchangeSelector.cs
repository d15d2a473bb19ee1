/*
 * When the resources are available, formats the active hint with the order number; otherwise it
 * uses the resource selector's shortage hints.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeSelector : ResSelector {
	int orderNum;

	public ExchangeSelector(UIButton btn, CallRes res, int orderNum) : base(btn, res) {
		this.orderNum = orderNum;
	}

	protected override string ChooseHint() {
		if (res.Have()) {
			return Loc.GetTextFormat(activeKey, orderNum);
		}
		return base.ChooseHint();
	}
}
