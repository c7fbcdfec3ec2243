// Stand-in for the Unity engine's runtime services: Time, Debug, Application, PlayerPrefs, Input, yield instructions, scenes, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_levelLoad; } }
		static float s_levelLoad;

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			frameCount++;
		}
		internal static void LevelLoaded() { s_levelLoad = time; }
		internal static void Reset()
		{
			time = deltaTime = s_levelLoad = 0;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// This is fixed at true here, whatever the build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			EngineHost.Logs.Add(line);
			if (EngineHost.EchoLogs) Console.WriteLine(line);
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				// The GAME_DATA_DIR environment variable, or a data folder under the working
				// directory, is used and created if absent. Unity uses a fixed per-platform
				// folder.
				var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// The URL is only logged. Unity opens it in the system's handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}
	}

	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, string> Read()
		{
			// The JSON file is read again on every call, so changes to it show up at once. Unity
			// loads the prefs into memory.
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}
		static string Get(string key) { string v; return Read().TryGetValue(key, out v) ? v : null; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static string GetString(string key) { return Get(key) ?? ""; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Touches and keyboard as the host or a test sets them (EngineHost.Tap, Hold, Input.PressKeyForTest).
	// Each finger is one touch: Began the frame it lands, Ended the frame it lifts. The mouse position
	// follows the last touch, as Unity's mouse simulation from touches does.
	public static class Input
	{
		static readonly SortedDictionary<int, Touch> s_fingers = new SortedDictionary<int, Touch>();
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return s_fingers.Values.ToArray(); } }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		// The characters typed in this frame.
		public static string inputString { get; private set; } = "";

		// Presses the key for the next frame.
		internal static void PressKeyForTest(KeyCode key) { s_keysDown.Add(key); }
		// Types the characters in the next frame.
		internal static void Type(string text) { inputString += text; }
		// Puts the finger down at the position, or moves it there.
		internal static void Press(Vector3 position, int finger = 0)
		{
			Touch t;
			if (!s_fingers.TryGetValue(finger, out t) || t.phase == TouchPhase.Ended) t.phase = TouchPhase.Began;
			else if (t.phase != TouchPhase.Began && t.position != (Vector2)position) t.phase = TouchPhase.Moved;
			t.position = position;
			s_fingers[finger] = t;
			mousePosition = position;
		}
		internal static void Release(int finger = 0)
		{
			var t = s_fingers[finger];
			t.phase = TouchPhase.Ended;
			s_fingers[finger] = t;
		}
		internal static void EndFrame()
		{
			foreach (var finger in s_fingers.Keys.ToList())
			{
				var t = s_fingers[finger];
				if (t.phase == TouchPhase.Ended)
				{
					s_fingers.Remove(finger);
					continue;
				}
				t.phase = TouchPhase.Stationary;
				s_fingers[finger] = t;
			}
			s_keysDown.Clear();
			inputString = "";
		}
		internal static void Reset()
		{
			s_fingers.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		internal float m_until;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return !m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here only jumps from 0 to 1. Unity reports fractional progress while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		internal AsyncOperation(bool done) { isDone = done; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		internal ResourceRequest(Object asset) : base(true) { this.asset = asset; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type t) { }
		public RequireComponent(Type t, Type t2) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	// Scenes are engine assets and are not written: a load is recorded and logged, and the host's builder creates what the scene holds.
	public static class SceneManager
	{
		static string s_active = "";
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("Scene loaded: " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			EngineHost.LoadScene(sceneName);
			if (mode == LoadSceneMode.Single || s_active == "") s_active = sceneName;
			Time.LevelLoaded();
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			// The scene is loaded before this returns, so the operation is already done. Unity
			// loads over later frames.
			return new AsyncOperation(true);
		}
		public static Scene GetActiveScene() { return new Scene { name = s_active }; }
		internal static void Reset() { s_active = ""; }
	}
}
