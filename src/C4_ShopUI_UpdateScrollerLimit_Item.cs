/*
 * Gives the scroller a row count equal to the length of the item page manager's item array.
 */
using UnityEngine;

public class C4_ShopUI_UpdateScrollerLimit_Item : C4_ShopUI_UpdateScrollerLimit
{
    public C4_ShopUI_ItemPageManager itemPagemanager;

    protected override int updateRowCountToUse()
    {
        return itemPagemanager.concreteBuyableScriptableObjectList.Length;
    }
}
