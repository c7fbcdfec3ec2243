/*
 * Builds the StartUp scene in code, creating each object under its parent through the SceneParts
 * helpers and assigning every reference its components read. The downloader is the hub: the start
 * button and the settings panel both point to it, and it points back at the start, setting and
 * credit buttons and their onTop group. The tab loop creates the settings pages, and the controls
 * are then placed on them by tab index.
 */
using UnityEngine;
using static SceneParts;

// What the scene "StartUp" holds: the root with the scene manager, the title buttons, the downloader
// with its bar and tips, the news banner, and the settings panel with its tab bar and pages.
public static class StartUpScene
{
	/// <summary>
	/// Gives the toggle its own BoxCollider2D as a hit area and a SpriteRenderer stored in sp for
	/// it to draw through.
	/// </summary>
	static CToogleBtn Toogle(GameObject parent, string name)
	{
		var toogle = Child<CToogleBtn>(parent, name);
		toogle.gameObject.AddComponent<BoxCollider2D>();
		toogle.sp = toogle.gameObject.AddComponent<SpriteRenderer>();
		return toogle;
	}

	public static void Build()
	{
		var root = Go("StartUpRoot", null, false);
		root.AddComponent<AudioSource>();
		var mgr = root.AddComponent<CStartScene_Mgr>();
		Set(mgr, "m_anim", root.AddComponent<Animator>());
		Set(mgr, "backToTitleConfirmButton", Button(root, "backToTitle"));
		mgr.FX = new AudioClip();

		var onTop = Go("onTop", root);
		var startBtn = Button(onTop, "start");
		// The start behaviour keeps its own button in btn; its downloader is set once the
		// Downloader object exists further down.
		var start = startBtn.gameObject.AddComponent<CStartScene_startBTN>();
		start.btn = startBtn;
		var settingBtn = Button(onTop, "setting");
		settingBtn.gameObject.AddComponent<CStartUpScene_settingBTN>().btn = settingBtn;
		var credit = Button(onTop, "credit");
		credit.gameObject.AddComponent<C4StartUpCreditButtonManager>();

		var title = Go("Title", root).AddComponent<CStartUp_Title>();
		title.gpglogin = Button(title.gameObject, "gpglogin");
		title.gpglogout = Button(title.gameObject, "gpglogout");
		title.introduction = Button(title.gameObject, "introduction");
		var banner = Button(title.gameObject, "banner");
		banner.gameObject.AddComponent<CBanner>().banner = banner;

		var downloader = Go("Downloader", root).AddComponent<CStartUp_Downloader>();
		start.downloader = downloader;
		downloader._loadingServerMassage = Go("loadingServer", downloader.gameObject);
		downloader._startBTN = startBtn.gameObject;
		downloader._message = Child<TextMesh>(downloader.gameObject, "message");
		downloader.credit = credit;
		downloader.setting = settingBtn;
		downloader.onTop = onTop;
		var bar = Go("DownloadBar", downloader.gameObject).AddComponent<CStartUp_DownloadBar>();
		bar.loadBar = Go("bar", bar.gameObject).transform;
		bar.progress = Child<TextMesh>(bar.gameObject, "progress");
		downloader._loadingBar = bar;
		var tips = Go("Tips", downloader.gameObject).AddComponent<CStartUp_DownloadTips>();
		tips.sp = tips.gameObject.AddComponent<TextMesh>();
		tips.IDs = new[] { "_mess_networking", "_mess_wait" };

		var panel = Go("Setting", root);
		var setting = panel.AddComponent<CStartUp_Setting>();
		setting.downloader = downloader;
		var settingText = Child<TextMesh>(panel, "settingTitle");
		var lang = settingText.gameObject.AddComponent<CMultiLang_TextMesh>();
		lang.sp = settingText;
		lang.ID = "_mess_wait";
		setting.backBtn = Button(panel, "back");
		var tabs = Go("SettingBar", panel).AddComponent<CStartUp_SettingBar>();
		tabs.highlightBar = Go("highlight", tabs.gameObject).transform;
		// Order matters: pages are later taken as Btns[0] for General, Btns[1] for Data and
		// Btns[2] for Play, so reordering this array moves controls to other pages.
		string[] pages = { "General", "Data", "Play" };
		tabs.Btns = new CStartUp_ColBtn[pages.Length];
		for (int i = 0; i < pages.Length; i++)
		{
			var tab = Button(tabs.gameObject, "tab" + pages[i]);
			var col = tab.gameObject.AddComponent<CStartUp_ColBtn>();
			col.btn = tab;
			col.selecting = Go("selecting", tab.gameObject);
			// Each page is created under the panel rather than under its tab, so it is a sibling
			// of the tab bar.
			col.page = Go("page" + pages[i], panel);
			tabs.Btns[i] = col;
		}
		var general = tabs.Btns[0].page;
		setting.toogleBGA = Toogle(general, "toogleBGA");
		setting.toogleEffect = Toogle(general, "toogleEffect");
		setting.toogleGPGAutoLog = Toogle(general, "toogleGPG");
		setting.langBtnEng = Button(general, "langEng");
		setting.langBtnZH = Button(general, "langZH");
		setting.langBtnJp = Button(general, "langJp");
		var data = tabs.Btns[1].page;
		setting.download_all = Button(data, "downloadAll");
		setting.clear_all = Button(data, "clearAll");
		setting.restoreBtn = Button(data, "restore");
		setting.calibrateBtn = Button(tabs.Btns[2].page, "calibrate");
		// In Unity, Awake and OnEnable wait until a component's object is active, so if the root
		// starts inactive they run here, with every field above already set.
		root.SetActive(true);
	}
}
