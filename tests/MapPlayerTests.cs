using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;
using static SceneParts;

// The chart player, entered through CGlobalMgr.MapPlayer.load and the loading scene as the song list
// does; the host's builder creates what the MapPlayer scene holds once it loads.
public class MapPlayerTests : GameTestBase
{
	CMapPlayer m_player;
	object m_ref;
	readonly Stopwatch m_clock = new Stopwatch();
	float m_clock0;

	public MapPlayerTests()
	{
		Boot();
	}

	// Game code that throws is logged and the frame goes on: no test may leave such a line.
	public override void Dispose()
	{
		string error = EngineHost.Logs.Find(l => l.StartsWith("Error"));
		base.Dispose();
		Assert.True(error == null, error);
	}

	T Ref<T>(string field) where T : class { return Get(m_ref, field) as T; }

	// Loads the chart; a player already there goes as the result screen's retry lets it go.
	void Enter(string mapId, CSaveFactory2.MapMod mod)
	{
		CGlobalMgr.MapPlayer.load(mapId, m_player ? m_player.gameObject : null, null, null, mod);
		AssertLoads("MapPlayer");
		m_player = CSingleton<CMapPlayer>.Instance;
		m_ref = Get(m_player, "_reference");
		m_clock.Restart();
		m_clock0 = Time.time;
	}

	// Frames at the pace of the wall clock, which the player times the chart with (a Stopwatch).
	bool Play(Func<bool> until, float seconds)
	{
		float end = Time.time + seconds;
		while (!until())
		{
			if (Time.time > end) return false;
			Step();
		}
		return true;
	}

	void Step()
	{
		EngineHost.Frame();
		double lead = Time.time - m_clock0 - m_clock.Elapsed.TotalSeconds;
		if (lead > 0) Thread.Sleep((int)(lead * 1000));
	}

	// The result screen moves into view once its animation starts.
	bool ResultShown() { return Play(() => CMP_ResultScreen.Instance != null && CMP_ResultScreen.Instance.transform.localPosition.z == -2000f, 15f); }

	bool PlayTo(double bar) { return Play(() => m_player.barTime >= bar, 20f); }

	void StartSong()
	{
		Assert.True(Play(() => m_player.m_isPlaying, 10f), "not playing");
	}

	// A finger put down on the lane's judge line, x across the lane from its centre.
	void Press(string region, float x, int finger = 0)
	{
		Input.Press(Ref<CMP_NoteRegion>(region).transform.position + new Vector3(x, 0, 0), finger);
		Step();
	}

	[Fact]
	public void LoadingAChartSetsTheWindowsBuildsMirroredLanesAndStartsPlaying()
	{
		Enter("_map_morning_B", new CSaveFactory2.MapMod { Mirror = true });
		StartSong();
		Assert.Equal(new[] { 0.0625f, 0.125f, 0.15625f }, new[] { CMapPlayer.PREFECT_TIME, CMapPlayer.GOOD_TIME, CMapPlayer.MISS_TIME });
		Assert.Equal(12, CMapPlayer.TOTAL_NOTES);
		Assert.IsType<CMP_RegionMixer>(Ref<CMP_NoteRegion>("m_regionLeft"));
		Assert.IsType<CMP_RegionPad>(Ref<CMP_NoteRegion>("m_regionRight"));
		Assert.Equal(new Vector3(700, 0, 0), Ref<CMP_NoteRegion>("m_regionRight").transform.position);
		Assert.Equal(16f, m_player.GetComponent<AudioSource>().clip.length);
		Assert.True(PlayTo(0.2));

		// A chart whose left side is NONE loses the lane on the right under Mirror.
		var map = m_player.m_mapAsset;
		map.m_leftRegion = EMapPlayRegionType.NONE;
		m_player.setMapAsset(map);
		Assert.Null(Ref<CMP_NoteRegion>("m_regionRight"));
		Assert.IsType<CMP_RegionMixer>(Ref<CMP_NoteRegion>("m_regionLeft"));
		Assert.Equal(8, CMapPlayer.TOTAL_NOTES);
	}

