// Stands in for Unity's services: Ads (never ready), Analytics (events logged), Crash reporting (no-op), Social (never signed in).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>
		/// Always false in this stub, so no ad is ever shown; Unity Ads reports true on the
		/// platforms it runs on, such as Android and iOS.
		/// </summary>
		public static bool isSupported { get { return false; } }

		public static void Initialize(string gameId)
		{
		}

		public static bool IsReady()
		{
			return false;
		}

		public static void Show()
		{
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		static string s_userId;

		public static AnalyticsResult SetUserId(string userId)
		{
			s_userId = userId;
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			// Only logs the event and returns Ok; Unity Analytics would queue the event for
			// sending to its service.
			Debug.Log("Analytics event " + customEventName + " (user " + s_userId + "): " + data);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string appId, string appVersion, string userId)
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public string id { get; set; }
		public string userName { get; set; }
		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
				callback(authenticated);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static LocalUser s_user = new LocalUser { id = "0", userName = "" };

		public static ILocalUser localUser { get { return s_user; } }

		// Test-only: signs a user in (id null signs out); nothing in the game or stubs calls it.
		internal static void SignInForTest(string id, string userName)
		{
			s_user = new LocalUser { id = id ?? "0", userName = userName ?? "", authenticated = id != null };
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(s_user.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
				callback(s_user.authenticated);
		}

		public static void ShowAchievementsUI()
		{
		}
	}
}
