// Stand-in for the Unity engine's object model: Object, destroyed-equals-null, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Only HideAndDontSave is defined in this stub, while Unity's enum also names the single flags
	/// that this value combines.
	/// </summary>
	public enum HideFlags { HideAndDontSave = 61 }

	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal bool m_destroyed;
		[SerializeField] string m_Name = "";
		public HideFlags hideFlags;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return m_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		// At the end of the frame.
		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineHost.DestroyNow(obj); }
		// Loading a scene unloads nothing here, so every object already outlives it.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.m_components).OfType<T>()
				.Where(c => !(c is Behaviour) || (c as Behaviour).enabled).ToArray();
		}
	}

	// Copies a GameObject hierarchy (or a plain asset) the way Instantiate does: components made anew, serialized fields copied.
	static class Cloner
	{
		public static Object Clone(Object original, Action<Transform> place = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var go = original as GameObject ?? comp?.gameObject;
			if (go == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = MakeShell(go, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			var rt = root.transform;
			rt.m_localPosition = go.transform.m_localPosition;
			rt.m_localRotation = go.transform.m_localRotation;
			rt.m_localScale = go.transform.m_localScale;
			root.name = go.name + "(Clone)";
			place?.Invoke(rt);
			root.m_activeSelf = go.m_activeSelf;
			foreach (var g in root.Hierarchy(false)) EngineHost.Register(g);
			root.Activate();
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject MakeShell(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, false);
			dst.m_activeSelf = src.m_activeSelf;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (var c in src.m_components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = dst;
				dst.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.m_children)
			{
				var cd = MakeShell(child.gameObject, map);
				cd.transform.m_localPosition = child.m_localPosition;
				cd.transform.m_localRotation = child.m_localRotation;
				cd.transform.m_localScale = child.m_localScale;
				cd.transform.m_parent = dst.transform;
				dst.transform.m_children.Add(cd.transform);
			}
			return dst;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Jagged arrays and nested lists, such as int[][] or List<List<int>>, count as
			// serialized in this stub, though Unity's serializer skips them.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
			return t.IsSerializable || t.Namespace == "UnityEngine" && t.IsValueType;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// As Unity's serializer does: serialized strings, arrays, lists and plain data classes left null are made empty.
		internal static void FillDefaults(object obj, int depth = 0)
		{
			// This stops filling nested data classes at a shallower depth than Unity's serializer,
			// whose depth limit is 10.
			if (depth > 7) return;
			foreach (var f in Fields(obj.GetType()))
			{
				var t = f.FieldType;
				if (!IsSerialized(f) || f.GetValue(obj) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
				if (t != typeof(string) && !t.IsArray && t.GetConstructor(Type.EmptyTypes) == null) continue;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
				if (!t.IsArray && t != typeof(string) && !(v is IList)) FillDefaults(v, depth + 1);
				f.SetValue(obj, v);
			}
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType()))
				if (IsSerialized(f))
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			var t = v.GetType();
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IList && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (!IsSerializableType(t) || t.Namespace == "UnityEngine" && t.IsValueType) return v;
			var copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
