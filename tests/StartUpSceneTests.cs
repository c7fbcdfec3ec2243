using UnityEngine;
using Xunit;

public class StartUpSceneTests : GameTestBase
{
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
		StartUpScene();
		Assert.True(EngineHost.RunUntil(() => m_mgr.setUpEnd));
		CGlobalMgr.DownloadAllData = false;
	}

	public override void Dispose()
	{
		Social.SignInForTest(null, null);
		base.Dispose();
	}

	static CToogleBtn Toogle(GameObject parent, string name)
	{
		var toogle = Child<CToogleBtn>(parent, name);
		toogle.gameObject.AddComponent<BoxCollider2D>();
		toogle.sp = toogle.gameObject.AddComponent<SpriteRenderer>();
		return toogle;
	}

	static string MessageText()
	{
		return GameObject.Find("MessageBox").GetComponent<TextMesh>().text;
	}

	// What the StartUp scene holds: the root with the scene manager, the title buttons, the downloader
	// with its bar and tips, and the settings panel with its tab bar and pages.
	void StartUpScene()
	{
		var root = Go("StartUpRoot", null, false);
		root.AddComponent<AudioSource>();
		m_mgr = root.AddComponent<CStartScene_Mgr>();
		Set(m_mgr, "m_anim", root.AddComponent<Animator>());
		Set(m_mgr, "backToTitleConfirmButton", Button(root, "backToTitle"));
		m_mgr.FX = new AudioClip();

		var onTop = Go("onTop", root);
		var startBtn = Button(onTop, "start");
		var start = startBtn.gameObject.AddComponent<CStartScene_startBTN>();
		start.btn = startBtn;
		var settingBtn = Button(onTop, "setting");
		settingBtn.gameObject.AddComponent<CStartUpScene_settingBTN>().btn = settingBtn;
		var credit = Button(onTop, "credit");
		credit.gameObject.AddComponent<C4StartUpCreditButtonManager>();

		var title = Go("Title", root);
		m_title = title.AddComponent<CStartUp_Title>();
		m_title.gpglogin = Button(title, "gpglogin");
		m_title.gpglogout = Button(title, "gpglogout");
		m_title.introduction = Button(title, "introduction");

		var download = Go("Downloader", root);
		m_downloader = download.AddComponent<CStartUp_Downloader>();
		start.downloader = m_downloader;
		m_downloader._loadingServerMassage = Go("loadingServer", download);
		m_downloader._startBTN = startBtn.gameObject;
		m_downloader._message = Child<TextMesh>(download, "message");
		m_downloader.credit = credit;
		m_downloader.setting = settingBtn;
		m_downloader.onTop = onTop;
		var bar = Go("DownloadBar", download);
		m_bar = bar.AddComponent<CStartUp_DownloadBar>();
		m_bar.loadBar = Go("bar", bar).transform;
		m_bar.progress = Child<TextMesh>(bar, "progress");
		m_downloader._loadingBar = m_bar;
		m_tips = Go("Tips", download).AddComponent<CStartUp_DownloadTips>();
		m_tips.sp = m_tips.gameObject.AddComponent<TextMesh>();
		m_tips.IDs = new[] { "_mess_networking", "_mess_wait" };

		var panel = Go("Setting", root);
		m_setting = panel.AddComponent<CStartUp_Setting>();
		m_setting.downloader = m_downloader;
		m_settingText = Child<TextMesh>(panel, "settingTitle");
		var lang = m_settingText.gameObject.AddComponent<CMultiLang_TextMesh>();
		lang.sp = m_settingText;
		lang.ID = "_mess_wait";
		m_setting.backBtn = Button(panel, "back");
		m_tabs = Go("SettingBar", panel).AddComponent<CStartUp_SettingBar>();
		m_tabs.highlightBar = Go("highlight", m_tabs.gameObject).transform;
		string[] pages = { "General", "Data", "Play" };
		m_tabs.Btns = new CStartUp_ColBtn[pages.Length];
		for (int i = 0; i < pages.Length; i++)
		{
			var tab = Button(m_tabs.gameObject, "tab" + pages[i]);
			var col = tab.gameObject.AddComponent<CStartUp_ColBtn>();
			col.btn = tab;
			col.selecting = Go("selecting", tab.gameObject);
			col.page = Go("page" + pages[i], panel);
			m_tabs.Btns[i] = col;
		}
		var general = m_tabs.Btns[0].page;
		m_setting.toogleBGA = Toogle(general, "toogleBGA");
		m_setting.toogleEffect = Toogle(general, "toogleEffect");
		m_setting.toogleGPGAutoLog = Toogle(general, "toogleGPG");
		m_setting.langBtnEng = Button(general, "langEng");
		m_setting.langBtnZH = Button(general, "langZH");
		m_setting.langBtnJp = Button(general, "langJp");
		var data = m_tabs.Btns[1].page;
		m_setting.download_all = Button(data, "downloadAll");
		m_setting.clear_all = Button(data, "clearAll");
		m_setting.restoreBtn = Button(data, "restore");
		m_setting.calibrateBtn = Button(m_tabs.Btns[2].page, "calibrate");
		root.SetActive(true);
	}

	[Fact]
	public void StartSyncsWithTheServerAndLeavesForSongSelect()
	{
		string tip = m_tips.sp.text;
		EngineHost.Run(m_tips.timeToNext);
		Assert.NotEqual(tip, m_tips.sp.text);
		Tap("start");
		Assert.False(m_downloader.onTop.activeSelf);
		Assert.True(EngineHost.RunUntil(() => m_mgr.SceneState == EStartSceneState.END));
		Assert.Matches("^[0-9]+/[1-9][0-9]*$", m_bar.progress.text);
		var local = CGlobalMgr.SaveMgr.saveData.LocalData;
		Assert.NotNull(GameServer.FindPlayer(local.id));
		Assert.True(local.LastUploadPlayerInfo > 0 && local.LastUploadrecord > 0);
		AssertLoads("FreePlaySelection");
	}

	[Fact]
	public void StartWithoutANetworkSkipsTheSyncAndStillLeaves()
	{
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
	public void TitleGoesToSettingsAndCreditsAndBackAndEscapeAsksBeforeQuitting()
	{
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
		foreach (var song in CSongList.songList.mList())
			AddPackage(song.url, new AudioClip());
		Tap("setting");
		Tap("tabData");
		Tap("downloadAll");
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => CGlobalMgr.DownloadAllData));
		Assert.Equal(EStartSceneState.TITLE, m_mgr.SceneState);
		Assert.All(CSongList.songList.mList(), song => Assert.True(bundles.isCached(song.url)));
		Assert.Equal(CMultiLangMgr.getString("_mess_download_complete"), MessageText());
		Assert.Matches("^([1-9][0-9]*)/\\1$", m_bar.progress.text);
		Tap("OK");

		Tap("clearAll");
		Tap("YES");
		Assert.All(CSongList.songList.mList(), song => Assert.False(bundles.isCached(song.url)));
		Assert.Equal(CMultiLangMgr.getString("_mess_clear_complete"), MessageText());
	}

	[Fact]
	public void AFailedDownloadOffersARetryAndDecliningLeavesTheDataIncomplete()
	{
		Tap("tabData");
		Tap("downloadAll");
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("YES") != null));
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("NO") != null));
		Tap("NO");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null));
		Assert.False(CGlobalMgr.DownloadAllData);
	}

	[Fact]
	public void RestoringWithNothingBoughtShowsTheError()
	{
		Tap("tabData");
		Tap("restore");
		Assert.Single(Object.FindObjectsOfType<CUI_MessageBox>());
		Assert.Equal(CMultiLangMgr.getString("_error_code_error"), MessageText());
	}

	[Fact]
	public void TogglesWriteTheirSettings()
	{
		var setting = CGlobalMgr.SaveMgr.saveData.Setting;
		bool effect = setting.EnableEffect, auto = setting.AutoLoginGPG;
		Assert.Equal(setting.BGA_ON, setting.EnableBGA);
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
		var grey = new Color(0.5f, 0.5f, 0.5f);
		Assert.Equal(grey, m_setting.langBtnEng.sp.color);
		Tap("langJp");
		Assert.Equal(ELanguage.jp, CGlobalMgr.SaveMgr.saveData.Setting.Language);
		Assert.Equal(CMultiLangMgr.getStringWithLang("_mess_wait", ELanguage.jp), m_settingText.text);
		Assert.Equal(grey, m_setting.langBtnJp.sp.color);
		Assert.Equal(Color.white, m_setting.langBtnEng.sp.color);
	}

	[Fact]
	public void CalibrationSavesItsModAndLoadsTheCalibrationMap()
	{
		Tap("tabPlay");
		Tap("calibrate");
		Assert.True(CGlobalMgr.SaveMgr.Load());
		var mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;
		Assert.True(mod.LAuto && mod.RAuto && !mod.PAuto);
		Assert.Equal(1f, mod.speed);
		AssertLoads("MapPlayer");
		Assert.Equal("_map_calibration", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.True(CGlobalMgr.MapPlayer.get().m_mode.LAuto);
	}

	[Fact]
	public void TheTutorialSavesItsModAndLoadsTheTutorialMap()
	{
		Tap("introduction");
		Assert.True(CGlobalMgr.SaveMgr.Load());
		var mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;
		Assert.True(mod.LAuto && mod.RAuto && mod.PAuto);
		Assert.Equal(0.6f, mod.speed);
		AssertLoads("MapPlayer");
		Assert.Equal("_map_tutorial", CGlobalMgr.MapPlayer.get().m_mapID);
	}

	[Fact]
	public void TheTabBarKeepsOnePageActive()
	{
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
		Social.SignInForTest("g-player", "Player");
		Tap("gpglogin");
		Assert.True(m_title.gpglogout.gameObject.activeSelf);
		Assert.False(m_title.gpglogin.gameObject.activeSelf);
		Tap("gpglogout");
		Assert.Equal(CMultiLangMgr.getString("_mess_logout_confrim"), MessageText());
		Tap("YES");
		Assert.True(EngineHost.RunUntil(() => m_title.gpglogin.gameObject.activeSelf));
		Assert.False(m_title.gpglogout.gameObject.activeSelf);
		var local = CGlobalMgr.SaveMgr.saveData.LocalData;
		Assert.True(local.LastUploadrecord > 0);
		Assert.Equal(string.Empty, local.id + local.token);
	}
}
