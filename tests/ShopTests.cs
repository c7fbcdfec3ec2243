/*
 * Runs the shop scene end to end through the engine host, and checks the save, the game server's
 * player record and what the UI shows. Each test boots to the title with a new save and opens the
 * shop through the loading scene. It then taps rows and buttons by object name. The constructor
 * registers three tracks on the game server under its lock before any test opens the shop, so the
 * music page offers harbor (three levels, HARD locked behind two NORMAL clears), morning and
 * comet. Rows are found by reflecting on their buyable data's UID. Purchases are awaited by
 * running the host until the scene's action block clears or an OK box appears.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ShopTests : GameTestBase
{
	/// <summary>
	/// Set by Open to the shop manager of the scene just loaded; tests read it only after calling
	/// Open.
	/// </summary>
	CShopSceneMgr m_shop;
	/// <summary>
	/// Master, Pages and Save fetch their singleton on every access, so after the shop is reopened
	/// they reach the new scene's objects rather than the old ones.
	/// </summary>
	static C4_ShopUI_MasterManager Master { get { return CSingleton<C4_ShopUI_MasterManager>.Instance; } }
	static C4_ShopUI_PageSelection Pages { get { return CSingleton<C4_ShopUI_PageSelection>.Instance; } }
	static CSaveFactory2.SaveData Save { get { return CGlobalMgr.SaveMgr.saveData; } }

	/// <summary>
	/// xUnit builds one instance per test, so this runs before every test method; it takes
	/// GameServer.Lock, the same lock the tests hold when they change a server player.
	/// </summary>
	public ShopTests()
	{
		lock (GameServer.Lock)
		{
			// Harbor's HARD map unlocks by CLEAR of the two maps in unlockreq; the lock message
			// the music test expects names exactly those two, Glass Harbor[NORMAL] and Morning
			// Rail[NORMAL]. The 100/200/300 prices are what the harbor row shows as each level
			// becomes the one on offer.
			GameServer.Tracks.Add(Track("harbor", @"{""mapid"": ""_map_harbor_B"", ""levelName"": ""BASIC"", ""price"": 100, ""unloacktypeEnum"": ""NONE""},
				{""mapid"": ""_map_harbor_N"", ""levelName"": ""NORMAL"", ""price"": 200, ""unloacktypeEnum"": ""NONE""},
				{""mapid"": ""_map_harbor_H"", ""levelName"": ""HARD"", ""price"": 300, ""unloacktypeEnum"": ""CLEAR"", ""unlockreq"": ""_map_harbor_N,_map_morning_N""}"));
			GameServer.Tracks.Add(Track("morning", @"{""mapid"": ""_map_morning_B"", ""levelName"": ""BASIC"", ""price"": 50, ""unloacktypeEnum"": ""NONE""}"));
			GameServer.Tracks.Add(Track("comet", @"{""mapid"": ""_map_comet_B"", ""levelName"": ""BASIC"", ""price"": 50, ""unloacktypeEnum"": ""NONE""}"));
		}
	}

	/// <summary>
	/// Concatenates the track JSON without escaping, so song must be plain text and maps a
	/// comma-separated list of map objects, which becomes the info.maps array.
	/// </summary>
	static JsonObject Track(string song, string maps)
	{
		return JsonNode.Parse(@"{""songId"": """ + song + @""", ""trackType"": ""NORMAL"", ""info"": {""maps"": [" + maps + "]}}").AsObject();
	}

	// Boots as the host does with a new save, declines the tutorial, then opens the shop from the title
	// (by default on no package) through the loading scene, where the host builds what the scene holds.
	void Open(System.Action<GameObject> load = null, int bits = 0, System.Action prepare = null)
	{
		BootToTitle();
		// Bits are set after the boot has made the new save, and prepare runs after that but
		// before the load, so both are in place when the shop builds its pages.
		Save.PlayerInfo.Bits = bits;
		if (prepare != null) prepare();
		(load ?? (go => CGlobalMgr.Shop.loadAndOpenPackage(go, null, null, null)))(GameObject.Find("StartUpRoot"));
		AssertLoads("Shop");
		m_shop = CSingleton<CShopSceneMgr>.Instance;
		// The setup flag is polled because the shop builds its pages over several frames after the
		// scene loads.
		Assert.True(EngineHost.RunUntil(() => m_shop.m_setupEnd), "shop setup did not end");
	}

	// The row of a page whose data has that UID.
	static GameObject Row(MonoBehaviour page, string uid)
	{
		// Looks only at direct children of the page. For each child it takes, per MonoBehaviour,
		// the first public field whose type is or derives from C4_ShopUI_BuyableScriptableObject,
		// then compares that data's UID. First throws when no row matches, so an unknown UID fails
		// the test.
		return Enumerable.Range(0, page.transform.GetChildCount()).Select(i => page.transform.GetChild(i).gameObject).First(g => g.GetComponents<MonoBehaviour>()
			.Select(c => c.GetType().GetFields().FirstOrDefault(f => typeof(C4_ShopUI_BuyableScriptableObject).IsAssignableFrom(f.FieldType))?.GetValue(c))
			.Any(d => d != null && ((C4_ShopUI_BuyableScriptableObject)d).UID == uid));
	}

	static GameObject Find(GameObject row, string name)
	{
		// Searches the row and its whole subtree; when names repeat, the first transform in that
		// order wins.
		return row.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;
	}

	// Rows of a page shown by its tab come back on screen at the next culling pass.
	static void ShowPage(string tab)
	{
		Tap(tab);
		// The 0.2 seconds let the culling pass reactivate the newly shown page's rows before a
		// test reads them.
		EngineHost.Run(0.2f);
	}

	static string Message()
	{
		// Reads the TextMesh on the last message box found, which is where the shop puts the box's
		// text.
		return Object.FindObjectsOfType<CUI_MessageBox>().Last().GetComponent<TextMesh>().text;
	}

	// Runs until a purchase answers with an OK box, checks its text and closes it.
	static void AssertAnswer(string key)
	{
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("OK") != null), "no answer to the purchase");
		// Only a prefix match is required, since the box may add more text after the localized
		// message.
		Assert.StartsWith(CMultiLangMgr.getString(key), Message());
		Tap("OK");
	}

	/// <summary>
	/// confirm taps YES on the confirmation box that bit and frag purchases show; store purchases
	/// of bits and packages pass false.
	/// </summary>
	void Buy(MonoBehaviour page, string uid, bool confirm)
	{
		EngineHost.Tap(Find(Row(page, uid), "buy"));
		if (confirm)
			Tap("YES");
	}

	[Fact]
	public void TheShopOpensOnItsFourPagesAndSwitchesBetweenThem()
	{
		// With 120 bits the bit counter must come to read "120" within three seconds of the
		// overlay clearing.
		Open(bits: 120);
		Assert.True(EngineHost.RunUntil(() => !Master.screenBlackOverlay.gameObject.activeSelf));
		Assert.Equal(C4_ShopUI_PageSelection.Page.Package, Pages.ActivePage);
		Assert.Single(Master.packageManager.concreteBuyableScriptableObjectList);
		Assert.Equal(new[] { "Premium", "Exp2", "Assist10", "avator_kai" }, Master.itemManager.concreteBuyableScriptableObjectList.Select(i => i.UID));
		// The music rows follow the order in which the constructor added the tracks.
		Assert.Equal(new[] { "harbor", "morning", "comet" }, Master.musicManager.concreteBuyableScriptableObjectList.Select(m => m.UID));
		Assert.Equal(4, Master.bitManager.concreteBuyableScriptableObjectList.Length);
		Assert.True(EngineHost.RunUntil(() => Master.bitText.text == "120", 3f));

		ShowPage("tab_music");
		Assert.Equal(C4_ShopUI_PageSelection.Page.Music, Pages.ActivePage);
		// The active page sits at x 0 and the others are moved aside. Rows of the hidden package
		// page are culled inactive.
		Assert.Equal(0, Master.musicManager.transform.localPosition.x);
		Assert.NotEqual(0, Master.packageManager.transform.localPosition.x);
		Assert.True(Row(Master.musicManager, "harbor").activeSelf);
		Assert.False(Row(Master.packageManager, "package_vol1").activeSelf);
	}

	[Theory]
	[InlineData(false, "pack_vol1", C4_ShopUI_PageSelection.Page.Package, true)]
	[InlineData(true, "Premium", C4_ShopUI_PageSelection.Page.Item, true)]
	[InlineData(false, "no_such_package", C4_ShopUI_PageSelection.Page.Package, false)]
	public void TheShopOpensOnARequestedPackageOrItem(bool item, string id, C4_ShopUI_PageSelection.Page page, bool detail)
	{
		// The three cases are: a package request opening the package page in its detail state, an
		// item request opening the item page the same way, and an unknown package id leaving the
		// package page out of detail.
		Open(go =>
		{
			if (item) CGlobalMgr.Shop.loadAndOpenItem(go, null, null, id);
			else CGlobalMgr.Shop.loadAndOpenPackage(go, null, null, id);
		});
		EngineHost.Run(2f);
		Assert.Equal(page, Pages.ActivePage);
		Assert.Equal(detail, item ? Master.itemManager.CurrentState == C4_ShopUI_ItemPageManager.State.Detail : Master.packageManager.CurrentState == C4_ShopUI_PackagePageManager.State.Detail);
		Assert.False(Master.screenBlackOverlay.gameObject.activeSelf);
		if (!detail) return;
		// The package is requested as pack_vol1, but its row's UID is package_vol1, so the row is
		// looked up under that name.
		var row = Row(item ? (MonoBehaviour)Master.itemManager : Master.packageManager, item ? id : "package_vol1");
		// In detail the buy holder sits below y -100; detailBack moves it back above while the
		// detail holder stays active.
		Assert.True(Find(row, "buyHolder").transform.localPosition.y < -100);
		EngineHost.Tap(Find(row, "detailBack"));
		EngineHost.Run(2f);
		Assert.True(Find(row, "buyHolder").transform.localPosition.y > -100);
		Assert.True(Find(row, "detailHolder").activeSelf);
	}

	[Fact]
	public void AStorePurchaseFailsUnpaidAndAddsThePackageOrBitsOncePaid()
	{
		Open(bits: 20);
		ShowPage("tab_bit");
		// Without SetPaidForTest the store refuses bits_100, and the 20 bits stay as they were.
		Buy(Master.bitManager, "bits_100", false);
		AssertAnswer("_mess_purchase_failed");
		Assert.Equal(20, Save.PlayerInfo.Bits);

		ShowPage("tab_package");
		Billing.Store.SetPaidForTest("package_vol1");
		Buy(Master.packageManager, "package_vol1", false);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		// Paying for the SKU package_vol1 grants ownership of the content pack_vol1.
		Assert.True(Save.PlayerInfo.isPackageOwned("pack_vol1"));
		EngineHost.Run(0.2f);
		Assert.True(Find(Row(Master.packageManager, "package_vol1"), "owned").activeSelf);

		ShowPage("tab_bit");
		Billing.Store.SetPaidForTest("bits_300");
		Buy(Master.bitManager, "bits_300", false);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		// 20 bits held plus the 300 bought make 320, and the counter must catch up within three
		// seconds.
		Assert.Equal(320, Save.PlayerInfo.Bits);
		Assert.True(EngineHost.RunUntil(() => Master.bitText.text == "320", 3f));
	}

	[Fact]
	public void AnItemIsBoughtWithBitsAfterConfirmingAndKeptAfterTheSaveReloads()
	{
		// 900 bits cover Premium, Exp2 and Assist10 and leave 50. Premium costs 500, so Exp2 and
		// Assist10 take 350 between them. A second Exp2 is then refused with 50 left.
		Open(bits: 900);
		ShowPage("tab_item");
		Buy(Master.itemManager, "Premium", true);
		Assert.Equal(CMultiLangMgr.getString("_mess_wait_purchase"), Message());
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		Buy(Master.itemManager, "Exp2", true);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		Assert.True(Save.PlayerInfo.DoubleExpTimeLeft > 0);
		Buy(Master.itemManager, "Assist10", true);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		Assert.Equal(10, Save.LocalData.eventAssist);
		Assert.Equal(50, Save.PlayerInfo.Bits);
		Buy(Master.itemManager, "Exp2", true);
		AssertAnswer("_mess_purchase_failed");
		// Load reads the save back from disk; the 50 bits, the full version and the owned Premium
		// must all survive it.
		Assert.True(CGlobalMgr.SaveMgr.Load());
		Assert.Equal(50, Save.PlayerInfo.Bits);
		Assert.True(CPlayerInfo.isFullVersion());
		Assert.True(Find(Row(Master.itemManager, "Premium"), "owned").activeSelf);
		// Exp2 never counts as fully purchased, so it can be bought again.
		Assert.False(m_shop.Exp2.alreadyFullyPurchased);
		// The server keeps a purchase record of Premium for the player.
		Assert.Contains(GameServer.FindPlayer(Save.LocalData.id).Purchases, r => r["Content"].ToString() == "Premium");
	}

	[Fact]
	public void ATrackDifficultyIsBoughtWithFragsThroughTheServer()
	{
		Open();
		lock (GameServer.Lock)
		{
			var player = GameServer.FindPlayer(Save.LocalData.id);
			player.Frag = 150;
			// A finished server purchase of _map_morning_B makes morning's only map owned already,
			// so buying morning answers _mess_owned.
			player.Purchases.Add(JsonNode.Parse(@"{""Content"": ""_map_morning_B"", ""ItemSku"": ""_map_morning_B"", ""OrderID"": ""S1"", ""ShopType"": ""CODE"", ""ItemType"": ""ITEM"", ""Time"": ""1"", ""Cost"": 50, ""Finished"": true}").AsObject());
		}
		ShowPage("tab_music");
		Buy(Master.musicManager, "morning", true);
		AssertAnswer("_mess_owned");

		// Harbor BASIC costs 100 of the 150 frags, leaving 50; the row then offers NORMAL at 200.
		Buy(Master.musicManager, "harbor", true);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		Assert.True(Save.PlayerInfo.isItemOwned("_map_harbor_B"));
		Assert.Equal(50, Save.LocalData.Frags);
		EngineHost.Run(0.5f);
		var row = Row(Master.musicManager, "harbor");
		Assert.Equal("200", Find(row, "price").GetComponent<TextMesh>().text);

		// At 200 against 50 frags the shop shows two boxes in turn: not enough frags, then
		// purchase failed.
		Buy(Master.musicManager, "harbor", true);
		AssertAnswer("_error_not_enough_frags");
		AssertAnswer("_mess_purchase_failed");
		Assert.False(Save.PlayerInfo.isItemOwned("_map_harbor_N"));

		// Tapping the locked HARD marker shows the CLEAR lock message, built from the song name
		// and level of each map in unlockreq.
		EngineHost.Tap(Find(row, "level_HARD"));
		Assert.Equal(CMultiLangMgr.getString("_tracklock_clear") + "Glass Harbor[NORMAL]\nMorning Rail[NORMAL]", Message());
		Tap("OK");

		// HARD, owned from elsewhere, is the offered level once NORMAL is bought: its lock goes.
		lock (GameServer.Lock)
		{
			var player = GameServer.FindPlayer(Save.LocalData.id);
			player.Frag = 200;
			player.Purchases.Add(JsonNode.Parse(@"{""Content"": ""_map_harbor_H"", ""ItemSku"": ""_map_harbor_H"", ""OrderID"": ""S2"", ""ShopType"": ""CODE"", ""ItemType"": ""ITEM"", ""Time"": ""2"", ""Cost"": 300, ""Finished"": true}").AsObject());
		}
		Buy(Master.musicManager, "harbor", true);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		EngineHost.Run(0.5f);
		// After NORMAL is bought the row skips the already owned HARD in its price. HARD's 300 is
		// shown, with no lock icon.
		Assert.Equal("300", Find(row, "price").GetComponent<TextMesh>().text);
		Assert.False(Find(row, "level_HARD").GetComponent<C4_ShopUI_MusicLevelPrefabControl>().lockIcon.enabled);
	}

	[Fact]
	public void AnAvatarIsBoughtWithFragsFromTheServerAndStaysPaidAtTheNextOpen()
	{
		// Opens the shop straight on the avatar item; the same action is reused to reopen it at
		// the end.
		System.Action<GameObject> kai = go => CGlobalMgr.Shop.loadAndOpenItem(go, null, null, "avator_kai");
		Open(kai);
		lock (GameServer.Lock)
			GameServer.FindPlayer(Save.LocalData.id).Frag = 400;
		// Refreshing the user event info brings the server's 400 frags into the local save before
		// the purchase.
		RunCoroutine(CGlobalMgr.EventMgr.CacheUserEventInfo(false, new CServer.Result()));
		Buy(Master.itemManager, "avator_kai", true);
		Assert.True(EngineHost.RunUntil(() => !m_shop.m_actionBlock));
		// 400 frags minus the avatar's price of 300 leave 100.
		Assert.Equal(100, Save.LocalData.Frags);
		Assert.True(Save.PlayerInfo.isItemOwned("avator_kai"));
		EngineHost.Run(0.2f);		// the refresh goes through the rows above it, culled off the screen, to this one
		Assert.False(Row(Master.itemManager, "Premium").activeSelf);
		Assert.True(Find(Row(Master.itemManager, "avator_kai"), "owned").activeSelf);

		// Reopens from the shop's own object. The frags stay at 100 and the avatar is still marked
		// fully purchased, so the ownership is read back rather than bought again.
		kai(m_shop.gameObject);
		AssertLoads("Shop");
		Assert.True(EngineHost.RunUntil(() => CSingleton<CShopSceneMgr>.Instance.m_setupEnd));
		Assert.Equal(100, Save.LocalData.Frags);
		Assert.True(Master.itemManager.concreteBuyableScriptableObjectList.Single(i => i.UID == "avator_kai").alreadyFullyPurchased);
	}

	[Fact]
	public void APreviewPlaysAndStopsAndTheBackgroundMusicResumes()
	{
		Open();
		var bgm = CSingleton<C4_Shop_UI_AudioManager>.Instance.backgroundAudioPlayer.AudioSource;
		Assert.True(bgm.isPlaying);
		// The second audio player on the package row plays preview_signal. Starting it stops the
		// background music; tapping it again stops it, clears its clip and resumes the music.
		var icon = Row(Master.packageManager, "package_vol1").GetComponentsInChildren<C4_Shop_UI_AudioPlayer>()[1];
		EngineHost.Tap(icon.gameObject);
		Assert.True(EngineHost.RunUntil(() => icon.AudioSource.isPlaying, 2f));
		Assert.Equal("preview_signal", icon.AudioSource.clip.name);
		Assert.False(bgm.isPlaying);
		EngineHost.Tap(icon.gameObject);
		Assert.False(icon.AudioSource.isPlaying);
		Assert.Null(icon.AudioSource.clip);
		Assert.True(bgm.isPlaying);

		// A second preview started while the first still loads: only the second plays.
		var first = Row(Master.packageManager, "package_vol1").GetComponentsInChildren<C4_Shop_UI_AudioPlayer>()[0];
		EngineHost.Tap(first.gameObject);
		EngineHost.Tap(icon.gameObject);
		Assert.True(EngineHost.RunUntil(() => icon.AudioSource.isPlaying, 2f));
		// The extra half second lets the first preview's load finish, so the check shows it did
		// not start once loaded.
		EngineHost.Run(0.5f);
		Assert.False(first.AudioSource.isPlaying);
	}

	[Fact]
	public void PagesScrollByDragAndByHoldingAPlayerOrALevelMarker()
	{
		Open();
		ShowPage("tab_item");
		var avatar = Row(Master.itemManager, "avator_kai");
		EngineHost.Run(0.2f);
		// The avatar row starts culled below the screen; dragging the item page 400 up brings it
		// back.
		Assert.False(avatar.activeSelf);
		EngineHost.Hold(GameObject.Find("scroll_items"), 0.5f, new Vector3(0, 400, 0));
		EngineHost.Run(1f);
		Assert.InRange(Master.itemManager.transform.position.y, 400, 642);
		Assert.True(avatar.activeSelf);

		ShowPage("tab_music");
		var harbor = Row(Master.musicManager, "harbor");
		// A hold that moves begins a drag instead of playing the preview under the finger.
		EngineHost.Hold(Find(harbor, "preview"), 0.5f, new Vector3(0, 100, 0));
		Assert.InRange(Master.musicManager.transform.position.y, 100, 326);
		Assert.False(Find(harbor, "preview").GetComponent<C4_Shop_UI_AudioPlayer>().AudioSource.isPlaying);
		// Dragging from HARD 500 up stops the page at y 326, its bound here. No message box opens,
		// although a tap on that locked marker would show one.
		EngineHost.Hold(Find(harbor, "level_HARD"), 0.5f, new Vector3(0, 500, 0));
		Assert.Equal(326, Master.musicManager.transform.position.y);
		Assert.Null(GameObject.Find("MessageBox"));
	}

	[Fact]
	public void EntriesShowTheirNamesPricesAndTheChosenLanguage()
	{
		// The language is set in prepare, so the shop builds in Japanese, down to the tab sprites
		// named with a Japanese suffix.
		Open(prepare: () => Save.Setting.Language = ELanguage.jp);
		EngineHost.Run(0.5f);
		Assert.Equal(C4_ShopUI_MultiLangManager.Language.Japanese, CSingleton<C4_ShopUI_MultiLangManager>.Instance.LanguageOption);
		Assert.Equal("tab_itemJapanese", GameObject.Find("tab_item").GetComponent<SpriteRenderer>().sprite.name);

		var package = Row(Master.packageManager, "package_vol1");
		Assert.Equal("package_vol1", Find(package, "nameSprite").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("name_signal", Find(package, "songName1").GetComponent<SpriteRenderer>().sprite.name);
		// The package row's price text is empty.
		Assert.Equal("", Find(package, "price").GetComponent<TextMesh>().text);

		ShowPage("tab_item");
		var premium = Row(Master.itemManager, "Premium");
		Assert.Equal("500", Find(premium, "price").GetComponent<TextMesh>().text);
		Assert.Equal("bit", Find(premium, "priceType").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("Premium Japanese", Find(premium, "preview").GetComponent<TextMesh>().text);
		var avatar = Master.itemManager.concreteBuyableScriptableObjectList.Single(i => i.UID == "avator_kai");
		// The item's name carries its own color markup; its price is 300 in frags and its third
		// description block lists the skill percentages.
		Assert.Equal("<color=\"cyan\">[Character]</color> Kai", avatar.itemName);
		Assert.Equal(C4_ShopUI_PriceType.PriceType.Frag, avatar.itemPriceType);
		Assert.Equal("300", avatar.itemPrice);
		Assert.Contains("+20% (ELECTRONIC)", avatar.descriptionInfoList[2].itemDetailDescriptionText);
		Assert.Contains("-20%", avatar.descriptionInfoList[2].itemDetailDescriptionText);

		ShowPage("tab_music");
		var harbor = Row(Master.musicManager, "harbor");
		Assert.Equal("name_harbor", Find(harbor, "nameSprite").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("100", Find(harbor, "price").GetComponent<TextMesh>().text);
		Assert.Equal("frag", Find(harbor, "priceType").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Find(harbor, "level_HARD").GetComponent<C4_ShopUI_MusicLevelPrefabControl>().lockIcon.enabled);
		// Harbor has no GIGA map, so that level marker hides its text.
		Assert.False(Find(harbor, "level_GIGA").transform.Cast<Transform>().First(t => t.name == "text").gameObject.activeSelf);

		ShowPage("tab_bit");
		Assert.Equal("300 Bits", Find(Row(Master.bitManager, "bits_300"), "name").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void BackLeavesTheShopForSongSelect()
	{
		Open();
		Tap("back");
		// Back sets the action block at once, before the scene leaves, so further taps are
		// ignored.
		Assert.True(m_shop.m_actionBlock);
		AssertLoads("FreePlaySelection");
	}
}
