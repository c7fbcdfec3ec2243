using UnityEngine;

/// <summary>
/// Holds the data object for one item row, so its buttons and animator can find what to buy.
/// </summary>
public class C4_ShopUI_ItemDataHolder : MonoBehaviour
{
    public C4_ShopUI_ItemDataScriptableObject itemDataScriptableObject;
}
