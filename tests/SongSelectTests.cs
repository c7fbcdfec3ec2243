/*
 * Drives the free-play song select scene through the engine host. Enter boots to the title and
 * lets a test change the save or song list before the scene exists. It then loads the given page
 * and waits for setup. Loaded and Loads wrap any action that should end in a scene load. Tests
 * reach scene parts through SongSelectScene.Get and named members through Get, and answer message
 * boxes after checking their full localized text. They check the save, the preview audio source,
 * the server's events and the scene that loads next. Own writes finished purchase records straight
 * into the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneParts;

public class SongSelectTests : GameTestBase
{
	/// <summary>
	/// prepare runs after BootToTitle and before the load, so changes to the save or CSongList are
	/// seen when the page builds.
	/// </summary>
	CFreePlaySceneMgr Enter(EFreePlayPage page, Action prepare = null)
	{
		BootToTitle();
		if (prepare != null) prepare();
		// Loads from the title's StartUpRoot object.
		return Loaded(() => CGlobalMgr.FreePlay.load(GameObject.Find("StartUpRoot"), page));
	}

	static void Loads(string scene, Action trigger)
	{
		trigger();
		AssertLoads(scene);
	}

	/// <summary>
	/// The manager is read after the load, so it is the new scene's. Setup must end within the 10
	/// passed to RunUntil.
	/// </summary>
	static CFreePlaySceneMgr Loaded(Action trigger)
	{
		Loads("FreePlaySelection", trigger);
		var mgr = CSingleton<CFreePlaySceneMgr>.Instance;
		Assert.True(EngineHost.RunUntil(() => mgr.m_setupEnd, 10), "song select setup did not end");
		return mgr;
	}

	/// <summary>
	/// The song ids in the page's current list order, which the sort checks compare against.
	/// </summary>
	static string[] Ids(CFreePlaySceneMgr mgr) { return mgr.m_songs.Select(s => s.id).ToArray(); }
	static CSaveFactory2.SaveData Save { get { return CGlobalMgr.SaveMgr.saveData; } }

	static void Tap(Component c) { EngineHost.Tap(c.gameObject); }

	// Answers the open message box, after checking its text.
	static void Answer(string key, string button = "YES", object arg = null)
	{
		// Formats the localized text with arg, so keys with a placeholder get the song name, rank,
		// price or time. The box text must match in full.
		Assert.Equal(string.Format(CMultiLangMgr.getString(key), arg), GameObject.Find("MessageBox").GetComponent<TextMesh>().text);
		GameTestBase.Tap(button);
	}

	static void Own(EShopItemType type, string content)
	{
		// Finished is set so the record counts as owned; the tests use it for avatars.
		var r = Save.PlayerInfo.PurchaseRecord.MakeRecord();
		r.ItemType = type;
		r.Content = content;
		r.Finished = true;
		Save.PlayerInfo.PurchaseRecord.Add(r);
	}

	[Fact]
	public void PagesBuildTheirListsSortedByEachKeyAndKeepTheCursor()
	{
		// Morning scores 950000 with 10 misses and comet 900000 with 3; harbor is left unplayed.
		var mgr = Enter(EFreePlayPage.REGULAR, () =>
		{
			Save.Maps["_map_morning_B"].HighScore = 950000;
			Save.Maps["_map_morning_B"].Miss = 10;
			Save.Maps["_map_comet_B"].HighScore = 900000;
			Save.Maps["_map_comet_B"].Miss = 3;
		});
		Assert.Equal(new[] { "morning", "harbor", "comet" }, Ids(mgr));
		// Index 2 is comet. It stays the current song through every sort, and its preview plays
		// after the first sort.
		mgr.setSong(2);
		Tap(SongSelectScene.Get<CFP_SortBtn>());
		var buttons = SongSelectScene.Get<CFP_SortPanel>().sortBtns;
		// After a sort the selected song's preview plays once it has loaded.
		Tap(buttons[(int)EFreePlaySort.TITLE]);
		EngineHost.Run(0.5f);
		Assert.Equal("preview_comet", mgr.GetComponent<AudioSource>().clip?.name);
		Assert.True(mgr.GetComponent<AudioSource>().isPlaying);
		// Ascending and descending orders by initial; unplayed songs go last both ways.
		var orders = new Dictionary<EFreePlaySort, string> { { EFreePlaySort.BPM, "mhc chm" }, { EFreePlaySort.TITLE, "hmc cmh" }, { EFreePlaySort.GENRE, "mhc chm" },
			{ EFreePlaySort.LEVEL, "mhc chm" }, { EFreePlaySort.SCORE, "cmh mch" }, { EFreePlaySort.MISS, "cmh mch" }, { EFreePlaySort.DEFAULT, "mhc chm" } };
		// Each value holds the initials in ascending order, a space, then the descending order.
		// SCORE gives "cmh": comet 900000 before morning 950000, and unplayed harbor last;
		// descending gives "mch" with harbor still last.
		foreach (var order in orders)
		{
			// The sort panel's buttons are indexed by the sort's enum value.
			int k = (int)order.Key;
			// The first tap on a key sorts ascending and a second tap on the same key reverses it.
			Tap(buttons[k]);
			Assert.Equal(order.Value.Substring(0, 3), string.Concat(Ids(mgr).Select(id => id[0])));
			Assert.True(CGlobalMgr.FreePlay.get().sortAscend);
			Tap(buttons[k]);
			Assert.Equal(order.Value.Substring(4), string.Concat(Ids(mgr).Select(id => id[0])));
			Assert.Equal((EFreePlaySort)k, CGlobalMgr.FreePlay.get().sortType);
			Assert.Equal("comet", mgr.m_currentSong.id);
		}

		var pages = SongSelectScene.Get<CFP_PageBtn>();
		// The extra page is locked at the new save's rank; at rank 20 the same tap loads it, on
		// the MEGA level.
		Tap(pages.extra);
		Answer("_mess_lock_extra", "OK");
		Save.PlayerInfo.Rank = 20;
		mgr = Loaded(() => Tap(pages.extra));
		Assert.Equal(EMapLevelName.MEGA, mgr.m_currentLeveName);
		// Only membership is checked, so the ids are sorted before comparing.
		Assert.Equal(new[] { "harbor", "morning" }, Ids(mgr).OrderBy(id => id));
		Assert.DoesNotContain(EngineHost.Logs, l => l.Contains("Exception"));
	}

	[Fact]
	public void MovingTheListSelectsASongAndTheLevelButtonCyclesItsMaps()
	{
		var mgr = Enter(EFreePlayPage.REGULAR);
		var audio = mgr.GetComponent<AudioSource>();
		// The page opens on morning with its preview already playing.
		Assert.Equal("preview_morning", audio.clip.name);
		Assert.True(audio.isPlaying);

		var move = SongSelectScene.Get<CFP_SongMove_Float>();
		Tap(move.lowBtn);
		EngineHost.Run(1);
		Assert.Equal("harbor", mgr.m_currentSong.id);
		Assert.Equal("preview_harbor", audio.clip.name);
		Assert.True(audio.isPlaying);
		// A hold that drags up by one cover spacing moves the selection from harbor to comet.
		EngineHost.Hold(move.upBtn.gameObject, 0.3f, new Vector3(0, move.coverSpacing, 0));
		EngineHost.Run(1);
		Assert.Equal("comet", CGlobalMgr.FreePlay.get().songID);

		// The level button steps through the song's maps: one tap gives NORMAL and the third comes
		// back to BASIC.
		Tap(mgr._ref.m_levelBtn);
		Assert.Equal("_map_comet_N", mgr.m_currentMap.id);
		Assert.Equal(EMapLevelName.NORMAL, mgr.m_currentLeveName);
		Tap(mgr._ref.m_levelBtn);
		Tap(mgr._ref.m_levelBtn);
		Assert.Equal("_map_comet_B", mgr.m_currentMap.id);
		Assert.DoesNotContain(EngineHost.Logs, l => l.Contains("Exception"));
	}

	[Fact]
	public void EachCoverShowsItsLockAndItsButtonActs()
	{
		var mgr = Enter(EFreePlayPage.REGULAR);
		var cover = mgr._ref.m_cover;
		// Morning is not downloaded, so its cover shows the download button. AddPackage provides
		// the bundle, and confirming opens the start overlay once the song is on disk.
		Assert.True(cover.typeDownload.gameObject.activeSelf);
		Assert.Empty(mgr._ref.m_coverUp.GetComponentsInChildren<CFP_EventSongTimer>());
		Assert.False(mgr._ref.m_startOverlay.gameObject.activeSelf);
		AddPackage("song_morning", null);
		EngineHost.Tap(GetBtn(cover.typeDownload).gameObject);
		Answer("_mess_download_song", "YES", "Morning Rail");
		Assert.True(EngineHost.RunUntil(() => mgr._ref.m_startOverlay.gameObject.activeSelf, 5));
		Assert.True(CGlobalMgr.AssetBundleManagerUI.IsSongDownloaded(mgr.m_currentSong));

		var low = mgr._ref.m_coverLow;
		// The cover below shows the shop type.
		Assert.True(low.typeShop.gameObject.activeSelf);
		mgr.setSong(2);
		Assert.True(cover.typeShare.gameObject.activeSelf);
		// Comet is locked behind sharing. With no login both share buttons end in one failure box,
		// and the song stays locked.
		EngineHost.Tap(GetBtn(cover.typeShare, "AndBtn").gameObject);
		Answer("_mess_unlock_by_share");
		Assert.True(((GameObject)Get(cover.typeShare, "Dialog")).activeSelf);
		foreach (var share in new[] { "FacebookBtn", "TwitterBtn" })
			EngineHost.Tap(((Component)Get(cover.typeShare, share)).gameObject);
		EngineHost.Run(1);
		Answer("_mess_shareFB_failed", "OK");
		Assert.False(CPlayerInfo.checkSongAvailable(mgr.m_currentSong));
		Assert.True(cover.typeShare.gameObject.activeSelf);
		// Logging in only around the Facebook tap lets that share succeed; the cover then turns to
		// the download type.
		Facebook.Unity.FB.LogInForTest(true);
		EngineHost.Tap(((Component)Get(cover.typeShare, "FacebookBtn")).gameObject);
		Facebook.Unity.FB.LogInForTest(false);
		Answer("_mess_shareFB_succeed", "OK");
		Assert.True(CPlayerInfo.checkSongAvailable(mgr.m_currentSong));
		Assert.True(cover.typeDownload.gameObject.activeSelf);

		// Making the first song a rank-5 free song puts a rank lock on the upper cover once index
		// 1 is selected.
		mgr.m_songs[0].Type = CSongList.SongType.FREE_NEED_RANK;
		mgr.m_songs[0].Rank = 5;
		mgr.setSong(1);
		Assert.True(mgr._ref.m_coverUp.typeFree.gameObject.activeSelf);
		EngineHost.Tap(GetBtn(mgr._ref.m_coverUp.typeFree).gameObject);
		Answer("_mess_unlock_by_up_rank", "OK", 5);

		Assert.True(cover.typeShop.gameObject.activeSelf);
		EngineHost.Tap(GetBtn(cover.typeShop).gameObject);
		// Confirming the shop box loads the shop on package_vol1.
		Loads("Shop", () => Answer("_mess_go_to_shop"));
		Assert.Equal("package_vol1", CGlobalMgr.Shop.get().loadPackage);
	}

	[Fact]
	public void APreviewThatFailsToLoadLeavesItsSongSilent()
	{
		// Four songs on the page (Night Signal listed too), the first one's preview lost.
		var mgr = Enter(EFreePlayPage.REGULAR, () =>
		{
			// The lost preview id fails to load, and signal is made free so the page lists four
			// songs.
			CSongList.songList["morning"].PreviewAudio.id = "_preview_lost";
			CSongList.songList["signal"].Type = CSongList.SongType.FREE;
		});
		var audio = mgr.GetComponent<AudioSource>();
		// The first song's preview never loads, so the source has no clip.
		Assert.Null(audio.clip);
		// Three more previews: the fourth kept drops the lost one.
		for (int i = 1; i < 4; i++)
		{
			// Each later song's preview must load and become the clip within half a second.
			mgr.setSong(i);
			EngineHost.Run(0.5f);
			Assert.Equal("preview_" + mgr.m_currentSong.id, audio.clip?.name);
		}
		Assert.DoesNotContain(EngineHost.Logs, l => l.Contains("Exception"));
	}

	static CFP_Cover_IconBtn GetBtn(Component type, string field = "btn")
	{
		// Reads the named field through Get and casts it, so a field of another type throws.
		return (CFP_Cover_IconBtn)Get(type, field);
	}

	[Fact]
	public void TheStartOverlaySetsThePlayOptionsAndStartsTheChartWithThem()
	{
		var mgr = Enter(EFreePlayPage.REGULAR, () =>
		{
			// An empty cached bundle file counts morning as downloaded, and the full version opens
			// every mode button.
			System.IO.File.WriteAllText(AssetBundles.AssetBundleManager.CachedPath("song_morning"), "");
			Save.PlayerInfo.FullVersion = Save.PlayerInfo.FULL;
		});
		var overlay = mgr._ref.m_startOverlay;
		Tap(overlay.startBtn);
		EngineHost.Run(1.5f);
		Assert.True(overlay.BtnEnable);
		// The regular page's overlay shows the mode buttons, not the event's assists and credits.
		Assert.True(overlay.autoBtn.gameObject.activeInHierarchy);
		Assert.False(overlay.AssistNumber.gameObject.activeInHierarchy || overlay.freeCreditTimer.gameObject.activeInHierarchy || overlay.paidcreditRefill.gameObject.activeInHierarchy);
		foreach (var b in new[] { overlay.autoBtn, overlay.mirrorBtn, overlay.narrowBtn, overlay.bleedBtn, overlay.accelBtn })
			Tap(b);
		// A hold moving 250 right along the speed line sets the speed to 1.5.
		EngineHost.Hold(overlay.line.lineBtn.gameObject, 0.2f, new Vector3(250, 0, 0));
		var mod = Save.GetMod(EFreePlayPage.REGULAR);
		// One tap each gives right auto only, mirror, bleed, narrow 75 and accel 1.
		Assert.True(mod.RAuto && !mod.LAuto && mod.Mirror && mod.Bleed);
		Assert.Equal(75, mod.Narrow);
		Assert.Equal(1, mod.Accel);
		Assert.Equal(1.5f, mod.speed, 3);

		Save.PlayerInfo.FullVersion = 0;
		// Without the full version the accel tap is refused and accel goes back to 0.
		Tap(overlay.accelBtn);
		Answer("_mess_need_to_unlock_mode", "OK");
		Assert.Equal(0, mod.Accel);
		Save.PlayerInfo.FullVersion = Save.PlayerInfo.FULL;

		// The chart starts with the chosen map and mode, the loading screen shows the song's
		// cover, and the mode is written to the save file.
		Loads("MapPlayer", () => Tap(overlay.startBtn));
		Assert.Equal("_map_morning_B", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.True(CGlobalMgr.MapPlayer.get().m_mode.Mirror);
		Assert.Equal(1.5f, CGlobalMgr.MapPlayer.get().m_mode.speed, 3);
		Assert.Equal("cover_morning", CLoadScene.g_instance.backgroundRenderer.sprite.name);
		Assert.Contains("\"Mirror\":true", System.IO.File.ReadAllText(SaveFile));
	}

	[Fact]
	public void EventPlayRegainsCreditsEntersAgainstTheServerAndRefillsPaidCredit()
	{
		// An event that names no map gives no song: the page has none to show.
		GameServer.Events.Add(new GameServerStandIn.Server.Event { Id = 3, SongId = "signal", Start = DateTime.UtcNow.AddHours(-1), End = DateTime.UtcNow.AddDays(1) });
		var mgr = Enter(EFreePlayPage.EVENT, () =>
		{
			System.IO.File.WriteAllText(AssetBundles.AssetBundleManager.CachedPath("song_comet"), "");
		});
		// The first visit to the event page also shows the event tutorial and records that it was
		// shown.
		Assert.Empty(mgr.m_songs);
		Assert.Contains(mgr.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("noevent"));
		Assert.Contains(SongSelectScene.Get<CFreePlayEventMgr>().GetComponentsInChildren<Transform>(), t => t.name.StartsWith("EventTutorial"));
		Assert.True(Save.Setting.ShownEventTutorial);

		GameServer.Events.Add(new GameServerStandIn.Server.Event { Id = 1, SongId = "comet", Start = DateTime.UtcNow.AddHours(-1), End = DateTime.UtcNow.AddDays(1), Maps = { "_map_comet_B" } });
		GameServer.Events.Add(new GameServerStandIn.Server.Event { Id = 2, SongId = "harbor", Start = DateTime.UtcNow.AddDays(2), End = DateTime.UtcNow.AddDays(3), Maps = { "_map_harbor_B" } });
		Loaded(() => Tap(SongSelectScene.Get<CFP_PageBtn>().normal));
		// The special page loads after both events exist: comet's is running and harbor's starts
		// in two days.
		mgr = Loaded(() => Tap(SongSelectScene.Get<CFP_PageBtn>().special));
		Assert.Equal(new[] { "comet", "harbor" }, Ids(mgr));
		// The start button's countdown runs to the song's event end; its day count shows from a day on.
		var timer = SongSelectScene.Get<CFP_StartBtn_Anim>().songTimer;
		// Comet's event ends a day from now, so the countdown reads 23:59 with no day count;
		// harbor's ends three days out, so its count shows 2 days.
		Assert.Equal(new[] { "23", "59" }, new[] { timer.h.number, timer.m.number });
		Assert.False(timer.d.gameObject.activeInHierarchy);
		mgr.setSong(1);
		Assert.Equal("2", timer.d.number);
		mgr.setSong(0);
		Assert.False(timer.d.gameObject.activeInHierarchy);
		Assert.True(mgr._ref.m_coverLow.typeTime.gameObject.activeSelf);
		EngineHost.Tap(GetBtn(mgr._ref.m_coverLow.typeTime).gameObject);
		// Harbor's event has not started, so its cover shows a time lock whose message gives the
		// event's start time.
		Answer("_mess_event_unlock_time", "OK", CGlobalMgr.EventMgr.getEventInfoBySongId("harbor").timestarttime);

		var local = Save.LocalData;
		// A new save starts with three free credits; they are emptied here with the regain clock
		// set to now.
		Assert.Equal(3, local.FreeCredit);
		local.FreeCredit = 0;
		local.FreeCreditAddedLastTime = DateTime.Now.Ticks;
		var overlay = mgr._ref.m_startOverlay;
		Tap(overlay.startBtn);
		EngineHost.Run(1.5f);
		Assert.True(overlay.AssistNumber.gameObject.activeInHierarchy);
		Assert.False(overlay.autoBtn.gameObject.activeInHierarchy);
		// The overlay shows event assists instead of mode buttons, and the free credit timer reads
		// 11:59.
		Assert.Equal(new[] { "11", "59" }, new[] { overlay.freeCreditTimer.h, overlay.freeCreditTimer.m }.Select(v => v.number));
		Tap(overlay.startBtn);
		EngineHost.Run(0.5f);
		Answer("_error_not_enough_credit", "OK");
		Assert.False(mgr.m_actionBlock);

		// Moving the last regain back by two recovery periods plus one tick gives back two credits
		// on the next update.
		local.FreeCreditAddedLastTime = DateTime.Now.Ticks - 2 * TimeSpan.FromHours(local.FreeCreditRecoverTime).Ticks - 1;
		EngineHost.Run(0.2f);
		Assert.Equal(2, local.FreeCredit);
		Tap(overlay.EventCreditPaidBtn);
		// The paid credit toggle stays off while there is no paid credit.
		Assert.False(Save.Mod_Event.PaidCredit);
		Tap(overlay.EventHPBtn);
		Assert.Equal(1, Save.Mod_Event.EventHPBoost);
		// One tap of the HP boost shows -1 on the assist counter. Starting then fails for lack of
		// chips, and two more taps return the boost to 0.
		Assert.Equal("-1", overlay.AssistNumber.number.number);
		Tap(overlay.startBtn);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null, 5));
		Answer("_error_not_enough_chips", "OK");
		Assert.False(mgr.m_actionBlock);
		Tap(overlay.EventHPBtn);
		Tap(overlay.EventHPBtn);
		Assert.Equal(0, Save.Mod_Event.EventHPBoost);

		var refill = overlay.paidcreditRefill.gameObject;	// shown at no paid credit
		EngineHost.Tap(refill);
		// The refill costs 100 bits. With none it fails and the refill button stays shown; with
		// 150 bits it gives 3 paid credits, leaves 50 bits and turns paid credit on.
		Answer("_mess_purchase_confrim_credit", "YES", 100);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null, 5));
		Answer("_error_not_enough_bits", "OK");
		EngineHost.Run(0.5f);
		Assert.True(refill.activeSelf);
		Assert.False(Save.Mod_Event.PaidCredit);
		Save.PlayerInfo.Bits = 150;
		EngineHost.Tap(refill);
		Answer("_mess_purchase_confrim_credit", "YES", 100);
		Assert.True(EngineHost.RunUntil(() => local.PaidCredit == 3, 10), "paid credit not refilled");
		EngineHost.Run(0.5f);
		Assert.Equal(50, Save.PlayerInfo.Bits);
		Assert.True(Save.Mod_Event.PaidCredit);
		Loads("MapPlayer", () => Tap(overlay.startBtn));
		Assert.Equal("_map_comet_B", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.True(CGlobalMgr.MapPlayer.get().m_mode.isEvent);
		// Starting the event chart spends one paid credit, 3 down to 2.
		Assert.Equal(2, local.PaidCredit);
	}

	[Fact]
	public void TheProfileShowsTheSaveRefusesACodeSwitchesTabsAndChoosesAnAvatar()
	{
		Enter(EFreePlayPage.REGULAR, () =>
		{
			Save.PlayerInfo.Bits = 120;
			Save.LocalData.Frags = 30;
			Save.LocalData.eventAssist = 4;
			Save.PlayerInfo.Rank = 3;
			Save.PlayerInfo.Experience = 10;
			Save.Maps["_map_morning_B"].HighScore = 950000;
			// Both avatars are owned and Rin is chosen, so the avatar page can switch to Kai.
			Own(EShopItemType.ITEM, "avator_kai");
			Own(EShopItemType.ITEM, "avator_rin");
			Save.PlayerInfo.AvatorID = "avator_rin";
		});
		var avator = SongSelectScene.Get<CFP_Avator>();
		var info = SongSelectScene.Get<CFP_FullPlayerInfo>();
		Tap(SongSelectScene.Get<CFP_AvatorFrame>());
		Assert.False(avator.avatorTrs.gameObject.activeSelf);
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal(new[] { "120", "30", "4", "3", "950000", "1" }, new[] { info.bits, info.frag, info.chip, info.rank, info.TotalNum, info.XNum }.Select(v => v.number));
		// At rank 3 with 10 experience, total experience is the steps for ranks 1 and 2 plus those
		// 10.
		Assert.Equal((CPlayerInfo.getDeltaExp(1) + CPlayerInfo.getDeltaExp(2) + 10).ToString(), info.TotalExp.number);

		// A code of the wrong form is answered with a format error only after the entry call
		// returns.
		info.codeText.text = "ABC123";
		Tap(info.codeEntry);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null, 5));
		Answer("_error_entry_format_error", "OK");

		var switcher = SongSelectScene.Get<C4_PlayerInfoUI_PageSwitcher>();
		EngineHost.Tap(switcher.codeOverlay);
		EngineHost.Run(1);
		// The profile pages sit 1920 apart: the code page at -3840, the character page at -1920.
		Assert.Equal(-3840f, info.pages.localPosition.x, 0);
		EngineHost.Tap(switcher.characterOverlay);
		EngineHost.Run(1);
		Assert.Equal(-1920f, info.pages.localPosition.x, 0);

		// The page shows the saved character's name and skills, and a press on another's button chooses it.
		var page = SongSelectScene.Get<CFP_AvatorPage>();
		// Joins the avatar's name with its three skill slots, an empty slot giving " -"; Rin has
		// one skill, Kai three.
		Func<string> texts = () => page.AvatorName.text + string.Concat(Enumerable.Range(0, 3).Select(i => page.SKillEmpty[i].activeSelf ? " -" : " " + page.SKillType[i].text + page.SKillInfo[i].text + page.SKillDesc[i].text));
		Assert.Equal("Rin Exp+10% - -", texts());
		Tap(UnityEngine.Object.FindObjectsOfType<CFP_Avator_Btn>().Single(b => b.info.id == "avator_kai"));
		EngineHost.Run(0.5f);
		Assert.Equal("avator_kai", Save.PlayerInfo.AvatorID);
		Assert.Equal("Kai Exp+20%(ELECTRONIC) Heal+50%(PERFECT) Damage-20%(MISS)", texts());
		// The avatar object is rebuilt as Kai's, and the choice is written to the save file.
		Assert.StartsWith("_avator_kai", avator.avatorTrs.GetChild(0).name);
		Tap(info.back);
		Assert.True(avator.avatorTrs.gameObject.activeSelf);
		Assert.False(info.gameObject.activeSelf);
		Assert.Contains("\"AvatorID\":\"avator_kai\"", System.IO.File.ReadAllText(SaveFile));
	}

	[Fact]
	public void CountdownsRunAndTheSceneLeavesForTheTitleAndTheShop()
	{
		var mgr = Enter(EFreePlayPage.REGULAR, () =>
		{
			System.IO.File.WriteAllText(AssetBundles.AssetBundleManager.CachedPath("song_morning"), "");
			// 61 hours and 123 seconds show as 61 and 02, the minutes being 2. LastDoubleEXPTime
			// is set in whole seconds: ticks divided by ten million.
			Save.PlayerInfo.DoubleExpTimeLeft = 61 * 3600 + 123;
			Save.PlayerInfo.LastDoubleEXPTime = DateTime.UtcNow.Ticks / 10000000L;
		});
		EngineHost.Run(0.2f);
		var exp = SongSelectScene.Get<CFP_DoubleExp>();
		Assert.Equal(new[] { "61", "02" }, new[] { "h", "m" }.Select(f => ((CNumberView)Get(exp, f)).number));
		// With no time left the double-experience panel hides within three seconds.
		Save.PlayerInfo.DoubleExpTimeLeft = 0;
		EngineHost.Run(3);
		Assert.False(exp.gameObject.activeSelf);

		Loads("StartUp", () => Tap(mgr._ref.m_toTitle));
		// The page reloads with no parent object. Its store button opens the shop with an empty
		// package, unlike the cover's shop button.
		Loaded(() => CGlobalMgr.FreePlay.load(null, EFreePlayPage.REGULAR));
		Loads("Shop", () => Tap(SongSelectScene.Get<CFP_PageBtn>().store));
		Assert.Equal("", CGlobalMgr.Shop.get().loadPackage);
	}
}
