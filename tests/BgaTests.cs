using System.Linq;
using System.Reflection;
using BGAInvade;
using UnityEngine;
using Xunit;

// Background animations as the chart player holds them: the stage's objects under a root with its
// CMP_BGAnim, beside a CMapPlayer. Play, pause, perfect and miss are raised through the CMP_BGAnim.
public class BgaTests : GameTestBase
{
	public BgaTests()
	{
		Program.BootScene();
		EngineHost.Frame();
	}

	// The chart player as the stages read it: map asset, audio, bar time, HP. Its own loading and
	// judging are the chart player's tests, so once found it is held still (disabled).
	internal static CMapPlayer MapPlayer(float barPerMin = 120f)
	{
		var asset = ScriptableObject.CreateInstance<CMapAsset>();
		asset.m_barPerMin = barPerMin;
		asset.m_audio = new AudioClip { length = 100f, frequency = 44100 };
		CGlobalMgr.MapPlayer.get().m_asset = asset;
		var go = new GameObject("MapPlayer");
		go.AddComponent<AudioSource>();
		go.AddComponent<CMapPlayer>();
		CSingleton<CMapPlayer>.Instance.enabled = false;
		return CSingleton<CMapPlayer>.Instance;
	}

	// A scene's object: built inactive, so Awake runs once its fields are set (SetActive(true)).
	internal static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (!active) go.SetActive(false);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	internal static void Set(object target, string field, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(target, value); return; }
		}
	}

	static T Camera<T>(GameObject parent) where T : Component
	{
		var go = Go("camera", parent);
		go.AddComponent<Camera>();
		return go.AddComponent<T>();
	}

	static C4PlayAnimationAtFrameRateStepped Stepped(GameObject parent)
	{
		var go = Go("stepped", parent);
		var s = go.AddComponent<C4PlayAnimationAtFrameRateStepped>();
		s.targetClip = go.AddComponent<Animation>();
		s.ClipName = "clip";
		return s;
	}

	static Animation Clip(GameObject parent, string name, float length = 4f)
	{
		var a = Go(name, parent).AddComponent<Animation>();
		a.clip = new AnimationClip { name = name, length = length };
		return a;
	}

	[Fact]
	public void InvadeStageSyncsItsClipToBarTimeOnPlayAndFreezesItsSpinnersOnPause()
	{
		var mp = MapPlayer(120f);
		mp.barTime = 8;
		var root = Go("invade", null, false);
		var bga = root.AddComponent<CMP_BGAnim>();
		var anim = root.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "invade", length = 30f };
		var spin = Go("spin", root).AddComponent<RotateZ>();
		spin.speed = 90;
		var bob = Go("bob", root).AddComponent<SinMove>();
		root.AddComponent<BGAInvadeController>();
		root.SetActive(true);
		EngineHost.Frame();
		Assert.False(anim.isPlaying);

		bga.play();
		Assert.True(anim.isPlaying);
		Assert.Equal(2f * 12 / 96 * 1.65f, anim["invade"].speed, 4);
		Assert.Equal(8f * 12 / 96 * 1.65f, anim["invade"].time, 4);
		EngineHost.Run(0.5f);
		var right = spin.transform.right;
		float y = bob.transform.localPosition.y;
		Assert.True(right.y > 0.6f && y > 0.4f);

		bga.pause();
		EngineHost.Run(0.5f);
		Assert.False(anim.isPlaying || anim.enabled);
		Assert.Equal(right, spin.transform.right);
		Assert.Equal(y, bob.transform.localPosition.y);
		bga.play();
		EngineHost.Frame();
		Assert.NotEqual(right, spin.transform.right);
	}

	[Fact]
	public void APerfectHitFiresTheNextPooledMissileOnlyWhenEnabledAndAHitRecyclesIt()
	{
		MapPlayer();
		var prefab = Go("missile");
		prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<Missile>().lifeTime = 5f;
		Go("smoke", prefab).AddComponent<ParticleSystem>().startLifetime = 0.5f;
		EngineHost.AddAsset("missile", prefab);
		var root = Go("invade", null, false);
		var bga = root.AddComponent<CMP_BGAnim>();
		root.AddComponent<Animation>();
		var controller = root.AddComponent<BGAInvadeController>();
		var spawner = Go("spawner", root);
		spawner.transform.position = new Vector3(-3, 0, 0);
		Go("point", spawner).transform.position = new Vector3(3, 0, 0);
		var spawn = spawner.AddComponent<IxriTroGOSpawnInOrder>();
		spawn.prefabToSpawn = prefab;
		spawn.useAllChildTransformAsSpawnPoint = true;
		spawn.cachSize = 2;
		root.SetActive(true);
		EngineHost.Frame();
		var pool = GameObject.Find("ObjectPoolRoot").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		Assert.Equal(2, pool.Length);

		bga.notePerfect(null);
		Assert.DoesNotContain(pool, m => m.activeSelf);
		controller.shouldSpawnMissile = true;
		bga.notePerfect(null);
		bga.notePerfect(null);
		Assert.Equal(-3f, pool[0].transform.position.x);
		Assert.Equal(3f, pool[1].transform.position.x);
		Assert.True(pool.All(m => m.activeSelf && m.GetComponentInChildren<ParticleSystem>().isPlaying));

		EngineHost.Frame();
		Assert.True(pool[1].transform.position.y > 1f);
		var target = Go("target");
		target.AddComponent<SinMove>();
		pool[1].SendMessage("OnTriggerEnter2D", target.AddComponent<BoxCollider2D>());
		Assert.False(pool[1].GetComponent<SpriteRenderer>().enabled);
		Assert.Null(pool[1].transform.Find("smoke"));
		EngineHost.Run(0.6f);
		Assert.False(pool[1].activeSelf);
		Assert.NotNull(pool[1].transform.Find("smoke"));

		bga.notePerfect(null);
		Assert.Equal(new Vector3(-3, 0, 0), pool[0].transform.position);
	}
}
