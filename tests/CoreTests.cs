/*
 * Checks rank progression and package ownership on a freshly booted game; the constructor boots
 * before each test, since xUnit builds one instance per test.
 */
using UnityEngine;
using Xunit;

public class CoreTests : GameTestBase
{
	public CoreTests()
	{
		Boot();
	}

	[Fact]
	public void ExperienceClimbsRanksAndStopsAtTheRankLimit()
	{
		var player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		int rank = player.Rank;
		// Worked case: the cost of this rank plus the next, plus 5, climbs exactly two ranks and
		// leaves 5 experience.
		CPlayerInfo.addExp(CPlayerInfo.getDeltaExp(rank) + CPlayerInfo.getDeltaExp(rank + 1) + 5);
		Assert.Equal(rank + 2, player.Rank);
		Assert.Equal(5, player.Experience);
		// An amount far past the cap stops at the rank limit and zeroes the experience.
		CPlayerInfo.addExp(1000000);
		Assert.Equal(CGameSetting.getRankLimit(), player.Rank);
		Assert.Equal(0, player.Experience);
		Assert.Equal(0, CPlayerInfo.CalcExp(10, 1000000, 0f, true));
		// Reloading still shows the capped rank, so addExp's result was saved.
		Assert.True(CGlobalMgr.SaveMgr.Load());
		Assert.Equal(CGameSetting.getRankLimit(), CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank);
	}

	[Fact]
	public void APackageIsOwnedOnlyOnceAFinishedPurchaseIsRecorded()
	{
		var player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
		Assert.False(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		var record = player.PurchaseRecord.MakeRecord();
		record.ItemType = EShopItemType.PACKAGE;
		record.Content = "pack_vol1";
		player.PurchaseRecord.Add(record);
		Assert.False(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		// Setting Finished on the record already added counts, so the list holds this same object.
		record.Finished = true;
		Assert.True(CPlayerInfo.checkPackageAvailable("pack_vol1"));
		Assert.True(CPlayerInfo.checkSongAvailable(CSongList.songList.getByMapID("_map_harbor_B")));
	}
}