	[Fact]
	public void TapsAreJudgedByTheirTimingAndWhereTheyLandAndAnAutoLanePlaysItself()
	{
		Enter("_map_morning_B", new CSaveFactory2.MapMod { RAuto = true, Narrow = 50 });
		StartSong();
		var tap = Ref<CMP_NoteRegion>("m_regionPiano").transform.GetChild(0);	// the TAP at bar 1: a quarter lane left, half a lane wide
		Assert.Equal(new[] { -50f, 0.25f }, new[] { tap.localPosition.x, tap.localScale.x });	// the lane is 200 wide at Narrow 50
		Assert.True(PlayTo(0.97));
		Press("m_regionPiano", 50);		// beside it, in the lane
		Input.Release();
		Press("m_regionPiano", -180);		// inside its edge at full width, outside at Narrow 50
		Input.Release();
		Assert.Empty(m_player.m_scoreMap);
		Press("m_regionPiano", -50);		// on it: perfect
		Input.Release();
		Assert.True(PlayTo(1.9));		// the left TAP at 1.5 went by: miss
		Press("m_regionPiano", 50);		// the HOLD at bar 2, a little early: good
		Assert.True(PlayTo(2.47));
		Press("m_regionLeft", -50, 1);		// a second finger on the left HOLD at 2.5: perfect
		Assert.True(PlayTo(2.55));		// the first finger held to the piano's SUB: perfect
		Input.Release();
		Assert.True(PlayTo(2.7));
		Input.Release(1);			// let go well before the left SUB: miss
		Assert.True(PlayTo(3.45));		// the piano's CHAIN at 3 with no press: miss
		Press("m_regionLeft", 0);		// held as the left CHAIN at 3.5 arrives: perfect
		Input.Release();
		Assert.Equal(new[] { 4, 1, 3, 1, 3 }, new[] { m_player.m_num_Perfect, m_player.m_num_Good, m_player.m_num_Miss, m_player.m_combo, m_player.m_combo_peak });
		Assert.Equal(920000 * 4 / 12 + 552000 / 12 + 80000 * 3 / 12, m_player.m_score);
		Assert.Equal(8, m_player.m_scoreMap.Count);

		Application.targetFrameRate = 120;	// frames faster than 60 a second
		m_player.play(4.4f);		// the right lane plays itself
		Assert.True(PlayTo(4.55));
		Assert.Equal(new[] { 5, 2 }, new[] { m_player.m_num_Perfect, m_player.m_combo });
		Assert.True(Play(() => Ref<CMP_ScoreMeter>("m_score").m_numberView.number == m_player.m_score.ToString("0000000"), 0.5f));	// the meter counts up to the score
	}

	[Fact]
	public void AChartOfEachOfferedSongPlaysToItsResultScreen()
	{
		foreach (var song in CSongList.songList.Songs.FindAll(s => s.Availiable))	// the songs song select offers, each at its top level
		{
			Enter(song.Maps[song.Maps.Count - 1].id, new CSaveFactory2.MapMod());
			StartSong();
			var map = m_player.m_mapAsset;
			m_player.play(map.m_audio.length / 60 * map.m_barPerMin - 0.5f);
			Assert.True(ResultShown(), map.m_mapID);
		}
	}

