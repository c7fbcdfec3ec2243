/*
 * Currency kinds a price can be shown in: Bit or Frag.
 */
using UnityEngine;

public class C4_ShopUI_PriceType
{
    public enum PriceType
    {
        Bit,Frag
    }
}
