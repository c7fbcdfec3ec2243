/*
 * Runs one play session of a song: it loads a map asset, builds the note regions for it, keeps the
 * audio and a bar-position clock in step, and turns judged notes into HP, combo, score and a
 * per-note score map. Awake sets up the clocks and counters. Start launches load(), which sets the
 * timing windows, calls setMapAsset and then starts playback through setPlaying and resume. Each
 * frame, Update checks whether the audio has ended and calls playUpdate, which pushes the current
 * bar time to every region. The public pad, mixer and piano handlers update the counters, and
 * audio end or HP reaching zero leads to endGame or gameOver and the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CMapPlayer : CSingleton<CMapPlayer>
{
    /// <summary>
    /// One point of the per-note score map. CompareTo orders by time only, so a sort lines entries
    /// up by note time. Equals also requires the same value.
    /// </summary>
    public class ScoreMapUnit : IEquatable<ScoreMapUnit>, System.IComparable<ScoreMapUnit>
    {
        public float time;
        public float value;

        public int CompareTo(ScoreMapUnit other)
        {
            return this.time.CompareTo(other.time);
        }

        public bool Equals(ScoreMapUnit other)
        {
            return time == other.time && value == other.value;
        }
    }

    private const float PREFECT_TIME_HARD = 0.0390625f;// 1.5/48
    private const float GOOD_TIME_HARD = 0.1015625f;//4/48
    private const float MISS_TIME_HARD = 0.15625f;//6/48

    private const float PREFECT_TIME_NORMAL = 0.0390625f;// 1.5/48
    private const float GOOD_TIME_NORAML = 0.125f;//4.8/48
    private const float MISS_TIME_NORMAL = 0.15625f;//6/48

    private const float PREFECT_TIME_BASIC = 0.0625f;//3/48 
    private const float GOOD_TIME_BASIC = 0.125f;//6/48
    private const float MISS_TIME_BASIC = 0.15625f;//7.5/48

    public static int TOTAL_NOTES = 0;

    /// <summary>
    /// XOR key for the perfect, good, miss and score counters. Each counter's backing field holds
    /// value ^ lockA, so reads and writes must go through the matching property.
    /// </summary>
    [SerializeField]
    private int lockA = -25480540;
    /// <summary>
    /// XOR key for HP, combo and combo peak, used in the same way as lockA.
    /// </summary>
    [SerializeField]
    private int lockB = 254050;
    
    [HideInInspector]
    public Sprite m_cover;
    /// <summary>
    /// Filled by the hit handlers with 1 for perfect, 0.6 for good and 0 for miss, keyed by the
    /// note's map time. It is in judging order, not sorted.
    /// </summary>
    public List<ScoreMapUnit> m_scoreMap = new List<ScoreMapUnit>();

    /// <summary>
    /// Held in CGlobalMgr.MapPlayer rather than on this object. Assigning it also rebuilds the
    /// regions and note lists through setMapAsset.
    /// </summary>
    public CMapAsset m_mapAsset
    {
        get
        {
            return CGlobalMgr.MapPlayer.get().m_asset;
        }
        set
        {
            CGlobalMgr.MapPlayer.get().m_asset = value;
            setMapAsset(value);
        }
    }
    /// <summary>
    /// Set in load() as mode speed / bars per minute * 45. For example, speed 1 at 45 bars per
    /// minute gives 1.
    /// </summary>
    public static float DROP_SPEED = 1f;

    /// <summary>
    /// Shared timing windows. load() overwrites them with per-level presets and setMapAsset then
    /// scales them by tempo, so these initial values only last until a map loads.
    /// </summary>
    public static float PREFECT_TIME = 30f / 960;
    public static float GOOD_TIME = 90f / 960;
    public static float MISS_TIME = 150f / 960;
    /// <summary>
    /// Created on first read if the global holder has none, so callers never get null here.
    /// </summary>
    public CMP_Mode m_mode
    {
        get
        {
            CMP_Mode m = CGlobalMgr.MapPlayer.get().m_mode;
            if (m == null)
            {
                CGlobalMgr.MapPlayer.get().m_mode = new CMP_Mode();
            }
            return CGlobalMgr.MapPlayer.get().m_mode;
        }
        set
        {
            CGlobalMgr.MapPlayer.get().m_mode = value;
        }
    }
  
#region not save-----
   
    /// <summary>
    /// The _not_ fields default to 0, which decodes to the key itself rather than zero. Awake
    /// therefore writes every counter through its property before play.
    /// </summary>
    private int _not_num_perfect;
    private int _num_Perfect
    {
        get { return _not_num_perfect ^ lockA; }
        set { _not_num_perfect = value ^ lockA; }
    }

    private int _not_num_good;
    private int _num_Good {
        get { return _not_num_good ^ lockA; }
        set { _not_num_good = value ^ lockA; }
    }

    private int _not_num_miss;
    private int _num_Miss
    {
        get { return _not_num_miss ^ lockA; }
        set { _not_num_miss = value ^ lockA; }
    }

    private int _not_score;
    private int _score
    {
        get { return _not_score ^ lockA; }
        set { _not_score = value ^ lockA; }
    }
    /// <summary>
    /// The setter ignores the assigned value and recomputes the score from the counts. The handlers
    /// write m_score = m_score just to refresh it and the meter. With 100 notes, 90 perfect, 10
    /// good and a peak of 100: 828000 + 55200 + 80000 = 963200. An all-perfect run with a full
    /// combo gives 1000000.
    /// </summary>
    public int m_score
    {
        get { return _score; }
        set
        {
            // TOTAL_NOTES must be above zero here. setMapAsset counts it before any note can be
            // judged.
            _score = (int)(920000L * _num_Perfect / TOTAL_NOTES) + (int)(552000.0 * _num_Good / TOTAL_NOTES) + 80000 * _combo_peak / TOTAL_NOTES;
            _reference.m_score.setNumbers(_score);
        }
    }
    public int m_num_Perfect
    {
        get { return _num_Perfect; }
    }
    public int m_num_Good
    {
        get { return _num_Good; }
    }
    public int m_num_Miss
    {
        get { return _num_Miss; }
    }

    private int _not_hp;
    private int _hp
    {
        get { return _not_hp ^ lockB; }
        set { _not_hp = value ^ lockB; }
    }
    
    /// <summary>
    /// HpMultiple is a percentage bonus. For example, 50 gives 10000 * 1.5 = 15000.
    /// </summary>
    public int m_hp_max
    {
        get { return (int)(10000f * (1f + m_mode.HpMultiple / 100f)); }
    }

    /// <summary>
    /// HP is only tracked when Bleed is on. Otherwise reads return m_hp_max (full) and writes do nothing.
    /// </summary>
    public int m_hp
    {
        get { return m_mode.Bleed ? _hp : m_hp_max; }
        set
        {
            if (m_mode.Bleed)
            {
                // A value at or below zero calls gameOver first, and then still falls through so
                // HP is clamped to 0 and the bar is drawn empty. For example, 300 HP minus a 500
                // miss gives -200, stored as 0. gameOver returns at once if the session already
                // ended.
                if (value <= 0)
                {
                    _hp = value;

                    _hp = Mathf.Clamp(value, 0, m_hp_max);
                    gameOver();
                }
                _hp = Mathf.Clamp(value, 0, m_hp_max);
                _reference.m_hpbar.hp = (float)_hp / m_hp_max;

            }
        }
    }
    /// <summary>
    /// Percent bonuses turned into multipliers, so 0 gives 1 and 50 gives 1.5. They scale the 20
    /// and 10 heals and the 500 miss damage in the handlers.
    /// </summary>
    public float m_heal_multipleP
    {
        get { return (m_mode.HealMultipleP) / 100f + 1f; }
    }
    public float m_heal_multipleG
    {
        get { return (m_mode.HealMultipleG) / 100f + 1f; }
    }
    public float m_damage_multiple
    {
        get { return m_mode.damageMultiple / 100f + 1f; }
    }

    private int _not_combo_peak;

    private int _combo_peak
    {
        get { return _not_combo_peak ^ lockB; }
        set { _not_combo_peak = value ^ lockB; }
    }
    public int m_combo_peak
    {
        get { return _combo_peak; }
    }
    private int _not_combo;
    private int _combo
    {
        get { return _not_combo ^ lockB; }
        set { _not_combo = value ^ lockB; }
    }
    /// <summary>
    /// Raising the combo also raises the peak. When the peak reaches TOTAL_NOTES, every note so far
    /// was hit without a miss, so the full-combo animator is shown.
    /// </summary>
    public int m_combo
    {
        get { return _combo; }
        set
        {
            _combo = value;
            if (_combo > _combo_peak)
            {
                _combo_peak = _combo;
                if (_combo_peak == TOTAL_NOTES)
                {
                    _reference.fullcombo.enabled = true;
                    _reference.fullcombo.gameObject.SetActive(true);
                }
            }
            _reference.m_combo.setNumbers(_combo);
        }
    }

    private bool _isPlaying = false;
    /// <summary>
    /// Setting true goes through setPlaying, which starts resume. The flag itself only turns true
    /// once resume's one-second wait is over.
    /// </summary>
    public bool m_isPlaying
    {
        get { return _isPlaying; }
        set
        {
            setPlaying(value);
        }
    }

    private bool _isEnded = false;
    /// <summary>
    /// Guards endGame and gameOver against running twice and stops Update from driving playUpdate
    /// after the end.
    /// </summary>
    public bool isEnded
    {
        get { return _isEnded; }
        set { _isEnded = value; }
    }
    #endregion
    public CMapPlayer()
    {
        
    }

    [SerializeField]
    private ReferenceAssignment _reference = new ReferenceAssignment();
    /// <summary>
    /// Scene references assigned in the inspector. The regions and the background animation are
    /// replaced at run time by setMapAsset.
    /// </summary>
    [Serializable]
    private class ReferenceAssignment
    {
        public CMP_NoteRegion m_regionPiano;
        public CMP_NoteRegion m_regionLeft;
        public CMP_NoteRegion m_regionRight;
        public CMP_GradeMeter m_grade1;
        public CMP_GradeMeter m_grade2;
        public CMP_ScoreMeter m_score;
        public CMP_ComboMeter m_combo;
        public CMP_BGAnim m_bgAnim;
        public GameObject m_prefabPad;
        public GameObject m_prefabMixer;
        public SpriteRenderer m_flick;
        public CMP_TimeLine m_timeLine;
        public GameObject m_resultScreen;
        public GameObject m_gameOverScreen;
        public Transform m_center;
        public Transform m_left;
        public Transform m_right;
        public CMP_RegionSystem m_system;
        public CMP_PianoUnderInfo m_songInfo;
        public CMP_HPBar m_hpbar;
        public AudioSource m_audioSource;
        public SpriteRenderer m_background;
        public Animator fullcombo;
    }

    //-----------------------------------------------------------------------------------
    /// <summary>
    ///  timing sys
    /// </summary>
    //-----------------------------------------------------------------------------------

    private double systemTimeNow
    {
        // Gives seconds since Awake from the stopwatch in milliseconds. When no stopwatch exists
        // it uses the level clock instead, measured from the same starting point.
        get
        {
            if (this.stopWatch != null)
            {
                return (stopWatch.ElapsedMilliseconds - systemTimeStart) / 1000.0;
            }
            else
            {
                return Time.timeSinceLevelLoad - systemTimeStartF;
            }
        }
    }
    private Stopwatch stopWatch;
    private long systemTimeStart;
    private double systemTimeStartF;
    /// <summary>
    /// Clock time minus audio position, captured in resume. Subtracting it from the clock gives the
    /// audio position without reading the AudioSource each frame.
    /// </summary>
    private double AudioTimeOffset;
    /// <summary>
    /// Bar offset added to the computed bar time. setMapAsset takes it from the map and then from
    /// any calibration entry.
    /// </summary>
    public float mapTimeOffset;
    /// <summary>
    /// Seconds added to the playback time, read from the saved settings in load().
    /// </summary>
    public float calibration;    
    /// <summary>
    /// Current position in bars, recomputed each frame by playUpdate and once by resume.
    /// </summary>
    public double barTime;
    [HideInInspector]
    public int hitCountSlowN;
    /// <summary>
    /// hitFastTime uses -1 as its cleared value. playUpdate resets all three of these counters at
    /// the start of every frame, before the regions update.
    /// </summary>
    [HideInInspector]
    public float hitFastTime = -1;
    [HideInInspector]
    public int hitCountFastN;
    private float lastPlayTime;

    private void OnEnable()
    {
        // The audio source is always taken from this GameObject, so any inspector value is
        // replaced on enable and on reset.
        _reference.m_audioSource = GetComponent<AudioSource>();
    }

    private void Reset()
    {
        _reference.m_audioSource = GetComponent<AudioSource>();
    }

    void Awake()
    {
        try{
            this.stopWatch = new Stopwatch();
        }
        catch(Exception e)
        {

        }
        // The stopwatch and level-clock start points are both taken here. systemTimeNow and
        // playUpdate measure from them, so the two clocks agree at zero.
        if(this.stopWatch != null)
        {
            this.stopWatch.Start();
        }
        this.systemTimeStart = this.stopWatch.ElapsedMilliseconds;
        this.systemTimeStartF = Time.timeSinceLevelLoad;
        // Writes each counter through its XOR property so that every decoded value starts at zero.
        this._hp = 0;
        this._num_Good = 0;
        this._num_Miss = 0;
        this._num_Perfect = 0;
        this._combo_peak = 0;
        this._combo = 0;
        this._score = 0;
        // This only takes effect when Bleed is on. Otherwise the setter does nothing, and the
        // getter reports the maximum anyway.
        this.m_hp = this.m_hp_max;
        if (this.m_mode._not_expMultiple == 0)
        {
            m_mode.ExpMultiple = 0;
            CPlayerInfo.checkDoubleExp();
            if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.DoubleExpTimeLeft > 0L)
            {
                m_mode.ExpMultiple = 0;
            }
        }
        // Speed is rebuilt from Ospeed on every Awake, so the Accel factors of 0.8 and 0.68 do not
        // pile up over several plays.
        m_mode.speed = m_mode.Ospeed;
        if (m_mode.Accel == 2)
        {
            m_mode.speed *= 0.68f;
        }
        else if (m_mode.Accel == 1)
        {
            m_mode.speed *= 0.8f;
        }
        
    }


    private static Dictionary<string, int> xu;


    void Start()
    {
        StartCoroutine(load());
    }

    IEnumerator load()
    {


        _reference.fullcombo.gameObject.SetActive(true);
	    
		// Keeps reloading until both the asset and its audio clip are present. Between tries it
		// unloads the asset, all load packages and unused assets so the next load starts fresh.
		yield return StartCoroutine(CGlobalMgr.MapPlayer.get().loadMapAsset());

	    while (m_mapAsset == null || m_mapAsset.m_audio == null)
	    {
            Debug.Log("NOOO " + (m_mapAsset != null ? m_mapAsset.m_audio : null));
	        if (m_mapAsset != null)
	        {
	            Resources.UnloadAsset(m_mapAsset);
	            CLoadPkgMgr.UnloadAllLoadPkg();
	            yield return Resources.UnloadUnusedAssets();
	        }

            yield return StartCoroutine(CGlobalMgr.MapPlayer.get().loadMapAsset());
	    }
        //  preset
        if (m_mapAsset.songData == null)
        {
            PREFECT_TIME = PREFECT_TIME_HARD;
            GOOD_TIME = GOOD_TIME_HARD;
            MISS_TIME = MISS_TIME_HARD;
        }
        else
        {
            EMapLevelName level = m_mapAsset.songData[m_mapAsset.m_mapID].LevelName;
            if (level == EMapLevelName.BASIC)
            {
                PREFECT_TIME = PREFECT_TIME_BASIC;
                GOOD_TIME = GOOD_TIME_NORAML;
                MISS_TIME = MISS_TIME_NORMAL;           
            }
            else if(level == EMapLevelName.NORMAL)
            {
                PREFECT_TIME = PREFECT_TIME_NORMAL;
                GOOD_TIME = GOOD_TIME_NORAML;
                MISS_TIME = MISS_TIME_NORMAL;
            }
            else
            {
                PREFECT_TIME = PREFECT_TIME_HARD;
                GOOD_TIME = GOOD_TIME_HARD;
                MISS_TIME = MISS_TIME_HARD;
            }
        }

	    _reference.fullcombo.gameObject.SetActive(false);

        if (m_mapAsset != null)
        {
            // The cover is loaded before setMapAsset because setMapAsset uses m_cover as the
            // background when the map has no GP background.
            DROP_SPEED = m_mode.speed / m_mapAsset.m_barPerMin * 45;
            if (CSongList.songList != null)
            {
                CSongList.SongData sd = CSongList.songList.getByMapID(m_mapAsset.m_mapID);
                if (sd != null)
                {
                    CLoadPkgMgr.CLoadPkgAsynOp<Sprite> coverLoadPkg = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
                    yield return StartCoroutine(coverLoadPkg.getAsyn(sd.Cover.id, true));
                    m_cover = coverLoadPkg.obj;
                }
            }
            
            setMapAsset(m_mapAsset);
        }
        else
        {
            var modeData = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            DROP_SPEED = modeData.speed;
            CGlobalMgr.FreePlay.load(gameObject, EFreePlayPage.REGULAR, null, false, null);
        }

        // preload
        
        yield return true;

        // The clip is started and stopped at once. It is not left playing until resume.
        AudioSource audioS = GetComponent<AudioSource>();
        audioS.Play();
        audioS.Stop();
        yield return true;
        // Calibration is read here, before any playUpdate or resume uses it.
        this.calibration = CGlobalMgr.SaveMgr.saveData.Setting.Calibration;

        yield return true;
        if (this._reference.m_songInfo != null)
        {
            this._reference.m_songInfo.setUp();
        }
        // The play areas and the timeline stay hidden after the preload broadcast, which goes to
        // this object and its children.
        this._reference.m_hpbar.setUp();
        BroadcastMessage("MapPlayerPreload");
        this._reference.m_center.gameObject.SetActive(false);
        this._reference.m_left.gameObject.SetActive(false);
        this._reference.m_right.gameObject.SetActive(false);
        this._reference.m_timeLine.gameObject.SetActive(false);
        this._reference.m_system.gameObject.SetActive(false);

        System.GC.Collect();
        Shader.WarmupAllShaders();


        // With a loading scene present, playback starts only in the loadEnd callback, after the
        // start animation begins. Without one, it starts at once and the default animation plays.
        if (CLoadScene.g_instance != null)
        {
            GetComponent<Animation>().Play("_anim_MapPlayer_start");
            yield return true;
            CLoadScene.g_instance.loadEnd(delegate
            {
                this.m_isPlaying = true;
            });
        }        
        else
        {
            m_isPlaying = true;
            this.GetComponent<Animation>().Play();
        }

    }
	
			
    void MapPlayerPreload()
    {
    }

    #region update
    private void Update()
    {
        if (!_isEnded)
        {

            // The end is detected in two ways. One is the audio time jumping back to 0 after
            // having been non-zero, meaning the clip stopped or wrapped. The other is the time
            // equal to the clip length. The lastPlayTime != 0 check keeps the 0 at the very start
            // from ending the game.
            if (_reference.m_audioSource.clip != null)
            {
                if (lastPlayTime > _reference.m_audioSource.time && lastPlayTime != 0.0f && _reference.m_audioSource.time == 0.0f || _reference.m_audioSource.time == _reference.m_audioSource.clip.length)
                {
                    endGame();
                }
                lastPlayTime = _reference.m_audioSource.time;
            }
        }

        // Bar time advances only while the audio is actually playing and the session is running,
        // so a paused clip freezes the notes.
        if (!_isEnded && this._reference.m_audioSource.isPlaying && this.m_isPlaying)
        {
            this.playUpdate();
        }
    }

    private void gameOver()
    {
        // Setting _isEnded first blocks the HP setter from calling this again and stops endGame
        // from running afterwards.
        if (_isEnded)
        {
            return;
        }
        _isEnded = true;
        setPlaying(false);

        GameObject screenObject = Instantiate(_reference.m_gameOverScreen);
        CMP_GameOverScreen script = screenObject.GetComponent<CMP_GameOverScreen>();
        script.transform.parent = transform;
        script.transform.position = Vector3.zero;
        script.setup();

        // Analytics are sent only when both the map and its song are found in the list. The false
        // flag marks this as a failed run, against true in endGameCoroutine.
        CSongList.MapData mapdata = CSongList.songList.getMapData(m_mapAsset.m_mapID);
        CSongList.SongData sd = CSongList.songList.getByMapID(m_mapAsset.m_mapID);

        if (mapdata != null && sd != null)
        {
            CAnalytics.FreePlayGameOver(sd.id, mapdata.LevelName.ToString(), false, m_score, this.GetComponent<AudioSource>().time, m_mode);
        }

    }

    private void endGame()
    {
        // Runs only once per session. The background animation is told to end and then dropped, so
        // later code skips it.
        if (_isEnded)
        {
            return;
        }
        _isEnded = true;
        if (_reference.m_bgAnim != null)
        {
            this._reference.m_bgAnim.ended();
            this._reference.m_bgAnim = null;
        }
        StartCoroutine(endGameCoroutine(true));
    }

    /// <summary>
    /// Does not check or set _isEnded, and passes false so the end animation and meter fade-out are
    /// skipped.
    /// </summary>
    public void GameOverEventEndGame()
    {
        if (_reference.m_bgAnim != null)
        {
            this._reference.m_bgAnim.ended();
            this._reference.m_bgAnim = null;
        }
        StartCoroutine(endGameCoroutine(false));
    }
    /// <summary>
    /// Null while a submission is pending. submitResult sets it when done, and endGameCoroutine
    /// waits on it in event mode.
    /// </summary>
    CEventManager.SubmitResultClass eventResult = null;
    IEnumerator submitResult()
    {
        CUI_MessageBox mb = null;
        CEventManager.SubmitResultClass r = null;
        // Retries until the server reports no error. After each failure the player chooses to quit
        // to the free-play menu, which ends the coroutine, or to try again.
        while (true)
        {
            mb = null;
            if (eventResult == null)
            {
                // Shows a no-button networking message. It is dismissed when a try fails or once
                // the whole submission is done.
                mb = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_networking"));
                yield return new WaitForSeconds(0.2f);
            }
            eventResult = null;
            r = new CEventManager.SubmitResultClass();
            // Passes whether HP is above zero, so a run that emptied HP under Bleed is submitted
            // as not cleared.
            yield return StartCoroutine(CGlobalMgr.EventMgr.SubmitResult(true, m_hp > 0, m_score, r));
            if (string.IsNullOrEmpty(r.err))
            {
                break;
            }
            if (mb != null)
            {
                mb.Dismiss();
                mb = null;
            }
            bool? quit = null;
            CUILayer.MessageBox(CMultiLangMgr.getString("_mess_back_to_manu"), CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox box, CUI_MessageBox.MB_ActionType yes)
            {
                if (yes == CUI_MessageBox.MB_ActionType.YES_OK)
                {
                    quit = true;
                }
                else
                {
                    quit = false;
                }

                box.Dismiss();
            });

            // Waits a frame at a time until the message box callback sets the answer.
            while (quit == null)
            {
                yield return true;
            }
            if (quit == true)
            {
                CGlobalMgr.FreePlay.load(CSingleton<CMapPlayer>.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType, null, true, CSingleton<CMapPlayer>.Instance.m_cover);
                yield break;
            }
        }

        Debug.Log(r.err);
        CServer.Result rs = new CServer.Result();
        yield return StartCoroutine(CGlobalMgr.EventMgr.CacheUserEventInfo(true, rs));
        Debug.Log(rs.err);
        // Only the first reward entry is checked. If its prefix before ':' is BIT, EXP or ITEM,
        // the player info is uploaded again.
        if (r.eventResult != null)
        {
            if (r.eventResult.itemid.Length > 0)
            {
                var spl = r.eventResult.itemid[0].Split(':');
                if (spl.Length > 0)
                {
                    switch (spl[0])
                    {
                        case "BIT":
                        case "EXP":
                        case "ITEM":
                            {
                                rs = new CServer.Result();
                                yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, rs));
                                Debug.Log(rs.err);
                            }
                            break;
                    }
                }
            }
        }
        eventResult = r;
        if (mb != null)
        {
            mb.Dismiss();
            mb = null;
        }
    }

    IEnumerator endGameCoroutine(bool playendGameAnim)
    {
        int fragsBefore = 0;
        eventResult = null;
        if (m_mode.isEvent)
        {
            fragsBefore = CGlobalMgr.SaveMgr.saveData.LocalData.Frags;
            // Runs on the global manager's object rather than this component, so it is not tied to
            // this player's coroutines.
            CGlobalMgr.get().StartCoroutine(submitResult());
        }
        yield return true;

        GameObject resultScreen = Instantiate(_reference.m_resultScreen);
        yield return new WaitForSeconds(0.1f);
        CMP_ResultScreen rs_screen = resultScreen.GetComponent<CMP_ResultScreen>();
        resultScreen.transform.parent = transform;
        // Placed far off screen at y 10000 while it preloads.
        resultScreen.transform.localPosition = new Vector3(0, 10000, 0);

        yield return StartCoroutine(rs_screen.preload());
        yield return new WaitForSeconds(0.1f);
        if (playendGameAnim)
        {
            GetComponent<Animation>().Play("_anim_MapPlayer_end");

            _reference.m_score.fadeOut();
            _reference.m_combo.fadeOut();
            yield return new WaitForSeconds(0.5f);
        }

        _reference.m_score.gameObject.SetActive(false);
        _reference.m_combo.gameObject.SetActive(false);
        _reference.m_grade1.gameObject.SetActive(false);
        _reference.m_grade2.gameObject.SetActive(false);
        yield return true;
        
        CSaveFactory2.MapData md = CGlobalMgr.SaveMgr.saveData.Maps[m_mapAsset.m_mapID];
        // Records, experience, achievements and uploads happen only when no lane is on auto. An
        // auto run shows the experience bar with zero gain.
        if (!m_mode.LAuto && !m_mode.PAuto && !m_mode.RAuto)
        {
            // Counts are overwritten only when the score beats the stored high score, together
            // with the mods used. The combo record is kept separately and can rise on its own.
            rs_screen.SetNewScore(md.HighScore < m_score, md.HighScore, md.Combo < m_combo_peak);
            if (md.HighScore < m_score)
            {
                md.HighScore = m_score;
                md.Prefect = m_num_Perfect;
                md.Good = m_num_Good;
                md.Miss = m_num_Miss;
                md.ModHighScore.Accel = m_mode.Accel;
                md.ModHighScore.Bleed = m_mode.Bleed;
                md.ModHighScore.Mirror = m_mode.Mirror;
                md.ModHighScore.Narrow = m_mode.Narrow;
            }
            if (md.Combo < m_combo_peak)
            {
                md.Combo = m_combo_peak;
            }

            // Experience comes from the map's level and the final score, scaled by ExpMultiple as
            // a fraction. For example, 100 gives 1.
            int exp = CPlayerInfo.CalcExp(CSongList.songList.getByMapID(m_mapAsset.m_mapID)[m_mapAsset.m_mapID].level, m_score, m_mode.ExpMultiple / 100f, true);

            rs_screen.m_expBar.setup(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank
            , CGlobalMgr.SaveMgr.saveData.PlayerInfo.Experience
            , exp
            , m_mode.ExpMultiple);


            CPlayerInfo.addExp(exp);
            // Saving follows the record and experience updates so both are written together.
            CGlobalMgr.SaveMgr.Save();

            CSocial.g_instance.checkGameAchievement(this);

            if (CSocial.g_instance.isLeaderBoardAvailable(m_mapAsset.m_mapID))
            {
                rs_screen.rankingUpload();
            }
            rs_screen.cloudUpload();

        }
        else
        {
            rs_screen.m_expBar.setup(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank
           , CGlobalMgr.SaveMgr.saveData.PlayerInfo.Experience
           , 0
           , 0);
        }


        CPlayerInfo.checkDoubleExp();

        CSongList.MapData mapdata = CSongList.songList.getMapData(m_mapAsset.m_mapID);
        CSongList.SongData sd = CSongList.songList.getByMapID(m_mapAsset.m_mapID);
        if (mapdata != null && sd != null)
        {
            CAnalytics.FreePlayGameOver(sd.id, mapdata.LevelName.ToString(), true, m_score, this.GetComponent<AudioSource>().time, m_mode);
        }
        // In event mode the results wait until submitResult stores its result. Event rewards are
        // shown only if the server returned one.
        if (m_mode.isEvent)
        {
            while (eventResult == null)
            {
                yield return true;
            }
            if (eventResult != null && eventResult.eventResult != null)
            {
                yield return StartCoroutine(rs_screen.SetEvent(fragsBefore, eventResult));
            }
        }

        rs_screen.startPlay();
        yield return new WaitForSeconds(2);
        if (_reference.m_bgAnim != null)
        {
            this._reference.m_bgAnim.gameObject.SetActive(false);
        }
    }

    double lastTimeCache;
    double lastTimeCacheFix;
    void playUpdate()
    {
        // Advances a frame clock from the level time plus a stored correction. When it differs
        // from the stopwatch by more than 10 ms, the stopwatch value wins and the correction is
        // reset, so small frame jitter does not move notes.
        lastTimeCache = Time.timeSinceLevelLoad - systemTimeStartF + lastTimeCacheFix;
        double timeN = lastTimeCache;

        double systemTime = systemTimeNow;
        if(Mathf.Abs((float)(timeN-systemTime))>0.01f)
        {
            timeN = systemTime;
            lastTimeCacheFix = systemTime-(Time.timeSinceLevelLoad - systemTimeStartF);
        }

        // Audio position plus calibration, in seconds. Bar time is then seconds / 60 * bars per
        // minute plus the map offset. For example, 30 s at 120 bars per minute with a 0.5 offset
        // gives 60.5.
        double now = (timeN - AudioTimeOffset) + calibration;
        barTime = (now / 60) * (m_mapAsset.m_barPerMin) + mapTimeOffset;
        hitCountSlowN = 0;
        hitFastTime=-1;
        hitCountFastN=0;

        if (_reference.m_regionPiano != null)
        {
            _reference.m_regionPiano.updateNoteTime(barTime);
        }

        if (_reference.m_regionLeft != null)
        {
            _reference.m_regionLeft.updateNoteTime(barTime);
        }

        if (_reference.m_regionRight != null)
        {
            _reference.m_regionRight.updateNoteTime(barTime);
        }
     
      
        // Alpha is |fraction of the bar - 0.5| + 0.5. It is 1 at each bar line and 0.5 mid-bar.
        // For example, barTime 2.25 gives 0.75.
        _reference.m_flick.color = new Color(1f, 1f, 1f, Mathf.Abs((float)barTime % 1 - 0.5f) + 0.5f);
        // Timeline progress is the playback time over the clip length, with calibration included.
        _reference.m_timeLine.setTime((float) now / _reference.m_audioSource.clip.length);
    }

    public void setMapAsset(CMapAsset mapAsset)
    {      
        // Only the existence check and the clip use the stored asset. Offsets and map IDs are read
        // from the argument, which is the same asset when called from load() or the property
        // setter.
        if (m_mapAsset != null)
        {
            _reference.m_audioSource.clip = m_mapAsset.m_audio;

            //กำหนด mapTimeOffset
            mapTimeOffset = mapAsset.m_timeOffset;
            // Offset precedence: map asset value first, replaced by a song-level calibration
            // entry, then by a map-level entry, so the map-level entry wins.
            if (CSongList.songList != null)
            {
                var songData = CSongList.songList.getByMapID(mapAsset.m_mapID);
                if (songData != null)
                {
                    var offsetData = CMapCalibrationList.getOffsetBySongId(songData.id);
                    if (offsetData != null)
                    {
                        mapTimeOffset = offsetData.offset;
                    }
                }
            }
            var mapOffsetData = CMapCalibrationList.getOffsetByMapId(mapAsset.m_mapID);
            if (mapOffsetData != null)
            {
                mapTimeOffset = mapOffsetData.offset;
            }

            /*-----------ปรับเวลา---------
             สูต่รการปรับความเร่ง
             */
            float limitSpeed = 40;
            // This multiplies the current static windows, so the presets must be set again before
            // each call. Above 40 bars per minute the scaled window × 60 / bars per minute stays
            // at 1.5 × the preset. For example, a hard perfect window at 60 bars per minute
            // becomes 0.0390625 × 1.5.
            if (m_mapAsset.m_barPerMin > limitSpeed)
            {

                PREFECT_TIME = PREFECT_TIME * m_mapAsset.m_barPerMin / limitSpeed;
                GOOD_TIME = GOOD_TIME * m_mapAsset.m_barPerMin / limitSpeed;
                MISS_TIME = MISS_TIME * m_mapAsset.m_barPerMin / limitSpeed;
            }

            float lowLimitSpeed = 30;
            // Below 30 bars per minute the same product is held at 2 × the preset window.
            if (m_mapAsset.m_barPerMin < lowLimitSpeed)
            {
                PREFECT_TIME = PREFECT_TIME * m_mapAsset.m_barPerMin / lowLimitSpeed;
                GOOD_TIME = GOOD_TIME * m_mapAsset.m_barPerMin / lowLimitSpeed;
                MISS_TIME = MISS_TIME * m_mapAsset.m_barPerMin / lowLimitSpeed;
            }

           
            /*-----------------

            พื้นหลัง GP
            */
            if (_reference.m_bgAnim != null)
            {
                // The old background object is destroyed at once so that it cannot show beside the
                // new one.
                DestroyImmediate(_reference.m_bgAnim.gameObject);
            }

            if (m_mode.EnableBGA == CMP_Mode.BGAMode.ON && m_mapAsset.m_GPBackground != null)
            {
                GameObject pre = Instantiate(m_mapAsset.m_GPBackground);
                pre.transform.parent = transform;
                pre.transform.localPosition = Vector3.zero;
                pre.transform.localScale = Vector3.one;
                _reference.m_bgAnim = pre.GetComponent<CMP_BGAnim>();
                if (_reference.m_bgAnim.m_camera != null)
                {
                    CMP_Camera.g_camera.clearFlags = CameraClearFlags.Depth;
                }
            }
            else if (m_mode.EnableBGA == CMP_Mode.BGAMode.ON && m_mapAsset.m_GPBackground == null)
            {
                // With background animation on but no GP background in the map, the cover loaded
                // in load() is used as a still background.
                this._reference.m_background.sprite = m_cover;
            }

            // With Mirror on, the left slot takes the right side's region type and the right slot
            // takes the left side's. The PAD, MIXER and NONE checks each destroy whatever the slot
            // held before replacing it.
            if (!m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.PAD ||
                m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.PAD)
            {
                if (_reference.m_regionLeft != null)
                {
                    DestroyImmediate(_reference.m_regionLeft.gameObject);
                }
                GameObject pre = Instantiate(_reference.m_prefabPad);
                pre.transform.parent = _reference.m_left;
                _reference.m_regionLeft = pre.GetComponent<CMP_RegionPad>();
            }

            if (!m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.PAD ||
                m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.PAD)
            {
                if (_reference.m_regionRight != null)
                {
                    DestroyImmediate(_reference.m_regionRight.gameObject);
                }
                GameObject pre = Instantiate(_reference.m_prefabPad);
                pre.transform.parent = _reference.m_right;
                _reference.m_regionRight = pre.GetComponent<CMP_RegionPad>();
            }

            if (!m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.MIXER ||
                m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.MIXER)
            {
                if (_reference.m_regionLeft != null)
                {
                    DestroyImmediate(_reference.m_regionLeft.gameObject);
                }
                GameObject pre = Instantiate(_reference.m_prefabMixer);
                pre.transform.parent = _reference.m_left;
                _reference.m_regionLeft = pre.GetComponent<CMP_RegionMixer>();
            }

            if (!m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.MIXER ||
                m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.MIXER)
            {
                if (_reference.m_regionRight != null)
                {
                    DestroyImmediate(_reference.m_regionRight.gameObject);
                }
                GameObject pre = Instantiate(_reference.m_prefabMixer);
                pre.transform.parent = _reference.m_right;
                _reference.m_regionRight = pre.GetComponent<CMP_RegionMixer>();
            }

            // NONE leaves the slot empty, so later steps and playUpdate skip it.
            if (!m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.NONE ||
                m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.NONE)
            {
                if (_reference.m_regionRight != null)
                {
                    DestroyImmediate(_reference.m_regionRight.gameObject);
                }
                _reference.m_regionRight = null;
            }


            if (!m_mode.Mirror && m_mapAsset.m_leftRegion == EMapPlayRegionType.NONE ||
                m_mode.Mirror && m_mapAsset.m_rightRegion == EMapPlayRegionType.NONE)
            {
                if (_reference.m_regionLeft != null)
                {
                    DestroyImmediate(_reference.m_regionLeft.gameObject);
                }
                _reference.m_regionLeft = null;
            }


            // add note to each region

            TOTAL_NOTES = 0;
          
            // TOTAL_NOTES counts only TAP, HOLD, SUB and CHAIN notes, and only in regions that
            // exist. The same pass links each counted note to its sub note by ID within the same
            // list.
            if (_reference.m_regionPiano != null)
            {
                foreach (CMapNoteAsset na in m_mapAsset.m_notes.m_notes)
                {
                    if (
                    na.m_type == EMapNoteType.TAP
                    || na.m_type == EMapNoteType.HOLD
                    || na.m_type == EMapNoteType.SUB ||
                    na.m_type == EMapNoteType.CHAIN)
                    {
                        TOTAL_NOTES += 1;
                        if (na.m_subId != -1)
                        {
                            na.m_subNote = m_mapAsset.m_notes.getByID(na.m_subId);
                        }
                    }
                }

                _reference.m_regionPiano.setNoteList(m_mapAsset.m_notes, EMapPlayRegionSide.CENTER);
            }

            if (_reference.m_regionLeft != null)
            {
                // Mirror swaps the note lists as well, matching the swapped region types.
                CMapNoteListAsset nl = m_mapAsset.m_notesLeft;

                if (m_mode.Mirror)
                {
                    nl = m_mapAsset.m_notesRight;
                }


                foreach (CMapNoteAsset na in nl.m_notes)
                {
                    if (
                    na.m_type == EMapNoteType.TAP

                    || na.m_type == EMapNoteType.HOLD
                    || na.m_type == EMapNoteType.SUB ||
                    na.m_type == EMapNoteType.CHAIN
                    )
                    {

                        if (na.m_subId != -1)
                        {

                            na.m_subNote = nl.getByID(na.m_subId);
                        }

                        TOTAL_NOTES += 1;
                    }
                }

                _reference.m_regionLeft.setNoteList(nl, EMapPlayRegionSide.LEFT);
            }

            if (_reference.m_regionRight != null)
            {
                CMapNoteListAsset nr = m_mapAsset.m_notesRight;

                if (m_mode.Mirror)
                {
                    nr = m_mapAsset.m_notesLeft;
                }


                foreach (CMapNoteAsset na in nr.m_notes)
                {
                    if (
                    na.m_type == EMapNoteType.TAP

                        || na.m_type == EMapNoteType.HOLD
                    || na.m_type == EMapNoteType.SUB ||
                    na.m_type == EMapNoteType.CHAIN)
                    {

                        if (na.m_subId != -1)
                        {
                            na.m_subNote = nr.getByID(na.m_subId);
                        }

                        TOTAL_NOTES += 1;
                    }
                }

                _reference.m_regionRight.setNoteList(nr, EMapPlayRegionSide.RIGHT);
            }
        }
        else
        {
            // playmode = none

            _reference.m_audioSource.clip = null;

            // With no asset, the clip is cleared and both side regions are removed. The piano
            // region is kept.
            if (_reference.m_regionRight != null)
            {
                DestroyImmediate(_reference.m_regionRight.gameObject);
            }
            _reference.m_regionRight = null;

            if (_reference.m_regionLeft != null)
            {
                DestroyImmediate(_reference.m_regionLeft.gameObject);
            }
            _reference.m_regionLeft = null;
        }

    }

    /// <summary>
    /// A perfect heals 20 × the perfect heal multiplier, adds to the count and combo, then
    /// refreshes the score. HP is set first, and with Bleed on it can call gameOver only when the
    /// value is at or below zero.
    /// </summary>
    public void padPrefect(INote note)
    {
        m_hp += (int)(20 * m_heal_multipleP);

        _num_Perfect += 1;
        m_combo += 1;

        this.m_score = this.m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.PERFECT);
        this._reference.m_grade2.setGrade(ENoteHitGrade.PERFECT);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 1;
        m_scoreMap.Add(mapUnit);
        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.notePerfect(note);
        }
    }
    /// <summary>
    /// A good heals 10 × the good heal multiplier and counts as 0.6 in the score map, matching
    /// 552000 / 920000 in the score formula.
    /// </summary>
    public void padGood(INote note)
    {
        m_hp += (int)(10 * m_heal_multipleG);

        _num_Good += 1;
        m_combo += 1;

        this.m_score = this.m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.GOOD);
        this._reference.m_grade2.setGrade(ENoteHitGrade.GOOD);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0.6f;
        m_scoreMap.Add(mapUnit);
        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteGood(note);
        }
    }
    /// <summary>
    /// A miss takes 500 × the damage multiplier. With no damage bonus, 20 misses empty the default
    /// 10000 HP. The combo is reset while the peak is kept.
    /// </summary>
    public void padMiss(INote note)
    {
        m_hp -= (int)(500 * m_damage_multiple);
        this._reference.m_grade1.setGrade(ENoteHitGrade.MISS);
        this._reference.m_grade2.setGrade(ENoteHitGrade.MISS);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0;
        m_scoreMap.Add(mapUnit);

        m_combo = 0;
        _num_Miss += 1;

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteMiss(note);
        }

    }
    /// <summary>
    /// Same steps and values as padPrefect, for mixer notes.
    /// </summary>
    public void mixerPrefect(INote note)
    {
        m_hp += (int)(20 * m_heal_multipleP);

        _num_Perfect += 1;
        m_combo += 1;
        this.m_score = this.m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.PERFECT);
        this._reference.m_grade2.setGrade(ENoteHitGrade.PERFECT);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 1;
        m_scoreMap.Add(mapUnit);

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.notePerfect(note);
        }
    }
    /// <summary>
    /// Same steps and values as padGood, for mixer notes.
    /// </summary>
    public void mixerGood(INote note)
    {
        m_hp += (int)(10 * m_heal_multipleG);

        _num_Good += 1;
        m_combo += 1;

        this.m_score = m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.GOOD);
        this._reference.m_grade2.setGrade(ENoteHitGrade.GOOD);
        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0.6f;
        m_scoreMap.Add(mapUnit);

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteGood(note);
        }
    }
    /// <summary>
    /// Same steps and values as padMiss, for mixer notes.
    /// </summary>
    public void mixerMiss(INote note)
    {
        m_hp -= (int)(500 * m_damage_multiple);

        this._reference.m_grade1.setGrade(ENoteHitGrade.MISS);
        this._reference.m_grade2.setGrade(ENoteHitGrade.MISS);
        m_combo = 0;
        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0;
        m_scoreMap.Add(mapUnit);

        _num_Miss += 1;
        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteMiss(note);
        }
        
    }

    /// <summary>
    /// Same steps and values as padPrefect, for piano notes.
    /// </summary>
    public void pianoPrefect(INote note)
    {
        m_hp += (int)(20 * m_heal_multipleP);

        _num_Perfect += 1;
        m_combo += 1;
        this.m_score = m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.PERFECT);
        this._reference.m_grade2.setGrade(ENoteHitGrade.PERFECT);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 1;
        m_scoreMap.Add(mapUnit);

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.notePerfect(note);
        }
    }

    /// <summary>
    /// Same steps and values as padGood, for piano notes.
    /// </summary>
    public void pianoGood(INote note)
    {
        m_hp += (int)(10 * m_heal_multipleG);

        _num_Good += 1;
        m_combo += 1;

        this.m_score = m_score;
        this._reference.m_grade1.setGrade(ENoteHitGrade.GOOD);
        this._reference.m_grade2.setGrade(ENoteHitGrade.GOOD);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0.6f;
        m_scoreMap.Add(mapUnit);

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteGood(note);
        }
    }

    /// <summary>
    /// Same steps and values as padMiss, for piano notes. The combo and count are updated before
    /// the grade display.
    /// </summary>
    public void pianoMiss(INote note)
    {
        m_hp -= (int)(500 * m_damage_multiple);

        m_combo = 0;
        _num_Miss += 1;

        this._reference.m_grade1.setGrade(ENoteHitGrade.MISS);
        this._reference.m_grade2.setGrade(ENoteHitGrade.MISS);

        ScoreMapUnit mapUnit = new ScoreMapUnit();
        mapUnit.time = note.m_noteAsset.m_time;
        mapUnit.value = 0;
        m_scoreMap.Add(mapUnit);

        if (_reference.m_bgAnim != null)
        {
            _reference.m_bgAnim.noteMiss(note);
        }
    }

    /// <summary>
    /// Seeks notes and audio to a bar position. For example, unit 4 at 120 bars per minute and no
    /// offset gives 2 s. The audio is paused at that spot, and resume starts it a second later.
    /// </summary>
    public void play(float unit)
    {
        if (_reference.m_regionPiano != null)
        {
            _reference.m_regionPiano.resetNoteTime(unit);
        }
        if (_reference.m_regionLeft != null)
        {
            _reference.m_regionLeft.resetNoteTime(unit);
        }
        if (_reference.m_regionRight != null)
        {
            _reference.m_regionRight.resetNoteTime(unit);
        }

        // Play is called before the time is set and the clip is then paused. resume later starts
        // it from that spot and rebuilds AudioTimeOffset from it.
        float time = (unit - mapTimeOffset) / (m_mapAsset.m_barPerMin / 60);
        _reference.m_audioSource.Stop();
        _reference.m_audioSource.Play();
        _reference.m_audioSource.time = time;
        _reference.m_audioSource.Pause();
        StartCoroutine(resume());
    }

    private void setPlaying(bool play)
    {
        // Repeated calls with the current state do nothing. Pausing takes effect at once, while
        // starting is delayed by resume.
        if (play == this._isPlaying)
        {
            return;
        }
        if (play)
        {
            StartCoroutine(resume());
        }
        else
        {
            _isPlaying = false;
            _reference.m_audioSource.Pause();
            if (_reference.m_bgAnim != null)
            {
                _reference.m_bgAnim.pause();
            }
        }
    }

    IEnumerator resume()
    {
        yield return new WaitForSeconds(1f);
        _reference.m_audioSource.Play();
        if (_reference.m_audioSource.clip == null)
        {
            _reference.m_audioSource.clip = m_mapAsset.m_audio;
        }
        double timeN = systemTimeNow;
        // AudioTimeOffset is clock time minus the audio position from samples. For example, clock
        // 12.0 with audio at 2.0 gives 10, so at clock 12.5 the playback time is 2.5 plus
        // calibration.
        AudioTimeOffset = timeN - (_reference.m_audioSource.timeSamples / 
            (float)_reference.m_audioSource.clip.frequency);

        _isPlaying = true;

        double now = (timeN - AudioTimeOffset) + calibration;
        barTime = (now / 60) * (m_mapAsset.m_barPerMin) + mapTimeOffset;
        if (_reference.m_bgAnim != null)
        {
            // A background animation with its own camera needs the main camera to clear depth
            // only, so the animation stays visible behind the notes.
            if(_reference.m_bgAnim.m_camera!=null)
            {
                CMP_Camera.g_camera.clearFlags = CameraClearFlags.Depth;
            }
            _reference.m_bgAnim.play();
        }
    }
    #endregion

    /// <summary>
    /// Stops the stopwatch before the base singleton cleanup runs.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this.stopWatch != null)
        {
            this.stopWatch.Stop();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Editor-only outline of a 1920 by 1080 area centred on this object.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(transform.position, new Vector3(1920f, 1080f, 1f));
    }
}
