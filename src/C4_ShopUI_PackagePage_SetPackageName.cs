/*
 * Writes a package name into the TextMesh on this GameObject.
 */
using UnityEngine;

public class C4_ShopUI_PackagePage_SetPackageName : MonoBehaviour 
{
    public void SetPackageName(string packageName)
    {
        GetComponent<TextMesh>().text = packageName;
    }
}
