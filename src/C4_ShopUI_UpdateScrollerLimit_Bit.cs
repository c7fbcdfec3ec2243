/*
 * Gives the scroller limit the bit page's row count and a row height from overrideRowHeight, 189
 * by default.
 */
using UnityEngine;

public class C4_ShopUI_UpdateScrollerLimit_Bit : C4_ShopUI_UpdateScrollerLimit {
	public C4_ShopUI_BitPageManager bitPagemanager;

	public int overrideRowHeight = 189;

	protected override int updateRowCountToUse() {
		return bitPagemanager.concreteBuyableScriptableObjectList.Length;
	}

	protected override int getRowHeight() {
		return overrideRowHeight;
	}
}
