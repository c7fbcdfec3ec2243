using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The start: does the engine host's part. It creates what the boot scene holds, runs the frame loop
// and reads typed lines: "tap NAME", "wait SECONDS", "quit". No game logic lives here.
public static class Program
{
	public static string ServerUrl = "http://localhost:3001";

	public static int Main(string[] args)
	{
		if (args.Length > 0) ServerUrl = args[0];
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "data"));
		BootScene();
		EngineHost.Frame();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			var parts = line.Trim().Split(new[] { ' ' }, 2);
			if (parts[0] == "quit") break;
			if (parts[0] == "wait" && parts.Length > 1) Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			else if (parts[0] == "tap" && parts.Length > 1)
			{
				var go = GameObject.Find(parts[1]);
				if (go == null) Console.WriteLine("no object named " + parts[1]);
				else EngineHost.Tap(go);
				Run(0.5f);
			}
			else if (parts[0] != "") Console.WriteLine("commands: tap NAME, wait SECONDS, quit");
		}
		if (!EngineHost.QuitRequested) Run(3f);
		return 0;
	}

	// Frames, with what each loaded scene holds created as it loads.
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += 1f / 60)
		{
			EngineHost.Frame();
			for (; s_scenes < EngineHost.LoadedScenes.Count; s_scenes++)
				if (EngineHost.LoadedScenes[s_scenes] == "Loading") LoadingScene();
		}
	}
	static int s_scenes;

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static CUI_Button Button(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<BoxCollider2D>();
		var button = go.AddComponent<CUI_Button>();
		button.sp = go.AddComponent<SpriteRenderer>();
		return button;
	}

	// The boot scene: the global manager object with its services, and the first-launch screen.
	public static void BootScene()
	{
		var global = new GameObject("CGlobalMgr");
		global.SetActive(false);
		var mgr = global.AddComponent<CGlobalMgr>();
		var server = global.AddComponent<CServer>();
		server.c4id = global.AddComponent<C4ID>();
		server.zenmelin = global.AddComponent<CDynamixServer>();
		Set(server.c4id, "_serverurl", ServerUrl);
		Set(server.zenmelin, "_serverurl", ServerUrl);
		var news = global.AddComponent<C4News>();
		news.Serverurl = ServerUrl;
		news.defData = new[] { new C4News.CNewsDisplay { url = "http://www.facebook.com/examplestudio", sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 1f)) } };
		var code = global.AddComponent<CZenmelinCodeServer>();
		code.addEntryUrl = ServerUrl + "/code/add?code={0}&id={1}";
		code.commitCodeUrl = ServerUrl + "/code/commit?code={0}&id={1}";
		Set(mgr, "server", server);
		Set(mgr, "c4news", news);
		Set(mgr, "eventMgr", global.AddComponent<CEventManager>());
		Set(mgr, "assetBundleManagerUI", global.AddComponent<AssetBundleManagerUI>());
		global.SetActive(true);

		var prepare = new GameObject("PrepareScene");
		prepare.SetActive(false);
		var scene = prepare.AddComponent<CPrepareScene>();
		var first = new GameObject("frist");
		first.transform.parent = prepare.transform;
		scene.frist = first;
		scene.anim = first.AddComponent<Animation>();
		scene.eng = Button("eng", first.transform);
		scene.zh = Button("zh", first.transform);
		scene.jp = Button("jp", first.transform);
		scene.langOK = Button("langOK", first.transform);
		scene.newSave = Button("newSave", first.transform);
		scene.oldSave = Button("oldSave", first.transform);
		scene.saveOK = Button("saveOK", first.transform);
		prepare.SetActive(true);
	}

	// The loading scene: CLoadScene on its object, and the two animation events its clip sends.
	public static void LoadingScene()
	{
		var go = new GameObject("Loading");
		go.SetActive(false);
		go.AddComponent<Animator>();
		var load = go.AddComponent<CLoadScene>();
		load.backgroundRenderer = go.AddComponent<SpriteRenderer>();
		go.SetActive(true);
		go.SendMessage("startUnload");
		go.SendMessage("startNextScene");
	}
}
