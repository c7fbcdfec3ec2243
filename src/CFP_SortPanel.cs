/*
 * Runs the free-play sort menu. The top, bottom and back buttons scroll the song list or close the
 * panel. Each sort button click goes through BtnSetSortType, which stores the sort in the
 * CFreePlaySceneMgr singleton, re-sorts the songs and refreshes every button's arrows. SetVisible
 * drives CFP_SortPanelAnim, and when closing, that animation calls OnSetVisible(false) back to
 * hide the objects.
 */
using UnityEngine;

public class CFP_SortPanel : MonoBehaviour {
    public CFP_SongList songlist;
    public CFP_SortBtn btn;
    public CFP_SortPanelBtn[] sortBtns;
    public Transform selector;
    public CUI_Button toTop;
    public CUI_Button toButtom;
    public CUI_Button backBtn;
    public GameObject titleBtn;
    public CFP_SongMove_Float songListMove;
    public CFP_Avator avator;
    public CFP_SortPanelAnim anim;
    private Transform selectorToLoc;
    private float heightOffset = -80;
    private float widthOffset = -19.114391f;

    /// <summary>
    /// Call this once, because each call adds another handler to each of the three buttons.
    /// </summary>
    public void SetUp() {
        toTop.onPressedEvent += delegate() {
            songListMove.GoTo(0);
        };

        toButtom.onPressedEvent += delegate() {
            songListMove.GoTo(CSingleton<CFreePlaySceneMgr>.Instance.m_songs.Count-1);
        };

        backBtn.onPressedEvent += delegate() {
            SetVisible(false);
        };
    }

    public void BtnSetSortType(EFreePlaySort type, bool sortAscend) {
        CSingleton<CFreePlaySceneMgr>.Instance.sortType = type;
        CSingleton<CFreePlaySceneMgr>.Instance.sortAscend = sortAscend;
        CSingleton<CFreePlaySceneMgr>.Instance.SortSong(type, sortAscend);
        for(int x=0; x<sortBtns.Length; x++)
        {
            sortBtns[x].SetView(type, sortAscend);
        }
        btn.SetView(CSingleton<CFreePlaySceneMgr>.Instance.sortType);
        // This indexes sortBtns by the enum value, so the array must be ordered like
        // EFreePlaySort.
        SelectorTo(sortBtns[(int)type].transform);
    }

    void SelectorTo(Transform loc) {
        selectorToLoc = loc;
    }

    private void Update() {
        if(selectorToLoc != null && Vector3.Distance(selector.localPosition, selectorToLoc.localPosition) > 0.01f) {
            // The selector moves a fixed share of the remaining gap each frame: at 60 fps,
            // 10*deltaTime is about 0.17, and it stops within 0.01.
            selector.localPosition = Vector3.Lerp(selector.localPosition, selectorToLoc.localPosition, 10*Time.deltaTime);
        }

        songListMove.m_songListDisappearWhenStationary = false;
    }

    public void Cancel() {
        SetVisible(false);
    }

    /// <summary>
    /// Opening activates the objects first and then plays forward. Closing only reverses the
    /// animation, which hides the objects once it runs back near zero.
    /// </summary>
    public void SetVisible(bool vis) {
        if (vis) {
            anim.animateSpeed = 1;
            OnSetVisible(true);
        } else {
            anim.animateSpeed = -1;
        }
    }

    public void OnSetVisible(bool vis) {
        titleBtn.SetActive(!vis);
        avator.gameObject.SetActive(!vis);
        backBtn.gameObject.SetActive(vis);
        gameObject.SetActive(vis);
    }
}
