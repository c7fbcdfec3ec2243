using System.Linq;
using UnityEngine;
using Xunit;

// The side-scrolling stage: a CMP_BGAnim root whose spawners build the road, the character, the
// ribbon, the boss, enemies, items and decorations from prefabs.
public class StageTests : GameTestBase
{
	readonly CMP_BGAnim m_bga;
	readonly GameObject m_root;
	readonly Material m_erinaMaterial = new Material((Shader)null);

	public StageTests()
	{
		Program.BootScene();
		EngineHost.Frame();
		BgaTests.MapPlayer();
		m_root = BgaTests.Go("rabi", null, false);
		m_bga = m_root.AddComponent<CMP_BGAnim>();
		m_root.AddComponent<ZENMELIN_RabiBGAMainController>();
		m_root.AddComponent<Rabi_BullletPool>();
		var sprites = new[] { Sprite(), Sprite() };
		var ground = m_root.AddComponent<Rabi_GroundSpawner>();
		ground.roadLength = 40;
		// Never ground past the safe start: gaps of three with single pillars between them.
		ground.isGroundChance = 0f;
		ground.groundPossible = ground.topRightConnerPossible = ground.rightWallPossible = sprites;
		ground.inner = ground.pillarTop = ground.pillarInner = sprites[0];

		var players = m_root.AddComponent<Rabi_PlayerSpawner>();
		players.erina = Prefab("erina", go =>
		{
			var erina = go.AddComponent<Rabi_ERINAControl>();
			erina.animator = go.AddComponent<Animator>();
			erina.spriteRenderer = go.AddComponent<SpriteRenderer>();
			erina.spriteRenderer.sharedMaterial = m_erinaMaterial;
			erina.weapon = BgaTests.Go("weapon", go).transform;
			erina.weapon.localPosition = new Vector3(0.5f, 0, 0);
			go.AddComponent<Rabi_ERINA_Controller>();
			go.AddComponent<BoxCollider2D>();
		});
		players.ribbon = Prefab("ribbon", go =>
		{
			go.AddComponent<Animator>();
			go.AddComponent<Rabi_RIBBONControl>().bullet = Prefab("bullet", b =>
			{
				b.AddComponent<Rabi_PoolObj>().PrefabID = "bullet";
				var bullet = b.AddComponent<Rabi_Bullet>();
				bullet.speed = 10;
				bullet.lifeTime = 1;
				b.AddComponent<Animator>();
			});
		});
		var bosses = m_root.AddComponent<Rabi_BossSpawner>();
		bosses.boss = Prefab("boss", go =>
		{
			var boss = go.AddComponent<Rabi_Boss>();
			boss.spriteRenderer = go.AddComponent<SpriteRenderer>();
			boss.floatingParticleSystem = go.AddComponent<ParticleSystem>();
			boss.floatingSpriteList = boss.shootingSpriteList = sprites;
			boss.shootCountPerRound = 3;
			boss.missileList = new[] { Prefab("missile", m =>
			{
				m.AddComponent<Rabi_PoolObj>().PrefabID = "missile";
				var missile = m.AddComponent<Rabi_BossMissile>();
				missile.lifeTimeInSecond = 1;
				missile.initSpeed = 5;
				missile.trackStrength = 100;
				missile.destoryBelowWorldY = -10;
				missile.spriteListLoop = sprites;
				missile.spriteRenderer = m.AddComponent<SpriteRenderer>();
				missile.tailParticle = BgaTests.Go("tail", m).AddComponent<ParticleSystem>();
			}) };
		});
		var enemies = m_root.AddComponent<Rabi_EnemySpawner>();
		enemies.groundSpawner = ground;
		enemies.possibleEnemyList = new[] { Prefab("enemy", go =>
		{
			var enemy = go.AddComponent<Rabi_Enemy_Fly01>();
			enemy.spriteRenderer = go.AddComponent<SpriteRenderer>();
			enemy.walkSpriteList = sprites;
			enemy.deadSprite = Sprite();
			go.AddComponent<BoxCollider2D>();
		}) };
		var items = m_root.AddComponent<RabiItemSpawner>();
		items.groundSpawner = ground;
		// The item bobs on its local position, so it sits on a child of the placed object.
		items.possibleItemsToSpawn = new[] { Prefab("item", go =>
		{
			var sprite = BgaTests.Go("sprite", go);
			sprite.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Shader)null);
			sprite.AddComponent<Rabi_Item>();
			sprite.AddComponent<Rabi_ItemCollision>();
			sprite.AddComponent<CircleCollider2D>();
		}) };
		var decorations = m_root.AddComponent<Rabi_DecorationSpawner>();
		decorations.groundSpawner = ground;
		decorations.possibleDecorationSprite = sprites;
		decorations.spawnPossibility = 1f;
		BgaTests.Go("camera", m_root).AddComponent<Rabi_ERINA_Camera>();
		m_root.SetActive(true);
		EngineHost.Frame();
	}

	static Sprite Sprite()
	{
		return UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
	}

	static GameObject Prefab(string name, System.Action<GameObject> build)
	{
		var go = new GameObject(name);
		build(go);
		EngineHost.AddAsset(name, go);
		return go;
	}

	static Rabi_ERINAControl Erina { get { return CSingleton<Rabi_ERINAControl>.Instance; } }
	static Rabi_BGATimer Clock { get { return CSingleton<Rabi_BGATimer>.Instance; } }

	static GameObject[] Under(string parent)
	{
		return GameObject.Find(parent).transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	static bool InState(Animator animator, string state)
	{
		return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
	}

	[Fact]
	public void TheRoadAndWhatStandsOnItAreBuiltFromTheGroundMap()
	{
		var ground = m_root.GetComponent<Rabi_GroundSpawner>();
		var columns = Enumerable.Range(0, 40).Where(ground.isPositionXGround).ToArray();
		Assert.Equal(Enumerable.Range(0, 24).Concat(new[] { 27, 31, 35 }), columns);
		var tiles = Under("GroundParent");
		Assert.Equal(2 * (columns.Length - 1), tiles.Length);
		Assert.Equal(new[] { 24f, 28f, 32f, 36f }, Under("JumpLocationParent").Select(g => g.transform.position.x));
		Assert.True(Under("JumpLocationParent").All(g => g.GetComponent<Rabi_JumpLocation>() && g.GetComponent<BoxCollider2D>().isTrigger));
		Assert.Equal(new Vector3(23, 0.5f, 0), Under("EnemyTurnAroundLocationParent").Single().transform.position);
		Assert.Equal(new[] { 8f, 16f }, Under("All enemy root").Select(g => g.transform.position.x));
		Assert.Equal(new[] { 0f, 6f, 12f, 18f }, Under("All items root").Select(g => g.transform.position.x));
		Assert.Equal(columns.Select(x => new Vector3(x, 0, 15)), Under("All decoration root").Select(g => g.transform.position));
		Assert.True(tiles.All(g => g.layer == LayerMask.NameToLayer("BGA") && g.GetComponent<SpriteRenderer>().sprite));
		Assert.True(Erina.transform.parent == m_root.transform && CSingleton<Rabi_RIBBONControl>.Instance.transform.parent == m_root.transform);
		Assert.NotNull(m_root.GetComponentInChildren<Rabi_Boss>());
	}
}
