/*
 * Buyable data asset for a bit purchase, holding only its display name and price text.
 */
using UnityEngine;

public class C4_ShopUI_BitDataScriptableObject : C4_ShopUI_BuyableScriptableObject 
{
    [Tooltip("text for bit description. e.g. 300Bit")]
    [SerializeField]
    public string bitName;

    [Tooltip("price text for a bit purchase. e.g. HKD 270.00")]
    [SerializeField]
    public string bitPrice;
}
