// Stand-in for the Unity engine's small platform parts: key codes and platform enums, Screen, SystemInfo, immediate-mode GUI buttons, Android bridge (does nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Space, Escape, A, D, P, S }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
		public static Resolution currentResolution { get { return new Resolution(); } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
	}

	// The labels of the GUI buttons pressed in this frame (EngineHost presses and clears them).
	internal static class GUIInput
	{
		static readonly HashSet<string> pressed = new HashSet<string>();
		public static void Press(string label) { pressed.Add(label); }
		public static void Clear() { pressed.Clear(); }
		public static bool IsPressed(string label) { return pressed.Contains(label); }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return GUIInput.IsPressed(text); }
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