	[Fact]
	public void MissesInBleedModeDrainHpToAGameOverWhoseRetryReloadsTheChart()
	{
		Enter("_map_morning_B", new CSaveFactory2.MapMod { Bleed = true });
		CGlobalMgr.MapPlayer.get().m_mode.damageMultiple = 900;	// a miss costs 5000 of the 10000
		StartSong();
		Assert.True(PlayTo(1.2));
		Assert.Equal(5000, m_player.m_hp);
		Assert.Equal(0.5f, Ref<CMP_HPBar>("m_hpbar").m_bar.localScale.x);
		Assert.True(Play(() => m_player.isEnded, 5f));
		Assert.Equal(0, m_player.m_hp);
		Assert.False(m_player.GetComponent<AudioSource>().isPlaying);
		var screen = UnityEngine.Object.FindObjectOfType<CMP_GameOverScreen>();
		Assert.True(screen.retry.gameObject.activeSelf && screen.menu.gameObject.activeSelf);
		Assert.False(screen.noretry.activeSelf || screen.next.gameObject.activeSelf);
		EngineHost.LoadedScenes.Clear();
		EngineHost.Tap(screen.retry.gameObject);
		AssertLoads("MapPlayer");
		Assert.Equal("_map_morning_B", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.False(m_player);
	}

	[Fact]
	public void ThePauseButtonHoldsTheChartAndItsBackgroundAndASeekResumesOnTheGivenBar()
	{
		var map = CLoadPkgMgr.get<CMapAsset>("_map_morning_B");
		map.m_timeOffset = 0.25f;
		map.m_GPBackground = MapPlayerScene.Prefab("bga", false, typeof(CMP_BGAnim));
		Enter("_map_morning_B", new CSaveFactory2.MapMod());
		StartSong();
		var bga = Ref<CMP_BGAnim>("m_bgAnim");
		Assert.Same(m_player.transform, bga.transform.parent);
		Assert.Equal(CameraClearFlags.Depth, CMP_Camera.g_camera.clearFlags);
		int pauses = 0, plays = 0, misses = 0;
		bga.onPause += () => pauses++;
		bga.onPlay += () => plays++;
		bga.onMiss += note => misses++;
		var audio = m_player.GetComponent<AudioSource>();
		var pause = Ref<CMP_RegionSystem>("m_system").m_pause.gameObject;
		Assert.True(PlayTo(0.5));
		EngineHost.Tap(pause);
		double bar = m_player.barTime;
		Play(() => false, 0.5f);
		Assert.False(m_player.m_isPlaying || audio.isPlaying);
		Assert.Equal(bar, m_player.barTime);
		EngineHost.Tap(pause);
		Assert.True(Play(() => m_player.m_isPlaying, 2f));
		Assert.InRange(m_player.barTime, bar - 0.02, bar + 0.02);

		m_player.play(6f);
		Assert.True(Play(() => audio.isPlaying, 2f));
		Assert.InRange(m_player.barTime, 6.0, 6.02);
		Assert.True(PlayTo(6.7));	// only the SUB at 6 and the CHAIN at 6.5 are left to miss
		Assert.Equal(2, m_player.m_num_Miss);
		Assert.Equal(new[] { 1, 2, 2 }, new[] { pauses, plays, misses });
	}

	[Fact]
	public void TheEndOfTheSongSavesTheRecordAddsExperienceAndFillsTheResultScreen()
	{
		var info = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		int rank = info.Rank;
		info.Experience = CPlayerInfo.getDeltaExp(rank) - 1;	// the play's gain goes over a rank
		Enter("_map_morning_B", new CSaveFactory2.MapMod());
		StartSong();
		Assert.True(PlayTo(0.99));
		Press("m_regionPiano", -100);
		Input.Release();
		m_player.play(7.5f);
		Assert.True(ResultShown());
		int score = 920000 / 12 + 80000 / 12;
		var record = CGlobalMgr.SaveMgr.saveData.Maps["_map_morning_B"];
		Assert.Equal(new[] { score, 1, 0, 0, 1 }, new[] { record.HighScore, record.Prefect, record.Good, record.Miss, record.Combo });
		Assert.Equal(rank + 1, info.Rank);

		var rs = CMP_ResultScreen.Instance;
		Assert.Equal(new[] { 1, 0, 11, score, 1 }, new[] { rs.m_perfectNumber.To, rs.m_goodNumber.To, rs.m_missNumber.To, rs.m_score.To, rs.m_combo.To });
		Assert.False(rs.m_fullCombo.activeSelf);
		Assert.True(rs.newBest.GetComponent<SpriteRenderer>().enabled && rs.newCombo.activeSelf && rs.retryBtn.gameObject.activeSelf);
		// The result clip brings the grade in, rolls the best on to the new score and moves the exp bar over the rank-up.
		Step();
		var grade = ((Transform)Get(rs, "gradeParent")).GetChild(0);
		Assert.Equal("gradeGO" + (int)CGameSetting.getGrade(score) + "(Clone)", grade.name);
		Assert.Equal(Vector3.zero, grade.localPosition);
		Assert.Equal(score.ToString(), rs.m_bestScore.number.number);
		Assert.Equal(new[] { (rank + 1).ToString().PadRight(4), "+0" }, new[] { rs.m_expBar.rankNumber.number, rs.m_expBar.expAddNumber.number });
		Assert.Null(GameObject.Find("MessageBox"));	// under the rank cap: no prompt
		var graph = rs.GetComponentInChildren<C4LineRenderer>().pointDatas;
		Assert.Equal(250f, graph[0].localPos.y);

		EngineHost.Tap(rs.fbBtn.gameObject);		// Facebook log-in fails: the button comes back
		Assert.True(rs.fbBtn.gameObject.activeSelf && !rs.fbLoading.activeSelf);
		EngineHost.Tap(rs.twBtn.gameObject);		// Twitter opens the share page
		Assert.Single(EngineHost.Logs, l => l.StartsWith("Application.OpenURL"));
		Assert.True(rs.cloudFailed.gameObject.activeSelf);	// no account to upload to
		EngineHost.Tap(rs.rankingFailed.gameObject);	// not signed in: the ranking retry fails again
		Assert.True(rs.rankingFailed.gameObject.activeSelf && !rs.rankingLoading.activeSelf);
		EngineHost.LoadedScenes.Clear();
		EngineHost.Tap(rs.menuBtn.gameObject);
		AssertLoads("FreePlaySelection");
	}

	// Enters the chart as an event play: the server holds an open event for it and takes a credit.
	void EnterEvent(bool bleed, string mapId = "_map_morning_B")
	{
		lock (GameServer.Lock)
			GameServer.Events.Add(new GameServerStandIn.Server.Event { Id = 7, SongId = "morning", Start = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1), Maps = { mapId } });
		var entered = new CServer.Result();
		RunCoroutine(CGlobalMgr.EventMgr.EnterEvent(false, CEventManager.ECreditType.FREE, mapId, "7", 0, 0, "", entered));
		Assert.False(entered.IsError(), entered.err);
		Enter(mapId, new CSaveFactory2.MapMod { isEvent = true, Bleed = bleed });
		StartSong();
	}

