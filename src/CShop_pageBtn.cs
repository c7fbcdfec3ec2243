/*
 * Wires the shop's page buttons. Store toggles the page menu. Normal opens regular free play
 * unless the shop scene is blocking actions. Special shows a locked-event message. Extra needs a
 * player rank of at least 20 and resets the song and level counters before loading the extra page.
 */
using UnityEngine;

public class CShop_pageBtn : MonoBehaviour {

    public CUI_PageBtn pageBtn;
    public CUI_Button store;
    public CUI_Button normal;
    public CUI_Button extra;
    public CUI_Button special;

    void Start() {
        store.onPressedEvent += delegate() {
            pageBtn.visible = !pageBtn.visible;
        };
        normal.onPressedEvent += delegate() {
			if (CSingleton<CShopSceneMgr>.Instance.m_actionBlock){
				return;
			}
            CGlobalMgr.FreePlay.load(CSingleton<CShopSceneMgr>.InstanceGameObject, EFreePlayPage.REGULAR, null, false, null);
        };
        special.onPressedEvent += delegate() {
			CUILayer.MessageBoxOK( CMultiLangMgr.getString( "_mess_lock_event" ) );
        };
        extra.onPressedEvent += delegate() {
			if (CSingleton<CShopSceneMgr>.Instance.m_actionBlock){
				return;
			}
            // For example, a rank of 19 only shows the locked-extra message.
            if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank >= 20) {
                CGlobalMgr.FreePlay.get().songCounter = 0;
                CGlobalMgr.FreePlay.get().levelCounter = 0;
                CGlobalMgr.FreePlay.load(CSingleton<CShopSceneMgr>.InstanceGameObject, EFreePlayPage.EXTRA, null, false, null);
            }
            else {
				CUILayer.MessageBoxOK( CMultiLangMgr.getString( "_mess_lock_extra" ) );
            }
        };
    }

    /// <summary>
    /// Hides the page button menu.
    /// </summary>
    void UIMinimun() {
        pageBtn.setVisible(false);
    }
}
