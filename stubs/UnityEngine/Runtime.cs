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
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float timeSinceLevelLoad { get { return time - s_levelLoad; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static float unscaledTime { get { return time; } }
		public static float unscaledDeltaTime { get { return deltaTime; } }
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
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Error: ", e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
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
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Every URL the game asked the system to open.
		public static readonly List<string> OpenedURLs = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return persistentDataPath; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
			OpenedURLs.Add(url);
		}
	}

	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}
		static void Write(string key, string value)
		{
			var d = Read();
			if (value == null) d.Remove(key); else d[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
		}
		static string Get(string key) { string v; return Read().TryGetValue(key, out v) ? v : null; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Write(key, value); }
		public static void SetInt(string key, int value) { Write(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Write(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string key) { Write(key, null); }
		public static void DeleteAll() { if (File.Exists(FilePath)) File.Delete(FilePath); }
		public static void Save() { }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	// Mouse and keyboard as the host or a test sets them (EngineHost.Tap, Hold, Input.PressKey).
	public static class Input
	{
		static bool s_down, s_wasDown, s_downThisFrame, s_upThisFrame;
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled = true;
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_downThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_upThisFrame; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_keysDown.Contains(key); }
		public static bool anyKeyDown { get { return s_keysDown.Count > 0 || s_downThisFrame; } }

		// Presses the key for the next frame.
		public static void PressKey(KeyCode key) { s_keysDown.Add(key); }
		public static void Press(Vector3 position)
		{
			mousePosition = position;
			if (!s_down) s_downThisFrame = true;
			s_down = true;
		}
		public static void Release()
		{
			if (s_down) s_upThisFrame = true;
			s_down = false;
		}
		internal static void EndFrame()
		{
			s_downThisFrame = s_upThisFrame = false;
			s_keysDown.Clear();
		}
		internal static void Reset()
		{
			s_down = false;
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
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
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;
		public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
		public override bool keepWaiting { get { return m_predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
		public int priority;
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
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type t) { }
		public RequireComponent(Type t, Type t2) { }
	}
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get { return name != null; } }
	}

	// Scenes are engine assets and are not written: a load is recorded and logged, and the host or a test creates what the scene holds.
	public static class SceneManager
	{
		static string s_active = "";
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("Scene loaded: " + sceneName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			EngineHost.LoadedScenes.Add(sceneName);
			if (mode == LoadSceneMode.Single || s_active == "") s_active = sceneName;
			Time.LevelLoaded();
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			return new AsyncOperation(true);
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Debug.Log("Scene unloaded: " + sceneName);
			return new AsyncOperation(true);
		}
		public static Scene GetActiveScene() { return new Scene { name = s_active }; }
		internal static void Reset() { s_active = ""; }
	}
}