	[Fact]
	public void AnEventPlaySubmitsItsResultToTheServerAndShowsTheEventPage()
	{
		GameServer.Discarded[1] = "";	// a prize not taken that is none: the award stays the one won
		EnterEvent(false);
		m_player.play(7.5f);
		Assert.True(ResultShown());
		var rs = CMP_ResultScreen.Instance;
		Assert.Equal(5, GameServer.FindPlayer(CGlobalMgr.SaveMgr.saveData.LocalData.id).Frag);	// the clear bonus
		Assert.True(rs.eventPage.activeSelf && rs.noretryBtn.activeSelf && !rs.retryBtn.gameObject.activeSelf);
		Assert.Equal("Frag\nx5", rs.eventAward.textmesh.text);

		// The clip's last event brings the random prize: a card taken and the screen confirmed, the award comes in.
		Assert.True(Play(() => GameObject.Find("randomPrize(Clone)") != null, 1f), "no prize");
		EngineHost.Run(1);
		EngineHost.Tap(GameObject.Find("middleClickScript"));
		EngineHost.Run(3.5f);
		var light = GameObject.Find("randomPrize(Clone)").GetComponent<C4_RandomPrizeAfterEventPlayController>().selectNormalLight.material;
		EngineHost.Tap(GameObject.Find("fullScreenConfirmArea"));
		EngineHost.Run(0.25f);
		float alpha = light.GetFloatForTest("_Alpha");
		EngineHost.Tap(GameObject.Find("fullScreenConfirmArea"));	// a second tap confirms nothing more: the light fades on
		EngineHost.Frame();
		Assert.InRange(light.GetFloatForTest("_Alpha"), 0f, alpha);
		EngineHost.Run(1.5f);
		Assert.Null(GameObject.Find("randomPrize(Clone)"));
		Assert.True(rs.GetComponent<Animation>()["_ui_result_screen_event_Award"].enabled);
	}

	[Fact]
	public void TheLoadingBannerShowsTheSongAndDifficultyUntilTheChartIsLoaded()
	{
		Enter("_map_morning_B", new CSaveFactory2.MapMod());
		var banner = UnityEngine.Object.FindObjectOfType<C4_LoadingSongNameController>();
		Assert.Equal("name_morning", banner.songName.sprite.name);
		Assert.True(banner.casual.activeSelf && !banner.normal.activeSelf && banner.renderingGO.activeSelf);
		Assert.True(Play(() => !banner.gameObject.activeSelf, 5f));
		Assert.NotNull(m_player.m_mapAsset);
	}

