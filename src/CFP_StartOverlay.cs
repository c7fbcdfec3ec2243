/*
 * Runs the song-start overlay of the free-play screen: loop buttons that edit the current page's
 * MapMod in the save data, a start button that saves and launches the selected map, and on the
 * event page a set of assist and credit buttons. Start wires every button handler once; each
 * handler fetches the MapMod for the current page type, writes its setting and sets the sprite
 * that follows. setVisible(true) re-syncs every sprite from the saved MapMod and runs the timeline
 * forward at 1.3, and setVisible(false) runs it back at -1.3. Animate, the CAnim override, moves
 * and fades each part by timeline window, while Update passes each frame to the base AnimUpdate.
 * The start button opens the overlay while BtnEnable is false and launches play only after Animate
 * has set BtnEnable on the forward run.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Builds its timeline from CAnim members: timer, animateSpeed, length, t, sm_t, qu_t, and the
/// over, under and inside window tests. The sign of animateSpeed is set only in setVisible, and
/// Animate reads it to tell opening from closing.
/// </summary>
public class CFP_StartOverlay : CAnim
{
    /// <summary>
    /// Sprite indices for autoBtn: 0 is set for non-full versions, 1 off, 2 RAuto only, 3 LAuto
    /// only, 4 both, and 5 PAuto with both. setVisible chooses among them from the saved flags.
    /// </summary>
    private const int AUTO_DIS = 0;
    private const int AUTO_OFF = 1;
    private const int AUTO_R = 2;
    private const int AUTO_L = 3;
    private const int AUTO_LR = 4;
    private const int AUTO_FULL = 5;
    /// <summary>
    /// Sprite indices for bleedBtn: 0 for non-full versions, 1 off, 2 on, and 3 the on state
    /// setVisible gives the EXTRA page on a non-full version.
    /// </summary>
    private const int BLEED_DIS = 0;
    private const int BLEED_OFF = 1;
    private const int BLEED_ON = 2;
    private const int BLEED_ON_LOCK = 3;
    [Space(10f)]
    public CFP_SongAssetMgr songAssetMgr;
    public CFP_UIAnimation fpui;
    public CFP_SpeedlLine line;
    public CUI_Button startBtn;
    public Collider2D exitCollider;
    public SpriteRenderer bg;
    public SpriteRenderer bg2;
    public SpriteRenderer playBtn;
    public GameObject flick;
    public SpriteRenderer playBase;
    public SpriteRenderer playcaption;
    [Header("Normal")]
    public GameObject normalGO;
    public CFP_LoopBtn autoBtn;
    public CFP_LoopBtn mirrorBtn;
    public CFP_LoopBtn narrowBtn;
    public CFP_LoopBtn bleedBtn;
    public CFP_LoopBtn accelBtn;
    /// <summary>
    /// Start, Animate and setVisible index this from 0 to 7, so it must hold at least eight
    /// entries. In Animate, entry k ends at x = -129k, and odd k sit at y = 130.
    /// </summary>
    public CFP_LoopBtn[] Btn;
    public SpriteRenderer modeCaption;
    public SpriteRenderer modeCaptionPanel;
    [Header("Event")]
    public GameObject eventGO;
    public CFP_LoopBtn EventHPBtn;
    public CFP_LoopBtn EventHealBtn;
    public CFP_LoopBtn EventCreditPaidBtn;
    public CFP_LoopBtn EventCreditFreeBtn;
    public CFP_EventAssist AssistNumber;
    public CFP_CreditBar FreeCreditBar;
    public CFP_CreditBar PaidCreditBar;
    public CFP_EventFreeCreditTimer freeCreditTimer;
    public CUI_Button paidcreditRefill;
    public CFP_EventSongTimer songTimer;
    public CSpriteColorAssignation freeCreditBtnColor;
    public CSpriteColorAssignation AssistColor;
    public CSpriteColorAssignation creditCapColor;
    public CSpriteColorAssignation assistCapColor;
    public SpriteRenderer centerLine;
    public SpriteRenderer RefillCreditBtn;
    public CFP_EventAssistEffect EventHpEffect;
    public CFP_EventAssistEffect EventHealEffect;
    public AudioClip assistUp1FX;
    public AudioClip assistUp2FX;
    public AudioClip assistNoFX;
    public AudioClip creditFX;
    /// <summary>
    /// Decides what startBtn does: while false a press opens the overlay, while true a press
    /// launches play. Only Animate sets it, on the forward run past 0.5; setVisible and the launch
    /// path clear it.
    /// </summary>
    public bool BtnEnable;
    private void Start()
    {
        // Activates the normal or event button group for the current page before any handler can
        // run.
        FreePlayLoadEnded();
        // Timeline length. The over(1.1f) block in Animate snaps everything to its final layout at
        // this same value.
        length = 1.1f;
        // The exit collider takes input only while the overlay is open; setVisible turns it on and
        // off.
        exitCollider.enabled = false;
        // Each branch maps the incoming index to the next sprite and flags, giving the cycle 1
        // off, 2 right, 3 left, 4 both, 5 full, back to 1. Index 0 matches no branch and changes
        // nothing. Plain assignment replaces any earlier subscriber, unlike the += used for the
        // narrow, accel and event buttons.
        autoBtn.onPressed = delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            // A non-full version gets the unlock message and all three flags cleared, with no
            // sprite change; setVisible sets the sprite to 0 for such versions.
            if (!CPlayerInfo.isFullVersion())
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_need_to_unlock_mode"));
                mod.LAuto = false;
                mod.RAuto = false;
                mod.PAuto = false;
            }
            else if (index == 1)
            {
                btn.setBtnSprite(2);
                mod.LAuto = false;
                mod.RAuto = true;
                mod.PAuto = false;
            }
            else if (index == 2)
            {
                btn.setBtnSprite(3);
                mod.LAuto = true;
                mod.RAuto = false;
                mod.PAuto = false;
            }
            else if (index == 3)
            {
                btn.setBtnSprite(4);
                mod.LAuto = true;
                mod.RAuto = true;
                mod.PAuto = false;
            }
            else if (index == 4)
            {
                btn.setBtnSprite(5);
                mod.LAuto = true;
                mod.RAuto = true;
                mod.PAuto = true;
            }
            else if (index == 5)
            {
                btn.setBtnSprite(1);
                mod.LAuto = false;
                mod.RAuto = false;
                mod.PAuto = false;
            }
        };
        // Two-state toggle: index 1 turns Mirror on with sprite 2, and index 2 turns it off with
        // sprite 1.
        mirrorBtn.onPressed = delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod2 = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (!CPlayerInfo.isFullVersion())
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_need_to_unlock_mode"));
                mod2.Mirror = false;
            }
            else if (index == 1)
            {
                mod2.Mirror = true;
                btn.setBtnSprite(2);
            }
            else if (index == 2)
            {
                mod2.Mirror = false;
                btn.setBtnSprite(1);
            }
        };
        // Has no full-version check of its own. It acts only on index BLEED_OFF or BLEED_ON, while
        // setVisible gives non-full versions sprite BLEED_DIS or BLEED_ON_LOCK.
        bleedBtn.onPressed = delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (index == BLEED_OFF)
            {
                mod.Bleed = true;
                btn.setBtnSprite(BLEED_ON);
            }
            else if (index == BLEED_ON)
            {
                mod.Bleed = false;
                btn.setBtnSprite(BLEED_OFF);
            }
        };
        // Steps Narrow 100, 75, 50, 25 and back to 100, with sprites 1, 2, 3, 4 and back to 1.
        // setVisible maps the stored value back through the same table.
        narrowBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod4 = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (!CPlayerInfo.isFullVersion())
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_need_to_unlock_mode"));
                mod4.Narrow = 100;
            }
            else if (index == 1)
            {
                mod4.Narrow = 75;
                btn.setBtnSprite(2);
            }
            else if (index == 2)
            {
                mod4.Narrow = 50;
                btn.setBtnSprite(3);
            }
            else if (index == 3)
            {
                mod4.Narrow = 25;
                btn.setBtnSprite(4);
            }
            else if (index == 4)
            {
                mod4.Narrow = 100;
                btn.setBtnSprite(1);
            }
        };
        // Cycles Accel 0, 1, 2 and back to 0, with sprites 1, 2, 3 and back to 1; a non-full
        // version resets it to 0.
        accelBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod5 = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (!CPlayerInfo.isFullVersion())
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_need_to_unlock_mode"));
                mod5.Accel = 0;
            }
            else if (index == 1)
            {
                mod5.Accel = 1;
                btn.setBtnSprite(2);
            }
            else if (index == 2)
            {
                    mod5.Accel = 2;
                btn.setBtnSprite(3);
            }
            else if (index == 3)
            {
                mod5.Accel = 0;
                btn.setBtnSprite(1);
            }
        };
        // HP boost levels 0, 1 and 2 use sprites 0, 1 and 2. Index 0 or 1 steps up a level with
        // the matching sound and effect, and index 2 wraps back to 0.
        EventHPBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (index == 0)
            {
                mod.EventHPBoost = 1;
                btn.setBtnSprite(1);
                // setMinusNumber gets the level (1 or 2), not the cost of 1 or 3 that the count
                // below subtracts.
                AssistNumber.setMinusNumber(1);
                EventHpEffect.show();
                CSFX_Mgr.Play(assistUp1FX, 1f);
            }
            else if (index == 1)
            {
                mod.EventHPBoost = 2;
                btn.setBtnSprite(2);
                AssistNumber.setMinusNumber(2);
                CSFX_Mgr.Play(assistUp2FX, 1f);
                EventHpEffect.show();
            }
            else if (index == 2)
            {
                mod.EventHPBoost = 0;
                btn.setBtnSprite(0);
                CSFX_Mgr.Play(assistNoFX, 1f);
            }
            // Recomputes the remaining assists from the saved total: level 1 costs 1 and level 2
            // costs 3, for the HP and heal boosts alike. Example: eventAssist 6 with HP level 2
            // and heal level 1 gives 6 - 3 - 1 = 2. The heal handler and setVisible repeat this
            // arithmetic and must stay in step with it.
            int assistCount = CGlobalMgr.SaveMgr.saveData.LocalData.eventAssist;
            if (mod.EventHPBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHPBoost == 2)
            {
                assistCount -= 3;
            }
            if (mod.EventHealBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHealBoost == 2)
            {
                assistCount -= 3;
            }
            AssistNumber.setAssistNumber(assistCount);
        };
        // Same steps as the HP handler, applied to EventHealBoost. The count again includes both
        // boosts, so changing either button keeps the total right.
        EventHealBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            if (index == 0)
            {
                mod.EventHealBoost = 1;
                btn.setBtnSprite(1);
                AssistNumber.setMinusNumber(1);
                EventHealEffect.show();
                CSFX_Mgr.Play(assistUp1FX, 1f);
            }
            else if (index == 1)
            {
                mod.EventHealBoost = 2;
                btn.setBtnSprite(2);
                AssistNumber.setMinusNumber(2);
                CSFX_Mgr.Play(assistUp2FX, 1f);
                EventHealEffect.show();
            }
            else if (index == 2)
            {
                mod.EventHealBoost = 0;
                btn.setBtnSprite(0);
                CSFX_Mgr.Play(assistNoFX, 1f);
            }
            int assistCount = CGlobalMgr.SaveMgr.saveData.LocalData.eventAssist;
            if (mod.EventHPBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHPBoost == 2)
            {
                assistCount -= 3;
            }
            if (mod.EventHealBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHealBoost == 2)
            {
                assistCount -= 3;
            }
            AssistNumber.setAssistNumber(assistCount);
        };
        // Flips between spending paid and free credit, then falls back if the chosen pool is
        // empty. Sprite 2 marks the pool in use, 1 a pool with credit left, 0 an empty pool.
        // Example: FreeCredit 0, PaidCredit 3, paid selected: the flip picks free, FreeCredit <= 0
        // switches back to paid, and the press only plays the sound. With both pools at 0, both
        // sprites end at 0 and PaidCredit is false.
        EventCreditFreeBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSFX_Mgr.Play(creditFX, 1f);
            CSaveFactory2.MapMod mod8 = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            mod8.PaidCredit = !mod8.PaidCredit;
            if (mod8.PaidCredit)
            {
                EventCreditPaidBtn.setBtnSprite(2);
                EventCreditFreeBtn.setBtnSprite(1);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(0);
                    EventCreditFreeBtn.setBtnSprite(2);
                    mod8.PaidCredit = false;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod8.PaidCredit = false;
                    }
                }
            }
            else
            {
                EventCreditPaidBtn.setBtnSprite(1);
                EventCreditFreeBtn.setBtnSprite(2);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(2);
                    EventCreditFreeBtn.setBtnSprite(0);
                    mod8.PaidCredit = true;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod8.PaidCredit = false;
                    }
                }
            }
            // The highlight flag is read from Mod_Event, not the mod8 fetched above. The two are
            // the same only on the event page, which is the only page where these buttons are
            // active.
            FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, !CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
            PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
        };
        // Same body as the free-credit handler. Both buttons toggle the same flag, so pressing the
        // side already selected also switches sides.
        EventCreditPaidBtn.onPressed += delegate (CFP_LoopBtn btn, int index) {
            CSFX_Mgr.Play(creditFX, 1f);
            CSaveFactory2.MapMod mod9 = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            mod9.PaidCredit = !mod9.PaidCredit;
            if (mod9.PaidCredit)
            {
                EventCreditPaidBtn.setBtnSprite(2);
                EventCreditFreeBtn.setBtnSprite(1);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(0);
                    EventCreditFreeBtn.setBtnSprite(2);
                    mod9.PaidCredit = false;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod9.PaidCredit = false;
                    }
                }
            }
            else
            {
                EventCreditPaidBtn.setBtnSprite(1);
                EventCreditFreeBtn.setBtnSprite(2);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(2);
                    EventCreditFreeBtn.setBtnSprite(0);
                    mod9.PaidCredit = true;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod9.PaidCredit = false;
                    }
                }
            }
            FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, !CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
            PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
        };
        startBtn.onPressedEvent += delegate {
            // A press while BtnEnable is false opens the overlay: UIClear gets this object,
            // setVisible(true) starts the forward run, and the free-play UI hides.
            if (!BtnEnable)
            {
                CSingleton<CFreePlaySceneMgr>.Instance.UIClear(this);
                setVisible(true);
                fpui.Hide(1f, false);
            }
            else if (!CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock)
            {
                // Animate sets BtnEnable again on forward frames past 0.5, so m_actionBlock is
                // what stops a second launch. This class sets it but never clears it.
                BtnEnable = false;
                CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock = true;
                string mapID = CSingleton<CFreePlaySceneMgr>.Instance.m_currentMap.id;
                CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
                // Copies the global background-animation setting into the page's mod and saves
                // before loading starts, so the chosen modifiers are written out first.
                mod.BGAnimMode = CGlobalMgr.SaveMgr.saveData.Setting.EnableBGA;
                CGlobalMgr.SaveMgr.Save();
                // The event page hands loading to CFreePlayEventMgr's own LoadCoverAndPlay; every
                // other page uses the one below.
                if (CSingleton<CFreePlaySceneMgr>.Instance.pageType != EFreePlayPage.EVENT)
                {
                    StartCoroutine(LoadCoverAndPlay(mapID));
                }
                else
                {
                    StartCoroutine(CSingleton<CFreePlayEventMgr>.Instance.LoadCoverAndPlay(mapID));
                }
            }
        };
        // Starts closed: all eight buttons disabled, transparent and shifted left; for example, j
        // = 3 sits at x -500, y 96. These spots differ from the -129k - 250 row Animate slides
        // from, so they hold only until Animate first writes the buttons.
        for (int i = 0; i < 8; i++)
        {
            Btn[i].setEnable(false);
        }
        // Places the start button near its closed spot; Animate later moves it between (9, 0) and
        // (585, -11).
        startBtn.transform.localPosition = new Vector3(0f, 12f, -180f);
        for (int j = 0; j < 8; j++)
        {
            Btn[j].color = new Color(0f, 0f, 0f, 0f);
            Btn[j].transform.localPosition = new Vector3(j * -100 - 200, (j % 2 != 0) ? 96 : 0, -180f);
        }
        // Draws the line at its zero state; Animate advances it with t between 0.6 and 1.
        line.anim(0f);
    }

    /// <summary>
    /// Uses the cached cover if there is one, otherwise waits for an asynchronous load by the
    /// song's cover id. It then starts the map player with that sprite and the current page's
    /// MapMod.
    /// </summary>
    private IEnumerator LoadCoverAndPlay(string mapID)
    {
        CSongList.SongData songda = CSongList.songList.getByMapID(mapID);
        Sprite cover = songAssetMgr.getCoverFromCache(songda, true);
        if (cover == null)
        {
            CLoadPkgMgr.CLoadPkgAsynOp<Sprite> coverLC = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
            // yield return suspends the coroutine until the load op completes, and obj is read
            // only after that.
            yield return coverLC.getAsyn(songda.Cover.id, true);
            cover = coverLC.obj;
        }
        CGlobalMgr.MapPlayer.load(mapID, CSingleton<CFreePlaySceneMgr>.InstanceGameObject, null, cover, CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType));
    }

    /// <summary>
    /// The event group is live on the EVENT page and the normal group on every other page. Start
    /// calls this, and setVisible calls it first, so a page change between openings is picked up.
    /// </summary>
    private void FreePlayLoadEnded()
    {
        if (CSingleton<CFreePlaySceneMgr>.Instance.pageType == EFreePlayPage.EVENT)
        {
            normalGO.SetActive(false);
            eventGO.SetActive(true);
        }
        else
        {
            normalGO.SetActive(true);
            eventGO.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the overlay when the object passed in is any other than this one; passing this object
    /// leaves it as it is.
    /// </summary>
    private void FreePlayUIClear(UnityEngine.Object obj)
    {
        if (obj != this)
        {
            setVisible(false);
        }
    }
    public override void Animate()
    {
        // Past 0.2 the caption, panel, buttons and line are reactivated. The under(0.01f) block
        // below deactivates the same set, so the two lists must match.
        if (over(0.2f))
        {
            modeCaption.gameObject.SetActive(true);
            modeCaptionPanel.gameObject.SetActive(true);
            for (int j = 0; j < 8; j++)
            {
                Btn[j].gameObject.SetActive(true);
            }
            line.gameObject.SetActive(true);
        }
        // At the end of a backward run the overlay is parked at z -1930, the same spot
        // setVisible(false) uses.
        if (animateSpeed < 0f && timer <= 0f)
        {
            base.transform.localPosition = new Vector3(0f, 0f, -1930f);
        }
        // Opening and closing fade the play caption and song timer over different windows, 0.1-0.3
        // forward and 0.1-0.4 backward. Closing also eases playBase's alpha with qu_t instead of
        // t.
        if (animateSpeed > 0f && inside(0.1f, 0.3f))
        {
            playBase.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t);
            playcaption.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t);
            playcaption.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.7f, 0.7f, 0.7f), qu_t);
            songTimer.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, -0.5f), t);
            songTimer.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.6f, 0.6f, 0.6f), qu_t);
        }
        else if (animateSpeed < 0f && inside(0.1f, 0.4f))
        {
            playBase.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), qu_t);
            playcaption.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), t);
            playcaption.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.7f, 0.7f, 0.7f), qu_t);
            songTimer.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, -0.5f), t);
            songTimer.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.6f, 0.6f, 0.6f), qu_t);
        }
        // Opening grows playBase to triple scale; closing grows it only to 1.5, over a longer
        // window.
        if (animateSpeed > 0f && inside(0.1f, 0.4f))
        {
            playBase.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(3f, 3f, 3f), qu_t);
        }
        else if (animateSpeed < 0f && inside(0.1f, 0.5f))
        {
            playBase.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), qu_t);
        }
        // Holds the start button at its closed spot until its slide window opens at 0.15.
        if (timer < 0.15f)
        {
            startBtn.transform.localPosition = new Vector3(9f, 0f, -180f);
        }
        // The start button and both credit bars slide right together on sm_t; the bars travel
        // 270.5 units, from x -298.5 to -28.
        if (inside(0.15f, 0.65f))
        {
            startBtn.transform.localPosition = Vector3.Lerp(new Vector3(9f, 0f, -180f), new Vector3(585f, -11f, -180f), sm_t);
            PaidCreditBar.transform.localPosition = Vector3.Lerp(new Vector3(-298.5f, 166f, 0f), new Vector3(-28f, 166f, 0f), sm_t);
            FreeCreditBar.transform.localPosition = Vector3.Lerp(new Vector3(-298.5f, -166f, 0f), new Vector3(-28f, -166f, 0f), sm_t);
        }
        if (inside(0.6f, 0.7f))
        {
            playBtn.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.5f), CMath.smLerp(t));
        }
        if (over(0.7f))
        {
            flick.SetActive(true);
        }
        else if (under(0.7f))
        {
            flick.SetActive(false);
        }
        // Only opening meets this test: setVisible(true) uses animateSpeed 1.3, while closing uses
        // -1.3. The timer must also exceed 0.5.
        if (animateSpeed > 1f && timer > 0.5f)
        {
            BtnEnable = true;
        }
        // Both backgrounds fade in while their y scale eases from 1.25 to 1. bg2 uses negative y
        // so it stays flipped. Each is deactivated on a frame where t is exactly 0.
        if (inside(0.5f, 0.8f))
        {
            Color color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            bg.color = color;
            bg2.color = color;
            bg.transform.localScale = Vector3.Lerp(new Vector3(2000f, 1.25f, 1f), new Vector3(2000f, 1f, 1f), sm_t);
            bg2.transform.localScale = Vector3.Lerp(new Vector3(2000f, -1.25f, 1f), new Vector3(2000f, -1f, 1f), sm_t);
            bg.gameObject.SetActive(t != 0f);
            bg2.gameObject.SetActive(t != 0f);
        }
        // Within 0.6-0.7 this block and the next both write the panel. The next runs later in the
        // frame and wins, so the panel follows the 0.6-0.75 window.
        if (inside(0.6f, 0.7f))
        {
            modeCaption.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            modeCaption.transform.localScale = Vector3.Lerp(new Vector3(0.9f, 0.95f, 1f), Vector3.one, sm_t);
            modeCaptionPanel.color = modeCaption.color;
            modeCaptionPanel.transform.localScale = modeCaption.transform.localScale;
        }
        if (inside(0.6f, 0.75f))
        {
            modeCaptionPanel.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            modeCaptionPanel.transform.localScale = Vector3.Lerp(new Vector3(0.9f, 0.95f, 1f), Vector3.one, sm_t);
        }
        // Staggered entry: button k fades in and slides 250 units right between 0.45 + 0.05k and
        // 0.65 + 0.04k. For example, k = 2 moves from x -508 to -258 between 0.55 and 0.73.
        // Buttons are enabled only on the forward run.
        for (int k = 0; k < 8; k++)
        {
            if (inside(0.45f + k * 0.05f, 0.65f + k * 0.04f))
            {
                Btn[k].color = Color.Lerp(new Color(0f, 0f, 0f, 0f), Color.white, t);
                Btn[k].transform.localPosition = Vector3.Lerp(new Vector3(k * -129 - 250, (k % 2 != 0) ? 130 : 0, -180f), new Vector3(k * -129, (k % 2 != 0) ? 130 : 0, -180f), CMath.smLerp(t));
                if (animateSpeed > 0f)
                {
                    Btn[k].setEnable(true);
                }
            }
        }
        // Event controls activate in order: credit buttons at 0.5, heal at 0.55, assist display at
        // 0.57, then HP, captions and center line at 0.6.
        if (under(0.5f))
        {
            EventCreditPaidBtn.gameObject.SetActive(false);
            EventCreditFreeBtn.gameObject.SetActive(false);
        }
        if (over(0.5f))
        {
            EventCreditPaidBtn.gameObject.SetActive(true);
            EventCreditFreeBtn.gameObject.SetActive(true);
        }
        // The credit buttons slide 150 units right. The free button fades through
        // freeCreditBtnColor.colorTo instead of its renderer color.
        if (inside(0.5f, 0.65f))
        {
            EventCreditPaidBtn.transform.localPosition = Vector3.Lerp(new Vector3(107f, 80f, -1f), new Vector3(257f, 80f, -1f), sm_t);
            EventCreditPaidBtn.rend.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), t);
            EventCreditFreeBtn.transform.localPosition = Vector3.Lerp(new Vector3(107f, -80f, -1f), new Vector3(257f, -80f, -1f), sm_t);
            freeCreditBtnColor.colorTo = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), t);
        }
        if (under(0.55f))
        {
            EventHealBtn.gameObject.SetActive(false);
        }
        if (over(0.55f))
        {
            EventHealBtn.gameObject.SetActive(true);
        }
        // The heal button, assist display and HP button each slide 100 units right and fade in
        // over their own windows.
        if (inside(0.55f, 0.7f))
        {
            EventHealBtn.transform.localPosition = Vector3.Lerp(new Vector3(-308f, 47f, -1f), new Vector3(-208f, 47f, -1f), sm_t);
            EventHealBtn.rend.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), t);
        }
        if (under(0.57f))
        {
            AssistColor.gameObject.SetActive(false);
        }
        if (over(0.57f))
        {
            AssistColor.gameObject.SetActive(true);
        }
        if (inside(0.57f, 0.72f))
        {
            AssistColor.transform.localPosition = Vector3.Lerp(new Vector3(-428f, -71f, -1f), new Vector3(-328f, -71f, -1f), sm_t);
            AssistColor.colorTo = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), t);
        }
        if (under(0.6f))
        {
            EventHPBtn.gameObject.SetActive(false);
        }
        if (over(0.6f))
        {
            EventHPBtn.gameObject.SetActive(true);
        }
        if (inside(0.6f, 0.74f))
        {
            EventHPBtn.transform.localPosition = Vector3.Lerp(new Vector3(-542f, 47f, -1f), new Vector3(-442f, 47f, -1f), sm_t);
            EventHPBtn.rend.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), t);
        }
        if (under(0.6f))
        {
            creditCapColor.gameObject.SetActive(false);
            assistCapColor.gameObject.SetActive(false);
            centerLine.gameObject.SetActive(false);
        }
        if (over(0.6f))
        {
            creditCapColor.gameObject.SetActive(true);
            assistCapColor.gameObject.SetActive(true);
            centerLine.gameObject.SetActive(true);
        }
        if (inside(0.6f, 0.75f))
        {
            creditCapColor.colorTo = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            creditCapColor.transform.localScale = Vector3.Lerp(new Vector3(0.9f, 0.95f, 1f), Vector3.one, sm_t);
            assistCapColor.colorTo = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            assistCapColor.transform.localScale = Vector3.Lerp(new Vector3(0.9f, 0.95f, 1f), Vector3.one, sm_t);
            centerLine.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
        }
        // The refill button fades and grows last, in the 0.9-1.1 window that ends at the timeline
        // length.
        if (inside(0.9f, 1.1f))
        {
            RefillCreditBtn.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), Color.white, t);
            RefillCreditBtn.transform.localScale = Vector3.Lerp(new Vector3(0.7f, 0.7f, 1f), Vector3.one, qu_t);
        }
        if (inside(0.6f, 1f))
        {
            line.anim(t);
        }
        // Past the 1.1 length, every button is enabled and set exactly to its open position and
        // colour, replacing whatever value the blends left.
        if (over(1.1f))
        {
            for (int l = 0; l < 8; l++)
            {
                Btn[l].setEnable(true);
            }
            startBtn.transform.localPosition = new Vector3(585f, -11f, -180f);
            for (int m = 0; m < 8; m++)
            {
                Btn[m].color = Color.white;
                Btn[m].transform.localPosition = new Vector3(m * -129, (m % 2 != 0) ? 130 : 0, -180f);
            }
        }
        // Below 0.4 the free-play UI is shown each frame; the start button's open path hides it.
        if (under(0.4f))
        {
            fpui.Show(1f, false);
        }
        // Fully rewound: timer is clamped to 0 and every part goes back to the closed layout the
        // forward run blends from. Both credit bars are drawn without highlight.
        if (under(0.01f))
        {
            timer = 0f;
            startBtn.transform.localPosition = new Vector3(9f, 0f, -180f);
            for (int n = 0; n < 8; n++)
            {
                Btn[n].color = new Color(0f, 0f, 0f, 0f);
                Btn[n].transform.localPosition = new Vector3(n * -129 - 250, (n % 2 != 0) ? 130 : 0, -180f);
            }
            modeCaption.gameObject.SetActive(false);
            modeCaptionPanel.gameObject.SetActive(false);
            for (int i = 0; i < 8; i++)
            {
                Btn[i].gameObject.SetActive(false);
            }
            line.gameObject.SetActive(false);
            fpui.Show(1f, false);
            FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, false);
            PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, false);
        }
        // Below 0.4 both bars are redrawn without highlight every frame, replacing any highlight
        // drawn earlier in that range.
        if (under(0.4f))
        {
            FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, false);
            PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, false);
        }
    }
    private void Update()
    {
        // Passes each frame to the CAnim base's AnimUpdate.
        AnimUpdate();
    }
    private void OnMouseUp()
    {
        // Unity calls this when a mouse button pressed over this object's collider is released; it
        // closes the overlay.
        setVisible(false);
    }
    public void setVisible(bool vis)
    {
        FreePlayLoadEnded();
        if (vis)
        {
            // Opening hides the avatar GUI, moves the overlay to z -5000 and starts the forward
            // run at 1.3. BtnEnable stays false until Animate passes 0.5.
            CSingleton<CFP_Avator>.Instance.setGUIVisible(false, true, 2f);
            base.transform.localPosition = new Vector3(0f, 0f, -5000f);
            BtnEnable = false;
            animateSpeed = 1.3f;
            exitCollider.enabled = true;
            CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType);
            // Rebuilds each sprite from the saved flags. PAuto is checked first, so full auto wins
            // over any L/R combination.
            if (mod.PAuto)
            {
                autoBtn.setBtnSprite(AUTO_FULL);
            }
            else if (mod.LAuto && mod.RAuto)
            {
                autoBtn.setBtnSprite(AUTO_LR);
            }
            else if (mod.LAuto)
            {
                autoBtn.setBtnSprite(AUTO_L);
            }
            else if (mod.RAuto)
            {
                autoBtn.setBtnSprite(AUTO_R);
            }
            else
            {
                autoBtn.setBtnSprite(AUTO_OFF);
            }
            if (mod.Mirror)
            {
                mirrorBtn.setBtnSprite(2);
            }
            else
            {
                mirrorBtn.setBtnSprite(1);
            }
            // Any Narrow value other than 25, 50 or 75 shows sprite 1, the handler's 100 state.
            if (mod.Narrow == 25)
            {
                narrowBtn.setBtnSprite(4);
            }
            else if (mod.Narrow == 50)
            {
                narrowBtn.setBtnSprite(3);
            }
            else if (mod.Narrow == 75)
            {
                narrowBtn.setBtnSprite(2);
            }
            else
            {
                narrowBtn.setBtnSprite(1);
            }
            // An Accel value outside 0-2 leaves the sprite as it was.
            if (mod.Accel == 0) {
                accelBtn.setBtnSprite(1);
            } else if (mod.Accel == 1) {
                accelBtn.setBtnSprite(2);
            } else if (mod.Accel == 2) {
                accelBtn.setBtnSprite(3);
            }
            // On EXTRA, Bleed is forced on at every opening. On a full version the button shows
            // BLEED_ON and can be toggled off until the next opening.
            if (CGlobalMgr.FreePlay.get().pageType == EFreePlayPage.EXTRA)
            {
                mod.Bleed = true;
            }
            if (mod.Bleed)
            {
                bleedBtn.setBtnSprite(BLEED_ON);
            }
            else
            {
                bleedBtn.setBtnSprite(BLEED_OFF);
            }
            // Out-of-range boosts reset to 0 before the assist count below reads them, so a bad
            // saved value costs nothing.
            if (mod.EventHPBoost >= 0 && mod.EventHPBoost <= 2)
            {
                EventHPBtn.setBtnSprite(mod.EventHPBoost);
            }
            else
            {
                mod.EventHPBoost = 0;
                EventHPBtn.setBtnSprite(0);
            }
            if (mod.EventHealBoost >= 0 && mod.EventHealBoost <= 2)
            {
                EventHealBtn.setBtnSprite(mod.EventHealBoost);
            }
            else
            {
                mod.EventHealBoost = 0;
                EventHealBtn.setBtnSprite(0);
            }
            // Uses the same cost of 1 or 3 per boost level as the press handlers.
            int assistCount = CGlobalMgr.SaveMgr.saveData.LocalData.eventAssist;
            if (mod.EventHPBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHPBoost == 2)
            {
                assistCount -= 3;
            }
            if (mod.EventHealBoost == 1)
            {
                assistCount--;
            }
            else if (mod.EventHealBoost == 2)
            {
                assistCount -= 3;
            }
            // The free-credit timer shows only when free credit is used up, and the refill button
            // only when paid credit is.
            freeCreditTimer.gameObject.SetActive(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0);
            paidcreditRefill.gameObject.SetActive(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0);
            AssistNumber.setAssistNumber(assistCount);
            // These bars read Mod_Event.PaidCredit before the block below may flip the flag for an
            // empty pool, so they show the flag as it stood on entry.
            FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, !CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
            PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);
            // Applies the handlers' selection rules without the toggle. It stays on the saved side
            // if that pool has credit, otherwise moves to the other side. With both pools empty,
            // both sprites are 0 and PaidCredit is false.
            if (mod.PaidCredit)
            {
                EventCreditPaidBtn.setBtnSprite(2);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                {
                    EventCreditFreeBtn.setBtnSprite(0);
                }
                else
                {
                    EventCreditFreeBtn.setBtnSprite(1);
                }
                if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(0);
                    EventCreditFreeBtn.setBtnSprite(2);
                    mod.PaidCredit = false;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod.PaidCredit = false;
                    }
                }
            }
            else
            {
                if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(0);
                }
                else
                {
                    EventCreditPaidBtn.setBtnSprite(1);
                }
                EventCreditFreeBtn.setBtnSprite(2);
                if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit <= 0)
                {
                    EventCreditPaidBtn.setBtnSprite(2);
                    EventCreditFreeBtn.setBtnSprite(0);
                    mod.PaidCredit = true;
                    if (CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit <= 0)
                    {
                        EventCreditPaidBtn.setBtnSprite(0);
                        EventCreditFreeBtn.setBtnSprite(0);
                        mod.PaidCredit = false;
                    }
                }
            }
            // Re-fetches the same page mod to pass its speed to the line.
            line.setSpeed(CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType).speed);
            // On non-full versions, once the sprites above are set, every normal-mode button drops
            // to sprite 0 and its setting to the default: Narrow 100, Accel 0, no auto, no mirror,
            // no bleed. EXTRA then re-applies bleed with the locked sprite 3.
            if (!CPlayerInfo.isFullVersion())
            {
                mirrorBtn.setBtnSprite(0);
                mod.Mirror = false;
                autoBtn.setBtnSprite(0);
                mod.LAuto = false;
                mod.RAuto = false;
                mod.PAuto = false;
                narrowBtn.setBtnSprite(0);
                mod.Narrow = 100;
                bleedBtn.setBtnSprite(0);
                mod.Bleed = false;
                mod.Accel = 0;
                accelBtn.setBtnSprite(0);
                if (CGlobalMgr.FreePlay.get().pageType == EFreePlayPage.EXTRA)
                {
                    bleedBtn.setBtnSprite(3);
                    mod.Bleed = true;
                }
            }
        }
        else
        {
            // Closing starts the reverse run at -1.3, turns the exit collider off and disables the
            // buttons at once. Animate's rewind at the timeline start resets the rest.
            BtnEnable = false;
            animateSpeed = -1.3f;
            exitCollider.enabled = false;
            base.transform.localPosition = new Vector3(0f, 0f, -1930f);
            for (int i = 0; i < 8; i++)
            {
                Btn[i].setEnable(false);
            }
        }
    }
}
