/*
 * Drives the boot flow by tapping named objects, covering first launch, the tutorial prompt, cloud
 * restore, a good later launch and a corrupt save. ChooseLanguageAndSave is the shared first step.
 * A later launch is an EngineHost.Reset followed by Boot over the same save file, which Corrupt
 * may edit in between.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootSceneTests : GameTestBase
{
	void ChooseLanguageAndSave(string save, string language = "eng")
	{
		// Tap fails the test when no object has the given name, so each name here must exist in
		// the boot scene at that moment.
		Tap(language);
		Assert.Equal(0.4f, GameObject.Find("jp").GetComponent<SpriteRenderer>().color.a);
		Tap("langOK");
		Assert.True(GameObject.Find("frist").GetComponent<Animation>().IsPlayingForTest());
		Tap(save);
		Tap("saveOK");
	}

	// Changes the second sysinfo identifier in the save file.
	void Corrupt(string identifier)
	{
		string text = File.ReadAllText(SaveFile);
		// LastIndexOf picks the final occurrence, so when the identifier appears twice the first
		// copy is kept; an identifier not found gives -1 and Substring throws.
		int i = text.LastIndexOf(identifier);
		File.WriteAllText(SaveFile, text.Substring(0, i) + "other" + text.Substring(i + identifier.Length));
	}

	[Fact]
	public void FirstLaunchWithANewSaveOffersTheTutorialWhichPlaysWithTheTutorialModAndEndsOnTheTitle()
	{
		Boot();
		// The save file is written only once a save slot is confirmed, not at boot.
		Assert.False(File.Exists(SaveFile));
		ChooseLanguageAndSave("newSave");
		Assert.True(File.Exists(SaveFile));
		Tap("YES");
		AssertLoads("MapPlayer");
		// The tutorial mod is checked both in memory and in the written file, so it must be saved
		// before the tutorial starts.
		var mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;
		Assert.True(mod.LAuto && mod.RAuto && mod.PAuto);
		Assert.Equal(mod.BGA_ON, mod.BGAnimMode);
		Assert.Equal(0.6f, mod.speed);
		Assert.Equal("_map_tutorial", CGlobalMgr.MapPlayer.get().m_mapID);
		Assert.Contains("\"speed\":0.6", File.ReadAllText(SaveFile));

		// The tutorial's background hides the song info, the system region and its background and, once
		// the song ends past bar 33, goes back to the title.
		Assert.True(EngineHost.RunUntil(() => CSingleton<CMapPlayer>.Instance.m_isPlaying));
		var parts = CSingleton<CMapPlayer>.Instance.GetComponentsInChildren<Transform>(true);
		Assert.False(parts.Single(t => t.name == "SongInfo").gameObject.activeSelf || parts.Single(t => t.name == "SysBg").gameObject.activeSelf);
		Assert.Null(GameObject.Find("Region_System"));
		CSingleton<CMapPlayer>.Instance.play(34.5f);
		AssertLoads("StartUp");
		// AssertLoads cleared the load record, so an empty list after five more seconds means no
		// further scene followed the title.
		EngineHost.Run(5f);
		Assert.Empty(EngineHost.LoadedScenes);
		Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Error"));
	}

	[Fact]
	public void FirstLaunchDecliningTheTutorialGoesToTheTitle()
	{
		Boot();
		ChooseLanguageAndSave("newSave", "zh");
		// The "zh" button maps to zh_tw.
		Assert.Equal(ELanguage.zh_tw, CGlobalMgr.SaveMgr.saveData.Setting.Language);
		Tap("NO");
		AssertLoads("StartUp");
	}

	[Fact]
	public void CloudRestoreFailsToSignInAndDecliningTheRetryKeepsANewSave()
	{
		Boot();
		ChooseLanguageAndSave("oldSave");
		Assert.True(CGlobalMgr.SaveMgr.saveData.Setting.AutoLoginGPG);
		Tap("NO");
		Assert.NotNull(GameObject.Find("MessageBox"));
		Tap("NO");
		AssertLoads("StartUp");
	}

	[Fact]
	public void ALaterLaunchWithAGoodSaveGoesToTheTitle()
	{
		Boot();
		ChooseLanguageAndSave("newSave");
		// Reset keeps the data folder, so this Boot finds the save just written.
		EngineHost.Reset();
		Boot();
		Assert.False(GameObject.Find("PrepareScene").transform.GetChild(0).gameObject.activeSelf);
		AssertLoads("StartUp");
	}

	[Fact]
	public void ACorruptSaveIsRecreatedAfterTwoYesAnswersOrQuitsOnNo()
	{
		Boot();
		ChooseLanguageAndSave("newSave");
		// Corrupting sysinfo1 makes the two identifiers differ, which is what the next Boot treats
		// as corrupt.
		Corrupt(CGlobalMgr.SaveMgr.saveData.sysinfo1.identifier);
		EngineHost.Reset();
		Boot();
		Tap("YES");
		Tap("YES");
		AssertLoads("StartUp");
		var save = CGlobalMgr.SaveMgr.saveData;
		// The recreated save has matching identifiers again.
		Assert.Equal(save.sysinfo0.identifier, save.sysinfo1.identifier);

		Corrupt(save.sysinfo1.identifier);
		EngineHost.Reset();
		Boot();
		Tap("NO");
		Assert.True(EngineHost.QuitRequested);
	}
}
