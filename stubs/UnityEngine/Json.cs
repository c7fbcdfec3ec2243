// Stand-in for the Unity engine's JsonUtility (Unity's field rules over System.Text.Json) and Resources (JSON assets beside the program).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	/// <summary>
	/// JsonUtility here reads and writes through System.Text.Json nodes, and unlike Unity, whose
	/// FromJson refuses MonoBehaviour and ScriptableObject types, it builds UnityEngine.Object
	/// types straight from JSON: a "$ref" entry loads that resource instead, and a "$type" entry
	/// picks the class to build.
	/// </summary>
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return Read(JsonNode.Parse(json), type);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { Fill(JsonNode.Parse(json).AsObject(), objectToOverwrite); }
		public static string ToJson(object obj) { return obj == null ? "" : Write(obj, true).ToJsonString(); }

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out t)) return t;
				var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } }).ToList();
				t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
				s_types[name] = t;
			}
			if (t == null) throw new ArgumentException("unknown asset type " + name);
			return t;
		}

		internal static object Read(JsonNode n, Type t)
		{
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
			if (t.IsEnum) return n.GetValueKind() == JsonValueKind.String ? Enum.Parse(t, n.GetValue<string>()) : Enum.ToObject(t, n.GetValue<long>());
			if (t == typeof(bool)) return n.GetValue<bool>();
			if (t.IsPrimitive) return Convert.ChangeType(n.GetValueKind() == JsonValueKind.String ? (object)n.GetValue<string>() : n.GetValue<double>(), t, CultureInfo.InvariantCulture);
			if (t.IsArray)
			{
				var items = n.AsArray().Select(x => Read(x, t.GetElementType())).ToArray();
				var a = Array.CreateInstance(t.GetElementType(), items.Length);
				Array.Copy(items, a, items.Length);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in n.AsArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
				return l;
			}
			var o = n.AsObject();
			if (typeof(Object).IsAssignableFrom(t))
			{
				JsonNode r;
				if (o.TryGetPropertyValue("$ref", out r)) return Resources.Load(r.GetValue<string>(), t);
				if (o.TryGetPropertyValue("$type", out r)) t = FindType(r.GetValue<string>());
			}
			// Like Unity, a class without a parameterless constructor is made without one.
			var obj = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			Fill(o, obj);
			if (obj is Object) Cloner.FillDefaults(obj);
			return obj;
		}

		static void Fill(JsonObject o, object obj)
		{
			foreach (var f in Cloner.Fields(obj.GetType()))
			{
				JsonNode v;
				string key = f.Name == "m_Name" ? "name" : f.Name;
				if (Cloner.IsSerialized(f) && o.TryGetPropertyValue(key, out v)) f.SetValue(obj, Read(v, f.FieldType));
			}
		}

		static JsonNode Write(object v, bool root)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is string) return JsonValue.Create((string)v);
			if (v is bool) return JsonValue.Create((bool)v);
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (v is float) return JsonValue.Create((float)v);
			if (v is double) return JsonValue.Create((double)v);
			if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			if (v is IList)
			{
				var a = new JsonArray();
				foreach (var e in (IList)v) a.Add(Write(e, false));
				return a;
			}
			var o = new JsonObject();
			if (v is Object && !root)
			{
				o["instanceID"] = ((Object)v).GetInstanceID();
				return o;
			}
			foreach (var f in Cloner.Fields(t))
				if (Cloner.IsSerialized(f) && (f.DeclaringType.Namespace != "UnityEngine" || t.IsValueType))
					o[f.Name] = Write(f.GetValue(v), false);
			return o;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (EngineHost.s_assets.TryGetValue(path, out o) || s_loaded.TryGetValue(path, out o) && o) return type.IsInstanceOfType(o) ? o : null;
			var file = Path.Combine(Folder, path + ".json");
			if (!File.Exists(file)) return null;
			var node = JsonNode.Parse(File.ReadAllText(file));
			o = (Object)JsonUtility.Read(node, type == typeof(Object) && node["$type"] == null ? typeof(ScriptableObject) : type);
			if (string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(path);
			s_loaded[path] = o;
			return type.IsInstanceOfType(o) ? o : null;
		}
		/// <summary>
		/// The asset loads at once, before the request exists; Unity spreads the load over later
		/// frames.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var k in s_loaded.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) s_loaded.Remove(k);
		}
		/// <summary>
		/// Frees nothing here; Unity unloads every asset no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
		internal static void Reset()
		{
			foreach (var o in s_loaded.Values) o.m_destroyed = true;
			s_loaded.Clear();
		}
	}
}
