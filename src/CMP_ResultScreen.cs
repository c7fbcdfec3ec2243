/*
 * Builds and drives the results screen after a chart has been played. The preload coroutine reads
 * the finished run from the CMapPlayer singleton and fills in the avatar, song title, grade,
 * judgement counts, active-mode badges and share buttons. startPlay then starts the screen
 * animation and sound, while PlayGrade, showNewBest, showNewCombo and play_gacha start single
 * parts of the display. For event plays, SetEvent turns the server's prize ids into gacha sprites
 * and an award caption. Cloud, ranking and social uploads report back through callbacks that touch
 * the UI only while the map player page is still current.
 */
using UnityEngine;
using System.Collections;

public class CMP_ResultScreen : CSingleton<CMP_ResultScreen> {

	public CUI_Button retryBtn;
	public GameObject noretryBtn;
	public CUI_Button menuBtn;

	public TextMesh textView;

	public GameObject m_fullCombo;
	public CNumberViewRoll m_combo;

	public CNumberViewRoll m_perfectNumber;
	public CNumberViewRoll m_goodNumber;
	public CNumberViewRoll m_missNumber;

	public CNumberViewRoll m_score;
	public CNumberViewRoll m_bestScore;

	public GameObject newCombo;
	public GameObject newBest;

	[SerializeField]
	SpriteRenderer m_songName;
	[SerializeField]
	Transform gradeParent;
	GameObject grade;
	[SerializeField]
	GameObject[] gradeGO;
	[SerializeField]
	CMPRS_NameBar nameBar;
	[SerializeField]
	SpriteRenderer m_background;
	[SerializeField]
	Transform avatorTrs;
	
	public CMPRS_ExpBar m_expBar;
	
	//Mode
	public Sprite modeRed, modeBlue;
	public GameObject modeGO;
	public SpriteRenderer[] modes;
	public GameObject[] modesFlick;
	public SpriteRenderer[] modeCaption;
	public Sprite[] modeAutoSprite;
	public Sprite modeMirrorSprite;
	public Sprite modeBleedSprite;
	public Sprite[] modeNarrowSprite;
	public Sprite[] modeAccelSprite;
	
	public CUI_Button fbBtn;
	public GameObject fbLoading, fbFinish;

	public CUI_Button twBtn;
	public GameObject twLoading, twFinish;
	
	//CLOUD save
	public GameObject cloudLoading, cloudSucced;
	public CUI_Button cloudFailed;


	public GameObject rankingLoading, rankingSucced;
	public CUI_Button rankingFailed;

	//Event
	[Header("Event")]
	public CNumberView frag;
	public CNumberViewRoll fragAdd;
	public CMPRS_EventFragItem[] eventFragBonus;
	public C4_RandomPrizeAfterEventPlayMasterManager eventgacha;

	public Sprite gachaItem_Bit;
	public Sprite gachaItem_Frag;
	public Sprite gachaItem_Credit;
	public Sprite gachaItem_Assist;
	public Sprite gachaItem_Exp;
	public Sprite gachaItem_NO;
	public Sprite gachaItem_WHAT;

	public AudioClip gachaOpen;
	public AudioClip gachaSelect;

	public CMPRS_EventAward eventAward;
	public GameObject eventPage;

	/// <summary>
	/// Wires the gacha callbacks and the buttons once. Menu and retry each disable both buttons
	/// before loading, so a second press cannot start another load.
	/// </summary>
	void Start() {
		this.eventgacha.cameraToBlur = CMP_Camera.g_camera;
		this.eventgacha.ActionOnAnyPrizeButtonClicked = delegate {
			CSFX_Mgr.Play(this.gachaSelect, 1f);
		};
		this.eventgacha.ActionOnPrizeShowed = delegate {
			CSFX_Mgr.Play(this.gachaOpen, 1f);
		};
		this.eventgacha.ActionBeforeFinalDestroy = delegate {
			base.GetComponent<Animation>().Play("_ui_result_screen_event_Award");
		};
		this.menuBtn.onPressedEvent += delegate 
		{
			this.menuBtn.setEnable(false);
			this.retryBtn.setEnable(false);
			CGlobalMgr.FreePlay.load(CSingleton<CMapPlayer>.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType, null, true, CSingleton<CMapPlayer>.Instance.m_cover);
		};
		this.retryBtn.onPressedEvent += delegate
		{
			this.menuBtn.setEnable(false);
			this.retryBtn.setEnable(false);
			CGlobalMgr.MapPlayer.load(CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID, CSingleton<CMapPlayer>.InstanceGameObject, null, CSingleton<CMapPlayer>.Instance.m_cover, null);
		};
		this.cloudFailed.onPressedEvent += delegate
		{
			// Hides the failed button and calls cloudUpload again, which shows the button once
			// more if this retry also fails.
			this.cloudFailed.setEnable(true);
			this.cloudFailed.gameObject.SetActive(false);
			this.cloudUpload();
		};
		this.rankingFailed.onPressedEvent += delegate
		{
			this.rankingFailed.setEnable(true);
			this.rankingFailed.gameObject.SetActive(false);
			this.rankingUpload();
		};
	}

