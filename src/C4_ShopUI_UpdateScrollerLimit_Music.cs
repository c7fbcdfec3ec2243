/*
 * Every frame, sets the music page scroller's range from the current row count. The upper limit is
 * 0 and the lower limit is minus the y of the row just past the last.
 */
using UnityEngine;

public class C4_ShopUI_UpdateScrollerLimit_Music : MonoBehaviour 
{
    public C4_ShopUI_PageScroller scrollerScript;
    public C4_ShopUI_MusicPageManager musicPagemanager;

	// Update is called once per frame
	void Update () 
    {
        scrollerScript.upperLimit = 0;
        scrollerScript.lowerLimit = -C4_ShopUI_Utility.GetWorldHeight(musicPagemanager.concreteBuyableScriptableObjectList.Length);
        // One row would give -GetWorldHeight(1) = -306. It is replaced by the two-row value,
        // -GetWorldHeight(2) = 10.
        if (musicPagemanager.concreteBuyableScriptableObjectList.Length == 1)
        {
            scrollerScript.lowerLimit = -C4_ShopUI_Utility.GetWorldHeight(2);
        }
	}
}
