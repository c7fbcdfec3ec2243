using UnityEngine;
using System;

/// <summary>
/// Shares through the system's browser: the tweet page is opened with the text filled in. A post made
/// there cannot be confirmed, so the result is always a failure.
/// </summary>
public static class CTwitter
{
	const string TWEET_URL = "https://twitter.com/intent/tweet?text=";

	public static void ShareLink(Action<bool> res)
	{
		Application.OpenURL(TWEET_URL + WWW.EscapeURL(CMultiLangMgr.getString("_mess_share_message") + "\nhttp://download.example"));
		res(false);
	}

	/// <summary>
	/// X, Y and O grades show as CHI, PSI and OMEGA, as in CFacebook.PostScore.
	/// </summary>
	public static void PostScore(string songName, string level, int score, EGameGrade rank, Action<bool> res)
	{
		string rankShow = rank == EGameGrade.X ? "CHI" : rank == EGameGrade.Y ? "PSI" : rank == EGameGrade.O ? "OMEGA" : rank.ToString();
		Application.OpenURL(TWEET_URL + WWW.EscapeURL(string.Format(CMultiLangMgr.getString("_article_screenShot_share"), songName, level, rankShow, score)));
		res(false);
	}
}