	/// <summary>
	/// Must finish before startPlay, because the grade, counters and audio it prepares are used
	/// there. Several steps wait one frame before going on.
	/// </summary>
	public IEnumerator preload() {
		if (CSingleton<CMapPlayer>.Instance.m_mode.canRetry) {
			this.retryBtn.gameObject.SetActive(true);
			this.noretryBtn.SetActive(false);
		} else {
			this.retryBtn.gameObject.SetActive(false);
			this.noretryBtn.SetActive(true);
		}
		// Falls back to the first avatar when the saved AvatorID has no entry in the list.
		CAvatorList.AvatorInfo avatorInfo = CAvatorList.g_avatorList[CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID];
		if (avatorInfo == null) {
			avatorInfo = CAvatorList.g_avatorList.avators[0];
		}
		CLoadPkgMgr.CLoadPkgAsynOp<GameObject> avatorLoadObj = new CLoadPkgMgr.CLoadPkgAsynOp<GameObject>();
		yield return base.StartCoroutine(avatorLoadObj.getAsyn(avatorInfo.prefabId, true));
		GameObject go = Instantiate(avatorLoadObj.obj);
		// The scale is saved before reparenting and restored afterwards, so the avatar keeps its
		// prefab scale under avatorTrs.
		Vector3 sc = go.transform.localScale;
		go.transform.parent = this.avatorTrs;
		go.transform.localScale = sc;
		go.transform.localPosition = Vector3.zero;
		CSongList.SongData sd = CSingleton<CMapPlayer>.Instance.m_mapAsset.songData;
		// A prepared song-name image is preferred; without one, the plain song name is shown as
		// text.
		if (sd.Asset.m_songNameSprite != null) {
			this.m_songName.sprite = sd.Asset.m_songNameSprite;
			this.textView.gameObject.SetActive(false);
			this.m_songName.gameObject.SetActive(true);
		} else {
			this.textView.text = sd.Name;
			this.textView.gameObject.SetActive(true);
			this.m_songName.gameObject.SetActive(false);
		}
		this.nameBar.SetLevel(sd[CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID].LevelName);
		if (CSingleton<CMapPlayer>.Instance.m_cover != null) {
			this.m_background.sprite = CSingleton<CMapPlayer>.Instance.m_cover;
			this.m_background.color = new Color(1f, 1f, 1f, 0f);
		}
		yield return new WaitForSeconds(0.1f);
		int score = CSingleton<CMapPlayer>.Instance.m_score;
		// The grade prefab is picked by the enum value from getGrade and parked far off-screen.
		// playGradeWait moves it to the origin one frame after PlayGrade starts its animation.
		this.grade = Instantiate(this.gradeGO[(int)CGameSetting.getGrade(score)]);
		this.grade.transform.parent = this.gradeParent;
		this.grade.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
		this.m_perfectNumber.To = CSingleton<CMapPlayer>.Instance.m_num_Perfect;
		this.m_goodNumber.To = CSingleton<CMapPlayer>.Instance.m_num_Good;
		// Misses are derived, not counted. With 500 total notes, 420 perfect and 60 good, the
		// counter shows 20.
		this.m_missNumber.To = (CMapPlayer.TOTAL_NOTES - CSingleton<CMapPlayer>.Instance.m_num_Perfect - CSingleton<CMapPlayer>.Instance.m_num_Good);
		this.m_score.To = CSingleton<CMapPlayer>.Instance.m_score;
		this.m_combo.To = CSingleton<CMapPlayer>.Instance.m_combo_peak;
		Debug.Log(CSingleton<CMapPlayer>.Instance.m_combo_peak);

		// A full combo means the peak combo covered every note of the chart.
		m_fullCombo.gameObject.SetActive( CSingleton<CMapPlayer>.Instance.m_combo_peak == CMapPlayer.TOTAL_NOTES );
		
		//Mode
		CMP_Mode mode = CSingleton<CMapPlayer>.Instance.m_mode;
		// Event plays hide the whole badge row. Other plays light one badge per active option in
		// red or blue, and hide the flick object of each option that is off.
		if (!mode.isEvent) {
			this.eventAward.gameObject.SetActive(false);
			this.eventPage.gameObject.SetActive(false);
			if (mode.Bleed) {
				this.modes[3].sprite = this.modeRed;  //4th Mode
				this.modeCaption[3].sprite = this.modeBleedSprite;
				this.modesFlick[3].SetActive(true);
			} else {
				this.modesFlick[3].SetActive(false);
			}
			// Narrow values 25, 50 and 75 pick narrow sprites 2, 1 and 0. The default 100, or any
			// other value, hides the badge.
			if (mode.Narrow == 25) {
				this.modes[1].sprite = this.modeRed;  //2nd Mode
				this.modeCaption[1].sprite = this.modeNarrowSprite[2];
				this.modesFlick[1].SetActive(true);
			} else if (mode.Narrow == 50) {
				this.modes[1].sprite = this.modeRed;  //2nd Mode
				this.modeCaption[1].sprite = this.modeNarrowSprite[1];
				this.modesFlick[1].SetActive(true);
			} else if (mode.Narrow == 75) {
				this.modes[1].sprite = this.modeRed;  //2nd Mode
				this.modeCaption[1].sprite = this.modeNarrowSprite[0];
				this.modesFlick[1].SetActive(true);
			} else {
				this.modesFlick[1].SetActive(false);
			}
			if (mode.Mirror) {
				this.modes[2].sprite = this.modeBlue;  //3nd Mode
				this.modeCaption[2].sprite = this.modeMirrorSprite;
				this.modesFlick[2].SetActive(true);
			} else {
				this.modesFlick[2].SetActive(false);
			}
			// Checked from most to fewest assists: all three flags pick sprite 3, left and right
			// pick 2, left alone picks 0 and right alone picks 1. PAuto counts only with both
			// sides on, so LAuto with PAuto shows sprite 0 and PAuto alone hides the badge.
			if (mode.LAuto && mode.RAuto && mode.PAuto) {
				this.modes[0].sprite = this.modeBlue;  //1st Mode
				this.modeCaption[0].sprite = this.modeAutoSprite[3];
				this.modesFlick[0].SetActive(true);
			} else if (mode.LAuto && mode.RAuto) {
				this.modes[0].sprite = this.modeBlue;  //1st Mode
				this.modeCaption[0].sprite = this.modeAutoSprite[2];
				this.modesFlick[0].SetActive(true);
			} else if (mode.LAuto) {
				this.modes[0].sprite = this.modeBlue;  //1st Mode
				this.modeCaption[0].sprite = this.modeAutoSprite[0];
				this.modesFlick[0].SetActive(true);
			} else if (mode.RAuto) {
				this.modes[0].sprite = this.modeBlue;  //1st Mode
				this.modeCaption[0].sprite = this.modeAutoSprite[1];
				this.modesFlick[0].SetActive(true);
			} else {
				this.modesFlick[0].SetActive(false);
			}
			// Accel 1 and 2 pick sprites 0 and 1; 0 or any other value hides the badge.
			if (mode.Accel == 1) {
				this.modes[4].sprite = this.modeBlue;  //5th Mode
				this.modeCaption[4].sprite = this.modeAccelSprite[0];
				this.modesFlick[4].SetActive(true);
			} else if (mode.Accel == 2) {
				this.modes[4].sprite = this.modeBlue;  //5th Mode
				this.modeCaption[4].sprite = this.modeAccelSprite[1];
				this.modesFlick[4].SetActive(true);
			} else {
				this.modesFlick[4].SetActive(false);
			}
			this.modesFlick[5].SetActive(false);  //No Item use in Result Screen
			this.modesFlick[6].SetActive(false);  //No Item use in Result Screen
			this.modesFlick[7].SetActive(false);  //No Item use in Result Screen
		} else {
			this.modeGO.SetActive(false);
		}
		
		// Plays the clip muted for one frame, stops it, restores the volume and rewinds it to 0.
		// The Play in startPlay therefore starts from the beginning at the original volume.
		AudioSource audioS = base.GetComponent<AudioSource>();
		float audioSV = audioS.volume;
		audioS.volume = 0f;
		audioS.Play();
		yield return 0;
		audioS.Stop();
		audioS.volume = audioSV;
		yield return 0;
		audioS.time = 0f;
		yield return 0;
		//share score
		this.fbBtn.onPressedEvent += delegate
		{
			this.fbLoading.SetActive(true);
			this.fbBtn.setEnable(true);
			this.fbBtn.gameObject.SetActive(false);
			CFacebook.PostScore(sd.Name, sd[CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID].LevelName.ToString(), score, CGameSetting.getGrade(score), delegate( bool res ) {
				// The post can finish after the player has left this page, so the UI is changed
				// only while the map player page is still current and this object exists.
				if (CGlobalMgr.get().page == CGlobalMgr.Page.MAP_PLAYER &&
				    this.gameObject != null) {
					this.fbLoading.SetActive(false);
					if (res) {
						this.fbFinish.SetActive(true);
					} else {
						this.fbBtn.setEnable(true);
						this.fbBtn.gameObject.SetActive(true);
					}
				}
			});
		};
		this.twBtn.onPressedEvent += delegate
		{
			this.twLoading.SetActive(true);
			this.twBtn.setEnable(true);
			this.twBtn.gameObject.SetActive(false);
			EGameGrade grade = CGameSetting.getGrade(score);
			CTwitter.PostScore( sd.Name, sd[CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID].LevelName.ToString(), score, grade, delegate(bool res) {
				if (CGlobalMgr.get().page == CGlobalMgr.Page.MAP_PLAYER &&
				    this.gameObject != null) {
					this.twLoading.SetActive(false);
					if (res) {
						this.twFinish.SetActive(true);
					} else {
						this.twBtn.setEnable(true);
						this.twBtn.gameObject.SetActive(true);
					}
				}
			});
		};
		yield return 0;
		
		Shader.WarmupAllShaders();
	}
	
