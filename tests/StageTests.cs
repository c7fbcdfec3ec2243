/*
 * Checks the side-scrolling background stage. The constructor edits the prefab's spawner settings
 * and then instantiates the stage, so every test gets the same 40-column road. Each test then
 * steps the engine by frames or seconds and inspects the spawned objects. It reaches the
 * character, timer and ribbon through their singletons and finds pooled or spawned objects by
 * their parent's name. Contacts and visibility changes are simulated by sending Unity message
 * names directly, and pause and play on the CMP_BGAnim root are expected to freeze and resume
 * every moving part.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneParts;

// The side-scrolling stage: a CMP_BGAnim root whose spawners build the road, the character, the
// ribbon, the boss, enemies, items and decorations from prefabs.
public class StageTests : GameTestBase
{
	readonly CMP_BGAnim m_bga;
	readonly GameObject m_root;
	/// <summary>
	/// Shared material of the character prefab's sprite renderer, read before the stage exists, so
	/// the damage-flash keyword and colour can be checked on the material every instance draws
	/// with.
	/// </summary>
	readonly Material m_erinaMaterial;

	public StageTests()
	{
		Boot();
		BgaTests.MapPlayer();
		// The prefab's components are changed before BgaTests.Stage instantiates it, so the copy
		// in the scene is built with these values.
		var prefab = Resources.Load<GameObject>("bga_rabi");
		var ground = prefab.GetComponent<Rabi_GroundSpawner>();
		ground.roadLength = 40;
		// Never ground past the safe start: gaps of three with single pillars between them.
		ground.isGroundChance = 0f;
		prefab.GetComponent<Rabi_DecorationSpawner>().spawnPossibility = 1f;
		m_erinaMaterial = Resources.Load<GameObject>("bga_rabi_erina").GetComponent<SpriteRenderer>().sharedMaterial;
		m_root = BgaTests.Stage("bga_rabi");
		m_bga = m_root.GetComponent<CMP_BGAnim>();
		// Tests inspect the spawned children as soon as their body starts, so the stage gets one
		// frame to run first.
		EngineHost.Frame();
	}

	static Rabi_ERINAControl Erina { get { return CSingleton<Rabi_ERINAControl>.Instance; } }
	static Rabi_BGATimer Clock { get { return CSingleton<Rabi_BGATimer>.Instance; } }

	/// <summary>
	/// Returns the direct children of the first active object with that name, in transform order;
	/// GameObject.Find returns null when nothing matches, and the call then throws.
	/// </summary>
	static GameObject[] Under(string parent)
	{
		return GameObject.Find(parent).transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	static bool InState(Animator animator, string state)
	{
		return animator.StateForTest() == state;
	}

	[Fact]
	public void TheRoadAndWhatStandsOnItAreBuiltFromTheGroundMap()
	{
		var ground = m_root.GetComponent<Rabi_GroundSpawner>();
		// Columns 0 to 23 are the solid start, followed by one pillar every fourth column, at 27,
		// 31 and 35: 27 ground columns in all.
		var columns = Enumerable.Range(0, 40).Where(ground.isPositionXGround).ToArray();
		Assert.Equal(Enumerable.Range(0, 24).Concat(new[] { 27, 31, 35 }), columns);
		var tiles = Under("GroundParent");
		// 27 ground columns give 2 × 26 = 52 tiles.
		Assert.Equal(2 * (columns.Length - 1), tiles.Length);
		// One jump marker at the first column of each gap: 24–26, 28–30, 32–34 and the final gap
		// 36–39.
		Assert.Equal(new[] { 24f, 28f, 32f, 36f }, Under("JumpLocationParent").Select(g => g.transform.position.x));
		Assert.True(Under("JumpLocationParent").All(g => g.GetComponent<Rabi_JumpLocation>() && g.GetComponent<BoxCollider2D>().isTrigger));
		// The single turn-around marker is at 23, the last solid column before the first gap.
		Assert.Equal(new Vector3(23, 0.5f, 0), Under("EnemyTurnAroundLocationParent").Single().transform.position);
		// Enemies (8, 16) and items (every 6 units from 0 to 18) all lie inside the solid start.
		Assert.Equal(new[] { 8f, 16f }, Under("All enemy root").Select(g => g.transform.position.x));
		Assert.Equal(new[] { 0f, 6f, 12f, 18f }, Under("All items root").Select(g => g.transform.position.x));
		// A decoration chance of 1 puts exactly one decoration on each ground column, at depth 15.
		Assert.Equal(columns.Select(x => new Vector3(x, 0, 15)), Under("All decoration root").Select(g => g.transform.position));
		Assert.True(tiles.All(g => g.layer == LayerMask.NameToLayer("BGA") && g.GetComponent<SpriteRenderer>().sprite));
		Assert.True(Erina.transform.parent == m_root.transform && CSingleton<Rabi_RIBBONControl>.Instance.transform.parent == m_root.transform);
		Assert.NotNull(m_root.GetComponentInChildren<Rabi_Boss>());
	}

	[Fact]
	public void TheCharacterRunsJumpsAtMarkersFlashesOnAMissAndEverythingHoldsOnPause()
	{
		Assert.False(InState(Erina.animator, "Run"));
		EngineHost.Run(2.1f);
		// The character only starts running after about two seconds; flipX true is the
		// right-facing pose, as the A/D checks below confirm.
		Assert.True(InState(Erina.animator, "Run") && Erina.spriteRenderer.flipX);
		var camera = m_root.GetComponentInChildren<Rabi_ERINA_Camera>().transform;
		EngineHost.Run(0.5f);
		Assert.True(Erina.transform.position.x > 1.9f);
		// The camera's x follows the character's exactly.
		Assert.Equal(Erina.transform.position.x, camera.position.x);

		// The trigger message simulates touching the first jump marker without any physics
		// contact.
		Erina.gameObject.SendMessage("OnTriggerEnter2D", Under("JumpLocationParent")[0].GetComponent<Collider2D>());
		Assert.True(InState(Erina.animator, "Jump"));
		EngineHost.Run(0.3f);
		// Within 0.3 s the jump rises above 2, and by 1 s the character has landed at y 0 and is
		// running again.
		Assert.True(Erina.transform.position.y > 2f);
		EngineHost.Run(0.7f);
		Assert.True(InState(Erina.animator, "Run"));
		Assert.Equal(0f, Erina.transform.position.y);

		// A turns the character left: the weapon moves to the left side and is mirrored by a
		// negative x scale; D moves it back.
		Input.PressKeyForTest(KeyCode.A);
		EngineHost.Frame();
		Assert.False(Erina.spriteRenderer.flipX);
		Assert.Equal(new Vector3(-0.5f, 0, 0), Erina.weapon.localPosition);
		Assert.Equal(-1f, Erina.weapon.localScale.x);
		Input.PressKeyForTest(KeyCode.D);
		EngineHost.Frame();
		Assert.Equal(new Vector3(0.5f, 0, 0), Erina.weapon.localPosition);

		// A missed note turns on the flash keyword, the flash colour changes over the next two
		// frames, and the flash ends within about two seconds.
		m_bga.noteMiss(null);
		Assert.True(m_erinaMaterial.IsKeywordEnabledForTest("DAMAGE_FLASH_ON"));
		var flash = m_erinaMaterial.GetVector("_ColorCustomRGB");
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.NotEqual(flash, m_erinaMaterial.GetVector("_ColorCustomRGB"));
		EngineHost.Run(1.8f);
		Assert.False(m_erinaMaterial.IsKeywordEnabledForTest("DAMAGE_FLASH_ON"));

		// Pausing disables the character and ribbon scripts and sets the animator speed to 0; a
		// second later the clock, the character and the first enemy have not moved.
		m_bga.pause();
		EngineHost.Frame();
		float time = Clock.Time, x = Erina.transform.position.x, enemyX = Under("All enemy root")[0].transform.position.x;
		Assert.False(Erina.enabled || CSingleton<Rabi_RIBBONControl>.Instance.enabled);
		Assert.Equal(0f, Erina.animator.speed);
		EngineHost.Run(1f);
		Assert.Equal(time, Clock.Time);
		Assert.Equal(x, Erina.transform.position.x);
		Assert.Equal(enemyX, Under("All enemy root")[0].transform.position.x);
		m_bga.play();
		EngineHost.Run(0.5f);
		// After resuming, 0.5 s of running must move the clock by more than 0.4 s, which leaves
		// room for frame stepping.
		Assert.True(Clock.Time > time + 0.4f && Erina.transform.position.x > x && Erina.animator.speed == 1);
	}

	[Fact]
	public void EnemiesWalkTurnAtMarkersAndDieWhenTheCharacterTouchesThem()
	{
		var enemy = Under("All enemy root")[0].GetComponent<Rabi_Enemy>();
		EngineHost.Run(1f);
		// The enemy walks left at about 3 units a second, so after 1 s it is near 5, compared to
		// one decimal place.
		Assert.Equal(8f - 3f, enemy.transform.position.x, 1);
		// The turn marker flips the sprite and reverses the walk, so another second brings the
		// enemy back to 8.
		enemy.gameObject.SendMessage("OnTriggerEnter2D", Under("EnemyTurnAroundLocationParent")[0].GetComponent<Collider2D>());
		Assert.True(enemy.spriteRenderer.flipX);
		EngineHost.Run(1f);
		Assert.Equal(8f, enemy.transform.position.x, 1);
		Assert.Contains(enemy.spriteRenderer.sprite, enemy.walkSpriteList);

		// Touching the enemy sets the character's Attack flag and switches off the enemy's
		// collider at once.
		Erina.gameObject.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
		Assert.True(Erina.animator.GetBoolForTest("Attack"));
		Assert.False(enemy.GetComponent<Collider2D>().enabled);
		EngineHost.Run(0.3f);
		// The dead enemy shows its dead sprite and flies upward, and it is deactivated once 2.3 s
		// have passed.
		Assert.Same(enemy.deadSprite, enemy.spriteRenderer.sprite);
		Assert.True(enemy.transform.position.y > 1f);
		EngineHost.Run(2f);
		Assert.False(enemy.gameObject.activeSelf);
	}

	[Fact]
	public void TheBossFiresRoundsOfPooledHomingMissilesAndTheRoundsReuseThem()
	{
		var boss = m_root.GetComponentInChildren<Rabi_Boss>();
		// includeInactive is needed because the pool's three missiles start inactive.
		var missiles = m_root.GetComponentsInChildren<Rabi_BossMissile>(true);
		Assert.Equal(3, missiles.Length);
		Assert.DoesNotContain(missiles, m => m.gameObject.activeSelf);
		// After 2.5 s the first round launches all three missiles at the boss's height; the boss
		// floats more than 7 units behind the character and above y 2.
		EngineHost.Run(2.5f);
		Assert.True(missiles.All(m => m.gameObject.activeSelf));
		Assert.Equal(boss.transform.position.y, missiles[0].transform.position.y, 0);
		Assert.True(boss.transform.position.x < Erina.transform.position.x - 7f && boss.transform.position.y > 2f);
		// Facing the missile right makes the next frame's velocity purely horizontal, so the sign
		// of the angular velocity shows which way it steers.
		missiles[0].transform.rotation = Quaternion.identity;
		EngineHost.Frame();
		var body = missiles[0].GetComponent<Rigidbody2D>();
		Assert.True(body.velocity.x > 5f && body.velocity.y == 0f);
		// The character is below and to the right of the missile flying right: it turns clockwise.
		Assert.True(body.angularVelocity < 0f);
		EngineHost.Run(1f);
		// After 1 s the missile hides its sprite and stops its tail emission while staying active.
		// It is deactivated by 1.6 s and relaunched, fully visible, by 2.6 s.
		Assert.False(missiles[0].spriteRenderer.enabled || missiles[0].tailParticle.emission.enabled);
		EngineHost.Run(0.6f);
		Assert.False(missiles[0].gameObject.activeSelf);
		EngineHost.Run(1f);
		Assert.True(missiles[0].gameObject.activeSelf && missiles[0].spriteRenderer.enabled && missiles[0].tailParticle.emission.enabled);

		// While paused, the boss's floating particles stop, and each active missile becomes
		// kinematic with zero velocity.
		m_bga.pause();
		EngineHost.Run(0.1f);
		Assert.False(boss.floatingParticleSystem.emission.enabled);
		Assert.True(missiles.Where(m => m.gameObject.activeSelf).All(m => m.GetComponent<Rigidbody2D>().isKinematic && m.GetComponent<Rigidbody2D>().velocity == Vector2.zero));
		m_bga.play();
		EngineHost.Run(2f);
		// The second round's missiles expire too, so the third round reuses them.
		Assert.Equal(3, m_root.GetComponentsInChildren<Rabi_BossMissile>(true).Length);
	}

	[Fact]
	public void TheDebugButtonsShootTheRibbonsPooledBulletAndDamageTheCharacter()
	{
		// Both debug components go on one object and draw GUI buttons, which PressGUI presses by
		// their label.
		var debug = Go("debug");
		debug.AddComponent<DebugRibbonShoot>();
		debug.AddComponent<DebugErinaTakeDamage>();
		EngineHost.Run(2.5f);
		var ribbon = CSingleton<Rabi_RIBBONControl>.Instance;
		// After 2.5 s the ribbon trails behind the character.
		Assert.True(ribbon.transform.position.x < Erina.transform.position.x);
		EngineHost.PressGUI("RibbonShoot!");
		EngineHost.Frame();
		var bullet = m_root.GetComponentInChildren<Rabi_Bullet>();
		// flipX false means the bullet flies right, 5 units in 0.5 s, which is 10 units a second.
		Assert.False(bullet.flipX);
		float x = bullet.transform.position.x;
		EngineHost.Run(0.5f);
		Assert.Equal(x + 5f, bullet.transform.position.x, 1);
		// While paused, the bullet stays active with its animator off, and paused time does not
		// end it: it disappears only after 0.6 s of play.
		m_bga.pause();
		EngineHost.Run(1f);
		Assert.True(bullet.gameObject.activeSelf);
		Assert.False(bullet.GetComponent<Animator>().enabled);
		m_bga.play();
		EngineHost.Run(0.6f);
		Assert.False(bullet.gameObject.activeSelf);
		EngineHost.PressGUI("RibbonShoot!");
		EngineHost.Frame();
		// The second shot reactivates the same pooled bullet object.
		Assert.True(bullet.gameObject.activeSelf);

		EngineHost.PressGUI("TakeDamage");
		EngineHost.Frame();
		// The TakeDamage button starts the same flash as a missed note.
		Assert.True(m_erinaMaterial.IsKeywordEnabledForTest("DAMAGE_FLASH_ON"));
	}

	[Fact]
	public void ItemsGlowJitterAndBobWhileVisibleAndArePickedUpByTheCharacter()
	{
		// The second item, standing at x 6.
		var item = Under("All items root")[1].GetComponentInChildren<Rabi_Item>();
		// The item's middle and back children are looked up only after a frame has run.
		EngineHost.Frame();
		var middle = item.GetComponentsInChildren<Transform>().First(t => t.name == "middle");
		var back = middle.GetComponentsInChildren<Transform>().First(t => t.name == "back");
		// The back copy, scaled 1.1 and drawn one order behind with the same sprite, forms the
		// glow.
		Assert.Equal(new Vector3(1.1f, 1.1f), back.localScale);
		Assert.Equal(-1, back.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(item.GetComponent<SpriteRenderer>().sprite, back.GetComponent<SpriteRenderer>().sprite);
		EngineHost.Run(0.2f);
		// While visible, the middle scale jitters within 0.1 of 1.1, the item bobs within 0.01
		// vertically at a fixed x, and the shader's _LerpRatio stays between 0 and 1.
		Assert.True(Mathf.Abs(middle.localScale.x - 1.1f) <= 0.1f);
		Assert.True(Mathf.Abs(item.transform.localPosition.y) <= 0.01f && item.transform.position.x == 6f);
		float ratio = item.GetComponent<SpriteRenderer>().sharedMaterial.GetFloatForTest("_LerpRatio");
		Assert.True(ratio >= 0f && ratio <= 1f);

		// Becoming invisible disables the pickup collider and freezes the jitter; becoming visible
		// again re-enables the collider.
		item.gameObject.SendMessage("OnBecameInvisible");
		Assert.False(item.GetComponent<CircleCollider2D>().enabled);
		var scale = middle.localScale;
		EngineHost.Run(0.2f);
		Assert.Equal(scale, middle.localScale);
		item.gameObject.SendMessage("OnBecameVisible");
		Assert.True(item.GetComponent<CircleCollider2D>().enabled);

		// A jump marker's collider leaves the item alone; only the character's collider picks it
		// up. Destroy takes effect at the end of a frame, so the test runs one frame before the
		// destroyed-object check.
		item.gameObject.SendMessage("OnTriggerEnter2D", Under("JumpLocationParent")[0].GetComponent<Collider2D>());
		EngineHost.Frame();
		Assert.True(item);
		item.gameObject.SendMessage("OnTriggerEnter2D", Erina.GetComponent<Collider2D>());
		EngineHost.Frame();
		Assert.False(item);
	}
}
