/*
 * Writes a package price string into the TextMesh on this GameObject.
 */
using UnityEngine;

public class C4_ShopUI_PackagePage_SetPackagePrice : MonoBehaviour 
{
    public void SetPackagePrice(string packagePrice)
    {
        GetComponent<TextMesh>().text = packagePrice;
    }
}