	/// <summary>
	/// Fills the event panel from the server result. Because of how the arrays are indexed, there
	/// can be at most four frag bonuses, each needing a matching fragBonusPc entry, and at most
	/// three item ids, one per prize slot. All the work is done on the first step, and the
	/// coroutine then ends.
	/// </summary>
	public IEnumerator SetEvent(int fragsBefore, CEventManager.SubmitResultClass src) {
		this.eventAward.gameObject.SetActive(true);
		this.eventPage.gameObject.SetActive(true);
		this.frag.number = fragsBefore.ToString();
		this.fragAdd.From = 0;
		this.fragAdd.To = src.eventResult.frag;
		for (int i = 0; i < src.eventResult.fragBonus.Length; i++) {
			this.eventFragBonus[i].setBonusContent(src.eventResult.fragBonus[i], src.eventResult.fragBonusPc[i]);
		}
		// Bonus slots left over, up to the fourth, show NONE with 0.
		for (int j = src.eventResult.fragBonus.Length; j < 4; j++) {
			this.eventFragBonus[j].setBonusContent("NONE", 0);
		}
		Sprite AwardIcon = null;
		string AwardDesc = string.Empty;
		C4_RandomPrizeAfterEventPlayController.PrizeInfo[] ps = new C4_RandomPrizeAfterEventPlayController.PrizeInfo[3];
		// Slot 0 is the clicked prize, so only itemid[0] sets the award icon and caption. Ids 1
		// and 2 only set the sprites of the discarded prizes.
		ps[0] = this.eventgacha.clickedPrize;
		ps[1] = this.eventgacha.discardedPrizeA;
		ps[2] = this.eventgacha.discardedPrizeB;
		// The glow is Gold only when rarity is exactly 1. Every other rarity gets Cyan.
		this.eventgacha.clickedPrize.prizeGlowColor = (src.eventResult.itemRarity == 1) ? C4_RandomPrizeAfterEventPlayController.PrizeGlowColor.Gold : C4_RandomPrizeAfterEventPlayController.PrizeGlowColor.Cyan;
		for (int k = 0; k < src.eventResult.itemid.Length; k++) {
			if (string.IsNullOrEmpty(src.eventResult.itemid[k])) {
				ps[k].prizeSprite = this.gachaItem_NO;
				if (k == 0) {
					AwardIcon = this.gachaItem_NO;
					AwardDesc = "None";
				}
			} else {
				// Ids take the form KIND:value; for example FRAG:30 gives the Frag sprite and the
				// caption Frag, newline, x30. An id that does not split into exactly two parts
				// changes nothing, so for slot 0 the award icon stays null and the caption stays
				// empty.
				string[] strs = src.eventResult.itemid[k].Split(':');
				if (strs.Length == 2) {
					if (strs[0] == "NONE") {
						if (k == 0) {
							AwardIcon = this.gachaItem_NO;
							AwardDesc = "None";
						}
						ps[k].prizeSprite = this.gachaItem_NO;
					} else if (strs[0] == "FRAG") {
						if (k == 0) {
							AwardIcon = this.gachaItem_Frag;
							AwardDesc = "Frag\nx" + strs[1];
						}
						ps[k].prizeSprite = this.gachaItem_Frag;
					} else if (strs[0] == "BIT") {
						if (k == 0) {
							AwardIcon = this.gachaItem_Bit;
							AwardDesc = "Bit\nx" + strs[1];
						}
						ps[k].prizeSprite = this.gachaItem_Bit;
					} else if (strs[0] == "EXP") {
						if (k == 0) {
							AwardIcon = this.gachaItem_Exp;
							AwardDesc = "EXP\n" + strs[1];
						}
						ps[k].prizeSprite = this.gachaItem_Exp;
					} else if (strs[0] == "CREDIT") {
						if (k == 0) {
							AwardIcon = this.gachaItem_Credit;
							AwardDesc = "Gold Credit\nx" + strs[1];
						}
						ps[k].prizeSprite = this.gachaItem_Credit;
					} else if (strs[0] == "ITEM") {
						// For ITEM the value is an avatar id. An id missing from the avatar list
						// shows the unknown sprite and caption.
						CAvatorList.AvatorInfo prizeAvator = CAvatorList.g_avatorList[strs[1]];
						if (prizeAvator != null) {
							if (k == 0) {
								AwardIcon = prizeAvator.thumb;
								AwardDesc = "Character\n" + prizeAvator.name;
							}
							ps[k].prizeSprite = prizeAvator.thumb;
						} else {
							if (k == 0) {
								AwardIcon = this.gachaItem_WHAT;
								AwardDesc = "Unknown";
							}
							ps[k].prizeSprite = this.gachaItem_WHAT;
						}
					} else {
						if (k == 0) {
							AwardIcon = this.gachaItem_WHAT;
							AwardDesc = "Unknown";
						}
						ps[k].prizeSprite = this.gachaItem_WHAT;
					}
				}
			}
		}
		
		this.eventAward.setContent(AwardIcon, AwardDesc);
		yield break;
	}

