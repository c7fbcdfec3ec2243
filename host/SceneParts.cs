using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Helpers for building what a scene or a prefab holds, as the scene's editor would have set it up.
public static class SceneParts
{
	// A scene's object: built inactive, so Awake runs once its fields are set (SetActive(true)).
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (!active) go.SetActive(false);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = Go(name, parent);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static CUI_Button Button(GameObject parent, string name)
	{
		var button = Child<CUI_Button>(parent, name);
		button.gameObject.AddComponent<BoxCollider2D>();
		button.sp = button.gameObject.AddComponent<SpriteRenderer>();
		return button;
	}

	public static Sprite NewSprite(string name = "")
	{
		var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		sprite.name = name;
		return sprite;
	}

	// An asset loaded by id: handed to the engine wrapped in a package.
	public static void AddPackage(string id, UnityEngine.Object asset)
	{
		var pkg = ScriptableObject.CreateInstance<CLoadPkg>();
		pkg.m_object = asset;
		EngineHost.AddAsset(id, pkg);
	}

	// The fields the scene's editor sets (public or [SerializeField], not [NonSerialized]) of the game's own types.
	public static IEnumerable<FieldInfo> SerializedFields(Type t)
	{
		for (; t != null && t.Assembly == typeof(CGlobalMgr).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
					yield return f;
	}

	// A serialized field the scene's editor sets, public or not.
	public static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
