/*
 * Fills a player-profile screen from the save data: currencies, rank and experience bar, per-grade
 * counts over all regular and extra maps, total high score, last sync time, player id and
 * login-platform icon. reload runs in Start and on every OnEnable, so the screen is rebuilt from
 * the save each time it is shown. OnEnable also asks the code server to check its local records.
 * Start wires the buttons and the page switcher. The switcher only sets a target x offset, and
 * Update eases the pages container toward that offset.
 */
using System.Collections;
using UnityEngine;

public class CFP_FullPlayerInfo : MonoBehaviour {
    public CUI_Button back;
    public CUI_Button codeEntry;

    public CUI_TextField codeText;

    public CFP_AvatorFrame frame;

    public CUI_Button achievementBtn;

    public TextMesh lastSyncTime;
    public TextMesh playerid;

    public SpriteRenderer syncGooglePLay;
    public SpriteRenderer syncGameCenter;

    public CNumberView bits;
    public CNumberView frag;
    public CNumberView chip;
    public CNumberView rank;
    public CNumberView limit;
    public CNumberView exp;
    public RectTransform bar;
    public SpriteRenderer premium;
    public Sprite premiumOn;
    public Sprite premiumOff;

    public CNumberView ONum;
    public CNumberView YNum;
    public CNumberView XNum;
    public CNumberView SNum;
    public CNumberView ANum;
    public CNumberView BNum;
    public CNumberView CNum;
    public CNumberView DNum;

    public CNumberView TotalNum;
    public CNumberView TotalExp;

    public CFP_UIAnimation fpui;

    [SerializeField] private C4_PlayerInfoUI_PageSwitcher pageSwitcher;

    public Transform pages;
    /// <summary>
    /// X offset the pages container eases toward: 0, -1920 or -3840, set by the page-switcher
    /// handler in Start.
    /// </summary>
    float target;

    void OnEnable() {
        // The screen is recentred each time it is enabled, before its contents are refreshed from
        // the save.
        transform.localPosition = Vector3.zero;
        reload();
        // now connect to the code server to check the entry.
        CSingletonGlobal<CZenmelinCodeServer>.Instance.checkAllLocalRecord();
    }

    /// <summary>
    /// Saves first, then yields one frame before showing the frame's full content and playing the
    /// show animation, so the visual change lands a frame after the save call.
    /// </summary>
    IEnumerator backCorotine() {
        CGlobalMgr.SaveMgr.Save();
        yield return 0;
        frame.showFullPlayerContent(true);
        fpui.Show(1f, false);
    }

    // Use this for initialization
    void Start() {
        transform.localPosition = Vector3.zero;
        // Back shows the avatar at once; the save and UI restore follow in the coroutine.
        back.onPressedEvent += delegate() {
            CSingleton<CFP_Avator>.Instance.showAvator(true);
            StartCoroutine(backCorotine());
        };
        codeEntry.onPressedEvent += delegate() {
            CSingletonGlobal<CZenmelinCodeServer>.Instance.codeEntry(codeText.text);
        };

        achievementBtn.onPressedEvent += delegate() {
            CSocial.g_instance.openAchievements();
        };


        // Each page maps to one 1920-wide slot: Character is one slot left, Code two slots left,
        // and the enum's zero value is slot 0. Any other page leaves target as it was.
        pageSwitcher.onPageChangeWithNewPageInfo += delegate(C4_PlayerInfoUI_PageSwitcher.Page page) {
            if (page == C4_PlayerInfoUI_PageSwitcher.Page.Character) {
                target = -1920;
            } else if (page == C4_PlayerInfoUI_PageSwitcher.Page.Code) {
                target = -1920 * 2;
            } else if (page == default(C4_PlayerInfoUI_PageSwitcher.Page)) {
                target = 0;
            }
        };
        reload();
    }

