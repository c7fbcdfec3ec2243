/*
 * Sends press-and-hold scrolling to whichever of four page scrollers matches the page currently
 * active in the page selection. This lets objects that cover a page, such as audio players, start,
 * end or stop scrolling without knowing which page they sit on. Each method reads ActivePage when
 * it is called, and pages other than the four listed are ignored.
 */
using UnityEngine;

public class C4_ShopUI_ScrollWhenBlockerHolding : CSingleton<C4_ShopUI_ScrollWhenBlockerHolding>
{
    #region references to child classes

    public C4_ShopUI_PageSelection pageSelectionScript;

    public C4_ShopUI_PageScroller packageScroller;
    public C4_ShopUI_PageScroller itemScroller;
    public C4_ShopUI_PageScroller bitScroller;
    public C4_ShopUI_PageScroller musicScroller;
    #endregion


    /// <summary>
    /// Start and end are matched only through ActivePage, so the page must stay the same between
    /// them for one scroller to receive both calls.
    /// </summary>
    public void StartScroll()
    {
        C4_ShopUI_PageSelection.Page currentPage = pageSelectionScript.ActivePage;
        switch (currentPage)
        {
            case C4_ShopUI_PageSelection.Page.Package:
                packageScroller.StartDirectMouseControl();
                break;
            case C4_ShopUI_PageSelection.Page.Item:
				itemScroller.StartDirectMouseControl();
				break;
            case C4_ShopUI_PageSelection.Page.Music:
                musicScroller.StartDirectMouseControl();
                break;
            case C4_ShopUI_PageSelection.Page.Bit:
                bitScroller.StartDirectMouseControl();
                break;
            default:
                break;
        }
    }

    public void EndScroll()
    {
        C4_ShopUI_PageSelection.Page currentPage = pageSelectionScript.ActivePage;
        switch (currentPage)
        {
            case C4_ShopUI_PageSelection.Page.Package:
                packageScroller.EndDirectMouseControl();
                break;
            case C4_ShopUI_PageSelection.Page.Item:
                itemScroller.EndDirectMouseControl();
                break;
            case C4_ShopUI_PageSelection.Page.Music:
                musicScroller.EndDirectMouseControl();
                break;
            case C4_ShopUI_PageSelection.Page.Bit:
                bitScroller.EndDirectMouseControl();
                break;
            default:
                break;
        }
    }
	/// <summary>
	/// Clears the vertical velocity of the scroller for the active page only.
	/// </summary>
	public void ResetVelocityY()
	{
		C4_ShopUI_PageSelection.Page currentPage = pageSelectionScript.ActivePage;
		switch (currentPage)
		{
		case C4_ShopUI_PageSelection.Page.Package:
			packageScroller.ResetVelocityY();
				break;
		case C4_ShopUI_PageSelection.Page.Item:
				itemScroller.ResetVelocityY();
			break;
		case C4_ShopUI_PageSelection.Page.Music:
			musicScroller.ResetVelocityY();
				break;
		case C4_ShopUI_PageSelection.Page.Bit:
			bitScroller.ResetVelocityY();
				break;
		default:
			break;
		}
	}
}
