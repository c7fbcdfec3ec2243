using System.Linq;
using BGAInvade;
using UnityEngine;
using static SceneParts;

// The background animations a chart names in m_GPBackground ({"$ref": "bga_..."}), one prefab per
// stage family as the engine's prefab holds it: the stage's scripts on their objects with the
// references they read set, a CMP_BGAnim on the root (with the stage's camera where it has one).
public static class BgaPrefabs
{
	public static void Build()
	{
		Invade();
		Sekai();
		SpecialLive();
		WorldConnect();
		Tunnel();
		DesertRose();
		Sandwich();
		Ceonguk();
		Asset(Root("bga_ceng1fong1").gameObject.AddComponent<CBGA_ceng1fong1>().gameObject);
		ForgetMeNot();
		Vfx();
		Spine();
		Rabi();
		Tutorial();
	}

	// A prefab's root with its CMP_BGAnim, built inactive; Asset hands it to the engine once its parts are set.
	static CMP_BGAnim Root(string id)
	{
		return Go(id, null, false).AddComponent<CMP_BGAnim>();
	}

	static GameObject Asset(GameObject go)
	{
		EngineHost.AddAsset(go.name, go);
		go.SetActive(true);
		return go;
	}

	static GameObject Prefab(string id, System.Action<GameObject> build)
	{
		var go = Go(id, null, false);
		build(go);
		return Asset(go);
	}

