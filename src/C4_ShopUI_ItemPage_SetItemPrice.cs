/*
 * Shows a price string as given, in this object's TextMesh.
 */
using UnityEngine;

public class C4_ShopUI_ItemPage_SetItemPrice : MonoBehaviour
{
    public void SetItemPrice(string itemPrice)
    {
        GetComponent<TextMesh>().text = itemPrice;
    }
}
