using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using static SceneParts;

// The start: does the engine host's part. It creates what each scene holds as the game loads it, runs
// the frame loop at the wall clock's pace and reads typed lines: "tap NAME", "drag NAME DX DY",
// "hold NAME SECONDS", "type NAME TEXT", "key KEY", "wait SECONDS", "show", "quit". No game logic lives here.
public static class Program
{
	public static string ServerUrl = "http://localhost:3001";
	static readonly Stopwatch s_clock = new Stopwatch();
	static float s_time0;

	public static int Main(string[] args)
	{
		if (args.Length > 0) ServerUrl = args[0];
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Directory.GetCurrentDirectory(), "data"));
		Start();
		EngineHost.Frame();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Command(line);
		if (!EngineHost.QuitRequested) Command("wait 3");
		return 0;
	}

	// One typed line. NAME is an object's name (it may hold "/" or spaces) or a path of names; NAME#N is
	// the Nth active object it names. A line's other words come after the name.
	public static void Command(string line)
	{
		s_clock.Restart();
		s_time0 = Time.time;
		var words = line.Trim().Split(' ');
		string command = words[0];
		int after = command == "drag" ? 2 : command == "hold" || command == "type" ? 1 : 0;
		GameObject go = null;
		if ((command == "tap" || after > 0) && words.Length > after + 1)
		{
			string name = string.Join(" ", words, 1, words.Length - 1 - after);
			go = Find(name);
			if (go == null)
			{
				Console.WriteLine("no object named " + name);
				return;
			}
		}
		if (command == "wait" && words.Length > 1) Run(Number(words[1]));
		else if (command == "show") Show();
		else if (command == "key" && words.Length > 1)
		{
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
			Run(0.5f);
		}
		else if (go != null)
		{
			if (command == "drag") EngineHost.Hold(go, 0.5f, new Vector3(Number(words[words.Length - 2]), Number(words[words.Length - 1]), 0), Step);
			else if (command == "hold") EngineHost.Hold(go, Number(words[words.Length - 1]), Vector3.zero, Step);
			else EngineHost.Tap(go);
			if (command == "type") EngineHost.TypeText(words[words.Length - 1]);
			Run(0.5f);
		}
		else if (command != "") Console.WriteLine("commands: tap NAME, drag NAME DX DY, hold NAME SECONDS, type NAME TEXT, key KEY, wait SECONDS, show, quit");
	}

	static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	// Frames at the pace of the wall clock since the line began, which the chart player times a song with (a Stopwatch).
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += 1f / 60)
			Step();
	}

	// A frame, then a sleep while the game is ahead of the wall clock.
	static void Step()
	{
		EngineHost.Frame();
		double lead = Time.time - s_time0 - s_clock.Elapsed.TotalSeconds;
		if (lead > 0) Thread.Sleep((int)(lead * 1000));
	}

	// The Nth (NAME#N, by default the first) active object of that name or at the end of that path of names.
	static GameObject Find(string name)
	{
		int n = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
		else n = 1;
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => Named(t, name)).Select(t => t.gameObject).ElementAtOrDefault(n - 1);
	}

	// Whether the object's name, or its path of names up from it ("parent/child"), is that name.
	static bool Named(Transform at, string name)
	{
		string path = at.name;
		while (path != name)
		{
			at = at.parent;
			if (at == null || path.Length >= name.Length) return false;
			path = at.name + "/" + path;
		}
		return true;
	}

	// What the screen would show: each active object's text or number, by its path's last two names, and each playing sound.
	static void Show()
	{
		foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(Label(text) + ": " + text.text.Replace("\n", " "));
		foreach (var text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(Label(text) + ": " + text.text.Replace("\n", " "));
		foreach (var number in UnityEngine.Object.FindObjectsOfType<CNumberView>())
			if (!string.IsNullOrEmpty(number.number)) Console.WriteLine(Label(number) + ": " + number.number);
		foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying) Console.WriteLine(Label(source) + " plays " + source.clip.name);
	}

	static string Label(Component c)
	{
		return c.transform.parent == null ? c.name : c.transform.parent.name + "/" + c.name;
	}

	// The boot scene, with each later scene created as it loads and the prefabs the game loads by id.
	public static void Start()
	{
		EngineHost.SceneLoaded = BuildScene;
		foreach (var a in CAvatorList.g_avatorList.avators)
			AddPrefab(a.prefabId, new GameObject(a.prefabId));
		AddPrefab("noevent", new GameObject("noevent"));
		AddPrefab("EventTutorial", new GameObject("EventTutorial"));
		AddPackage("_LoadingShowSongName", MapPlayerScene.Prefab("_LoadingShowSongName", false, typeof(C4_LoadingSongNameController)));
		BgaPrefabs.Build();
		BootScene();
	}

	static void AddPrefab(string id, GameObject go)
	{
		EngineHost.AddAsset(id, go);
		AddPackage(id, go);
	}

	static void BuildScene(string name)
	{
		if (name == "Loading") LoadingScene();
		else if (name == "StartUp") StartUpScene.Build();
		else if (name == "FreePlaySelection") SongSelectScene.Build();
		else if (name == "MapPlayer") MapPlayerScene.Build();
		else if (name == "Shop") ShopScene.Build();
	}

	// The boot scene: the global manager object with its services, and the first-launch screen.
	static void BootScene()
	{
		var global = Go("CGlobalMgr", null, false);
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

		var prepare = Go("PrepareScene", null, false);
		var scene = prepare.AddComponent<CPrepareScene>();
		var first = Go("frist", prepare);
		scene.frist = first;
		scene.anim = first.AddComponent<Animation>();
		scene.anim.clip = new AnimationClip { name = "fristNext" };
		scene.eng = Button(first, "eng");
		scene.zh = Button(first, "zh");
		scene.jp = Button(first, "jp");
		scene.langOK = Button(first, "langOK");
		scene.newSave = Button(first, "newSave");
		scene.oldSave = Button(first, "oldSave");
		scene.saveOK = Button(first, "saveOK");
		prepare.SetActive(true);
	}

	// The loading scene: CLoadScene on its object, and the two animation events its clip sends.
	static void LoadingScene()
	{
		var go = Go("Loading", null, false);
		go.AddComponent<Animator>();
		var load = go.AddComponent<CLoadScene>();
		load.backgroundRenderer = go.AddComponent<SpriteRenderer>();
		go.SetActive(true);
		go.SendMessage("startUnload");
		go.SendMessage("startNextScene");
	}
}
