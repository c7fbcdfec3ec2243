/*
 * Holds references for one package row; the package page manager fills the hidden fields while
 * building the row.
 */
using UnityEngine;

public class C4_ShopUI_PackageHolderManager : MonoBehaviour 
{
    [HideInInspector]public C4_ShopUI_AudioPlayersHolder audioPlayersHolder;
    [HideInInspector]public C4_ShopUI_PackageDataHolder packageDataHolder;
    public C4_ShopUI_PackagePrefabButtonsReference packagePrefabButtonReference;
    [HideInInspector]public C4_Shop_UI_AudioPlayer[] audioPlayers;
}
