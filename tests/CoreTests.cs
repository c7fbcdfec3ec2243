using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : GameTestBase
{
	public CoreTests()
	{
		Program.BootScene();
		EngineHost.Frame();
	}

	[Fact]
	public void ExperienceClimbsRanksAndStopsAtTheRankLimit()
	{
		var player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		int rank = player.Rank;
		CPlayerInfo.addExp(CPlayerInfo.getDeltaExp(rank) + CPlayerInfo.getDeltaExp(rank + 1) + 5);
		Assert.Equal(rank + 2, player.Rank);
		Assert.Equal(5, player.Experience);
		CPlayerInfo.addExp(1000000);
		Assert.Equal(CGameSetting.getRankLimit(), player.Rank);
		Assert.Equal(0, player.Experience);
		Assert.Equal(0, CPlayerInfo.CalcExp(10, 1000000, 0f, true));
		Assert.True(CGlobalMgr.SaveMgr.Load());
		Assert.Equal(CGameSetting.getRankLimit(), CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank);
	}

	[Fact]
	public void APackageIsOwnedOnlyOnceAFinishedPurchaseIsRecorded()
	{
		var player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		Assert.False(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		Assert.False(CPlayerInfo.isFullVersion());
		var record = player.PurchaseRecord.MakeRecord();
		record.ItemType = EShopItemType.PACKAGE;
		record.Content = "pack_vol1";
		player.PurchaseRecord.Add(record);
		Assert.False(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		record.Finished = true;
		Assert.True(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		Assert.True(CPlayerInfo.checkSongAvailable(CSongList.songList.getByMapID("_map_harbor_B")));
	}

	[Fact]
	public void AnAssetPackageLoadsByIdInBothForms()
	{
		var pkg = ScriptableObject.CreateInstance<CLoadPkg>();
		pkg.m_object = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		EngineHost.AddAsset("_cover_test", pkg);
		Assert.Same(pkg.m_object, CLoadPkgMgr.get<Sprite>("_cover_test"));
		Assert.Null(CLoadPkgMgr.get<Sprite>("_cover_missing"));

		var op = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
		CGlobalMgr.@get().StartCoroutine(op.getAsyn("_cover_test"));
		Assert.True(EngineHost.RunUntil(() => op.obj != null, 5f));
		Assert.Same(pkg.m_object, op.obj);
	}
}
