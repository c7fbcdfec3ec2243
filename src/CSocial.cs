/*
 * Reports achievements and scores through Unity's Social API and opens the achievements screen,
 * asking the player to sign in first when nobody is signed in.
 */
using UnityEngine;
using System;

/// <summary>
/// Achievements and leaderboards of the signed-in player; a leaderboard id is the map id.
/// </summary>
public class CSocial
{
	public static readonly CSocial g_instance = new CSocial();

	public void reportAchievement(string id)
	{
		if (!CGooglePlayGameMgr.isAuthenticated())
			return;
		// Progress 100 marks the achievement complete; the result is only logged.
		Social.ReportProgress(id, 100.0, (bool res) => {
			Debug.Log("Achievement " + id + " : " + res);
		});
	}

	public void openAchievements()
	{
		if (CGooglePlayGameMgr.isAuthenticated())
		{
			Social.ShowAchievementsUI();
			return;
		}
		CGooglePlayGameMgr.Authenticate((bool res) => {
			if (res)
				Social.ShowAchievementsUI();
		}, true, true);
	}

	public void checkGameAchievement(CMapPlayer player)
	{
		Debug.Log("checkGameAchievement " + player.m_mapAsset.m_mapID + " " + player.m_score);
	}

	public bool isLeaderBoardAvailable(string mapID)
	{
		// Only sign-in is checked; mapID is ignored.
		return CGooglePlayGameMgr.isAuthenticated();
	}

	public void submitScoreToLeaderBoard(string leaderboardId, int score, Action<bool> cb)
	{
		// Unlike the other calls, this one has no sign-in check; cb gets the outcome.
		Social.ReportScore(score, leaderboardId, cb);
	}
}
