/*
 * Checks the start-up scene through named button taps and engine runs that wait for a condition.
 * The constructor boots to the title, caches the scene's controllers, waits for the manager's
 * setup to finish and clears the full-download flag. The tests cover starting with a normal,
 * missing or stalled network, moving between title, settings and credits, downloading and clearing
 * bundles, restoring purchases, toggles and language, calibration and tutorial launches, and
 * signing in and out. Dispose clears any signed-in social user before the base reset.
 */
using UnityEngine;
using Xunit;
using static SceneParts;

public class StartUpSceneTests : GameTestBase
{
	/// <summary>
	/// Controllers looked up once in the constructor, each assumed to exist exactly once in the
	/// title scene.
	/// </summary>
	CStartScene_Mgr m_mgr;
	CStartUp_Title m_title;
	CStartUp_Downloader m_downloader;
	CStartUp_DownloadBar m_bar;
	CStartUp_DownloadTips m_tips;
	CStartUp_Setting m_setting;
	CStartUp_SettingBar m_tabs;
	TextMesh m_settingText;

	// Boots as the host does, takes a new save, declines the tutorial and builds the title screen.
	public StartUpSceneTests()
	{
		BootToTitle();
		m_mgr = Object.FindObjectOfType<CStartScene_Mgr>();
		m_title = Object.FindObjectOfType<CStartUp_Title>();
		m_downloader = Object.FindObjectOfType<CStartUp_Downloader>();
		m_bar = Object.FindObjectOfType<CStartUp_DownloadBar>();
		m_tips = Object.FindObjectOfType<CStartUp_DownloadTips>();
		m_setting = Object.FindObjectOfType<CStartUp_Setting>();
		m_tabs = Object.FindObjectOfType<CStartUp_SettingBar>();
		m_settingText = GameObject.Find("settingTitle").GetComponent<TextMesh>();
		// The constructor itself fails unless the manager reports its setup done within RunUntil's
		// limit.
		Assert.True(EngineHost.RunUntil(() => m_mgr.setUpEnd));
		// Cleared after setup, so download tests start from false and can wait for it to become
		// true.
		CGlobalMgr.DownloadAllData = false;
	}

	public override void Dispose()
	{
		// Some tests sign a social user in; clearing it keeps the next test from starting signed
		// in.
		Social.SignInForTest(null, null);
		base.Dispose();
	}

	static string MessageText()
	{
		// Reads the active message box's text, and throws when no box is shown.
		return GameObject.Find("MessageBox").GetComponent<TextMesh>().text;
	}

	[Fact]
	public void StartSyncsWithTheServerAndLeavesForSongSelect()
	{
		string tip = m_tips.sp.text;
		// The tip rotates after timeToNext seconds.
		EngineHost.Run(m_tips.timeToNext);
		Assert.NotEqual(tip, m_tips.sp.text);
		Tap("start");
		// Pressing start hides the title's buttons while the sync runs.
		Assert.False(m_downloader.onTop.activeSelf);
		Assert.True(EngineHost.RunUntil(() => m_mgr.SceneState == EStartSceneState.END));
		// Every available song's and avatar's bundle is downloaded on the way.
		Assert.Matches("^([1-9][0-9]*)/\\1$", m_bar.progress.text);
		Assert.All(CSongList.songList.mList().FindAll(s => s.Availiable), song => Assert.True(CGlobalMgr.AssetBundleManagerUI.isCached(song.url)));
		Assert.All(CAvatorList.g_avatorList.avators, a => Assert.True(CGlobalMgr.AssetBundleManagerUI.isCached(a.v_name)));
		// A successful sync registers the local player on the game server and stamps both upload
		// times.
		var local = CGlobalMgr.SaveMgr.saveData.LocalData;
		Assert.NotNull(GameServer.FindPlayer(local.id));
		Assert.True(local.LastUploadPlayerInfo > 0 && local.LastUploadrecord > 0);
		AssertLoads("FreePlaySelection");
	}

