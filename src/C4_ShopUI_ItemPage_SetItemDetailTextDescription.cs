/*
 * Writes the given string into the TextMesh on this object.
 */
using UnityEngine;

public class C4_ShopUI_ItemPage_SetItemDetailTextDescription : MonoBehaviour
{
    public void SetItemDetail(string itemDetail)
    {
        GetComponent<TextMesh>().text = itemDetail;
    }
}