	[Fact]
	public void AnAutoPlayOfThousandsOfPerfectsKeepsItsScoreInRangeAndSavesNoRecord()
	{
		var info = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		int rank = info.Rank, exp = info.Experience;
		var notes = CLoadPkgMgr.get<CMapAsset>("_map_morning_B").m_notes.m_notes;
		for (int i = 0; i < 3000; i++) notes.Add(new CMapNoteAsset { m_type = EMapNoteType.TAP, m_time = 0.5f });
		Enter("_map_morning_B", new CSaveFactory2.MapMod { PAuto = true });
		StartSong();
		Assert.True(PlayTo(0.6));
		Assert.Equal(3000, m_player.m_num_Perfect);
		Assert.Equal((int)(920000L * 3000 / 3012) + 80000 * 3000 / 3012, m_player.m_score);
		m_player.play(7.5f);
		Assert.True(ResultShown());
		Assert.Equal(0, CGlobalMgr.SaveMgr.saveData.Maps["_map_morning_B"].HighScore);
		Assert.Equal(new[] { rank, exp }, new[] { info.Rank, info.Experience });
		Assert.False(CMP_ResultScreen.Instance.m_expBar.mulitple.activeSelf);	// no boost shown
	}

	[Fact]
	public void AFreePlayerAtTheRankCapIsOfferedPremiumOnTheResultScreen()
	{
		CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank = CGameSetting.getRankLimit();
		Enter("_map_morning_B", new CSaveFactory2.MapMod());
		StartSong();
		m_player.play(7.5f);
		Assert.True(ResultShown());
		Step();
		Assert.Equal(CMultiLangMgr.getString("_mess_rank_lock_FREE"), GameObject.Find("MessageBox").GetComponent<TextMesh>().text);
		EngineHost.Tap(GameObject.Find("YES"));
		AssertLoads("Shop");
		EngineHost.Run(2f);
		Assert.Equal(C4_ShopUI_PageSelection.Page.Item, CSingleton<C4_ShopUI_PageSelection>.Instance.ActivePage);
	}

	[Fact]
	public void AnEventGameOverGoesOnToTheResultsAsNotCleared()
	{
		EnterEvent(true, "_map_morning_H");	// the event's chart: its misses drain the 10000 HP, 500 each
		Assert.True(Play(() => m_player.isEnded, 10f));
		var screen = UnityEngine.Object.FindObjectOfType<CMP_GameOverScreen>();
		Assert.True(screen.noretry.activeSelf && screen.next.gameObject.activeSelf && !screen.menu.gameObject.activeSelf);
		EngineHost.Tap(screen.next.gameObject);
		EngineHost.Tap(screen.next.gameObject);	// a second tap goes on to the results once only
		Assert.True(ResultShown());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<CMP_ResultScreen>());
		Assert.Equal(0, GameServer.FindPlayer(CGlobalMgr.SaveMgr.saveData.LocalData.id).Frag);
		Assert.Equal("None", CMP_ResultScreen.Instance.eventAward.textmesh.text);
	}

	[Fact]
	public void AChartOfEachBackgroundFamilyPlaysWithItsBackgroundRaisedOnPlayNotesAndPause()
	{
		var families = new System.Collections.Generic.HashSet<string>();
		foreach (var song in CSongList.songList.Songs.FindAll(s => s.Availiable))	// the charts song select offers, one of each family
			foreach (var chart in song.Maps)
			{
				string family = CLoadPkgMgr.get<CMapAsset>(chart.id).m_GPBackground.name;
				if (!families.Add(family)) continue;
				Enter(chart.id, new CSaveFactory2.MapMod { PAuto = true });
				StartSong();
				var bga = Ref<CMP_BGAnim>("m_bgAnim");
				Assert.Equal(family + "(Clone)", bga.name);
				int pauses = 0, plays = 0, perfects = 0;
				bga.onPause += () => pauses++;
				bga.onPlay += () => plays++;
				bga.onPerfect += note => perfects++;
				EngineHost.Tap(Ref<CMP_RegionSystem>("m_system").m_pause.gameObject);
				m_player.play(0.95f);		// resumes just before the first note, which the piano lane plays itself
				Assert.True(Play(() => perfects == 1, 3f), family);
				Assert.Equal(new[] { 1, 1 }, new[] { pauses, plays });
			}
		Assert.Equal(13, families.Count);
	}
}
