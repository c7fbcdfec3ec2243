/*
 * Carries one package row's data asset, which its buttons pass on when pressed.
 */
using UnityEngine;

public class C4_ShopUI_PackageDataHolder : MonoBehaviour 
{
    public C4_ShopUI_PackageDataScriptableObject packageDataScriptableObject;
}
