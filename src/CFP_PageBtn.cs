/*
 * Free-play page menu. Start hides the page panel and greys the button of the current page, then
 * SetUpButtons wires the handlers. The regular, extra and event buttons reset the song and level
 * counters and reload free play on that page. They do nothing when that page is already open or
 * the scene manager's m_actionBlock is set, and extra also requires rank 20. Menu toggles the
 * panel and swaps which new-event icon shows. Store sets the block and opens the shop.
 */
using UnityEngine;

public class CFP_PageBtn : MonoBehaviour {
    public CUI_PageBtn pageBtn;
    public CUI_Button menuBtn;
    public CUI_Button normal;
    public CUI_Button extra;
    public CUI_Button special;
    public CUI_Button store;
    public AudioClip clickSound;
    public AudioClip BlockSound;
    public GameObject NewIcon_Menu;
    public GameObject NewIcon_Event;
    // Use this for initialization
    void Start() {
        pageBtn.setVisible(false);
        // Half-grey marks the page already open.
        if (CGlobalMgr.FreePlay.get().pageType == EFreePlayPage.EVENT) {
            special.sp.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        }
        if (CGlobalMgr.FreePlay.get().pageType == EFreePlayPage.REGULAR) {
            normal.sp.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        }
        if (CGlobalMgr.FreePlay.get().pageType == EFreePlayPage.EXTRA) {
            extra.sp.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        }
        SetUpButtons();

    }
    private void SetUpButtons() {
        //add new icon
        if (CGlobalMgr.EventMgr.getEvent().Count > 0) {
            if (NewIcon_Menu != null) {
                NewIcon_Menu.SetActive(true);
            }
            if (NewIcon_Event != null) {
                NewIcon_Event.SetActive(false);
            }
        } else {
            if (NewIcon_Menu != null) {
                // Without events both icons are destroyed. Unity then treats them as null, so the
                // later null checks skip them.
                Destroy(NewIcon_Menu);
            }
            if (NewIcon_Event != null) {
                Destroy(NewIcon_Event);
            }
        }

        special.onPressedEvent += delegate() {
            if (CGlobalMgr.FreePlay.get().pageType != EFreePlayPage.EVENT) {
                if (!CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock) {
                    // Counters reset before loading, so the new page opens at its first song and
                    // level.
                    CGlobalMgr.FreePlay.get().songCounter = 0;
                    CGlobalMgr.FreePlay.get().levelCounter = 0;
                    CGlobalMgr.FreePlay.load(CSingleton<CFreePlaySceneMgr>.InstanceGameObject, EFreePlayPage.EVENT);
                    CSFX_Mgr.Play(clickSound, 1);
                }
            }
        };

        extra.onPressedEvent += delegate() {
            if (CGlobalMgr.FreePlay.get().pageType != EFreePlayPage.EXTRA) {
                if (!CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock) {
                    // Extra unlocks at rank 20. Below that, a lock message and the block sound
                    // play and the page stays as it is.
                    if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank >= 20) {
                        CGlobalMgr.FreePlay.get().songCounter = 0;
                        CGlobalMgr.FreePlay.get().levelCounter = 0;
                        CGlobalMgr.FreePlay.load(CSingleton<CFreePlaySceneMgr>.InstanceGameObject, EFreePlayPage.EXTRA);
                        CSFX_Mgr.Play(clickSound, 1);

                    } else {
                        CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_lock_extra"));
                        CSFX_Mgr.Play(BlockSound, 1);
                    }
                }
            }
        };

        normal.onPressedEvent += delegate() {
            if (CGlobalMgr.FreePlay.get().pageType != EFreePlayPage.REGULAR) {
                if (!CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock) {
                    CGlobalMgr.FreePlay.get().songCounter = 0;
                    CGlobalMgr.FreePlay.get().levelCounter = 0;
                    CGlobalMgr.FreePlay.load(CSingleton<CFreePlaySceneMgr>.InstanceGameObject, EFreePlayPage.REGULAR);
                    CSFX_Mgr.Play(clickSound, 1);

                }
            }
        };

        menuBtn.onPressedEvent += delegate() {
            // Visibility is read before it is toggled: closing the panel brings back the menu
            // icon, and opening it shows the event icon instead.
            if (pageBtn.visible) {
                if (NewIcon_Menu != null) {
                    NewIcon_Menu.SetActive(true);
                }
                if (NewIcon_Event != null) {
                    NewIcon_Event.SetActive(false);
                }
            } else {
                if (NewIcon_Menu != null) {
                    NewIcon_Menu.SetActive(false);
                }
                if (NewIcon_Event != null) {
                    NewIcon_Event.SetActive(true);
                }
            }
            pageBtn.visible = !pageBtn.visible;
            CSFX_Mgr.Play(clickSound, 1);
        };

        store.onPressedEvent += delegate() {
            if (!CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock) {
                // The block is raised before the shop opens, which stops page buttons and repeat
                // store presses. Nothing in this file clears it.
                CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock = true;
                CGlobalMgr.Shop.loadAndOpenPackage(CSingleton<CFreePlaySceneMgr>.InstanceGameObject, null, null, string.Empty);
                CSFX_Mgr.Play(clickSound, 1);
            }

        };
    }

    /// <summary>
    /// Hides the page panel when the object passed in is any object other than this component.
    /// </summary>
    private void FreePlayUIClear(Object obj) {
        if (obj != this) {

            pageBtn.setVisible(false);
        }
    }
}
