// Stand-in for the Unity engine's GameObject: components, active state, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Scripts receive messages by name through CallMessage, and objects register with EngineHost
	/// when built; unlike Unity, Find compares the whole name, so a path with slashes finds nothing
	/// unless an object carries that exact name.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isAsset;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			var t = new Transform();
			t.m_gameObject = this;
			m_components.Add(t);
			if (register) EngineHost.Register(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_activeSelf || t.gameObject.m_isAsset) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool parentActive = transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy;
			if (!value && parentActive && !m_isAsset) Deactivate();
			m_activeSelf = value;
			if (value && parentActive) Activate();
		}

		// Awake and OnEnable for every behaviour that has just become active in the hierarchy.
		internal void Activate()
		{
			if (!activeInHierarchy) return;
			foreach (var go in Hierarchy(true))
				foreach (var c in go.m_components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null || b.m_destroyed || !go.activeInHierarchy) continue;
					if (!b.m_awoken)
					{
						b.m_awoken = true;
						b.CallMessage("Awake");
					}
					if (b.enabled && !b.m_onEnabled && !b.m_destroyed && go.activeInHierarchy)
					{
						b.m_onEnabled = true;
						b.CallMessage("OnEnable");
					}
				}
		}

		internal void Deactivate()
		{
			foreach (var go in Hierarchy(true))
				foreach (var c in go.m_components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b == null) continue;
					b.StopAllCoroutines();
					if (b.m_onEnabled)
					{
						b.m_onEnabled = false;
						b.CallMessage("OnDisable");
					}
				}
		}

		// This object and its descendants; with activeOnly, inactive branches are skipped.
		internal IEnumerable<GameObject> Hierarchy(bool activeOnly)
		{
			if (activeOnly && !m_activeSelf) yield break;
			yield return this;
			foreach (var child in transform.m_children.ToArray())
				foreach (var go in child.gameObject.Hierarchy(activeOnly))
					yield return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillDefaults(c);
			c.m_gameObject = this;
			m_components.Add(c);
			Activate();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return Hierarchy(!includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			if (!Deliver(methodName, value, true))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null)
		{
			bool any = false;
			foreach (var go in Hierarchy(true).ToList())
				any |= go.Deliver(methodName, parameter, true);
			if (!any)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// Calls the named method on every MonoBehaviour of this object; false when none has it.
		internal bool Deliver(string methodName, object value, bool withArg)
		{
			bool any = false;
			foreach (var c in m_components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b != null && !b.m_destroyed && b.CallMessage(methodName, value, withArg)) any = true;
			}
			return any;
		}

		public static GameObject Find(string name)
		{
			return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}
}