    // Update is called once per frame
    void Update() {
        // Lerp with factor 10*deltaTime covers about a sixth of the remaining gap per frame at 60
        // fps, so it only nears the target; the snap below ends the motion once Approximately
        // reports equality.
        if (!Mathf.Approximately(pages.localPosition.x, target)) {
            pages.localPosition = Vector3.Lerp(pages.localPosition, new Vector3(target, 0, 0), 10 * Time.deltaTime);
            if (Mathf.Approximately(pages.localPosition.x, target)) {
                pages.localPosition = new Vector3(target, 0, 0);
            }
        }
    }

    void reload() {
        // get save data
        System.Action<CNumberView, int, int> dimPadding = delegate(CNumberView view, int start, int length) {
            for (int i = start; i < length; ++i) {
                view.digits[i].color = new Color(0.2f, 0.2f, 0.2f);
                view.digits[i].gameObject.SetActive(true);
            }
        };
        CSaveFactory2.SaveData saveData = CGlobalMgr.SaveMgr.saveData;

        bits.color = Color.white;
        bits.number = saveData.PlayerInfo.Bits.ToString();
        frag.color = Color.white;
        frag.number = saveData.LocalData.Frags.ToString();
        chip.color = Color.white;
        chip.number = saveData.LocalData.eventAssist.ToString();
        rank.color = Color.white;
        rank.number = saveData.PlayerInfo.Rank.ToString();
        limit.color = Color.white;
        limit.number = CGameSetting.getRankLimit().ToString();
        // Experience is taken as a fraction of the rank's delta. Vector2.Lerp clamps t to 0..1, so
        // the bar width stays between 61 and 490; a fraction of 0.5 gives 61 + 429*0.5 = 275.5.
        float percentage = (float)saveData.PlayerInfo.Experience / (float)CPlayerInfo.getDeltaExp(saveData.PlayerInfo.Rank);
        bar.sizeDelta = Vector2.Lerp(new Vector2(61f, 67f), new Vector2(490f, 67f), percentage);
        // Shows the signed difference between Experience and getDeltaExp(Rank), not the fraction
        // used for the bar.
        exp.number = (saveData.PlayerInfo.Experience - CPlayerInfo.getDeltaExp(saveData.PlayerInfo.Rank)).ToString();
        // Lifetime experience is the deltas of every completed rank plus current progress. At Rank
        // 3 that is getDeltaExp(1) + getDeltaExp(2) + Experience. It is held in a long to fit
        // large sums.
        long totalExperience = 0;
        for (int i = 1; i < saveData.PlayerInfo.Rank; ++i) {
            totalExperience += CPlayerInfo.getDeltaExp(i);
        }
        totalExperience += saveData.PlayerInfo.Experience;
        TotalExp.number = totalExperience.ToString();

        int O = 0;
        int X = 0;
        int Y = 0;
        int S = 0;
        int A = 0;
        int B = 0;
        int C = 0;
        int D = 0;
        int E = 0;
        long TotalScore = 0;
        // Grades come only from each map's high score. Every regular and extra map of every listed
        // song is counted, and each high score is added to TotalScore, which is a long.
        for (int sg = 0; sg < CSongList.songList.Songs.Count; ++sg) {
            CSongList.SongData song = CSongList.songList.Songs[sg];
            for (int j = 0; j < song.RegularMaps.Count; ++j) {
                // The map's save entry is looked up by the id from the song list, so the save must
                // hold an entry for every listed map id.
                CSaveFactory2.MapData mapdata = saveData.Maps[song.RegularMaps[j].id];
                TotalScore += mapdata.HighScore;
                EGameGrade grade = CGameSetting.getGrade(mapdata.HighScore);
                if (grade == EGameGrade.O) O++;
                if (grade == EGameGrade.Y) Y++;
                if (grade == EGameGrade.X) X++;
                if (grade == EGameGrade.S) S++;
                if (grade == EGameGrade.A) A++;
                if (grade == EGameGrade.B) B++;
                if (grade == EGameGrade.C) C++;
                if (grade == EGameGrade.D) D++;
                if (grade == EGameGrade.E) E++;
            }
            for (int j = 0; j < song.ExtraMaps.Count; ++j) {
                CSaveFactory2.MapData mapdata = saveData.Maps[song.ExtraMaps[j].id];
                TotalScore += mapdata.HighScore;
                EGameGrade grade = CGameSetting.getGrade(mapdata.HighScore);
                if (grade == EGameGrade.O) O++;
                if (grade == EGameGrade.Y) Y++;
                if (grade == EGameGrade.X) X++;
                if (grade == EGameGrade.S) S++;
                if (grade == EGameGrade.A) A++;
                if (grade == EGameGrade.B) B++;
                if (grade == EGameGrade.C) C++;
                if (grade == EGameGrade.D) D++;
                if (grade == EGameGrade.E) E++;
            }
        }
        ONum.color = Color.white;
        YNum.color = Color.white;
        XNum.color = Color.white;
        SNum.color = Color.white;
        ANum.color = Color.white;
        BNum.color = Color.white;
        CNum.color = Color.white;
        DNum.color = Color.white;
        TotalNum.color = Color.white;
        ONum.number = O.ToString();
        YNum.number = Y.ToString();
        XNum.number = X.ToString();
        SNum.number = S.ToString();
        ANum.number = A.ToString();
        BNum.number = B.ToString();
        CNum.number = C.ToString();
        DNum.number = D.ToString();
        TotalNum.number = TotalScore.ToString();
        // TotalNum is padded again to 12 further down; that later call dims every slot this one
        // does.
        dimPadding(TotalNum, TotalScore.ToString().Length, 10);
        dimPadding(ONum, O.ToString().Length, 3);
        dimPadding(YNum, Y.ToString().Length, 3);
        dimPadding(XNum, X.ToString().Length, 3);
        dimPadding(SNum, S.ToString().Length, 3);
        dimPadding(ANum, A.ToString().Length, 3);
        dimPadding(BNum, B.ToString().Length, 3);
        dimPadding(CNum, C.ToString().Length, 3);
        dimPadding(DNum, D.ToString().Length, 3);
        dimPadding(TotalNum, TotalScore.ToString().Length, 12);
        dimPadding(rank, saveData.PlayerInfo.Rank.ToString().Length, 3);
        dimPadding(limit, CGameSetting.getRankLimit().ToString().Length, 3);
        dimPadding(TotalExp, totalExperience.ToString().Length, 12);

        // process premium string
        if (CPlayerInfo.isFullVersion()) {
            premium.sprite = premiumOn;
        } else {
            premium.sprite = premiumOff;
        }

        // Last sync time
        System.Action<long> SyncTime = delegate(long t) {
            if (t == 0) {
                lastSyncTime.text = "- - - - - - - - - -";
            } else {
                lastSyncTime.text = string.Format("{0:dd/MM/yyyy HH:mm:ss}", System.DateTime.FromBinary(t));
            }
        };

        // The later of the two upload stamps is shown, compared as raw long values.
        long lastSync = saveData.LocalData.LastUploadrecord;
        if (saveData.LocalData.LastUploadPlayerInfo > saveData.LocalData.LastUploadrecord) {
            lastSync = saveData.LocalData.LastUploadPlayerInfo;
        }
        SyncTime(lastSync);

        // An empty id leaves the text as it already was.
        if (!string.IsNullOrEmpty(saveData.LocalData.id)) {
            playerid.text = saveData.LocalData.id;
        }

        // Platform icons are only switched on here, never off, so an icon activated by an earlier
        // reload stays visible.
        if (saveData.LocalData.LoginType == saveData.LocalData.LoginType_Google) {
            syncGooglePLay.gameObject.SetActive(true);
        }
        if (saveData.LocalData.LoginType == saveData.LocalData.LoginType_GameCenter) {
            syncGameCenter.gameObject.SetActive(true);
        }
    }
}
