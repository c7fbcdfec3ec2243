using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ShopTests : GameTestBase
{
	CShopSceneMgr m_shop;
	static C4_ShopUI_MasterManager Master { get { return CSingleton<C4_ShopUI_MasterManager>.Instance; } }
	static C4_ShopUI_PageSelection Pages { get { return CSingleton<C4_ShopUI_PageSelection>.Instance; } }
	static CSaveFactory2.SaveData Save { get { return CGlobalMgr.SaveMgr.saveData; } }

	public ShopTests()
	{
		lock (GameServer.Lock)
			GameServer.Tracks.Add(JsonNode.Parse(@"{""songId"": ""harbor"", ""trackType"": ""NORMAL"", ""info"": {""maps"": [
				{""mapid"": ""_map_harbor_B"", ""levelName"": ""BASIC"", ""price"": 100, ""unloacktypeEnum"": ""NONE""},
				{""mapid"": ""_map_harbor_N"", ""levelName"": ""NORMAL"", ""price"": 200, ""unloacktypeEnum"": ""CLEAR"", ""unlockreq"": ""_map_harbor_B,_map_morning_N""}]}}").AsObject());
	}

	// Boots as the host does with a new save, declines the tutorial, then opens the shop from another
	// scene (by default on no package) through the loading scene and builds what the scene holds.
	void Open(System.Action<GameObject> load = null, int bits = 0)
	{
		Program.BootScene();
		EngineHost.Frame();
		Tap("eng");
		Tap("langOK");
		Tap("newSave");
		Tap("saveOK");
		Tap("NO");
		AssertLoads("StartUp");
		Save.PlayerInfo.Bits = bits;
		(load ?? (go => CGlobalMgr.Shop.loadAndOpenPackage(go, null, null, null)))(new GameObject("SongSelect"));
		AssertLoads("Shop");
		m_shop = ShopScene.Build();
		Assert.True(EngineHost.RunUntil(() => m_shop.m_setupEnd), "shop setup did not end");
	}

	// The row of a page whose data has that UID.
	static GameObject Row<T>(MonoBehaviour page, string uid) where T : C4_ShopUI_BuyableScriptableObject
	{
		return page.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).First(g => g.transform.parent == page.transform
			&& g.GetComponents<MonoBehaviour>().Select(c => c.GetType().GetFields().FirstOrDefault(f => f.FieldType == typeof(T))?.GetValue(c) as T).Any(d => d != null && d.UID == uid));
	}

	static void Press(GameObject row, string button)
	{
		EngineHost.Tap(row.GetComponentsInChildren<Transform>().First(t => t.name == button).gameObject);
	}

	[Fact]
	public void TheShopOpensOnItsFourPagesAndSwitchesBetweenThem()
	{
		Open(bits: 120);
		Assert.True(EngineHost.RunUntil(() => !Master.screenBlackOverlay.gameObject.activeSelf));
		Assert.Equal(C4_ShopUI_PageSelection.Page.Package, Pages.ActivePage);
		Assert.Single(Master.packageManager.concreteBuyableScriptableObjectList);
		Assert.Equal(new[] { "Premium", "Exp2", "Chip", "avator_kai" }, Master.itemManager.concreteBuyableScriptableObjectList.Select(i => i.UID));
		Assert.Equal("harbor", Master.musicManager.concreteBuyableScriptableObjectList.Single().UID);
		Assert.Equal(4, Master.bitManager.concreteBuyableScriptableObjectList.Length);
		Assert.True(EngineHost.RunUntil(() => Master.bitText.text == "120", 3f));

		Tap("tab_music");
		Assert.Equal(C4_ShopUI_PageSelection.Page.Music, Pages.ActivePage);
		Assert.Equal(0, Master.musicManager.transform.localPosition.x);
		Assert.NotEqual(0, Master.packageManager.transform.localPosition.x);
		EngineHost.Run(0.2f);
		Assert.True(Row<C4_ShopUI_MusicDataScriptableObject>(Master.musicManager, "harbor").activeSelf);
		Assert.False(Row<C4_ShopUI_PackageDataScriptableObject>(Master.packageManager, "package_vol1").activeSelf);
		Tap("tab_bit");
		Assert.Equal(C4_ShopUI_PageSelection.Page.Bit, Pages.ActivePage);
	}
}
