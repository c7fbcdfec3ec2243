using System.Reflection;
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

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static CUI_Button Button(string name, GameObject parent)
	{
		var go = Child(name, parent);
		go.AddComponent<BoxCollider2D>();
		var button = go.AddComponent<CUI_Button>();
		button.sp = go.AddComponent<SpriteRenderer>();
		return button;
	}

	static CToogleBtn Toogle(string name, GameObject parent)
	{
		var go = Child(name, parent);
		go.AddComponent<BoxCollider2D>();
		var toogle = go.AddComponent<CToogleBtn>();
		toogle.sp = go.AddComponent<SpriteRenderer>();
		return toogle;
	}

	static TextMesh Text(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<TextMesh>();
	}

	static string MessageText()
	{
		return GameObject.Find("MessageBox").GetComponent<TextMesh>().text;
	}

	// What the StartUp scene holds: the root with the scene manager, the title buttons, the downloader
	// with its bar and tips, and the settings panel with its tab bar and pages.
	void StartUpScene()
	{
		var root = new GameObject("StartUpRoot");
		root.SetActive(false);
		root.AddComponent<AudioSource>();
		m_mgr = root.AddComponent<CStartScene_Mgr>();
		Set(m_mgr, "m_anim", root.AddComponent<Animator>());
		Set(m_mgr, "backToTitleConfirmButton", Button("backToTitle", root));
		m_mgr.FX = new AudioClip();

		var onTop = Child("onTop", root);
		var startBtn = Button("start", onTop);
		var start = startBtn.gameObject.AddComponent<CStartScene_startBTN>();
		start.btn = startBtn;
		var settingBtn = Button("setting", onTop);
		settingBtn.gameObject.AddComponent<CStartUpScene_settingBTN>().btn = settingBtn;
		var credit = Button("credit", onTop);
		credit.gameObject.AddComponent<C4StartUpCreditButtonManager>();

		var title = Child("Title", root);
		m_title = title.AddComponent<CStartUp_Title>();
		m_title.gpglogin = Button("gpglogin", title);
		m_title.gpglogout = Button("gpglogout", title);
		m_title.introduction = Button("introduction", title);

		var download = Child("Downloader", root);
		m_downloader = download.AddComponent<CStartUp_Downloader>();
		start.downloader = m_downloader;
		m_downloader._loadingServerMassage = Child("loadingServer", download);
		m_downloader._startBTN = startBtn.gameObject;
		m_downloader._message = Text("message", download);
		m_downloader.credit = credit;
		m_downloader.setting = settingBtn;
		m_downloader.onTop = onTop;
		var bar = Child("DownloadBar", download);
		m_bar = bar.AddComponent<CStartUp_DownloadBar>();
		m_bar.loadBar = Child("bar", bar).transform;
		m_bar.progress = Text("progress", bar);
		m_downloader._loadingBar = m_bar;
		m_tips = Child("Tips", download).AddComponent<CStartUp_DownloadTips>();
		m_tips.sp = m_tips.gameObject.AddComponent<TextMesh>();
		m_tips.IDs = new[] { "_mess_networking", "_mess_wait" };

		var panel = Child("Setting", root);
		m_setting = panel.AddComponent<CStartUp_Setting>();
		m_setting.downloader = m_downloader;
		m_settingText = Text("settingTitle", panel);
		var lang = m_settingText.gameObject.AddComponent<CMultiLang_TextMesh>();
		lang.sp = m_settingText;
		lang.ID = "_mess_wait";
		m_setting.backBtn = Button("back", panel);
		m_tabs = Child("SettingBar", panel).AddComponent<CStartUp_SettingBar>();
		m_tabs.highlightBar = Child("highlight", m_tabs.gameObject).transform;
		string[] pages = { "General", "Data", "Play" };
		m_tabs.Btns = new CStartUp_ColBtn[pages.Length];
		for (int i = 0; i < pages.Length; i++)
		{
			var tab = Button("tab" + pages[i], m_tabs.gameObject);
			var col = tab.gameObject.AddComponent<CStartUp_ColBtn>();
			col.btn = tab;
			col.selecting = Child("selecting", tab.gameObject);
			col.page = Child("page" + pages[i], panel);
			m_tabs.Btns[i] = col;
		}
		var general = m_tabs.Btns[0].page;
		m_setting.toogleBGA = Toogle("toogleBGA", general);
		m_setting.toogleEffect = Toogle("toogleEffect", general);
		m_setting.toogleGPGAutoLog = Toogle("toogleGPG", general);
		m_setting.langBtnEng = Button("langEng", general);
		m_setting.langBtnZH = Button("langZH", general);
		m_setting.langBtnJp = Button("langJp", general);
		var data = m_tabs.Btns[1].page;
		m_setting.download_all = Button("downloadAll", data);
		m_setting.clear_all = Button("clearAll", data);
		m_setting.restoreBtn = Button("restore", data);
		m_setting.calibrateBtn = Button("calibrate", m_tabs.Btns[2].page);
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
		{
			var pkg = ScriptableObject.CreateInstance<CLoadPkg>();
			pkg.m_object = new AudioClip();
			EngineHost.AddAsset(song.url, pkg);
		}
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
		Tap("toogleBGA");
		Assert.Equal(setting.BGA_ON, setting.EnableBGA);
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
