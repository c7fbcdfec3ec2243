// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour (life, messages, coroutines) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void BroadcastMessage(string methodName, object parameter = null) { m_gameObject.BroadcastMessage(methodName, parameter); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				var mb = this as MonoBehaviour;
				if (mb == null || m_destroyed || !m_gameObject.activeInHierarchy) return;
				if (value && !mb.m_onEnabled)
				{
					mb.m_onEnabled = true;
					mb.CallMessage("OnEnable");
				}
				else if (!value && mb.m_onEnabled)
				{
					mb.m_onEnabled = false;
					mb.CallMessage("OnDisable");
				}
			}
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal readonly MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal object m_waitFor;
		internal bool m_done;
		internal int m_frame;	// the frame it last ran in
		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
			m_stack.Push(routine);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_onEnabled, m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo m;
			lock (s_methods)
			{
				if (s_methods.TryGetValue(key, out m)) return m;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					var found = t.GetMethods(flags).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
					m = (withArg ? found.FirstOrDefault(x => x.GetParameters().Length == 1) : null)
						?? found.FirstOrDefault(x => x.GetParameters().Length == 0)
						?? found.FirstOrDefault();
				}
				s_methods[key] = m;
			}
			return m;
		}

		internal bool CallMessage(string name) { return CallMessage(name, null, false); }

		// Calls a message method by reflection (private and inherited too); one that returns IEnumerator runs as a coroutine.
		internal bool CallMessage(string name, object value, bool withArg)
		{
			var m = FindMethod(GetType(), name, withArg);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			object result;
			try
			{
				result = m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException);
				return true;
			}
			var routine = result as IEnumerator;
			if (routine != null) StartCoroutine(routine);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine(this, routine);
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				co.m_done = true;
				return co;
			}
			m_coroutines.Add(co);
			EngineHost.Step(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			// A method that isn't found throws here; Unity logs an error and starts nothing.
			var co = StartCoroutine((IEnumerator)FindMethod(GetType(), methodName, false).Invoke(this, null));
			co.m_method = methodName;
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.m_routine == routine); }
		public void StopCoroutine(string methodName) { Stop(c => c.m_method == methodName); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in m_coroutines.Where(which).ToList())
			{
				c.m_done = true;
				m_coroutines.Remove(c);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Div(Inverse(rotation) * (p - position), lossyScale); }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int index) { return m_children[index]; }
		public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				rotation = rot;
				position = pos;
				m_localScale = m_parent == null ? scale : Div(scale, m_parent.lossyScale);
			}
			if (wasActive && !gameObject.activeInHierarchy) gameObject.Deactivate();
			else if (!wasActive) gameObject.Activate();
		}
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(Vector3 euler) { m_localRotation = m_localRotation * Quaternion.Euler(euler); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
