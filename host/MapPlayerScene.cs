using System;
using UnityEngine;
using static SceneParts;

// What the scene "MapPlayer" holds: the player with its lanes, meters, HP bar, time line, system
// region and screens, and the camera.
public static class MapPlayerScene
{
	// Links every unset serialized reference as the scene's editor does: a child object with the
	// component (ten for an array), a fresh serializable class or curve.
	static void Link(object target, Transform parent, int depth, params string[] skip)
	{
		foreach (var f in SerializedFields(target.GetType()))
			if (Unset(f.GetValue(target)) && Array.IndexOf(skip, f.Name) < 0)
				f.SetValue(target, Make(f.FieldType, parent, f.Name, depth));
	}

	static bool Unset(object v) { return v == null || v is Array && ((Array)v).Length == 0; }

	static object Make(Type t, Transform parent, string name, int depth)
	{
		if (t.IsArray)
		{
			var a = Array.CreateInstance(t.GetElementType(), 10);
			for (int i = 0; i < a.Length; i++) a.SetValue(Make(t.GetElementType(), parent, name + i, depth), i);
			return a;
		}
		if (t == typeof(AnimationCurve) || t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(t))
			return Activator.CreateInstance(t);
		if (t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) return null;
		var go = new GameObject(name);
		go.transform.parent = parent;
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		var c = go.AddComponent(t);
		if (c is MonoBehaviour && depth > 0) Link(c, go.transform, depth - 1);
		return c;
	}

	// A prefab: built inactive, then handed to the engine as an asset (wrapped in a package when it is loaded by id).
	public static GameObject Prefab(string id, bool package, params Type[] components)
	{
		var go = Go(id, null, false);
		foreach (var t in components) Link(go.AddComponent(t), go.transform, 3);
		EngineHost.AddAsset(id, go);
		go.SetActive(true);
		if (package) AddPackage(id, go);
		return go;
	}

	// The prize after an event play: three cards to click, then the screen to confirm.
	public static GameObject RandomPrize()
	{
		var go = Prefab("randomPrize", false, typeof(C4_RandomPrizeAfterEventPlayController));
		var prize = go.GetComponent<C4_RandomPrizeAfterEventPlayController>();
		foreach (var click in new[] { prize.leftClickScript, prize.middleClickScript, prize.rightClickScript, prize.fullScreenConfirmArea })
			click.gameObject.AddComponent<BoxCollider2D>();
		prize.fullScreenConfirmArea.GetComponent<BoxCollider2D>().enabled = false;
		return go;
	}

	static GameObject ResultScreen()
	{
		var go = Prefab("resultScreen", false, typeof(CMP_ResultScreen), typeof(Animation), typeof(AudioSource));
		var rs = go.GetComponent<CMP_ResultScreen>();
		// The new-best and new-combo marks stay hidden unless SetNewScore shows them.
		rs.newBest.AddComponent<SpriteRenderer>().enabled = false;
		rs.newBest.AddComponent<Animator>();
		rs.newCombo.AddComponent<Animator>();
		rs.newCombo.SetActive(false);
		foreach (var grade in (GameObject[])Get(rs, "gradeGO")) grade.AddComponent<Animation>();
		var graph = Go("scoreGraph", go);
		graph.AddComponent<MeshFilter>();
		graph.AddComponent<MeshRenderer>();
		graph.AddComponent<C4LineRenderer>();
		graph.AddComponent<C4LineRendererClient>();
		UnityEngine.Object.DestroyImmediate(rs.eventgacha.randomPrizePrefab);
		rs.eventgacha.randomPrizePrefab = RandomPrize();
		var clip = go.AddComponent<ClipKeys>();
		clip.clips = new[] { "_ui_result_screen", "_ui_result_screen_event" };
		clip.events = new[] { "showNewBest", "showNewCombo", "PlayGrade", "play_gacha", "showRankLocked" };
		clip.rolls = new[] { rs.m_combo, rs.m_perfectNumber, rs.m_goodNumber, rs.m_missNumber, rs.m_score, rs.m_bestScore };
		clip.bars = new[] { rs.m_expBar };
		return go;
	}

	public static CMapPlayer Build()
	{
		var root = Go("MapPlayer", null, false);
		var player = root.AddComponent<CMapPlayer>();
		root.AddComponent<AudioSource>();
		root.AddComponent<Animation>();
		var refs = Get(player, "_reference");
		Set(refs, "m_prefabPad", Prefab("pad", false, typeof(CMP_RegionPad)));
		Set(refs, "m_prefabMixer", Prefab("mixer", false, typeof(CMP_RegionMixer)));
		Set(refs, "m_resultScreen", ResultScreen());
		Set(refs, "m_gameOverScreen", Prefab("gameOverScreen", false, typeof(CMP_GameOverScreen)));
		Link(refs, root.transform, 3, "m_bgAnim");
		((Transform)Get(refs, "m_left")).localPosition = new Vector3(-700, 0, 0);
		((Transform)Get(refs, "m_right")).localPosition = new Vector3(700, 0, 0);
		// The system region (the pause button) sits in the top right corner, above the lanes' judge areas.
		((CMP_RegionSystem)Get(refs, "m_system")).transform.localPosition = new Vector3(860, 480, 0);
		((CMP_RegionSystem)Get(refs, "m_system")).name = "Region_System";
		// The song info line and the system background, under the names the tutorial hides them by.
		((CMP_PianoUnderInfo)Get(refs, "m_songInfo")).name = "SongInfo";
		Go("SysBg", root).AddComponent<SpriteRenderer>();
		Set(refs, "m_regionPiano", Child<CMP_RegionPiano>(((Transform)Get(refs, "m_center")).gameObject, "piano"));
		var start = root.AddComponent<ClipKeys>();
		start.clips = new[] { "_anim_MapPlayer_start" };
		start.shows = Array.ConvertAll(new[] { "m_center", "m_left", "m_right", "m_timeLine", "m_system" }, f => ((Component)Get(refs, f)).gameObject);
		new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<CMP_Camera>();
		root.SetActive(true);
		return player;
	}
}
