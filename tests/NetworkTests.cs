using System.Collections;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTestBase
{
	[Fact]
	public void LoginChainOnAFreshSaveCreatesTheAccountAndLogsIntoTheGameServer()
	{
		Program.BootScene();
		EngineHost.Frame();
		var result = new CServer.Result();
		bool done = false;
		CGlobalMgr.@get().StartCoroutine(Login(result, () => done = true));
		Assert.True(EngineHost.RunUntil(() => done));
		Assert.False(result.IsError());
		var local = CGlobalMgr.SaveMgr.saveData.LocalData;
		Assert.Equal(local.LoginType_Gen, local.LoginType);
		Assert.NotNull(GameServer.FindPlayer(local.id));
		Assert.Equal(GameServer.FindPlayer(local.id).Token, local.token);
	}

	IEnumerator Login(CServer.Result result, System.Action done)
	{
		yield return CGlobalMgr.Server.StartCoroutine(CGlobalMgr.Server.LoginDynamix(false, result));
		done();
	}
}
