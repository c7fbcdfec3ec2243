using UnityEngine;

/// <summary>
/// Shows one of the four shop pages and switches by the page tabs. A hidden page is moved off
/// screen, so its rows are culled while its manager keeps running.
/// </summary>
public class C4_ShopUI_PageSelection : CSingleton<C4_ShopUI_PageSelection>
{
    public enum Page
    {
        Package, Item, Music, Bit
    }

    // Both in Page order.
    public Transform[] pages;
    public CUI_Button[] pageButtons;
    public float hiddenPageX = 4000f;

    private Page activePage;
    public Page ActivePage
    {
        get
        {
            return activePage;
        }
        set
        {
            activePage = value;
            for (int i = 0; i < pages.Length; i++)
            {
                Vector3 pos = pages[i].localPosition;
                pos.x = (i == (int)value) ? 0 : hiddenPageX;
                pages[i].localPosition = pos;
            }
        }
    }

    void Start()
    {
        for (int i = 0; i < pageButtons.Length; i++)
        {
            Page page = (Page)i;
            pageButtons[i].onPressedEvent += () => ActivePage = page;
        }
        ActivePage = activePage;
    }

    public void SetEnableSwitchPage(bool enable)
    {
        foreach (CUI_Button button in pageButtons)
        {
            button.setEnable(enable);
        }
    }
}
