/*
 * Shows an item's name by writing it into this object's TextMesh.
 */
using UnityEngine;

public class C4_ShopUI_ItemPage_SetItemName : MonoBehaviour
{
    public void SetItemName(string itemName)
    {
        GetComponent<TextMesh>().text = itemName;
    }
}
