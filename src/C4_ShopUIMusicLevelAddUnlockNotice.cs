/*
 * Turns a brief press on a song-level object into a click callback, while a longer press only
 * drags the page. Mouse down records the time and starts the scroller's direct control. Mouse up
 * ends that control and, if the press was short enough and a handler is set, reports the song UID
 * and this object's difficulty.
 */
using UnityEngine;

public class C4_ShopUIMusicLevelAddUnlockNotice : MonoBehaviour
{
    public struct ClickedSongData
    {
        public string songUID;
        public EMapLevelName difficulty;
    }


    public C4_ShopUI_PageScroller pageToScroll;
    public System.Action<ClickedSongData> OnMusicLevelClick;
    public C4_ShopUI_MusicHolderManager musicHolderManager;
    public EMapLevelName songLevel;

    private float startHoldTime;
    public float holdTimeThresholdAsClick = 0.12f;   //max holdtime interval that is loosely considered as a click

    void OnMouseDown()
    {
        startHoldTime = Time.time;
        pageToScroll.StartDirectMouseControl();
    }

    void OnMouseUp()
    {
        pageToScroll.EndDirectMouseControl();
        // With the default threshold of 0.12, a press held 0.08 s counts as a click, while one
        // held 0.3 s is treated only as a drag.
        float tmpHoldTime = Time.time - startHoldTime;
        if (tmpHoldTime < holdTimeThresholdAsClick
            && OnMusicLevelClick != null)
        {
            ClickedSongData data = new ClickedSongData();
            data.songUID = musicHolderManager.musicDataHolder.musicDataScriptableObject.UID;
            data.difficulty = songLevel;

            OnMusicLevelClick(data);
        }
    }
}