	static T Camera<T>(CMP_BGAnim bga) where T : Component
	{
		var go = Go("camera", bga.gameObject);
		bga.m_camera = go.AddComponent<Camera>();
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

	static Animation Clip(GameObject parent, string name)
	{
		var a = Go(name, parent).AddComponent<Animation>();
		a.clip = new AnimationClip { name = name, length = 4f };
		return a;
	}

	static T Tint<T>(GameObject go) where T : Component
	{
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		return go.AddComponent<T>();
	}

	// The invade stage: its clip on the root, spinners and bobbers, and a spawner of pooled missiles with two spawn points,
	// fired on perfect hits.
	static void Invade()
	{
		var root = Root("bga_invade").gameObject;
		root.AddComponent<Animation>().clip = new AnimationClip { name = "invade", length = 30f };
		root.AddComponent<BGAInvadeController>().shouldSpawnMissile = true;
		Go("spin", root).AddComponent<RotateZ>().speed = 90;
		Go("bob", root).AddComponent<SinMove>();
		var spawner = Go("spawner", root);
		spawner.transform.position = new Vector3(-3, 0, 0);
		Go("point", spawner).transform.position = new Vector3(3, 0, 0);
		var spawn = spawner.AddComponent<IxriTroGOSpawnInOrder>();
		spawn.prefabToSpawn = Prefab("bga_invade_missile", go =>
		{
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<Missile>().lifeTime = 5f;
			Go("smoke", go).AddComponent<ParticleSystem>().startLifetime = 0.5f;
		});
		spawn.useAllChildTransformAsSpawnPoint = true;
		spawn.cachSize = 2;
		Asset(root);
	}

	// The world-domination stage: two stepped clips, the blur camera and the countdown clock.
	static void Sekai()
	{
		var bga = Root("bga_sekai");
		var root = bga.gameObject;
		var sekai = root.AddComponent<BGA_SekaiSeifukuController>();
		sekai.CMP_BGAnim = bga;
		sekai.animationPlayScript = Stepped(root);
		sekai.additionalAnim = Stepped(root);
		sekai.camBlurScript = Camera<C4CameraPauseCacheBlur>(bga);
		sekai.clockScript = Go("clock", root).AddComponent<ZENMELIN_BGAWorldDominationClockTextMesh>();
		sekai.clockScript.textMesh = sekai.clockScript.gameObject.AddComponent<TextMesh>();
		sekai.clockScript.totalTimeInSeconds = 150.5f;
		Asset(root);
	}

	// The special live stage: two stepped clips, the blur camera and the spectrum grid.
	static void SpecialLive()
	{
		var bga = Root("bga_live");
		var root = bga.gameObject;
		var live = root.AddComponent<BGA_SpecialLiveController>();
		live.bgAnimScript = bga;
		live.fps24AnimScript = Stepped(root);
		live.additional = Stepped(root);
		live.c4BlurCamScript = Camera<C4CameraPauseCacheBlur>(bga);
		root.AddComponent<BGA_SpecialLiveAudioSpectrum>().audioSpecturmRoot = Go("grid", root).transform;
		Asset(root);
	}

	// The world-connect stage: its Animator, the blur camera, and five texts (text and outline pairs) sharing a material.
	static void WorldConnect()
	{
		var bga = Root("bga_connect");
		var root = bga.gameObject;
		var connect = root.AddComponent<BGA_WorldConnectController>();
		connect.CMP_BGAnim = bga;
		connect.animationPlayScript = root.AddComponent<Animator>();
		connect.camBlurScript = Camera<C4CameraPauseCacheBlur>(bga);
		var texts = Go("texts", root);
		var shared = new Material((Shader)null);
		for (int i = 0; i < 5; i++)
			Go("text" + i, texts).AddComponent<MeshRenderer>().sharedMaterial = shared;
		texts.AddComponent<WorldConnectTextMaterialOrder>();
		texts.AddComponent<WorldConnectTextOutlineMeshFollow>();
		Asset(root);
	}

	// The shared tunnel: the manager, its looping camera, the pieces sharing one material and a ring that scales with the camera's distance.
	static void Tunnel()
	{
		var bga = Root("bga_tunnel");
		var root = bga.gameObject;
		var manager = root.AddComponent<BGA_SharedTunnelMasterManager>();
		manager.bgAnimScript = bga;
		manager.fadeInTimeInSecond = 0.5f;
		manager.originalFogColor = Color.white;
		manager.BGACameraFOVoffsetCurve = new AnimationCurve { keys = new[] { new Keyframe { value = 1 }, new Keyframe { time = 1 } } };
		manager.cameraMoveLoopScript = Camera<BGA_SharedTunnelCameraLoop>(bga);
		manager.BGACamera = bga.m_camera;
		manager.cameraMoveLoopScript.startPos = Go("start", root).transform;
		manager.cameraMoveLoopScript.endPos = Go("end", root).transform;
		manager.cameraMoveLoopScript.endPos.position = new Vector3(0, 0, 100);
		var material = new Material((Shader)null);
		material.SetColor("_RimColor", Color.gray);
		var pieces = new[] { Go("piece", root).AddComponent<MeshRenderer>(), Go("piece", root).AddComponent<MeshRenderer>() };
		foreach (var piece in pieces)
			piece.sharedMaterial = material;
		var share = root.AddComponent<BGA_SharedTunnelGetSharedMaterial>();
		Set(share, "allOpaqueRendererWithSharedMaterial", pieces);
		var glow = Go("glow", root).AddComponent<MeshRenderer>();
		glow.sharedMaterial = new Material((Shader)null);
		Set(share, "allGlowRendererWithSharedMaterial", new[] { glow });
		var ring = Go("ring", root);
		ring.transform.position = new Vector3(0, 0, 4);
		var scale = ring.AddComponent<BGA_SharedTunnelMeshScaleToCamDistance>();
		scale.meshRenderer = ring.AddComponent<MeshRenderer>();
		scale.scaleCurve = manager.BGACameraFOVoffsetCurve;
		scale.offset = 2;
		scale.lerpDistance = 4;
		ring.AddComponent<BGA_SharedTunnelSpawnGameObjectOnStart>().goToSpawn = Prefab("bga_tunnel_child", go => go.AddComponent<MeshFilter>());
		Asset(root);
	}

	// The desert rose stage: sand, a dancer started at its bar, and a tinted quad.
	static void DesertRose()
	{
		var bga = Root("bga_rose");
		var root = bga.gameObject;
		var rose = root.AddComponent<CBGA_DesertRose>();
		rose.bga = bga;
		rose.particle = Go("sand", root).AddComponent<ParticleSystem>();
		rose.character = Clip(root, "dance");
		rose.add = Go("add", root).AddComponent<MeshRenderer>();
		rose.add.sharedMaterial = new Material((Shader)null);
		rose.addColor = Color.red;
		Asset(root);
	}

	// The sandwich stage: the post-process camera and two sets of spectrum bars, by Y scale and by Y position.
	static void Sandwich()
	{
		var bga = Root("bga_sandwich");
		var root = bga.gameObject;
		var controller = root.AddComponent<CBGA_SandWich_Controller>();
		controller.bgaScript = bga;
		Camera<IxriTroGeneralPostProcess>(bga);
		var scale = Go("scale", root).AddComponent<CBGA_Sandwich>();
		var lift = Go("lift", root).AddComponent<CBGA_Sandwich>();
		lift.animationMode = CBGA_Sandwich.AnimationMode.YPosition;
		foreach (var bars in new[] { scale, lift })
			bars.bars = new[] { Go("bar", bars.gameObject), Go("bar", bars.gameObject) }.Select(b => { b.AddComponent<SpriteRenderer>(); b.transform.localPosition = Vector3.up; return b.transform; }).ToArray();
		controller.audioSpectrumScripts = new[] { scale, lift };
		Asset(root);
	}

	static void Ceonguk()
	{
		var bga = Root("bga_ceonguk");
		var ceonguk = bga.gameObject.AddComponent<CBGA_ceonguk>();
		ceonguk.bga = bga;
		ceonguk.fragment = Clip(bga.gameObject, "fragment");
		ceonguk.thrunder = Clip(bga.gameObject, "thunder");
		Asset(bga.gameObject);
	}

	static void ForgetMeNot()
	{
		var root = Root("bga_forgetmenot").gameObject;
		var light = Tint<CGBA_forgetMeNot>(Go("light", root));
		light.lightRen = light.GetComponent<MeshRenderer>();
		Asset(root);
	}

	// The tinted quads (VFX_LB, VFX_MengMo, CAnim_PA) and the particles CAnim_PA_particle starts at its bar.
	static void Vfx()
	{
		var bga = Root("bga_vfx");
		var root = bga.gameObject;
		var lb = Tint<VFX_LB>(root);
		lb.addQuad = root.GetComponent<MeshRenderer>();
		lb.addColor = Color.red;
		var mengMo = Tint<VFX_MengMo>(Go("mengMo", root));
		mengMo.addQuad = mengMo.GetComponent<MeshRenderer>();
		mengMo.addColor = Color.gray;
		var pa = Tint<CAnim_PA>(Go("pa", root));
		pa.addQuad = pa.GetComponent<MeshRenderer>();
		pa.addColor = Color.white;
		var particle = Go("particle", root).AddComponent<CAnim_PA_particle>();
		particle.bga = bga;
		particle.paticle_system = Go("particles", particle.gameObject).AddComponent<ParticleSystem>();
		Asset(root);
	}

	static void Spine()
	{
		var bga = Root("bga_spine");
		var spine = bga.gameObject.AddComponent<C4_SpineBGAPauseController>();
		spine.CMP_BGAnimScript = bga;
		spine.skeletons = new[] { Go("skeleton", bga.gameObject).AddComponent<Spine.Unity.SkeletonAnimation>() };
		Asset(bga.gameObject);
	}

	// The side-scrolling stage: its spawners build the road, the character and the ribbon, the boss,
	// enemies, items and decorations from prefabs; the camera follows the character.
	static void Rabi()
	{
		var bga = Root("bga_rabi");
		var root = bga.gameObject;
		root.AddComponent<ZENMELIN_RabiBGAMainController>();
		root.AddComponent<Rabi_BullletPool>();
		var sprites = new[] { NewSprite(), NewSprite() };
		var ground = root.AddComponent<Rabi_GroundSpawner>();
		ground.groundPossible = ground.topRightConnerPossible = ground.rightWallPossible = sprites;
		ground.inner = ground.pillarTop = ground.pillarInner = sprites[0];

		var players = root.AddComponent<Rabi_PlayerSpawner>();
		players.erina = Prefab("bga_rabi_erina", go =>
		{
			var erina = go.AddComponent<Rabi_ERINAControl>();
			erina.animator = go.AddComponent<Animator>();
			erina.spriteRenderer = go.AddComponent<SpriteRenderer>();
			erina.spriteRenderer.sharedMaterial = new Material((Shader)null);
			erina.weapon = Go("weapon", go).transform;
			erina.weapon.localPosition = new Vector3(0.5f, 0, 0);
			go.AddComponent<Rabi_ERINA_Controller>();
			go.AddComponent<BoxCollider2D>();
		});
		players.ribbon = Prefab("bga_rabi_ribbon", go =>
		{
			go.AddComponent<Animator>();
			go.AddComponent<Rabi_RIBBONControl>().bullet = Prefab("bga_rabi_bullet", b =>
			{
				b.AddComponent<Rabi_PoolObj>().PrefabID = "bullet";
				var bullet = b.AddComponent<Rabi_Bullet>();
				bullet.speed = 10;
				bullet.lifeTime = 1;
				b.AddComponent<Animator>();
			});
		});
		root.AddComponent<Rabi_BossSpawner>().boss = Prefab("bga_rabi_boss", go =>
		{
			var boss = go.AddComponent<Rabi_Boss>();
			boss.spriteRenderer = go.AddComponent<SpriteRenderer>();
			boss.floatingParticleSystem = go.AddComponent<ParticleSystem>();
			boss.floatingSpriteList = boss.shootingSpriteList = sprites;
			boss.shootCountPerRound = 3;
			boss.missileList = new[] { Prefab("bga_rabi_missile", m =>
			{
				m.AddComponent<Rabi_PoolObj>().PrefabID = "missile";
				var missile = m.AddComponent<Rabi_BossMissile>();
				missile.lifeTimeInSecond = 1;
				missile.initSpeed = 5;
				missile.accelaration = 0.5f;
				missile.trackStrength = 100;
				missile.destoryBelowWorldY = -10;
				missile.spriteListLoop = sprites;
				missile.spriteRenderer = m.AddComponent<SpriteRenderer>();
				missile.tailParticle = Go("tail", m).AddComponent<ParticleSystem>();
			}) };
		});
		var enemies = root.AddComponent<Rabi_EnemySpawner>();
		enemies.groundSpawner = ground;
		enemies.possibleEnemyList = new[] { Prefab("bga_rabi_enemy", go =>
		{
			var enemy = go.AddComponent<Rabi_Enemy_Fly01>();
			enemy.spriteRenderer = go.AddComponent<SpriteRenderer>();
			enemy.walkSpriteList = sprites;
			enemy.deadSprite = NewSprite();
			go.AddComponent<BoxCollider2D>();
		}) };
		var items = root.AddComponent<RabiItemSpawner>();
		items.groundSpawner = ground;
		// The item bobs on its local position, so it sits on a child of the placed object.
		items.possibleItemsToSpawn = new[] { Prefab("bga_rabi_item", go =>
		{
			var sprite = Go("sprite", go);
			sprite.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
			sprite.AddComponent<Rabi_Item>();
			sprite.AddComponent<Rabi_ItemCollision>();
			sprite.AddComponent<CircleCollider2D>();
		}) };
		var decorations = root.AddComponent<Rabi_DecorationSpawner>();
		decorations.groundSpawner = ground;
		decorations.possibleDecorationSprite = sprites;
		Camera<Rabi_ERINA_Camera>(bga);
		Asset(root);
	}

	// The tutorial: it hides the song info and the system region, and offers a resume button after the app is backgrounded.
	static void Tutorial()
	{
		var bga = Root("bga_tutorial");
		var tutorial = bga.gameObject.AddComponent<CBGA_Tutorial>();
		tutorial.anim = bga;
		tutorial.resume = Button(bga.gameObject, "resume");
		tutorial.resume.btn_up = NewSprite();
		Asset(bga.gameObject);
	}
}
