/*
 * Holds the five overlays a song cover can show, one per lock type: rank requirement, download,
 * share, shop purchase and timed event. CFP_Cover.setInfo calls every overlay's setSongData, and
 * each one deactivates itself unless the type is its own, so at most one stays visible. Pressing
 * an overlay's icon opens a message box. The download and share overlays can then unlock the tile
 * by calling the cover's setInfo with a new type, which runs the same dispatch again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CFP_CoverType_Rank : MonoBehaviour {
    [SerializeField]
    CFP_Cover_IconBtn btn;

    [SerializeField]
    CNumberView rankNum;

	[SerializeField]
	Transform rankSP;

    public int rank;
	// Use this for initialization
	void Start () {
        btn.onPressed = delegate {
            // Formats the localized unlock message with the rank stored by the last setSongData.
            CUILayer.MessageBoxOK(string.Format(CMultiLangMgr.getString("_mess_unlock_by_up_rank"), this.rank));
        };
	}

    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {
        if (t != CSongList.SongType.FREE_NEED_RANK)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        // Pads the rank text to seven characters so the number view keeps a fixed width: rank 5
        // becomes 5 plus six spaces. A rank of eight or more digits would make Substring throw.
        string blank = "       ";


        string num = data.Rank.ToString();
        rankNum.number = num + blank.Substring(num.Length);

		// Shifts the rank label and number left as digits are added. Four to seven digits match no
		// case and keep the last positions.
		switch (num.Length) {
			case 1:
				rankSP.localPosition = new Vector3(-23.8f, -96.1f, 0);
				rankNum.transform.localPosition = new Vector3(275.5f, -93.4f, 0);
			break;
			case 2:
				rankSP.localPosition = new Vector3(-41, -96.1f, 0);
				rankNum.transform.localPosition = new Vector3(259, -93.4f, 0);
			break;
			case 3:
				rankSP.localPosition = new Vector3(-58, -96.1f, 0);
				rankNum.transform.localPosition = new Vector3(242, -93.4f, 0);
			break;
		}

        this.rank = data.Rank;
    }
}


public class CFP_CoverType_Download : MonoBehaviour
{
    [SerializeField]
    CFP_Cover_IconBtn btn;

    [SerializeField]
    CFP_Cover_Icon_Download downloadIcon;

	[SerializeField]
	CFP_Cover cover;

    /// <summary>
    /// True from the confirmed download until Update sees progress reach 1. Update polls only while
    /// it is set.
    /// </summary>
    bool downloading = false;

    CSongList.SongData songData;

	// Use this for initialization
	void Start ()
    {
        btn.onPressed = delegate
        {
            if (!this.downloading)
            {
                string mess = string.Format(CMultiLangMgr.getString("_mess_download_song"), this.songData.Name);
                CUILayer.MessageBox(mess, CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType mbat)
                {
                    if (mbat == CUI_MessageBox.MB_ActionType.YES)
                    {
                        this.downloading = true;
                        downloadIcon.SetView(false, 0, false);
                        // The completion callback is empty; completion is detected by polling
                        // progress in Update.
                        CGlobalMgr.AssetBundleManagerUI.songDownload(this.songData, delegate(CSongList.SongData sd, bool res)
                        {

                        });
                    }

                    mb.Dismiss();
                });
                
            }
        };
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (this.downloading && songData != null)
        {
            float progress = CGlobalMgr.AssetBundleManagerUI.SongDownloadProgress(this.songData);

            // Progress from 0 to 1 is shown as a truncated whole percent, so 0.456 shows 45.
            downloadIcon.SetView(false, (int)(100 * progress), true);

            if (progress >= 1)
            {
                this.downloading = false;
                // NONE hides every type overlay, this one included, and sets the cover to full
                // brightness.
                cover.setInfo(CSongList.SongType.NONE, this.songData);
                downloadIcon.gameObject.SetActive(false);

                if (this.songData.id == CSingleton<CFreePlaySceneMgr>.Instance.m_currentSong.id)
                {
                    // If this is the song currently chosen in the scene, shows the start overlay
                    // and replays the start button's show animation by hiding it first.
                    cover.startOverlay.SetActive(true);
                    cover.startBtn.Show(false, false);
                    cover.startBtn.Show(true, true);
                }
            }

            // Runs every frame while downloading and not yet done. If the package is available and
            // the song is no longer downloading, the tile is reset to DOWNLOAD, which also runs
            // setSongData again.
            else if (CPlayerInfo.checkPackageAvailable(this.songData.Package) && 
                    CGlobalMgr.AssetBundleManagerUI.IsSongDownloading(this.songData) == false
               )
            {
                cover.setInfo(CSongList.SongType.DOWNLOAD, this.songData);
            }

        }
	}

    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {

        if (t != CSongList.SongType.DOWNLOAD)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.songData = data;
        this.gameObject.SetActive(true);

        // A tile rebound to a song that is still downloading resumes the progress display instead
        // of offering the download again.
        if (CGlobalMgr.AssetBundleManagerUI.IsSongDownloading(data))
        {
            this.downloading = true;
            float progress = CGlobalMgr.AssetBundleManagerUI.SongDownloadProgress(this.songData);

            downloadIcon.SetView(false, (int)(100 * progress), false);
        }
        else
        {
            downloading = false;
            downloadIcon.SetView(true, 0, true);
        }
    }
}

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
        // Only the Android button is used; it is the one wired to the handler below.
        iOSBtn.gameObject.SetActive(false);
        AndBtn.gameObject.SetActive(true);

        btn = AndBtn;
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
        // On a successful share, records a finished SHARE purchase of a PACKAGE in the save data,
        // saves and reports an achievement. It then unlocks the tile: to NONE with the start
        // overlay if the song is already downloaded, otherwise to DOWNLOAD.
        FacebookBtn.onPressedEvent += delegate()
        {
            CFacebook.ShareLink(delegate(bool result)
                {
                    if (result)
                    {
                        CSaveFactory2.PurchaseRecord r = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                        CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(r);
                        r.ShopType = EShopType.SHARE;
                        r.Finished = true;
                        r.ItemType = EShopItemType.PACKAGE;
                        // The record's time doubles as its order id.
                        r.OrderID = r.Time.ToString();
                        r.ItemSku = "ShareToGetVol1";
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
        // Follows the same unlock steps as the other share button.
        TwitterBtn.onPressedEvent += delegate()
        {
            CTwitter.ShareLink(delegate(bool result)
            {
                if (result)
                {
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
        // Cancel just closes the share dialog.
        ShareCancel.onPressedEvent += delegate()
        {
            Dialog.SetActive(false);
        };
    }

    public void setSongData(CSongList.SongType t, CSongList.SongData data)
    {
        if (t != CSongList.SongType.SHARE_FB)
        {
            gameObject.SetActive(false);
            return;
        }
        songData = data;
        gameObject.SetActive(true);

    }
}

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

        // Uses the lock sprite of the package whose id matches. With several matches the last one
        // wins; with none, the previous sprite stays.
        for (int i = 0; i < CSongPackageList.g_packageList.packages.Count; i++)
        {
            if (CSongPackageList.g_packageList.packages[i].packageID == data.Package)
            {
                sp.sprite = CSongPackageList.g_packageList.packages[i].FPLockPackageSpriteDef;
            }
        }
        // Kept for the shop button, which opens this package directly.
        packageName = data.Package;
    }
}

public class CFP_CoverType_Time : MonoBehaviour
{
    [SerializeField]
    private CFP_Cover_IconBtn btn;

    [SerializeField]
    private CFP_EventSongTimer timer;

    /// <summary>
    /// Event start time shown in the locked message. It keeps its last value, or the default
    /// DateTime, when no event is found.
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

        // Looks up the event tied to this song; without one, neither the timer nor dt is updated.
        CEventManager.EventItem ev = CGlobalMgr.EventMgr.getEventInfoBySongId(data.id);
        if (ev != null)
        {
            timer.setTime(ev.timestarttime.Ticks);
            dt = ev.timestarttime;
        }
    }
}
