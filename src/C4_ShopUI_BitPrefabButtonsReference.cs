/*
 * When the buy button under buyButtonHolder is pressed, raises onBuyButtonPressEvent with the bit
 * data from dataHolder. That field is hidden from the Inspector.
 */
using UnityEngine;

public class C4_ShopUI_BitPrefabButtonsReference : MonoBehaviour {
	[HideInInspector]
	public C4_ShopUI_BitDataHolder dataHolder;
	public Transform buyButtonHolder;

	public delegate void OnPackageButtonPressEvent(
		C4_ShopUI_BitDataScriptableObject bitData
	);
	public event OnPackageButtonPressEvent onBuyButtonPressEvent;
	void Start() {
		CUI_Button buyButton = buyButtonHolder.GetComponentInChildren<CUI_Button>();
		buyButton.onPressedEvent += BuyButton_onPressedEvent;
	}

	void BuyButton_onPressedEvent() {
		onBuyButtonPressEvent(dataHolder.bitDataScriptableObject);
	}
}
