/*
 * Signs in through Social.localUser and keeps its own signed-out flag on top of it. Logout only
 * sets that flag, so isAuthenticated reports false until a later Authenticate succeeds, even while
 * the platform user stays authenticated; getPlayGamesPlatform returns null until SetUp has run.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

/// <summary>
/// Google Play Games sign-in over the platform's Social user.
/// </summary>
public static class CGooglePlayGameMgr
{
	public class PlayGamesPlatform
	{
		public string GetUserId()
		{
			return Social.localUser.id;
		}
	}

	static PlayGamesPlatform m_platform;
	static bool m_signedOut;

	public static void SetUp()
	{
		if (m_platform == null)
			m_platform = new PlayGamesPlatform();
	}

	public static PlayGamesPlatform getPlayGamesPlatform()
	{
		return m_platform;
	}

	public static ILocalUser GetUser()
	{
		return Social.localUser;
	}

	public static bool isAuthenticated()
	{
		return !m_signedOut && Social.localUser.authenticated;
	}

	public static void Authenticate(Action<bool> cb, bool showUI, bool force)
	{
		Social.localUser.Authenticate((bool res) => {
			Debug.Log("GPG Authenticate : " + res);
			// A failed attempt leaves the flag as it was.
			if (res)
				m_signedOut = false;
			if (cb != null)
				cb(res);
		});
	}

	public static void Logout(Action<bool> cb, bool force)
	{
		m_signedOut = true;
		Debug.Log("GPG Logout");
		if (cb != null)
			cb(true);
	}
}
