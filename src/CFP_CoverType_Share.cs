using UnityEngine;

/// <summary>
/// Lock overlay for songs unlocked by sharing; a successful share writes a finished SHARE purchase
/// record, saves it and swaps the cover to playable or downloadable.
/// </summary>
public class CFP_CoverType_Share : MonoBehaviour
{

    [SerializeField]
    private CFP_Cover_IconBtn AndBtn;
    [SerializeField]
    private CFP_Cover_IconBtn iOSBtn;
    [SerializeField]
    private GameObject Dialog;
    [SerializeField]
    private CUI_Button FacebookBtn;
    [SerializeField]
    private CUI_Button TwitterBtn;
    [SerializeField]
    private CUI_Button ShareCancel;
    [SerializeField]
    private CFP_Cover cover;

    private CFP_Cover_IconBtn btn;

    private CSongList.SongData songData;

    void Start()
    {
        // Only the Android-style button is ever shown and wired; iOSBtn stays hidden.
        iOSBtn.gameObject.SetActive(false);
        AndBtn.gameObject.SetActive(true);

        btn = AndBtn;
        // Assigned with =, so this is the button's only press handler; the share dialog opens only
        // after a YES answer.
        btn.onPressed = delegate()
        {
            CUILayer.MessageBox(CMultiLangMgr.getString("_mess_unlock_by_share"),
                CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes)
                {
                    if (yes == CUI_MessageBox.MB_ActionType.YES)
                    {
                        Dialog.SetActive(true);
                    }
                    mb.Dismiss();
                }
            );
        };
        FacebookBtn.onPressedEvent += delegate()
        {
            CFacebook.ShareLink(delegate(bool result)
                {
                    if (result)
                    {
                        // The record is added to the list before its fields are filled, so the
                        // fields must be set before Save below or the saved record is blank.
                        CSaveFactory2.PurchaseRecord r = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                        CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(r);
                        r.ShopType = EShopType.SHARE;
                        r.Finished = true;
                        r.ItemType = EShopItemType.PACKAGE;
                        // The record's own timestamp doubles as its order id.
                        r.OrderID = r.Time.ToString();
                        r.ItemSku = "ShareToGetVol1";
                        r.Content = "Phase1Share";

                        CGlobalMgr.SaveMgr.Save();

                        CSocial.g_instance.reportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

                        // A song already on the device becomes playable at once; otherwise the
                        // cover switches to the download state first.
                        if (CGlobalMgr.AssetBundleManagerUI.IsSongDownloaded(songData))
                        {
                            cover.startOverlay.SetActive(true);
                            cover.setInfo(CSongList.SongType.NONE, songData);
                        }
                        else
                        {
                            cover.setInfo(CSongList.SongType.DOWNLOAD, songData);
                        }
                    }
                }
            );

        };
        TwitterBtn.onPressedEvent += delegate()
        {
            CTwitter.ShareLink(delegate(bool result)
            {
                if (result)
                {
                    // Same unlock as the Facebook path, except that ItemSku is left unset here.
                    CSaveFactory2.PurchaseRecord r = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                    CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(r);
                    r.ShopType = EShopType.SHARE;
                    r.Finished = true;
                    r.ItemType = EShopItemType.PACKAGE;
                    r.OrderID = r.Time.ToString();
                    r.Content = "Phase1Share";

                    CGlobalMgr.SaveMgr.Save();

                    CSocial.g_instance.reportAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

                    if (CGlobalMgr.AssetBundleManagerUI.IsSongDownloaded(songData))
                    {
                        cover.startOverlay.SetActive(true);
                        cover.setInfo(CSongList.SongType.NONE, songData);
                    }
                    else
                    {
                        cover.setInfo(CSongList.SongType.DOWNLOAD, songData);
                    }
                }
            }
            );
        };
        ShareCancel.onPressedEvent += delegate()
        {
            Dialog.SetActive(false);
        };
    }

    /// <summary>
    /// Each cover type hides itself unless the song type is its own, so the parent can call every
    /// type with the same arguments.
    /// </summary>
    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {
        if (t != CSongList.SongType.SHARE_FB)
        {
            gameObject.SetActive(false);
            return;
        }
        // songData is stored only for SHARE_FB songs; the share callbacks read it later.
        songData = data;
        gameObject.SetActive(true);

    }
}

/// <summary>
/// Lock overlay for songs sold in a shop package; pressing it offers to open that package.
/// </summary>
public class CFP_CoverType_Shop : MonoBehaviour
{
    [SerializeField]
    private CFP_Cover_IconBtn btn;

    [SerializeField]
    private SpriteRenderer sp;
    public string packageName;

    void Start()
    {
        btn.onPressed = delegate()
        {
            CUILayer.MessageBox(CMultiLangMgr.getString("_mess_go_to_shop"),
                CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes)
                {
                    if (yes == CUI_MessageBox.MB_ActionType.YES)
                    {
                        //直接跳單品購買
                        CGlobalMgr.Shop.loadAndOpenPackage(CFreePlaySceneMgr.InstanceGameObject, null, null, packageName);
                    }
                    mb.Dismiss();
                }
            );
        };
    }

    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {
        if (t != CSongList.SongType.PURCHASE)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // No break, so if several packages share the ID the last match sets the sprite; with no
        // match the sprite keeps its old value.
        for (int i = 0; i < CSongPackageList.g_packageList.packages.Count; i++)
        {
            if (CSongPackageList.g_packageList.packages[i].packageID == data.Package)
            {
                sp.sprite = CSongPackageList.g_packageList.packages[i].FPLockPackageSpriteDef;
            }
        }
        packageName = data.Package;
    }
}

/// <summary>
/// Lock overlay for songs that unlock when an event starts; shows a countdown to the start time.
/// </summary>
public class CFP_CoverType_Time : MonoBehaviour
{
    [SerializeField]
    private CFP_Cover_IconBtn btn;

    [SerializeField]
    private CFP_EventSongTimer timer;

    /// <summary>
    /// Stays at the default DateTime when no event matches the song, and the message box then shows
    /// that value.
    /// </summary>
    private System.DateTime dt = new System.DateTime();

    void Start()
    {
        btn.onPressed = delegate()
        {
            CUILayer.MessageBoxOK(System.String.Format(CMultiLangMgr.getString("_mess_event_unlock_time"), dt));
        };
    }

    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {
        if (t != CSongList.SongType.TIME)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        CEventManager.EventItem ev = CGlobalMgr.EventMgr.getEventInfoBySongId(data.id);
        if (ev != null)
        {
            timer.setTime(ev.timestarttime.Ticks);
            dt = ev.timestarttime;
        }
    }
}
