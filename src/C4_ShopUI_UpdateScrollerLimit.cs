using UnityEngine;

/// <summary>
/// Recomputes the scroll range every frame from the row count and row height a subclass gives.
/// </summary>
public abstract class C4_ShopUI_UpdateScrollerLimit : MonoBehaviour
{
    public C4_ShopUI_PageScroller scrollerScript;

    void Update()
    {
        scrollerScript.upperLimit = 0;
        scrollerScript.lowerLimit = -C4_ShopUI_Utility.GetWorldHeight(updateRowCountToUse(), getRowHeight());
    }

    protected abstract int updateRowCountToUse();

    protected virtual int getRowHeight()
    {
        return C4_ShopUI_Utility.DEFAULT_ROWHEIGHT;
    }
}
