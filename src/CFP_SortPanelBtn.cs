/*
 * A sort menu entry. Clicking it sets its sort type through the panel and plays a click sound, and
 * SetView shows its up or down arrow only while its type is the active one.
 */
using UnityEngine;

public class CFP_SortPanelBtn : MonoBehaviour {
    public CFP_SortPanel sortPanel;
    public SpriteRenderer up_sp;
    public SpriteRenderer down_sp;
    public EFreePlaySort sortType;
    public CUI_Button button;

    public AudioClip m_clickSong;
    private void Start() {
        button.onPressedEvent += delegate() {
        };
    }

    public void OnMouseDown() {
        // A new type always starts ascending, and clicking the active type again flips the
        // direction.
        if(CSingleton<CFreePlaySceneMgr>.Instance.sortType!=sortType){
            sortPanel.BtnSetSortType(sortType, true);
        }else{
            sortPanel.BtnSetSortType(sortType, !CSingleton<CFreePlaySceneMgr>.Instance.sortAscend);
        }
        CSFX_Mgr.Play(m_clickSong, 1);
    }

    public void SetView(EFreePlaySort type, bool sortAscend) {
        if (type != sortType) {
            up_sp.gameObject.SetActive(false);
            down_sp.gameObject.SetActive(false);
        } else {
            if (sortAscend) {
                up_sp.gameObject.SetActive(true);
                down_sp.gameObject.SetActive(false);
            } else {
                up_sp.gameObject.SetActive(false);
                down_sp.gameObject.SetActive(true);
            }
        }
    }
}