	[Fact]
	public void StartWithoutANetworkSkipsTheSyncAndStillLeaves()
	{
		// Without a network the upload is skipped, so LastUploadrecord stays 0; finally restores
		// reachability for later tests.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			Tap("start");
			AssertLoads("FreePlaySelection");
			Assert.Equal(0, CGlobalMgr.SaveMgr.saveData.LocalData.LastUploadrecord);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void AStartWhoseDownloadsStallGivesUpOnThemAndOffersARetry()
	{
		AssetBundles.AssetBundleManager.Instance.enabled = false;	// no bundle download gets any further
		Tap("start");
		// A larger limit is given for the download error box to appear with its NO button.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("NO") != null, 150));
		Assert.Equal(CMultiLangMgr.getString("_download_error_message"), MessageText());
		// Declining the retry still leaves for song select.
		Tap("NO");
		AssertLoads("FreePlaySelection");
	}

	[Fact]
	public void TitleGoesToSettingsAndCreditsAndBackAndEscapeAsksBeforeQuitting()
	{
		// Animator bools drive the title's transitions, and backToTitle clears them.
		var anim = m_mgr.GetComponent<Animator>();
		Tap("setting");
		Assert.Equal(EStartSceneState.SETTING, m_mgr.SceneState);
		Assert.True(anim.GetBoolForTest("Title2Setting"));
		Tap("backToTitle");
		Assert.False(anim.GetBoolForTest("Title2Setting"));
		Tap("credit");
		Assert.Equal(EStartSceneState.CREDIT, m_mgr.SceneState);
		Assert.True(anim.GetBoolForTest("Title2Credit"));
		Tap("backToTitle");
		Assert.Equal(EStartSceneState.TITLE, m_mgr.SceneState);
		Assert.False(anim.GetBoolForTest("Title2Credit"));

		// Escape asks for confirmation before quitting: NO keeps the app running, YES requests a
		// quit.
		Input.PressKeyForTest(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal(CMultiLangMgr.getString("_mess_exit_confrim"), MessageText());
		Tap("NO");
		Assert.False(EngineHost.QuitRequested);
		Input.PressKeyForTest(KeyCode.Escape);
		EngineHost.Frame();
		Tap("YES");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void DownloadAllCachesEverySongAndClearAllEmptiesTheCache()
	{
		var bundles = CGlobalMgr.AssetBundleManagerUI;
		var songs = CSongList.songList.mList().FindAll(s => s.Availiable);	// the tutorial and calibration have no bundle
		foreach (var song in songs)
			AddPackage(song.url, new AudioClip());
		Tap("setting");
		Tap("tabData");
		Tap("downloadAll");
		Tap("YES");
		// The full download ends with the flag set, the scene back at the title, and the progress
		// reading "n/n".
		Assert.True(EngineHost.RunUntil(() => CGlobalMgr.DownloadAllData));
		Assert.Equal(EStartSceneState.TITLE, m_mgr.SceneState);
		Assert.All(songs, song => Assert.True(bundles.isCached(song.url)));
		Assert.Equal(CMultiLangMgr.getString("_mess_download_complete"), MessageText());
		Assert.Matches("^([1-9][0-9]*)/\\1$", m_bar.progress.text);
		Tap("OK");

		// Clearing the cache after confirming leaves none of the song bundles cached.
		Tap("clearAll");
		Tap("YES");
		Assert.All(songs, song => Assert.False(bundles.isCached(song.url)));
		Assert.Equal(CMultiLangMgr.getString("_mess_clear_complete"), MessageText());
	}

	[Fact]
	public void AFailedDownloadOffersARetryAndDecliningLeavesTheDataIncomplete()
	{
		// Pointing the first song at a missing bundle makes the full download fail.
		CGlobalMgr.SongList.mList()[0].url = "song_gone";	// a bundle that is not there
		Tap("tabData");
		Tap("downloadAll");
		Tap("YES");
		// The first YES confirms the download; the next YES accepts the offered retry, which fails
		// again; NO then declines.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("YES") != null));
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("NO") != null));
		Tap("NO");
		// The title comes back with its buttons, and no box tells of a completed download.
		Assert.True(EngineHost.RunUntil(() => m_downloader.onTop.activeSelf));
		Assert.Null(GameObject.Find("MessageBox"));
		Assert.False(CGlobalMgr.DownloadAllData);
		// After the failure, the setting and start buttons respond again.
		Tap("setting");
		Assert.Equal(EStartSceneState.SETTING, m_mgr.SceneState);
		Tap("start");
		Assert.False(m_downloader.onTop.activeSelf);
	}

	[Fact]
	public void RestoringGrantsAPackageBoughtPaidOnceAndNothingToRestoreIsNoError()
	{
		Tap("tabData");
		// Restoring with nothing bought shows no message box.
		Tap("restore");
		EngineHost.Frame();
		Assert.Empty(Object.FindObjectsOfType<CUI_MessageBox>());

		Billing.Store.SetPaidForTest("package_vol1");
		Billing.Store.SetPaidForTest("bits_300");
		// Both items are marked as paid and bought first, so the store holds them when the save is
		// renewed.
		CGlobalMgr.ShopMgr.Purchase("package_vol1", (skus, paid) => Assert.True(paid));
		CGlobalMgr.ShopMgr.Purchase("bits_300", (skus, paid) => Assert.True(paid));
		// On a new save (as after a reinstall) a restore brings the package back once, and no bits.
		CGlobalMgr.SaveMgr.Renew();
		Tap("restore");
		// Restoring twice shows that the second restore adds no second record.
		Tap("restore");
		var info = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		Assert.True(info.isPackageOwned("pack_vol1"));
		Assert.Equal(1, info.PurchaseRecord.Count);
		Assert.Equal(0, info.Bits);
	}

	[Fact]
	public void TogglesWriteTheirSettings()
	{
		var setting = CGlobalMgr.SaveMgr.saveData.Setting;
		// The starting values are captured so that each toggle can be checked as an inversion.
		bool effect = setting.EnableEffect, auto = setting.AutoLoginGPG;
		Assert.Equal(setting.BGA_ON, setting.EnableBGA);
		// BGA starts on, so one tap must set it to BGA_OFF.
		Tap("toogleBGA");
		Tap("toogleEffect");
		Tap("toogleGPG");
		Assert.Equal(setting.BGA_OFF, setting.EnableBGA);
		Assert.Equal(!effect, setting.EnableEffect);
		Assert.Equal(!auto, setting.AutoLoginGPG);
	}

	[Fact]
	public void ALanguageButtonSetsTheLanguageAndResetsTheTexts()
	{
		// The selected language's button is grey and the others are white; English starts
		// selected.
		var grey = new Color(0.5f, 0.5f, 0.5f);
		Assert.Equal(grey, m_setting.langBtnEng.sp.color);
		Tap("langJp");
		// Choosing Japanese saves the language and resets the setting title to the Japanese wait
		// text.
		Assert.Equal(ELanguage.jp, CGlobalMgr.SaveMgr.saveData.Setting.Language);
		Assert.Equal(CMultiLangMgr.getStringWithLang("_mess_wait", ELanguage.jp), m_settingText.text);
		Assert.Equal(grey, m_setting.langBtnJp.sp.color);
		Assert.Equal(Color.white, m_setting.langBtnEng.sp.color);
	}

	[Fact]
	public void CalibrationSavesItsModAndPlaysTheCalibrationMapToItsResultScreen()
	{
		Tap("tabPlay");
		Tap("calibrate");
		// Reloading from disk proves the calibration mod was saved before leaving: left and right
		// auto, player not, speed 1.
		Assert.True(CGlobalMgr.SaveMgr.Load());
		var mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;
		Assert.True(mod.LAuto && mod.RAuto && !mod.PAuto);
		Assert.Equal(1f, mod.speed);
		AssertLoads("MapPlayer");
		Assert.Equal("_map_calibration", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.True(CGlobalMgr.MapPlayer.get().m_mode.LAuto);

		var player = CSingleton<CMapPlayer>.Instance;
		Assert.True(EngineHost.RunUntil(() => player.m_isPlaying));
		player.play(7.5f);
		Assert.True(EngineHost.RunUntil(() => CMP_ResultScreen.Instance != null && CMP_ResultScreen.Instance.transform.localPosition.z == -2000f));
		Assert.Equal("name_calibration", ((SpriteRenderer)Get(CMP_ResultScreen.Instance, "m_songName")).sprite.name);
		// The calibration run must log no errors on its way to the result screen.
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Error"));
		EngineHost.Tap(CMP_ResultScreen.Instance.menuBtn.gameObject);
		AssertLoads("FreePlaySelection");
	}

	[Fact]
	public void TheTutorialSavesItsModAndLoadsTheTutorialMap()
	{
		Tap("introduction");
		Assert.True(CGlobalMgr.SaveMgr.Load());
		var mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;
		// The tutorial saves full auto at speed 0.6.
		Assert.True(mod.LAuto && mod.RAuto && mod.PAuto);
		Assert.Equal(0.6f, mod.speed);
		AssertLoads("MapPlayer");
		Assert.Equal("_map_tutorial", CGlobalMgr.MapPlayer.get().m_mapID);
	}

	[Fact]
	public void TheTabBarKeepsOnePageActive()
	{
		// The bar starts on the first page; tabPlay is the third of three tabs, and only its page
		// and marker stay active.
		var tabs = m_tabs.Btns;
		Assert.True(tabs[0].page.activeSelf && tabs[0].selecting.activeSelf);
		Tap("tabPlay");
		Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(tabs, t => t.page.activeSelf));
		Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(tabs, t => t.selecting.activeSelf));
	}

