/*
 * Writes the given price text into the TextMesh on this same object.
 */
using UnityEngine;

public class C4_ShopUI_BitPage_SetBitPrice : MonoBehaviour {

	public void SetPrice(string bitPrice) {
		GetComponent<TextMesh>().text = bitPrice;
	}
}
