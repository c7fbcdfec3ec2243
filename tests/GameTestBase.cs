using System;
using System.Collections;
using System.IO;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;

// A test that boots the game as the host does, against the server stand-in on a free port.
public abstract class GameTestBase : TestBase
{
	protected readonly Server GameServer = Server.Start(0);

	protected GameTestBase()
	{
		Program.ServerUrl = GameServer.Url;
	}

	public override void Dispose()
	{
		GameServer.Stop();
		// A start's downloads may still be under way: the bundle manager's static lists would carry
		// them into the next test, which has its own data folder.
		foreach (FieldInfo f in typeof(AssetBundles.AssetBundleManager).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			var dict = f.GetValue(null) as IDictionary;
			if (dict != null) dict.Clear();
			var list = f.GetValue(null) as IList;
			if (list != null) list.Clear();
		}
		base.Dispose();
	}

	protected string SaveFile { get { return Path.Combine(DataDir, "SaveData.json"); } }

	// A scene change goes through the loading scene; the host's builders create each scene as it loads.
	// The record of loads is then cleared, so the next call sees only later loads.
	protected static void AssertLoads(string scene)
	{
		Xunit.Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Contains(scene)), "scene " + scene + " not loaded");
		EngineHost.Frame();
		EngineHost.LoadedScenes.Clear();
	}

	// Starts as the host does and runs the first frame.
	protected static void Boot()
	{
		Program.Start();
		EngineHost.Frame();
	}

	// Boots as the host does and reaches the title.
	protected static void BootToTitle()
	{
		Boot();
		ToTitle();
	}

	// From the first-launch screen: a new save in English, no tutorial, the title.
	protected static void ToTitle()
	{
		Tap("eng");
		Tap("langOK");
		Tap("newSave");
		Tap("saveOK");
		Tap("NO");
		AssertLoads("StartUp");
	}

	protected static void Tap(string name)
	{
		var go = GameObject.Find(name);
		Xunit.Assert.True(go != null, "no object named " + name);
		EngineHost.Tap(go);
	}

	// Runs a coroutine of the game to its end, calling eachFrame (if given) every frame.
	protected static void RunCoroutine(IEnumerator routine, Action eachFrame = null)
	{
		bool done = false;
		CGlobalMgr.get().StartCoroutine(Then(routine, () => done = true));
		Xunit.Assert.True(EngineHost.RunUntil(() =>
		{
			if (eachFrame != null) eachFrame();
			return done;
		}), "coroutine did not end");
	}

	static IEnumerator Then(IEnumerator routine, Action done)
	{
		yield return routine;
		done();
	}
}
