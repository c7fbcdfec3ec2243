/*
 * Shows a song's cover in two steps. setCover uses a cached image at once, or shows the song's
 * small asset cover dimmed and restarts a delay timer. After the delay, Update asks
 * CFP_SongAssetMgr for the full image, and coverLoaded swaps it in and fades the placeholder out
 * through Animate. setInfo hands the song's lock type to the five type widgets and tints the
 * cover.
 */
using UnityEngine;
using UnityEngine.UI;

public class CFP_Cover : CAnim{
	
	public SpriteRenderer cover;
	public SpriteRenderer smCover;
	public GameObject startOverlay;

    public bool canLoadCover = false;
    public int loadCoverProity = 0;

    public CFP_CoverType_Rank typeFree;
    public CFP_CoverType_Time typeTime;
    public CFP_CoverType_Shop typeShop;
    public CFP_CoverType_Share typeShare;
    public CFP_CoverType_Download typeDownload;

	public CFP_SongAssetMgr assetMgr;

    public CFP_StartBtn_Anim startBtn;
	CSongList.SongData currentSD = null;

    float timerToLoadLimit = 0.2f;
    /// <summary>
    /// Delay before requesting the full cover. Awake sets the limit to 0.3 for priority 0 and 0.4
    /// otherwise, and starts the timer at the limit.
    /// </summary>
    float timerToLoad = 0.3f;

    void Awake()
    {
        smCover.color = new Color(0.3f, 0.3f, 0.3f);
        if (loadCoverProity == 0)
        {
            timerToLoadLimit = 0.3f;
        }else
        {
            timerToLoadLimit = 0.4f;
        }
        this.timerToLoad = timerToLoadLimit;
    }

	void OnEnable () {
		this.length = 0.3f;

	}
	
	// Update is called once per frame
	void Update () {
        AnimUpdate();

        // A cache miss in setCover sets the timer to 0, so the request goes out once the timer
        // passes the limit, about 0.3 later for priority 0. The timer is then clamped back to the
        // limit.
        if (this.timerToLoad > timerToLoadLimit)
        {
            this.timerToLoad = timerToLoadLimit;

            if (currentSD != null)
            {
                assetMgr.loadCover(currentSD, this, loadCoverProity);
            }
        }
        else
        {
            this.timerToLoad += Time.deltaTime;
        }
	}

	public override void Animate ()
	{
		if (inside (0, 0.3f)) {
			Color c = smCover.color;
			c.a = 1 -t;
			smCover.color = c;
		}

	}

    public void coverLoaded(Sprite sp, CSongList.SongData data)
    {
        // Results for a song this tile no longer shows are dropped.
        if (data == this.currentSD)
        {
            cover.sprite = sp;
            this.animateSpeed = 1;
        }
    }

	public void setCover(CSongList.SongData data){

		this.currentSD = data;

		Sprite smSprite = assetMgr.getCoverFromCache(data, false);

		if (smSprite != null) {
			cover.sprite = smSprite;
			smCover.sprite = null;
		} else {

			smCover.sprite = data.Asset.m_cover;
			smCover.color = new Color(.4f, .4f, .4f);
			this.timer = 0;
			this.animateSpeed = -1;
		
            this.timerToLoad = 0;
		}
	}

	public void setInfo(CSongList.SongType t, CSongList.SongData data){
		this.currentSD = data;

        typeDownload.setSongData(t, data);
        typeFree.setSongData(t, data);
        typeShop.setSongData(t, data);
        typeShare.setSongData(t, data);
        typeTime.setSongData(t, data);

		switch (t) {
		case CSongList.SongType.FREE:
		case CSongList.SongType.FREE_NEED_RANK:
		case CSongList.SongType.PURCHASE:
		case CSongList.SongType.SHARE_FB:
		case CSongList.SongType.HIDDEN:
        case CSongList.SongType.TIME:
			// Locked types dim the cover. DOWNLOAD is not listed, so it keeps the current tint.
			cover.color = new Color(0.3f, 0.3f, 0.3f);
			break;
		case CSongList.SongType.NONE:
			cover.color = new Color(1, 1, 1);
			break;
		}
	}

}
