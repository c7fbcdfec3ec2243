// Stands in for the Facebook SDK for Unity (Facebook.Unity): Init succeeds; log-in fails unless a test's own call lets it succeed, and sharing needs a logged-in user.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : ILoginResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get { return false; } }
		public string RawResult { get; set; } = string.Empty;
	}

	public static class FB
	{
		static bool s_logInSucceeds;
		static int s_posts;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		// Test-only: log-in succeeds from now on (false: it fails again and the user is logged out); nothing in the game or stubs calls it.
		internal static void LogInForTest(bool succeeds)
		{
			s_logInSucceeds = succeeds;
			IsLoggedIn = IsLoggedIn && succeeds;
		}

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = s_logInSucceeds;
			if (callback != null)
				callback(new Result { Error = IsLoggedIn ? null : "Facebook log-in is not available" });
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			if (callback != null)
				callback(IsLoggedIn ? new Result { RawResult = "{\"postId\":\"" + ++s_posts + "\"}" } : new Result { Error = "Not logged in" });
		}
	}
}
