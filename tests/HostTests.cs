using System.IO;
using UnityEngine;
using Xunit;

// The host's typed lines, each run as the program runs a line it reads (Program.Command).
public class HostTests : GameTestBase
{
	static string Box() { return GameObject.Find("MessageBox").GetComponent<TextMesh>().text; }

	[Fact]
	public void LinesPressAKeyDragHoldTypeAndNameTheNthObjectOrAWholeName()
	{
		BootToTitle();
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<CStartScene_Mgr>().setUpEnd));
		Program.Command("key Escape");
		Assert.Equal(CMultiLangMgr.getString("_mess_exit_confrim"), Box());
		Program.Command("tap NO");

		// Kai's row, the fourth, is culled until a drag scrolls the items; then it is the third shown.
		CGlobalMgr.Shop.loadAndOpenPackage(GameObject.Find("StartUpRoot"), null, null, null);
		AssertLoads("Shop");
		Assert.True(EngineHost.RunUntil(() => CSingleton<CShopSceneMgr>.Instance.m_setupEnd));
		Program.Command("tap tab_item");
		Program.Command("drag scroll_items 0 400");
		foreach (var buy in new[] { "buy#3", "item - <color=\"cyan\">[Character]</color> Kai/item(Clone)/buyHolder/buy" })
		{
			Program.Command("tap " + buy);
			Assert.Contains("Kai", Box());
			Program.Command("tap NO");
		}
		File.WriteAllText(AssetBundles.AssetBundleManager.CachedPath("song_morning"), "");
		Program.Command("tap ShopUI(Clone)/back");
		AssertLoads("FreePlaySelection");
		Assert.True(EngineHost.RunUntil(() => CSingleton<CFreePlaySceneMgr>.Instance.m_setupEnd));

		// The code typed into the profile's field is the one entered, and refused.
		Program.Command("tap CFP_AvatorFrame");
		Program.Command("type codeText ABC123");
		Program.Command("tap codeEntry");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null, 5));
		Assert.Equal("ABC123", Object.FindObjectOfType<CFP_FullPlayerInfo>().codeText.text);
		Assert.Equal(CMultiLangMgr.getString("_error_entry_format_error"), Box());
		Program.Command("tap OK");
		Program.Command("tap back");

		// The speed knob dragged 300 right: 1.6. The middle lane held from its HOLD at bar 2 past its end at 2.5.
		Program.Command("tap startBtn");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("CFP_SpeedBtn") != null, 5));
		Program.Command("drag CFP_SpeedBtn 300 0");
		Program.Command("tap startBtn");
		AssertLoads("MapPlayer");
		var player = CSingleton<CMapPlayer>.Instance;
		Assert.Equal(1.6f, player.m_mode.speed, 3);
		Assert.True(EngineHost.RunUntil(() => player.m_isPlaying));
		while (player.barTime < 1.97) Program.Command("wait 0.02");
		Program.Command("hold piano 1.5");
		Assert.Equal(2, player.m_num_Perfect + player.m_num_Good);
	}
}
