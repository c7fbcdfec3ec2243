using UnityEngine;

/// <summary>
/// Shows the bit or frag icon in the SpriteRenderer on the same object.
/// </summary>
public class C4_ShopUI_SetPriceTypeIcon : MonoBehaviour
{
    public Sprite bitIcon;
    public Sprite fragIcon;

    public void SetPriceTypeIcon(C4_ShopUI_PriceType.PriceType priceType)
    {
        GetComponent<SpriteRenderer>().sprite = priceType == C4_ShopUI_PriceType.PriceType.Bit ? bitIcon : fragIcon;
    }
}
