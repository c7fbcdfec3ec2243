/*
 * Writes an item's preview description into the TextMesh on this object.
 */
using UnityEngine;

public class C4_ShopUI_ItemPage_SetItemPreviewDescription : MonoBehaviour
{
    public void SetItemDetail(string itemDetail)
    {
        GetComponent<TextMesh>().text = itemDetail;
    }
}
