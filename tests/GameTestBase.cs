using System.IO;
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
		base.Dispose();
	}

	protected string SaveFile { get { return Path.Combine(DataDir, "SaveData.json"); } }

	// A scene change goes through the loading scene: it is created as it loads, as the host does.
	// The record of loads is then cleared, so the next call sees only later loads.
	protected static void AssertLoads(string scene)
	{
		Xunit.Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Contains("Loading")), "no loading scene");
		Program.LoadingScene();
		Xunit.Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Contains(scene)), "scene " + scene + " not loaded");
		EngineHost.Frame();
		EngineHost.LoadedScenes.Clear();
	}

	// Boots as the host does, takes a new save in English, declines the tutorial and reaches the title.
	protected static void BootToTitle()
	{
		Program.BootScene();
		EngineHost.Frame();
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
}
