/*
 * Every frame, in edit mode too, shows either the normal buy button or the owned one, according to
 * AlreadyPurchased.
 */
using UnityEngine;

[ExecuteInEditMode]
public class C4_ShopUI_BuyButtonManager : MonoBehaviour {
	public bool AlreadyPurchased;
	public GameObject originalBuyButton;
	public GameObject ownedBuyButton;

	void Update () {
		originalBuyButton.SetActive(!AlreadyPurchased);
		ownedBuyButton.SetActive(AlreadyPurchased);
	}
}
