using UnityEngine;

/// <summary>
/// Gives the base scroller-limit logic the package page's row count, one row per package asset.
/// </summary>
public class C4_ShopUI_UpdateScrollerLimit_Package : C4_ShopUI_UpdateScrollerLimit 
{
    public C4_ShopUI_PackagePageManager packagePagemanager;

    protected override int updateRowCountToUse()
    {
        return packagePagemanager.concreteBuyableScriptableObjectList.Length;
    }
}
