using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTestBase
{
	/// <summary>
	/// Every message box text seen in this test so far, so a box closed before the assertion still
	/// counts.
	/// </summary>
	readonly HashSet<string> m_shown = new HashSet<string>();

	static CSaveFactory2.SaveData Save { get { return CGlobalMgr.SaveMgr.saveData; } }

	// Texts of the message boxes on screen now and earlier in the test.
	HashSet<string> Shown()
	{
		// Each CUI_MessageBox on screen is read through its TextMesh and added to the set; nothing
		// is ever removed.
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<CUI_MessageBox>())
			m_shown.Add(mb.GetComponent<TextMesh>().text);
		return m_shown;
	}

	// Runs a coroutine of the game to its end, pressing the named box button whenever one shows.
	void Run(IEnumerator routine, string press = null)
	{
		// The callback runs on each coroutine step. It records boxes and taps the named button if
		// it exists. When press is null, boxes are left open and the coroutine has to finish
		// without them.
		RunCoroutine(routine, () =>
		{
			Shown();
			var button = press == null ? null : GameObject.Find(press);
			if (button != null)
				EngineHost.Tap(button);
		});
		// One more read after the coroutine ends catches a box it opened on its last step.
		Shown();
	}

	void RunWithoutError(IEnumerator routine, CServer.Result result)
	{
		Run(routine);
		// The server's error text is the failure message, so a failed call shows why.
		Assert.False(result.IsError(), result.err);
	}

	[Fact]
	public void LoginChainOnAFreshSaveCreatesTheAccountAndLogsIntoTheGameServer()
	{
		Boot();
		var result = new CServer.Result();
		RunWithoutError(CGlobalMgr.Server.LoginDynamix(false, result), result);
		var local = Save.LocalData;
		// A fresh save ends up with the generated login type, and the server holds a player whose
		// token matches the saved one.
		Assert.Equal(local.LoginType_Gen, local.LoginType);
		Assert.NotNull(GameServer.FindPlayer(local.id));
		Assert.Equal(GameServer.FindPlayer(local.id).Token, local.token);
	}

	[Fact]
	public void ScoreRecordsUploadAndTheHigherServerRecordIsPulledBack()
	{
		Boot();
		var map = Save.Maps["_map_morning_N"];
		map.HighScore = 900000;
		map.Combo = 300;
		var rc = new CServer.Result();
		// Naming one map uploads just that record; the server must then have it.
		RunWithoutError(CGlobalMgr.Server.UploadRecord(false, "_map_morning_N", rc), rc);
		Assert.True(GameServer.FindPlayer(Save.LocalData.id).Maps.ContainsKey("_map_morning_N"));

		map.HighScore = 1000;
		map.Combo = 3;
		// With a null map name the whole sync runs. The lower local record (1000, combo 3) is
		// replaced by the server's 900000 and 300, and the upload time is stamped.
		RunWithoutError(CGlobalMgr.Server.UploadRecord(false, null, rc), rc);
		Assert.Equal(900000, map.HighScore);
		Assert.Equal(300, map.Combo);
		Assert.NotEqual(0, Save.LocalData.LastUploadrecord);
	}

	[Fact]
	public void PlayerInfoSyncSendsPurchasesAndTakesTheHigherServerRank()
	{
		Boot();
		var info = Save.PlayerInfo;
		info.Rank = 5;
		info.Experience = 10;
		var bought = info.PurchaseRecord.MakeRecord();
		bought.ItemSku = bought.Content = "pack_vol1";
		bought.OrderID = "order1";
		bought.ItemType = EShopItemType.PACKAGE;
		bought.Finished = true;
		info.PurchaseRecord.Add(bought);
		var rc = new CServer.Result();
		// With the last flag false, the upload only pushes rank 5 and the finished package
		// purchase.
		RunWithoutError(CGlobalMgr.Server.UploadPlayerInfo(false, false, rc), rc);
		var player = GameServer.FindPlayer(Save.LocalData.id);
		Assert.Equal(5, player.Rank);
		Assert.Equal("pack_vol1", (string)player.Purchases.Single()["Content"]);

		lock (GameServer.Lock)
		{
			player.Rank = 8;
			player.Exp = 3;
		}
		// With the flag true the sync takes the server's higher rank 8 and experience 3. The
		// purchase count staying at 1 shows the purchase was not added twice.
		RunWithoutError(CGlobalMgr.Server.UploadPlayerInfo(false, true, rc), rc);
		Assert.Equal(8, info.Rank);
		Assert.Equal(3, info.Experience);
		Assert.Equal(1, info.PurchaseRecord.Count);
	}

	[Fact]
	public void EventEntryTakesACreditUntilNoneIsLeftAndTheResultEarnsFrags()
	{
		// The event is added before Boot and runs from an hour ago to an hour from now, so it
		// counts as live when the event info is cached.
		lock (GameServer.Lock)
			GameServer.Events.Add(new Server.Event { Id = 7, SongId = "morning", Start = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1), Maps = { "_map_morning_N" } });
		Boot();
		var events = CGlobalMgr.EventMgr;
		var local = Save.LocalData;
		var rc = new CServer.Result();
		RunWithoutError(events.CacheUserEventInfo(false, rc), rc);
		Assert.Equal(7, events.getEventInfoByMapId("_map_morning_N").eventid);
		// Caching the event info also fills the free credits to the server maximum.
		Assert.Equal(Server.FREE_CREDIT_MAX, local.FreeCredit);

		RunWithoutError(events.EnterEvent(true, CEventManager.ECreditType.FREE, "_map_morning_N", "7", 0, 0, "", rc), rc);
		Assert.Equal(Server.FREE_CREDIT_MAX - 1, local.FreeCredit);
		var result = new CEventManager.SubmitResultClass();
		// The score is submitted with no button to press. A positive frag reward must come back,
		// and the local frags must equal the server's.
		Run(events.SubmitResult(false, true, 800000, result));
		Assert.Null(result.err);
		Assert.True(result.eventResult.frag > 0);
		Assert.Equal(GameServer.FindPlayer(local.id).Frag, local.Frags);

		// A submit the server takes with an empty body still ends, with no event result.
		using (var empty = new HttpListener())
		{
			// Binding port 0 lets the OS pick a free port. The listener is stopped at once so
			// HttpListener can take that port.
			var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://localhost:" + ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			empty.Prefixes.Add(url + "/");
			empty.Start();
			// A background thread answers each request by closing the response with no body. When
			// the listener is disposed, GetContext throws and the loop ends.
			new Thread(() => { try { while (true) empty.GetContext().Response.Close(); } catch (Exception) { } }) { IsBackground = true }.Start();
			SceneParts.Set(CGlobalMgr.Server.zenmelin, "_serverurl", url);
			result = new CEventManager.SubmitResultClass();
			Run(events.SubmitResult(false, true, 800000, result));
			Assert.Null(result.err);
			Assert.Null(result.eventResult);
			SceneParts.Set(CGlobalMgr.Server.zenmelin, "_serverurl", GameServer.Url);
		}

		// Free credits are spent until none are left. One more entry must fail with the server's
		// text, and the localized not-enough-credit box must appear.
		while (local.FreeCredit > 0)
			Run(events.EnterEvent(true, CEventManager.ECreditType.FREE, "_map_morning_N", "7", 0, 0, "", rc));
		Run(events.EnterEvent(true, CEventManager.ECreditType.FREE, "_map_morning_N", "7", 0, 0, "", rc));
		Assert.Equal("Credit Not Enough", rc.err);
		Assert.Contains(CMultiLangMgr.getString("_error_not_enough_credit"), Shown());
	}

	[Fact]
	public void ATrackIsBoughtWithFragsUntilTheyRunShort()
	{
		lock (GameServer.Lock)
			GameServer.Tracks.Add(JsonNode.Parse("{\"songId\":\"comet\",\"info\":{\"maps\":[{\"mapid\":\"_map_comet_H\",\"price\":30},{\"mapid\":\"_map_comet_N\",\"price\":30}]}}").AsObject());
		Boot();
		var rc = new CServer.Result();
		Run(CGlobalMgr.Server.LoginDynamix(false, rc));
		var player = GameServer.FindPlayer(Save.LocalData.id);
		lock (GameServer.Lock)
			player.Frag = 40;
		// With 40 frags, buying the 30-frag hard map leaves 10.
		RunWithoutError(CGlobalMgr.EventMgr.BuyTrack(true, "_map_comet_H", rc), rc);
		Assert.Equal(10, Save.LocalData.Frags);
		// Ownership only shows locally after a player-info sync that pulls from the server.
		Run(CGlobalMgr.Server.UploadPlayerInfo(false, true, rc));
		Assert.True(Save.PlayerInfo.isItemOwned("_map_comet_H"));

		// The second 30-frag map costs more than the 10 left, so the buy fails. The box is
		// dismissed with OK and the frags stay at 10.
		Run(CGlobalMgr.EventMgr.BuyTrack(true, "_map_comet_N", rc), "OK");
		Assert.Equal("Frag Not Enough", rc.err);
		Assert.Contains(CMultiLangMgr.getString("_error_not_enough_frags"), Shown());
		Assert.Equal(10, Save.LocalData.Frags);
	}

	[Fact]
	public void PaidCreditAndAssistsAreBoughtOnlyWithEnoughBitsAndTheSyncTakesTheBits()
	{
		Boot();
		var rc = new CServer.Result();
		// With no bits, the refill fails with the string key itself as the error, and no paid
		// credit is added.
		Run(CGlobalMgr.EventMgr.RefillGoldCredit(rc));
		Assert.Equal("_error_not_enough_bits", rc.err);
		Assert.Contains(CMultiLangMgr.getString("_error_not_enough_bits"), Shown());
		Assert.Equal(0, Save.LocalData.PaidCredit);

		Save.PlayerInfo.Bits = 350;
		// With 350 bits, refilling to the paid maximum leaves 250; the ten assists then take the
		// remaining 250.
		RunWithoutError(CGlobalMgr.EventMgr.RefillGoldCredit(rc), rc);
		Assert.Equal(Server.PAID_CREDIT_MAX, Save.LocalData.PaidCredit);
		Assert.Equal(250, Save.PlayerInfo.Bits);
		RunWithoutError(CGlobalMgr.EventMgr.BuyAssistWithUI(10, rc), rc);
		Assert.Equal(10, Save.LocalData.eventAssist);
		Assert.Equal(0, Save.PlayerInfo.Bits);
	}

	[Fact]
	public void ACodeIsRefusedWithItsMessage()
	{
		Boot();
		// The code call is not a coroutine, so the frames run until the format-error box appears.
		// No purchase may be recorded.
		CZenmelinCodeServer.Instance.codeEntry("gift2024");
		Assert.True(EngineHost.RunUntil(() => Shown().Contains(CMultiLangMgr.getString("_error_entry_format_error"))));
		Assert.Equal(0, Save.PlayerInfo.PurchaseRecord.Count);
	}

	[Fact]
	public void NewsIsListedWithItsPictureCachedAndTheBannerOpensItsLink()
	{
		GameServer.News.Add(new Server.NewsItem { Id = 42, Message = "hello", Url = "http://localhost/news42" });
		string dir = Path.Combine(DataDir, "News");
		Directory.CreateDirectory(dir);
		// A one-byte picture dated 15 days back sits in the news cache. After the news loads, it
		// must be gone and the new item's picture must be cached under its id.
		File.WriteAllBytes(Path.Combine(dir, "1.jpg"), new byte[1]);
		File.SetLastWriteTimeUtc(Path.Combine(dir, "1.jpg"), DateTime.UtcNow.AddDays(-15));
		Boot();
		Assert.True(EngineHost.RunUntil(() => CGlobalMgr.C4News.NewsDownloaded != null));
		Assert.True(File.Exists(Path.Combine(dir, "42.jpg")));
		Assert.False(File.Exists(Path.Combine(dir, "1.jpg")));
		Assert.NotNull(CGlobalMgr.C4News.getNewsDisplay().sprite);

		TapBanner();
		// Tapping the banner must open the news item's link exactly once.
		Assert.Single(EngineHost.Logs, "Application.OpenURL http://localhost/news42");
	}

	[Fact]
	public void WithoutNewsTheBannerShowsTheDefaultItem()
	{
		Boot();
		TapBanner();
		// With the server's news list empty, the banner uses the first built-in item's link.
		Assert.Single(EngineHost.Logs, "Application.OpenURL " + CGlobalMgr.C4News.defData[0].url);
	}

	// The title's news banner.
	static void TapBanner()
	{
		// The banner is only on the title screen, so the test goes there first.
		ToTitle();
		Tap("banner");
	}

	[Fact]
	public void FacebookShareAndScorePostEndInFailure()
	{
		Boot();
		bool? shared = null, posted = null;
		CFacebook.ShareLink(ok => shared = ok);
		CFacebook.PostScore("Morning", "HARD", 900000, EGameGrade.X, ok => posted = ok);
		// Both callbacks are checked right after the calls without running frames, so each must
		// report failure synchronously, and the localized share-failed box must show.
		Assert.False(shared);
		Assert.False(posted);
		Assert.Contains(CMultiLangMgr.getString("_mess_shareFB_failed"), Shown());
	}

	[Fact]
	public void AnalyticsEventsAreLoggedWithTheSavedIdentifier()
	{
		Boot();
		var mode = new CMP_Mode();
		mode.Mirror = true;
		CAnalytics.FreePlayGameOver("morning", "NORMAL", true, 900000, 95f, mode);
		CAnalytics.ItemBought("_map_comet_H");
		// Each analytics log line names the user by the identifier stored in the save.
		string user = "(user " + Save.sysinfo1.identifier + ")";
		Assert.Contains(EngineHost.Logs, l => l.StartsWith("Analytics event FreePlayGameOver " + user) && l.Contains("score=900000") && l.Contains("mirror=True") && !l.Contains("narrow"));
		Assert.Contains("Analytics event ItemBought " + user + ": itemID=_map_comet_H", EngineHost.Logs);
	}

	[Fact]
	public void CloudSaveFailsUntilAUserSignsInThenSavesAndLoads()
	{
		Boot();
		var results = new List<ENetworkSaveResult>();
		bool? signedIn = null;
		CGooglePlayGameMgr.Authenticate(ok => signedIn = ok, true, true);
		// Without a signed-in user, authentication reports false and a cloud write fails.
		Assert.False(signedIn);
		CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, false, results.Add);
		Assert.Equal(new[] { ENetworkSaveResult.FAILED }, results);

		// A test user is signed in; the finally block signs out again so later tests start signed
		// out.
		Social.SignInForTest("g42", "Player");
		try
		{
			CGooglePlayGameMgr.Authenticate(ok => signedIn = ok, true, true);
			Assert.True(signedIn);
			Save.PlayerInfo.Bits = 500;
			CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, false, results.Add);
			// Renew resets the save, so bits read 0 until the deferred load is applied.
			CGlobalMgr.SaveMgr.Renew();
			CGlobalMgr.NetworkSave.Load(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.READ_DEFER, false, results.Add);
			// With READ_DEFER the load succeeds but leaves the save as it is; the loaded 500 bits
			// only return after CompleteLoad and the YES confirmation.
			Assert.Equal(new[] { ENetworkSaveResult.FAILED, ENetworkSaveResult.SUCCEED, ENetworkSaveResult.SUCCEED }, results);
			Assert.Equal(0, Save.PlayerInfo.Bits);
			CGlobalMgr.NetworkSave.CompleteLoad();
			EngineHost.Tap(GameObject.Find("YES"));
			Assert.Equal(500, Save.PlayerInfo.Bits);
		}
		finally
		{
			Social.SignInForTest(null, null);
		}
	}

	[Fact]
	public void TheStandInStartedAsItsProgramServesTheEventsTracksAndNewsOfItsContentFile()
	{
		using (Server content = GameServerStandIn.Program.Start(0))
		{
			Program.ServerUrl = content.Url;
			Boot();
			var rc = new CServer.Result();
			RunWithoutError(CGlobalMgr.EventMgr.CacheUserEventInfo(false, rc), rc);
			var events = CGlobalMgr.EventMgr.getEvent();
			// That content gives two events: the first is playable now, and the second starts
			// later.
			Assert.Equal(2, events.Count);
			Assert.True(CGlobalMgr.EventMgr.isSongAvailableNow(events[0].info.songid));
			Assert.True(CPlayerInfo.checkSongAvailable(CSongList.songList[events[0].info.songid]));
			Assert.True(events[1].timestarttime > DateTime.Now);
			var tracks = CTrackList.List.Tracks;
			Assert.Contains(tracks, t => t.trackType == CTrackList.TrackSongType.TIME_LIMIT && t.timeendtime > DateTime.Now);
			// Every map of every track must have a price and exist in the song list.
			Assert.All(tracks.SelectMany(t => t.info.maps), m => Assert.True(m.price > 0 && CSongList.songList.getMapData(m.mapid) != null, m.mapid));
			Assert.True(EngineHost.RunUntil(() => CGlobalMgr.C4News.NewsDownloaded != null));
			Assert.Equal(content.News[0].Url, CGlobalMgr.C4News.NewsDownloaded[0].url);
		}
	}
}
