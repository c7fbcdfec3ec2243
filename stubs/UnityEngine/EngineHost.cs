// Stand-in for the Unity engine's player loop: the frame loop that the host program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// Every line the game logs (Debug.Log and friends), in order.
		public static readonly List<string> Logs = new List<string>();
		// Every scene the game has loaded, in order.
		public static readonly List<string> LoadedScenes = new List<string>();
		// Creates what a scene holds (the host's scene builders), at the start of the frame after its load.
		public static Action<string> SceneLoaded;
		static readonly Queue<string> s_loading = new Queue<string>();
		public static bool QuitRequested { get; internal set; }
		public static bool EchoLogs = true;

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void LoadScene(string name)
		{
			LoadedScenes.Add(name);
			s_loading.Enqueue(name);
		}
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed && !g.m_isAsset).ToList(); }

		// Makes obj (a GameObject hierarchy or any object) an asset that Resources and asset bundles return under id.
		public static void AddAsset(string id, Object obj)
		{
			var go = obj as GameObject;
			if (go != null)
			{
				go.Deactivate();
				foreach (var g in go.Hierarchy(false)) g.m_isAsset = true;
			}
			s_assets[id] = obj;
		}

		// An exception thrown by game code is logged and the frame goes on, as Unity does.
		internal static void ReportException(Exception e) { Debug.LogError(e.ToString()); }

		public static void Frame()
		{
			float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.Advance(dt);
			while (s_loading.Count > 0)
			{
				string scene = s_loading.Dequeue();
				if (SceneLoaded != null) SceneLoaded(scene);
			}
			var behaviours = Behaviours();
			foreach (var b in behaviours)
				if (!b.m_started && Live(b))
				{
					b.m_started = true;
					b.CallMessage("Start");
				}
			Call(behaviours, "FixedUpdate");
			Call(behaviours, "Update");
			RunCoroutines(false);
			Call(behaviours, "LateUpdate");
			// Each enabled camera then renders, lowest depth first: the scripts on its object get OnPreRender and OnPostRender.
			foreach (var cam in Camera.allCameras.OrderBy(c => c.depth))
			{
				var scripts = behaviours.Where(b => b.m_gameObject == cam.m_gameObject).ToList();
				Call(scripts, "OnPreRender");
				Call(scripts, "OnPostRender");
			}
			Call(behaviours, "OnGUI");
			GUIInput.Clear();
			RunCoroutines(true);
			var due = s_toDestroy.ToList();
			s_toDestroy.Clear();
			foreach (var obj in due)
				if (obj) DestroyNow(obj);
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
			for (int i = 0; i < frames; i++) Frame();
		}

		// Runs frames until the condition holds (or the seconds of game time run out); true when it held.
		public static bool RunUntil(Func<bool> condition, float seconds = 30f)
		{
			float end = Time.time + seconds;
			while (!condition())
			{
				if (Time.time > end) return false;
				Frame();
			}
			return true;
		}

		// What a touch on the object's collider does: OnMouseDown, a frame, then OnMouseUpAsButton and OnMouseUp (Unity's order).
		public static void Tap(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("cannot tap " + (go == null ? "nothing" : go.name));
			Input.Press(go.transform.position);
			go.Deliver("OnMouseDown", null, false);
			Frame();
			Input.Release();
			if (!go) return;
			go.Deliver("OnMouseUpAsButton", null, false);
			go.Deliver("OnMouseUp", null, false);
			Frame();
		}

		// A touch held on the object: OnMouseDown now, OnMouseDrag each frame, (OnMouseUpAsButton and) OnMouseUp at its end.
		// Each frame runs through frame when given (a host pacing its frames), else Frame.
		public static void Hold(GameObject go, float seconds, Vector3 drag = default(Vector3), Action frame = null)
		{
			frame = frame ?? Frame;
			var start = go.transform.position;
			Input.Press(start);
			go.Deliver("OnMouseDown", null, false);
			int frames = Math.Max(1, Mathf.CeilToInt(seconds * 60));
			for (int i = 1; i <= frames; i++)
			{
				Input.Press(start + drag * ((float)i / frames));
				frame();
				if (go) go.Deliver("OnMouseDrag", null, false);
			}
			Input.Release();
			if (!go) return;
			if (drag == Vector3.zero) go.Deliver("OnMouseUpAsButton", null, false);
			go.Deliver("OnMouseUp", null, false);
			frame();
		}

		// Presses the key for the next frame (Input.GetKeyDown).
		public static void PressKey(KeyCode key) { Input.PressKeyForTest(key); }

		// Types the characters in the next frame (Input.inputString).
		public static void TypeText(string text) { Input.Type(text); }

		// Presses the GUI button with that label in the next frame's OnGUI.
		public static void PressGUI(string label) { GUIInput.Press(label); }

		// Drops every object, asset, log line and scene record (between tests).
		public static void Reset()
		{
			foreach (var go in s_objects)
			{
				go.m_destroyed = true;
				foreach (var c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_toDestroy.Clear();
			s_assets.Clear();
			Logs.Clear();
			LoadedScenes.Clear();
			s_loading.Clear();
			SceneLoaded = null;
			QuitRequested = false;
			Application.targetFrameRate = -1;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			SceneManagement.SceneManager.Reset();
			GUIInput.Clear();
		}

		static bool Live(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.m_gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			return SceneObjects().SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
		}

		static void Call(List<MonoBehaviour> behaviours, string message)
		{
			foreach (var b in behaviours)
				if (b.m_started && Live(b)) b.CallMessage(message);
		}

		// A coroutine that yielded during this frame (its Start or Update) goes on in the next frame, as in Unity.
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var b in Behaviours())
				foreach (var co in b.m_coroutines.ToList())
					if (!co.m_done && (co.m_waitFor is WaitForEndOfFrame) == endOfFrame && (endOfFrame || co.m_frame != Time.frameCount) && Ready(co.m_waitFor))
						Step(co);
		}

		static bool Ready(object wait)
		{
			if (wait == null || wait is WaitForEndOfFrame) return true;
			var co = wait as Coroutine;
			if (co != null) return co.m_done;
			var ws = wait as WaitForSeconds;
			if (ws != null) return Time.time >= ws.m_until;
			var op = wait as AsyncOperation;
			if (op != null) return op.isDone;
			var www = wait as WWW;
			if (www != null) return www.isDone;
			return true;
		}

		// Runs a coroutine up to its next yield; a yielded IEnumerator runs nested, inside the same coroutine.
		internal static void Step(Coroutine co)
		{
			co.m_waitFor = null;
			co.m_frame = Time.frameCount;
			while (!co.m_done && co.m_stack.Count > 0)
			{
				var top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					more = false;
					co.m_stack.Clear();
				}
				if (co.m_done) return;
				if (!more)
				{
					if (co.m_stack.Count > 0) co.m_stack.Pop();
					continue;
				}
				var y = top.Current;
				var ws = y as WaitForSeconds;
				if (ws != null) ws.m_until = Time.time + ws.m_seconds;
				if (y is IEnumerator && !(y is WWW))
				{
					co.m_stack.Push((IEnumerator)y);
					continue;
				}
				co.m_waitFor = y;
				return;
			}
			co.m_done = true;
			co.m_owner.m_coroutines.Remove(co);
		}

		internal static void ScheduleDestroy(Object obj) { s_toDestroy.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			var go = obj as GameObject;
			var comp = obj as Component;
			if (comp is Transform) go = comp.gameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) go.Deactivate();
				var all = go.Hierarchy(false).ToList();
				// Every OnDestroy runs before any of the components counts as destroyed, so each can still reach its siblings.
				foreach (var g in all)
					foreach (var c in g.m_components.ToList()) DestroyComponent(c);
				foreach (var g in all)
				{
					foreach (var c in g.m_components) c.m_destroyed = true;
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
				var p = go.transform.m_parent;
				if (p != null) p.m_children.Remove(go.transform);
			}
			else if (comp != null)
			{
				var b = comp as MonoBehaviour;
				if (b != null && b.m_onEnabled)
				{
					b.m_onEnabled = false;
					b.CallMessage("OnDisable");
				}
				DestroyComponent(comp);
				comp.m_destroyed = true;
				comp.m_gameObject.m_components.Remove(comp);
			}
			else obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				b.StopAllCoroutines();
				if (b.m_awoken && !b.m_destroyed) b.CallMessage("OnDestroy");
			}
		}
	}
}
