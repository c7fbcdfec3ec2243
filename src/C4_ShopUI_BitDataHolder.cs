/*
 * Attaches bit data to a shop row object, so button handlers can find which bit that row shows.
 */
using UnityEngine;


public class C4_ShopUI_BitDataHolder : MonoBehaviour 
{
    public C4_ShopUI_BitDataScriptableObject bitDataScriptableObject;
}
