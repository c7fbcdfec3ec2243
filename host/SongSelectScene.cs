using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneParts;

// What the scene "FreePlaySelection" holds: the scene manager on the root and every part under it,
// with each serialized reference set. A reference to one of the scene's single parts points at that
// part; a reference to the part's own kind points at the enclosing part; any other is a child object
// named after the field, its own references set the same way.
public static class SongSelectScene
{
	static Dictionary<Type, Component> s_parts;

	public static CFreePlaySceneMgr Build()
	{
		var root = Go("FreePlaySceneMgr", null, false);
		s_parts = new Dictionary<Type, Component>();
		var mgr = Part<CFreePlaySceneMgr>(root);
		root.AddComponent<AudioSource>();
		foreach (var t in new[] { typeof(Camera), typeof(CFP_SongAssetMgr), typeof(CFP_UIAnimation), typeof(CFP_Avator), typeof(CFP_SongMove_Float),
			typeof(CFP_SongList), typeof(CFP_StartOverlay), typeof(CFP_SortPanel), typeof(CFP_SortBtn), typeof(CFP_SortPanelAnim), typeof(CFP_AvatorFrame),
			typeof(CFP_FullPlayerInfo), typeof(C4_PlayerInfoUI_PageSwitcher), typeof(CFP_AvatorPage), typeof(CFreePlayEventMgr), typeof(CFP_SongBar),
			typeof(CFP_LevelBtn), typeof(CFP_EventNoSongMgr), typeof(CFP_PageBtn), typeof(CFP_DoubleExp), typeof(CFP_StartBtn_Anim), typeof(CFP_SpeedlLine), typeof(CFP_SpeedBtn) })
			Part(Go(t.Name, root), t);
		// The event's countdown is one timer, on the start button in place of its caption; the overlay's
		// refill button is the one the event manager handles.
		var startBtn = s_parts.Get<CFP_StartBtn_Anim>();
		var startOverlay = s_parts.Get<CFP_StartOverlay>();
		startBtn.songTimer = startOverlay.songTimer = mgr._ref.eventSongTimer = (CFP_EventSongTimer)New(typeof(CFP_EventSongTimer), "songTimer", startBtn, new List<Component> { startBtn }, startBtn);
		Set(s_parts.Get<CFreePlayEventMgr>(), "RefillGoldBtn", startOverlay.paidcreditRefill = (CUI_Button)New(typeof(CUI_Button), "paidcreditRefill", startOverlay, new List<Component> { startOverlay }, startOverlay));
		foreach (var part in s_parts.Values.ToList())
			Fill(part, new List<Component> { part });
		// The overlay's parts under its headers "Normal" and "Event" stand under normalGO and eventGO,
		// which it shows by page; the event timer stays on the start button.
		GameObject group = null;
		foreach (var f in typeof(CFP_StartOverlay).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
		{
			if (f.IsDefined(typeof(HeaderAttribute), false)) group = (GameObject)f.GetValue(startOverlay);
			else if (group != null)
				foreach (var value in f.FieldType.IsArray ? (Array)f.GetValue(startOverlay) : new[] { f.GetValue(startOverlay) })
				{
					var t = value is GameObject ? ((GameObject)value).transform : value is Component ? ((Component)value).transform : null;
					if (t != null && t.parent == startOverlay.transform) t.parent = group.transform;
				}
		}
		foreach (var grade in root.GetComponentsInChildren<CFP_Grade>(true))
			foreach (var g in grade.gradeGO.Concat(new[] { grade.gradeNo }))
				g.AddComponent<CGrade>();
		var sortBtns = s_parts.Get<CFP_SortPanel>().sortBtns = s_parts.Get<CFP_SortPanel>().sortBtns.Take(7).ToArray();
		for (int i = 0; i < sortBtns.Length; i++)
			sortBtns[i].sortType = (EFreePlaySort)i;
		s_parts.Get<CFP_AvatorFrame>().fullPlayerInfo = s_parts.Get<CFP_FullPlayerInfo>().gameObject;
		foreach (var cover in root.GetComponentsInChildren<CFP_Cover>(true))
		{
			cover.startOverlay = s_parts.Get<CFP_StartOverlay>().gameObject;
			// A cover shows no lock until its song is set (the one above the first song never is).
			foreach (var type in new Component[] { cover.typeFree, cover.typeTime, cover.typeShop, cover.typeShare, cover.typeDownload })
				type.gameObject.SetActive(false);
		}
		s_parts.Get<CFP_SongList>().rowPrefab.AddComponent<TextMesh>();
		var switcher = s_parts.Get<C4_PlayerInfoUI_PageSwitcher>();
		foreach (var overlay in new[] { switcher.statusOverlay, switcher.characterOverlay, switcher.codeOverlay })
			overlay.AddComponent<C4_UI_buttonEvent>();
		var pages = s_parts.Get<CFP_AvatorPage>();
		pages.AvatorBtnPF = Prefab<CFP_Avator_Btn>("AvatorBtn");
		var press = pages.AvatorBtnPF.AddComponent<CUI_Button>();
		press.sp = pages.AvatorBtnPF.AddComponent<SpriteRenderer>();
		pages.AvatorBtnPF.AddComponent<BoxCollider2D>();
		pages.AvatorBtnPF.AddComponent<PressCalls>().method = "Pressed";
		pages.EmptyAvatorBtnPF = new GameObject("EmptyAvatorBtn");
		EngineHost.AddAsset("EmptyAvatorBtn", pages.EmptyAvatorBtnPF);
		s_parts.Get<CFP_FullPlayerInfo>().gameObject.SetActive(false);
		s_parts.Get<CFP_SortPanel>().gameObject.SetActive(false);
		root.SetActive(true);
		return mgr;
	}

	// A prefab the scene refers to: an asset object with the component, its references set.
	public static GameObject Prefab<T>(string name) where T : Component
	{
		var go = Go(name, null, false);
		var c = go.AddComponent<T>();
		Fill(c, new List<Component> { c });
		EngineHost.AddAsset(name, go);
		go.SetActive(true);
		return go;
	}

	public static T Get<T>(this Dictionary<Type, Component> parts) where T : Component { return (T)parts[typeof(T)]; }
	public static T Get<T>() where T : Component { return s_parts.Get<T>(); }

	static T Part<T>(GameObject go) where T : Component { return (T)Part(go, typeof(T)); }
	static Component Part(GameObject go, Type t)
	{
		go.AddComponent<SpriteRenderer>();
		var c = go.AddComponent(t);
		s_parts[t] = c;
		return c;
	}

	static void Fill(object owner, List<Component> chain)
	{
		var at = chain[chain.Count - 1];
		foreach (var f in SerializedFields(owner.GetType()))
		{
			Type ft = f.FieldType;
			object value = f.GetValue(owner);
			if (ft.IsArray)
			{
				var et = ft.GetElementType();
				if ((value != null && ((Array)value).Length > 0) || et.IsAbstract || (et.IsClass && New(et, "x", at, chain, owner) == null)) continue;
				var array = Array.CreateInstance(et, 12);
				for (int i = 0; i < 12; i++) array.SetValue(et == typeof(float) ? 1f : et.IsValueType ? Activator.CreateInstance(et) : New(et, f.Name + i, at, chain, owner), i);
				f.SetValue(owner, array);
			}
			else if (value == null || (value is UnityEngine.Object && !(UnityEngine.Object)value))
			{
				object made = New(ft, f.Name, at, chain, owner);
				if (made != null) f.SetValue(owner, made);
			}
			else if (ft.IsDefined(typeof(SerializableAttribute), false) && ft.DeclaringType != null && typeof(Component).IsAssignableFrom(ft.DeclaringType))
				Fill(value, chain);
		}
	}

	static object New(Type t, string name, Component at, List<Component> chain, object owner)
	{
		if (t == typeof(Sprite))
			return NewSprite(name);
		if (t == typeof(GameObject))
			return Child(name, at).gameObject;
		if (!typeof(Component).IsAssignableFrom(t)) return null;
		var same = chain.LastOrDefault(c => t.IsInstanceOfType(c));
		if (same != null) return same;
		if (s_parts != null && s_parts.ContainsKey(t)) return s_parts[t];
		if (t == typeof(MonoBehaviour) || t == typeof(Renderer)) return null;
		// A button wrapper sits on its button's object.
		var go = t == typeof(CUI_Button) && (name == "btn" || name == "button") && owner is Component ? ((Component)owner).gameObject : Child(name, at).gameObject;
		if (t == typeof(Transform)) return go.transform;
		if (t == typeof(CGeo2D_Cricle))
		{
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
		}
		var made = go.AddComponent(t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
		if (t.Assembly == typeof(CFreePlaySceneMgr).Assembly)
			Fill(made, new List<Component>(chain) { made });
		var timer = made as CFP_EventSongTimer;
		if (timer != null)
		{
			// The day count and its caption are under DayGo, which the timer hides within a day.
			timer.d.transform.parent = timer.DayGo.transform;
			timer.DayCap.transform.parent = timer.DayGo.transform;
		}
		return made;
	}

	static Transform Child(string name, Component at)
	{
		var go = Go(name, at.gameObject);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		return go.transform;
	}
}

// What a button's listener set in the editor does (listeners are engine data, and a prefab's copy
// carries none): the button's press calls the named method on its object.
public class PressCalls : MonoBehaviour
{
	public string method;

	void Awake()
	{
		GetComponent<CUI_Button>().onPressedEvent += () => gameObject.SendMessage(method);
	}
}