	/// <summary>
	/// The best-score counter rolls from 0 up to the previous best. newScore only switches the NEW
	/// BEST renderer, which showNewBest reads later to decide whether to roll on to this run's
	/// score.
	/// </summary>
	public void SetNewScore(bool newScore, int OldScore, bool newCombos) {
		this.m_bestScore.From = 0;
		this.m_bestScore.To = OldScore;
		newBest.GetComponent<SpriteRenderer>().enabled = newScore;
		this.newCombo.SetActive(newCombos);
	}
	public void startPlay() {
		if (CSingleton<CMapPlayer>.Instance.m_mode.isEvent) {
			base.GetComponent<Animation>().Play("_ui_result_screen_event");
		} else {
			base.GetComponent<Animation>().Play("_ui_result_screen");
		}
		base.GetComponent<AudioSource>().Play();
		// playWait moves the screen to z -2000 one frame after the animation and sound have
		// started.
		base.StartCoroutine(playWait());
	}

	IEnumerator playWait() {
		yield return 0;
		transform.localPosition = new Vector3(0f, 0f, -2000f);
	}

	public void endDetecting() {
		// Sends StopDetect to every component on this object and its children.
		base.BroadcastMessage("StopDetect");
	}
	public void showRankLocked() {
		// Offers the shop's Premium item only when the version is not full and the rank has
		// reached the limit. The box is dismissed on either answer.
		if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.FullVersion != CGlobalMgr.SaveMgr.saveData.PlayerInfo.FULL &&
		    CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank == CGameSetting.getRankLimit()) {
			CUILayer.MessageBox(CMultiLangMgr.getString("_mess_rank_lock_FREE"), CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) {
				if (yes == CUI_MessageBox.MB_ActionType.Yes) {
					CGlobalMgr.Shop.loadAndOpenItem(CSingleton<CMapPlayer>.InstanceGameObject, null, null, "Premium");
				}
				mb.Dismiss();
			});
		}
	}

	public void cloudUpload() {
		this.cloudLoading.SetActive(true);

		// The record upload and the network save run side by side. Only the record upload's result
		// is shown; the save's result is ignored.
		CGlobalMgr.Server.UploadRecordWithCB(false, CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID, new CServer.DServerResult(delegate(CServer.Result result) {
			bool succ = !result.IsError();
			// Every UI reference is checked because the callback can arrive after the screen has
			// been torn down.
			if (CGlobalMgr.get().page == CGlobalMgr.Page.MAP_PLAYER &&
			    this.gameObject != null &&
			    this.cloudLoading != null && this.cloudSucced != null && this.cloudFailed != null && this.cloudFailed.gameObject != null) {
				this.cloudLoading.SetActive(false);
				if (succ) {
					this.cloudSucced.SetActive(true);
				} else {					
					this.cloudFailed.gameObject.SetActive(true);
				}
			}
		}));
		CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, false, new DNetworkSaveResult(delegate(ENetworkSaveResult res) {
		}));
	}

	public void rankingUpload() {

		// Both result markers are cleared before submitting, so a retry shows only the loading
		// state.
		this.rankingLoading.SetActive(true);
		this.rankingFailed.gameObject.SetActive(false);
		this.rankingSucced.gameObject.SetActive(false);
		
		// The map id doubles as the leaderboard id.
		string leaderboardId = CSingleton<CMapPlayer>.Instance.m_mapAsset.m_mapID;
		int score = CSingleton<CMapPlayer>.Instance.m_score;

		CSocial.g_instance.submitScoreToLeaderBoard(leaderboardId, score, new System.Action<bool>(delegate(bool r) {
			if (CGlobalMgr.get().page == CGlobalMgr.Page.MAP_PLAYER &&
			    this.gameObject != null) {
				this.rankingLoading.gameObject.SetActive(false);
				if (r) {
					this.rankingSucced.gameObject.SetActive(true);
					this.rankingFailed.gameObject.SetActive(false);
				} else {
					this.rankingFailed.gameObject.SetActive(true);
					this.rankingSucced.gameObject.SetActive(false);
					this.rankingFailed.setEnable(true);
				}
			}
		}));
	}

	/// <summary>
	/// Needs the grade object created by preload; called before that, grade is null and
	/// GetComponent throws.
	/// </summary>
	public void PlayGrade() {
		this.grade.GetComponent<Animation>().Play();
		base.StartCoroutine(playGradeWait());
	}
	
	IEnumerator playGradeWait() {
		yield return 0;
		grade.transform.localPosition = Vector3.zero;
	}

	public void showNewCombo() {
		newCombo.GetComponent<Animator>().Play("_ui3_newCombo_In");
	}

	public void showNewBest() {
		// With a new best, the counter rolls from the old best to this run's score. Otherwise it
		// restarts at the old best and stays there.
		if(newBest.GetComponent<SpriteRenderer>().enabled)
		{
			newBest.GetComponent<Animator>().Play("_ui3_newBest_In");
			m_bestScore.From = m_bestScore.To;
			m_bestScore.To = CSingleton<CMapPlayer>.Instance.m_score;
			m_bestScore.t = 0;
		}
		else
		{
			m_bestScore.From = m_bestScore.To;
			m_bestScore.t = 0;
		}
	}
	public void play_gacha() {
		// The gacha starts only on event plays.
		if (CSingleton<CMapPlayer>.Instance.m_mode.isEvent) {
			this.eventgacha.StartNow();
		}
	}
}
