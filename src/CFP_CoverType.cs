using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay for songs that need a player rank; tapping it shows the rank needed to unlock.
/// </summary>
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

        // Pads the number to 7 characters. A rank of more than 7 digits would make Substring
        // throw.
        string blank = "       ";


        string num = data.Rank.ToString();
        rankNum.number = num + blank.Substring(num.Length);

		// Offsets are tuned for 1 to 3 digits; longer ranks keep the last set positions.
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


/// <summary>
/// Overlay for songs that must be downloaded; it shows a prompt, then progress.
/// </summary>
public class CFP_CoverType_Download : MonoBehaviour
{
    [SerializeField]
    CFP_Cover_IconBtn btn;

    [SerializeField]
    CFP_Cover_Icon_Download downloadIcon;

	[SerializeField]
	CFP_Cover cover;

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
                        // The completion callback is empty; finishing is detected by polling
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

            // Progress 0.456 shows as 45; the cast truncates.
            downloadIcon.SetView(false, (int)(100 * progress), true);

            // When the download is done, the tile switches to playable. The start button is
            // replayed only if this song is the one currently selected.
            if (progress >= 1)
            {
                this.downloading = false;
                cover.setInfo(CSongList.SongType.NONE, this.songData);
                downloadIcon.gameObject.SetActive(false);

                if (this.songData.id == CSingleton<CFreePlaySceneMgr>.Instance.m_currentSong.id)
                {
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

        // When the tile is reused mid-download, it resumes showing progress instead of the
        // download button.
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