	[Fact]
	public void SignInFailsOnTheStandInAndTheSignInButtonStays()
	{
		Assert.True(m_title.gpglogin.gameObject.activeSelf);
		Assert.False(m_title.gpglogout.gameObject.activeSelf);
		// With no social user set, the sign-in attempt leaves the login button shown after 0.2 s.
		Tap("gpglogin");
		EngineHost.Run(0.2f);
		Assert.True(m_title.gpglogin.gameObject.activeSelf);
		Assert.False(m_title.gpglogout.gameObject.activeSelf);

		// A sign-in made elsewhere shows within ten frames.
		Social.SignInForTest("g-player", "Player");
		CGooglePlayGameMgr.Authenticate(null, false, true);
		EngineHost.Run(10f / 60);
		Assert.True(m_title.gpglogout.gameObject.activeSelf);
		Assert.False(m_title.gpglogin.gameObject.activeSelf);
	}

	[Fact]
	public void SignOutUploadsLogsOutOfBothServersAndSwapsTheButtons()
	{
		// With a social user set, tapping login signs in at once and swaps the buttons.
		Social.SignInForTest("g-player", "Player");
		Tap("gpglogin");
		Assert.True(m_title.gpglogout.gameObject.activeSelf);
		Assert.False(m_title.gpglogin.gameObject.activeSelf);
		Tap("gpglogout");
		Assert.Equal(CMultiLangMgr.getString("_mess_logout_confrim"), MessageText());
		// Confirming sign-out uploads the record and then clears both the id and the token (each
		// empty or null) before the login button returns.
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => m_title.gpglogin.gameObject.activeSelf));
		Assert.False(m_title.gpglogout.gameObject.activeSelf);
		var local = CGlobalMgr.SaveMgr.saveData.LocalData;
		Assert.True(local.LastUploadrecord > 0);
		Assert.Equal(string.Empty, local.id + local.token);
	}
}
