/*
 * Each test builds a chart player through MapPlayer and one or more stage prefabs through Stage.
 * It then moves the engine host on by single frames or by seconds and asserts on components,
 * materials, animation state, logs and loaded scenes. The stages are driven the way the chart
 * player would drive them: by setting barTime, m_isPlaying, m_hp or m_mode on the CMapPlayer, or
 * by calling play, pause, notePerfect, noteMiss and ended on a stage's CMP_BGAnim. Raise applies
 * one such call to several stages, and Press clicks a debug GUI button. A few tests instead
 * assemble small objects by hand, with no prefab.
 */
using System.Linq;
using BGAInvade;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneParts;

// Background animations as the chart player holds them: the stage's objects under a root with its
// CMP_BGAnim, beside a CMapPlayer. Play, pause, perfect and miss are raised through the CMP_BGAnim.
public class BgaTests : GameTestBase
{
	public BgaTests()
	{
		// xUnit builds a new instance of the class for every test, so Boot runs again before each
		// one.
		Boot();
	}

	// The chart player as the stages read it: map asset, audio, bar time, HP. Its own loading and
	// judging are the chart player's tests, so once found it is held still (disabled).
	internal static CMapPlayer MapPlayer()
	{
		var asset = ScriptableObject.CreateInstance<CMapAsset>();
		// At 120 bars a minute the chart runs at 2 bars a second. The invade test multiplies this
		// factor into the clip speed it expects.
		asset.m_barPerMin = 120f;
		asset.m_audio = new AudioClip { length = 100f, frequency = 44100 };
		CGlobalMgr.MapPlayer.get().m_asset = asset;
		var go = new GameObject("MapPlayer");
		go.AddComponent<AudioSource>();
		go.AddComponent<CMapPlayer>();
		CSingleton<CMapPlayer>.Instance.enabled = false;
		return CSingleton<CMapPlayer>.Instance;
	}

	// The host's prefab of a stage family, instantiated as the chart player instantiates its background.
	internal static GameObject Stage(string id)
	{
		return (GameObject)Object.Instantiate(Resources.Load<GameObject>(id));
	}

	[Fact]
	public void InvadeStageSyncsItsClipToBarTimeOnPlayAndFreezesItsSpinnersOnPause()
	{
		var mp = MapPlayer();
		// The clip should pick up from bar 8 once play is raised. One frame without play must
		// leave it stopped.
		mp.barTime = 8;
		var root = Stage("bga_invade");
		var bga = root.GetComponent<CMP_BGAnim>();
		var anim = root.GetComponent<Animation>();
		var spin = root.GetComponentInChildren<RotateZ>();
		var bob = root.GetComponentInChildren<SinMove>();
		EngineHost.Frame();
		Assert.False(anim.IsPlayingForTest());

		bga.play();
		Assert.True(anim.IsPlayingForTest());
		// The expected speed is 2 bars a second × 12/96 × 1.65 = 0.4125. The expected time is bar
		// 8 × 12/96 × 1.65 = 1.65. The clip is placed at the current bar, not started from zero.
		Assert.Equal(2f * 12 / 96 * 1.65f, anim["invade"].speed, 4);
		Assert.Equal(8f * 12 / 96 * 1.65f, anim["invade"].time, 4);
		EngineHost.Run(0.5f);
		// These readings after half a second of play are the reference for the pause check. The
		// spinner's right vector has y above 0.6 and the bob stands above 0.4, so both have moved.
		var right = spin.transform.right;
		float y = bob.transform.localPosition.y;
		Assert.True(right.y > 0.6f && y > 0.4f);

		bga.pause();
		// After pause, exact equality half a second later shows that the spinner and the bob read
		// the pause themselves. A slowed clip alone would not hold them.
		EngineHost.Run(0.5f);
		Assert.False(anim.IsPlayingForTest() || anim.enabled);
		Assert.Equal(right, spin.transform.right);
		Assert.Equal(y, bob.transform.localPosition.y);
		bga.play();
		// A single frame after play is raised again, the spinner turns once more.
		EngineHost.Frame();
		Assert.NotEqual(right, spin.transform.right);
	}

	[Fact]
	public void APerfectHitFiresTheNextPooledMissileOnlyWhenEnabledAndAHitRecyclesIt()
	{
		MapPlayer();
		var root = Stage("bga_invade");
		var bga = root.GetComponent<CMP_BGAnim>();
		var controller = root.GetComponent<BGAInvadeController>();
		EngineHost.Frame();
		// The pool is built on the first frame under the object ObjectPoolRoot, with one missile
		// for each of the two spawn points used below.
		var pool = GameObject.Find("ObjectPoolRoot").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		Assert.Equal(2, pool.Length);

		// The stage as its prefab holds it fires on each perfect hit, from the next spawn point in turn.
		Assert.DoesNotContain(pool, m => m.activeSelf);
		bga.notePerfect(null);
		bga.notePerfect(null);
		// The first perfect places its missile at x = -3 and the second at x = 3. Both missiles
		// are then active with their particles playing.
		Assert.Equal(-3f, pool[0].transform.position.x);
		Assert.Equal(3f, pool[1].transform.position.x);
		Assert.True(pool.All(m => m.activeSelf && m.GetComponentInChildren<ParticleSystem>().IsPlayingForTest()));

		EngineHost.Frame();
		// One frame later the second missile has climbed above y = 1.
		Assert.True(pool[1].transform.position.y > 1f);
		var target = Go("target");
		target.AddComponent<SinMove>();
		// The hit is simulated by sending OnTriggerEnter2D with a collider on a target that
		// carries a SinMove.
		pool[1].SendMessage("OnTriggerEnter2D", target.AddComponent<BoxCollider2D>());
		// A hit hides the missile's sprite at once but keeps the object active. The smoke child
		// appears only later, and 0.6 s after the hit the missile is inactive again, back in its
		// pool.
		Assert.False(pool[1].GetComponent<SpriteRenderer>().enabled);
		Assert.Null(pool[1].transform.Cast<Transform>().FirstOrDefault(t => t.name == "smoke"));
		EngineHost.Run(0.6f);
		Assert.False(pool[1].activeSelf);
		Assert.NotNull(pool[1].transform.Cast<Transform>().FirstOrDefault(t => t.name == "smoke"));

		bga.notePerfect(null);
		// The third perfect wraps back to the x = -3 spawn point and resets the first missile to
		// (-3, 0, 0).
		Assert.Equal(new Vector3(-3, 0, 0), pool[0].transform.position);
		controller.shouldSpawnMissile = false;
		bga.notePerfect(null);
		// With shouldSpawnMissile off, a perfect fires nothing, so the recycled second missile
		// stays inactive.
		Assert.False(pool[1].activeSelf);
	}

	[Fact]
	public void SteppedAndAnimatorStagesStopAndCacheTheBlurOnPauseAndTheClockHolds()
	{
		MapPlayer();
		// Four stage families are instantiated side by side and driven together through Raise.
		var stages = new[] { "bga_sekai", "bga_live", "bga_connect", "bga_spine" }.Select(Stage).ToArray();
		var sekai = stages[0].GetComponent<BGA_SekaiSeifukuController>();
		var live = stages[1].GetComponent<BGA_SpecialLiveController>();
		var connect = stages[2].GetComponent<BGA_WorldConnectController>();
		var spine = stages[3].GetComponent<C4_SpineBGAPauseController>();
		EngineHost.Frame();
		// Before play, the stepped animation scripts of the special-live stage stay disabled.
		Assert.False(live.fps24AnimScript.enabled || live.additional.enabled);
		// The clock's middle field drops by one for each whole second of play. From 02:29:50, 2.1
		// s gives 02:27:50. Three paused seconds change nothing, and one more second of play gives
		// 02:26:50.
		Assert.Equal("02:29:50", sekai.clockScript.textMesh.text);

		Raise(stages, b => b.play());
		var steppers = new[] { sekai.animationPlayScript, sekai.additionalAnim, live.fps24AnimScript, live.additional };
		Assert.True(steppers.All(s => s.enabled) && connect.animationPlayScript.enabled && spine.skeletons[0].enabled);
		EngineHost.Run(2.1f);
		Assert.Equal("02:27:50", sekai.clockScript.textMesh.text);

		Raise(stages, b => b.pause());
		Assert.False(steppers.Any(s => s.enabled) || connect.animationPlayScript.enabled || spine.skeletons[0].enabled);
		// Pause also puts every C4CameraPauseCacheBlur under the four stages into its
		// FirstFrameCache state.
		Assert.True(stages.SelectMany(s => s.GetComponentsInChildren<C4CameraPauseCacheBlur>()).All(b => b.ProcessState == C4CameraPauseCacheBlur.State.FirstFrameCache));
		EngineHost.Run(3f);
		Assert.Equal("02:27:50", sekai.clockScript.textMesh.text);
		Raise(stages, b => b.play());
		EngineHost.Run(1f);
		Assert.Equal("02:26:50", sekai.clockScript.textMesh.text);
	}

	[Fact]
	public void TheSpecialLiveSpectrumGridReadsTheMapPlayersAudioAndStaysDarkInSilence()
	{
		var mp = MapPlayer();
		var grid = Stage("bga_live").GetComponent<BGA_SpecialLiveAudioSpectrum>();
		EngineHost.Frame();
		// The grid takes its AudioSource from the chart player's object, not one of its own.
		Assert.Same(mp.GetComponent<AudioSource>(), grid.audioSource);
		var quads = grid.audioSpecturmRoot.Cast<Transform>().ToList();
		// 23 × 16 = 368 quads. The first sits at -11 × 0.30 = -3.3 across and -8 × 0.15 = -1.2 up,
		// at depth 10.
		Assert.Equal(23 * 16, quads.Count);
		Assert.Equal(new Vector3(-11 * .30f, -8 * .15f, 10f), quads[0].localPosition);
		// No audio is playing, so every quad stays inactive.
		Assert.DoesNotContain(quads, q => q.gameObject.activeSelf);
	}

	[Fact]
	public void TheSharedTunnelRunsOnHpFlashesRedOnAMissAndHoldsStillOnPause()
	{
		var mp = MapPlayer();
		var root = Stage("bga_tunnel");
		var bga = root.GetComponent<CMP_BGAnim>();
		var manager = root.GetComponent<BGA_SharedTunnelMasterManager>();
		var pieces = root.GetComponentsInChildren<MeshRenderer>().Where(r => r.name == "piece").ToArray();
		var material = pieces[0].sharedMaterial;
		EngineHost.Run(1f);
		// Without Bleed HP is not tracked and reads as full: the slowest speed, the narrowest view.
		Assert.Equal(70f, manager.BGACamera.fieldOfView);
		Assert.Equal(1f, manager.cameraMoveLoopScript.speedMultiplier);
		// Bleed is switched on and an HP bar is placed in m_hpbar of the object mp holds as
		// _reference. HP is then set to 7500. With this the stage reads HP: the checks expect a 95
		// field of view and a 1.125 speed multiplier, instead of 70 and 1.
		mp.m_mode.Bleed = true;
		var hpBar = Go("hp").AddComponent<CMP_HPBar>();
		hpBar.m_bar = hpBar.transform;
		Set(Get(mp, "_reference"), "m_hpbar", hpBar);
		mp.m_hp = 7500;
		EngineHost.Frame();
		var shared = manager.OpaqueTunnelSharedMaterial;
		// All pieces now share the one material the manager exposes, a different object from the
		// prefab's own material.
		Assert.NotSame(material, shared);
		Assert.True(pieces.All(p => p.sharedMaterial == shared));
		Assert.Equal(95f, manager.BGACamera.fieldOfView);
		Assert.Equal(1.125f, manager.cameraMoveLoopScript.speedMultiplier);
		// With no miss yet, no damage tint is on: the global keyword is off and the background is
		// white.
		Assert.False(Shader.IsKeywordEnabledForTest("GlobalFinalMultiplyColor_ON"));
		Assert.Equal(Color.white, manager.BGACamera.backgroundColor);

		bga.pause();
		EngineHost.Frame();
		// z is read only after the pause frame, so the half-second check compares against a camera
		// that has already stopped.
		var z = manager.BGACamera.transform.position.z;
		EngineHost.Run(0.5f);
		Assert.Equal(z, manager.BGACamera.transform.position.z);
		bga.play();
		EngineHost.Run(0.1f);
		Assert.True(manager.BGACamera.transform.position.z > z);

		// Within 0.1 s a miss turns the rim red and the background nearly black. It widens the
		// field of view past 100 and drives the glow material's damage blend above 0.9.
		bga.noteMiss(null);
		EngineHost.Run(0.1f);
		Assert.True(shared.GetColor("_RimColor").r > 0.9f && manager.BGACamera.backgroundColor.r < 0.1f);
		Assert.True(manager.BGACamera.fieldOfView > 100f && manager.GlowTunnelSharedMaterial.GetFloatForTest("_LerpToDamageTex") > 0.9f);
		// A second miss is followed at once by a pause, so the rim colour must freeze mid-fade for
		// three seconds. Then 2.5 s of play settle everything back: gray rim, white background,
		// global damage blend 0 and a 95 field of view.
		bga.noteMiss(null);
		bga.pause();
		EngineHost.Frame();
		var rim = shared.GetColor("_RimColor");
		EngineHost.Run(3f);
		Assert.Equal(rim, shared.GetColor("_RimColor"));
		bga.play();
		EngineHost.Run(2.5f);
		Assert.Equal(Color.gray, shared.GetColor("_RimColor"));
		Assert.Equal(Color.white, manager.BGACamera.backgroundColor);
		Assert.Equal(0f, Shader.GetGlobalFloatForTest("_LerpToDamageTex"));
		Assert.Equal(95f, manager.BGACamera.fieldOfView, 1);
	}

	[Fact]
	public void BarTimedStagesStartTheirClipsAtTheirMarksAndStopThemOnPause()
	{
		var mp = MapPlayer();
		// Bar 1 comes before any mark of either stage, so after the first frame nothing plays and
		// only the rose's tint is set.
		mp.barTime = 1;
		var stages = new[] { Stage("bga_rose"), Stage("bga_ceonguk") };
		var rose = stages[0].GetComponent<CBGA_DesertRose>();
		var ceonguk = stages[1].GetComponent<CBGA_ceonguk>();
		EngineHost.Frame();
		Assert.Equal(Color.red, rose.add.sharedMaterial.GetColor("_TintColor"));
		Assert.False(ceonguk.fragment.IsPlayingForTest() || rose.character.IsPlayingForTest());

		// By bar 2.5 the ceonguk fragment clip has started, at speed 2 and time 2.5. The thunder,
		// dance and rose particles wait for a later mark, which bar 18.5 passes.
		mp.barTime = 2.5;
		EngineHost.Frame();
		Assert.True(ceonguk.fragment.IsPlayingForTest());
		Assert.Equal(2f, ceonguk.fragment["fragment"].speed);
		Assert.Equal(2.5f, ceonguk.fragment["fragment"].time);
		mp.barTime = 18.5;
		EngineHost.Frame();
		Assert.True(ceonguk.thrunder.IsPlayingForTest() && rose.character.IsPlayingForTest() && rose.particle.IsPlayingForTest());
		// The dance clip stands 2.5 s in. The pause and play below must keep that time rather than
		// restart the clip.
		Assert.Equal(2.5f, rose.character["dance"].time);

		Raise(stages, b => b.pause());
		Assert.False(ceonguk.fragment.IsPlayingForTest() || ceonguk.thrunder.IsPlayingForTest() || rose.character.IsPlayingForTest() || rose.particle.IsPlayingForTest());
		Raise(stages, b => b.play());
		Assert.True(ceonguk.fragment.IsPlayingForTest() && ceonguk.thrunder.IsPlayingForTest() && rose.particle.IsPlayingForTest() && rose.character.IsPlayingForTest());
		Assert.Equal(2.5f, rose.character["dance"].time);
		// Going back to bar 10 stops the thunder and the dance and deactivates the rose particles,
		// while the fragment clip keeps playing.
		mp.barTime = 10;
		EngineHost.Frame();
		Assert.False(ceonguk.thrunder.IsPlayingForTest() || rose.character.IsPlayingForTest() || rose.particle.gameObject.activeSelf);
		Assert.True(ceonguk.fragment.IsPlayingForTest());
	}

	[Fact]
	public void TheSandwichStageFlickersAndMovesItsBarsOnlyWhilePlaying()
	{
		var mp = MapPlayer();
		var audio = mp.GetComponent<AudioSource>();
		audio.clip = new AudioClip { length = 100f };
		audio.Play();
		var root = Stage("bga_sandwich");
		var bga = root.GetComponent<CMP_BGAnim>();
		var post = root.GetComponentInChildren<IxriTroGeneralPostProcess>();
		// The controller's first spectrum script works on bar scale and the second on bar
		// position, as the two silence checks below tell apart.
		var scale = root.GetComponent<CBGA_SandWich_Controller>().audioSpectrumScripts[0];
		var lift = root.GetComponent<CBGA_SandWich_Controller>().audioSpectrumScripts[1];
		EngineHost.Frame();
		Assert.True(post._Random_ChromaticAberrationFlicking);
		Assert.Same(audio, scale.audioSource);
		EngineHost.Run(1f);
		// Silence: every bar eases down to nothing and fades out.
		Assert.True(scale.bars.All(b => b.localScale.y < 0.01f && b.GetComponent<SpriteRenderer>().color.a < 0.01f));
		// Position mode eases the bar's Y position down the same way and leaves its Y scale at 1.
		Assert.True(lift.bars.All(b => b.localPosition.y < 0.01f && b.localScale.y == 1f));

		bga.pause();
		EngineHost.Frame();
		// Pause turns off the chromatic-aberration flicker and disables both spectrum scripts.
		// Play turns all three back on within a frame.
		Assert.False(post._Random_ChromaticAberrationFlicking || scale.enabled || lift.enabled);
		bga.play();
		EngineHost.Frame();
		Assert.True(post._Random_ChromaticAberrationFlicking && scale.enabled && lift.enabled);
	}

	[Fact]
	public void TheTutorialHidesTheSystemUiPausesWhenBackgroundedAndReturnsToTheTitlePastItsLastBar()
	{
		var mp = MapPlayer();
		// A Region_System object under the chart player is hidden on the first frame, along with
		// the resume button.
		var system = Go("Region_System", mp.gameObject);
		var root = Stage("bga_tutorial");
		var bga = root.GetComponent<CMP_BGAnim>();
		var tutorial = root.GetComponent<CBGA_Tutorial>();
		var resumeGo = tutorial.resume.gameObject;
		EngineHost.Frame();
		Assert.False(system.activeSelf || resumeGo.activeSelf);
		mp.m_isPlaying = true;
		EngineHost.Run(1.1f);
		Assert.True(mp.m_isPlaying);

		// Backgrounding the app stops play, shows the resume button and sets runInBackground. Half
		// a second later runInBackground is off again.
		root.SendMessage("OnApplicationPause", true);
		Assert.False(mp.m_isPlaying);
		Assert.True(resumeGo.activeSelf && Application.runInBackground);
		EngineHost.Run(0.6f);
		Assert.False(Application.runInBackground);
		// Tapping resume hides the button and puts its up sprite back. Play restarts within 1.1 s.
		EngineHost.Tap(resumeGo);
		Assert.False(resumeGo.activeSelf);
		Assert.Same(tutorial.resume.btn_up, tutorial.resume.sp.sprite);
		EngineHost.Run(1.1f);
		Assert.True(mp.m_isPlaying);

		// ended at bar 20 leaves the chart player in place. At bar 34 ended loads StartUp and the
		// chart player is destroyed.
		mp.barTime = 20;
		bga.ended();
		EngineHost.Frame();
		Assert.True(mp);
		mp.barTime = 34;
		bga.ended();
		AssertLoads("StartUp");
		Assert.False(mp);
	}

	[Fact]
	public void TheDebugScriptsButtonsReachTheComponentsTheyName()
	{
		// The debug object starts inactive, so every reference below is in place before its
		// scripts first run on SetActive(true).
		var debug = Go("debug", null, false);
		debug.AddComponent<DebugConsole>();
		var kanban = Go("kanban", debug).AddComponent<C4_ZENMELINKanbanMusumeController>();
		kanban.kanbanAnimator = kanban.gameObject.AddComponent<Animator>();
		kanban.renderer_Root = Go("renderers", kanban.gameObject, false);
		kanban.bodyRenderer = Go("body", kanban.renderer_Root).AddComponent<MeshRenderer>();
		kanban.eyeRenderer = Go("eye", kanban.renderer_Root).AddComponent<MeshRenderer>();
		kanban.mouthRenderer = Go("mouth", kanban.renderer_Root).AddComponent<MeshRenderer>();
		foreach (var r in new[] { kanban.bodyRenderer, kanban.eyeRenderer, kanban.mouthRenderer })
			r.sharedMaterial = new Material((Shader)null);
		debug.AddComponent<Debug_KanbanMusumeUser>().kanbanRoot = kanban.gameObject;
		var fullCombo = Go("fullCombo");
		fullCombo.AddComponent<C4_ZENMELINFullComboFinishedEvent>();
		// The full-combo object is registered with EngineHost as the asset named fullCombo. Its
		// spawned copy is found below as fullCombo(Clone).
		EngineHost.AddAsset("fullCombo", fullCombo);
		debug.AddComponent<Debug_SpawnFullComboOnClick>().fullComboPrefab = fullCombo;
		var song = Go("songName", debug).AddComponent<C4_LoadingSongNameController>();
		song.renderingGO = Go("rendering", song.gameObject, false);
		song.animator = song.gameObject.AddComponent<Animator>();
		song.songName = Go("name", song.renderingGO).AddComponent<SpriteRenderer>();
		song.songNameSprite = Sprite.Create(new Texture2D(200, 50), new Rect(0, 0, 200, 50), Vector2.zero);
		song.casual = song.normal = song.hard = song.mega = Go("other", song.gameObject);
		song.giga = Go("giga", song.gameObject, false);
		song.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.giga;
		song.arrowOut_SkinMeshRenderer = song.arrow_SkinMeshRenderer = song.backLayer_SkinMeshRenderer = song.gameObject.AddComponent<SkinnedMeshRenderer>();
		song.blendShapeLerpCurveForAllExpand = song.blendShapeLerpCurveForArrowOutKey1Collapse = song.blendShapeLerpCurveForArrowBackLayerKey1Collapse = song.blendShapeLerpCurveForArrowOutKey2Collapse = new AnimationCurve();
		debug.AddComponent<Debug_SpawnLoadingShowSongNamePrefab>().spawnedPrefab = song.gameObject;
		var prize = debug.AddComponent<DebugRandomPrizePrefabUser>();
		prize.randomPrizeManager = debug.AddComponent<C4_RandomPrizeAfterEventPlayMasterManager>();
		prize.randomPrizeManager.cameraToBlur = Go("camera", debug).AddComponent<Camera>();
		prize.randomPrizeManager.randomPrizePrefab = MapPlayerScene.RandomPrize();
		debug.SetActive(true);
		EngineHost.Frame();
		// After the first frame the DebugConsole component is gone from the object.
		Assert.Null(debug.GetComponent<DebugConsole>());

		// Init with no preset enters init_fadein. A second init while the kanban runs only logs a
		// warning, and shutdown then gives shutdown_fadeout. Init with the event-page preset
		// enters Monitor_init.
		Press("1. init kanban - preset = none");
		Assert.True(kanban.renderer_Root.activeSelf && kanban.kanbanAnimator.StateForTest() == "init_fadein");
		Press("1. init kanban - preset = event page");
		Assert.Contains(EngineHost.Logs, l => l.StartsWith("Warning: Call FadeInNow() while KanbanMusume still running"));
		Press("3. shut down kanban");
		Assert.True(kanban.kanbanAnimator.StateForTest() == "shutdown_fadeout");
		Press("1. init kanban - preset = event page");
		Assert.True(kanban.kanbanAnimator.StateForTest() == "Monitor_init");
		// After OnInitFinished_StartChange and two seconds, the body material's _LerpT reaches 1.
		// A shutdown from there goes to shutdown_monitor.
		kanban.gameObject.SendMessage("OnInitFinished_StartChange");
		EngineHost.Run(2f);
		Assert.Equal(1f, kanban.bodyRenderer.material.GetFloatForTest("_LerpT"));
		Press("3. shut down kanban");
		Assert.True(kanban.kanbanAnimator.StateForTest() == "shutdown_monitor");

		Press("Spawn FullCombo");
		GameObject.Find("fullCombo(Clone)").SendMessage("OnFinished");
		Assert.Contains("OnFullComboFinished, do something now!", EngineHost.Logs);

		Press("First Expand");
		// First Expand shows the rendering object and the giga marker picked by difficultyToShow.
		// It plays Expand and puts the song name at x = -0.01.
		Assert.True(song.renderingGO.activeSelf && song.giga.activeSelf && song.animator.StateForTest() == "Expand");
		Assert.Equal(-0.01f, song.songName.transform.localPosition.x, 4);
		Press("Then Collapse");
		Assert.True(song.animator.GetBoolForTest("StartCollapse"));

		Press("Start");
		EngineHost.Run(0.2f);
		// Within 0.2 s, Start adds a C4CameraPauseCacheBlur to the blur camera. It also spawns the
		// prize with its camera enabled at depth 1.
		Assert.NotNull(prize.randomPrizeManager.cameraToBlur.GetComponent<C4CameraPauseCacheBlur>());
		var shown = GameObject.Find("randomPrize(Clone)").GetComponent<C4_RandomPrizeAfterEventPlayController>();
		Assert.True(shown.randomPriceCamera.enabled);
		Assert.Equal(1f, shown.randomPriceCamera.depth);
		SceneManager.LoadScene("Event");
		Press("Restart");
		// Restart reloads the active scene: after Event was loaded by hand, Event appears twice in
		// the loaded list.
		Assert.Equal(new[] { "Event", "Event" }, EngineHost.LoadedScenes);
	}

	/// <summary>
	/// Makes the same CMP_BGAnim call on each stage in array order, before any frame runs.
	/// </summary>
	static void Raise(GameObject[] stages, System.Action<CMP_BGAnim> raise)
	{
		foreach (var stage in stages)
			raise(stage.GetComponent<CMP_BGAnim>());
	}

	static void Press(string label)
	{
		// One frame after the press lets the button's effect land before the caller's next
		// assertion.
		EngineHost.PressGUI(label);
		EngineHost.Frame();
	}

	[Fact]
	public void TintComponentsWriteTheirColourTheForgetMeNotLightPulsesOverTwoBarsAndTheParticlesStartAtTheirBar()
	{
		var mp = MapPlayer();
		var root = Stage("bga_vfx");
		var quad = root.GetComponent<VFX_LB>().addQuad;
		var mengMo = root.GetComponentInChildren<VFX_MengMo>();
		var light = Stage("bga_forgetmenot").GetComponentInChildren<CGBA_forgetMeNot>();
		EngineHost.Frame();
		// On the first frame VFX_LB tints its quad red and VFX_MengMo tints its quad gray.
		Assert.Equal(Color.red, quad.sharedMaterial.GetColor("_TintColor"));
		Assert.Equal(Color.gray, mengMo.addQuad.sharedMaterial.GetColor("_TintColor"));

		mp.m_isPlaying = true;
		// While playing, the forget-me-not light follows barTime: alpha 0.3 at bar 0 and 0.1 at
		// bar 3. With play off, moving back to bar 2 leaves it at 0.1.
		EngineHost.Run(1.1f);
		mp.barTime = 0;
		EngineHost.Frame();
		Assert.Equal(0.3f, light.lightRen.material.GetColor("_TintColor").a, 4);
		// The light writes to its own material instance, not to the tint quad's shared material.
		Assert.NotSame(quad.sharedMaterial, light.lightRen.material);
		mp.barTime = 3;
		EngineHost.Frame();
		Assert.Equal(0.1f, light.lightRen.material.GetColor("_TintColor").a, 4);
		mp.m_isPlaying = false;
		mp.barTime = 2;
		EngineHost.Frame();
		Assert.Equal(0.1f, light.lightRen.material.GetColor("_TintColor").a, 4);

		// The particles start at bar 67 and only then follow pause and play.
		var particles = root.GetComponentInChildren<CAnim_PA_particle>().paticle_system;
		root.GetComponent<CMP_BGAnim>().play();
		Assert.False(particles.IsPlayingForTest());
		mp.barTime = 67;
		EngineHost.Frame();
		Assert.True(particles.IsPlayingForTest());
		root.GetComponent<CMP_BGAnim>().pause();
		Assert.False(particles.IsPlayingForTest());
	}

	[Fact]
	public void EventPrizeEffectsTakeARandomTextureOffsetAndTheirEndEventRemovesTheParent()
	{
		var parent = Go("prize", null, false);
		var effect = Go("effect", parent);
		var renderer = effect.AddComponent<MeshRenderer>();
		var shared = renderer.sharedMaterial = new Material((Shader)null);
		effect.AddComponent<ZENMELIN_EventPrizeRandomMatOffset>();
		effect.AddComponent<ZENMELIN_EventPrizeClickFinishDestroySelf>();
		parent.SetActive(true);
		EngineHost.Frame();
		// The random offset goes to the renderer's instance material, while the shared material's
		// offset stays zero.
		Assert.NotEqual(Vector2.zero, renderer.material.mainTextureOffset);
		Assert.Equal(Vector2.zero, shared.mainTextureOffset);
		// DestroyParentGO removes the parent, and its child with it, by the next frame.
		effect.SendMessage("DestroyParentGO");
		EngineHost.Frame();
		Assert.False(parent || effect);
	}

	[Fact]
	public void WorldConnectOutlinesDrawAboveTheirTextAndFollowIt()
	{
		var pairs = Stage("bga_connect").GetComponentInChildren<WorldConnectTextMaterialOrder>().GetComponentsInChildren<MeshRenderer>();
		var shared = pairs[0].sharedMaterial;
		EngineHost.Frame();
		// Each text-and-outline pair gets queues 3000 and 3001, so the outline draws after its
		// text. The fifth renderer keeps 2000. The shared material also stays at 2000, so the
		// change lands on instance copies.
		Assert.Equal(new[] { 3000, 3001, 3000, 3001, 2000 }, pairs.Select(r => r.material.renderQueue));
		Assert.Equal(2000, shared.renderQueue);
		// Moving and scaling the third renderer is copied to the fourth, its outline, on the next
		// frame. The fifth renderer stays at the origin.
		pairs[2].transform.localPosition = new Vector3(1, 2, 3);
		pairs[2].transform.localScale = new Vector3(2, 2, 2);
		EngineHost.Frame();
		Assert.Equal(new Vector3(1, 2, 3), pairs[3].transform.localPosition);
		Assert.Equal(new Vector3(2, 2, 2), pairs[3].transform.localScale);
		Assert.Equal(Vector3.zero, pairs[4].transform.localPosition);
	}

	[Fact]
	public void TunnelPiecesScaleWithTheCameraDistanceAndSpawnTheirChildInPlace()
	{
		MapPlayer();
		var root = Stage("bga_tunnel");
		var manager = root.GetComponent<BGA_SharedTunnelMasterManager>();
		var scale = root.GetComponentInChildren<BGA_SharedTunnelMeshScaleToCamDistance>();
		var ring = scale.gameObject;
		scale.showPossibility = 1;
		// Only its camera is read here: once found, the manager is held still, and so is the camera's loop.
		CSingleton<BGA_SharedTunnelMasterManager>.Instance.enabled = manager.cameraMoveLoopScript.enabled = false;
		EngineHost.Frame();
		var spawned = ring.GetComponentInChildren<MeshFilter>().transform;
		// The spawned mesh child sits at the ring's own position.
		Assert.Equal(ring.transform.position, spawned.position);
		// At the starting camera distance the ring is at half scale with its renderer hidden. At z
		// = 4.5 it is at full scale and shown, and at z = 12 its scale is 0 and it is hidden
		// again.
		Assert.Equal(0.5f, ring.transform.localScale.x, 3);
		Assert.False(scale.meshRenderer.enabled);
		manager.BGACamera.transform.position = new Vector3(0, 0, 4.5f);
		EngineHost.Frame();
		Assert.Equal(1f, ring.transform.localScale.x);
		Assert.True(scale.meshRenderer.enabled);
		manager.BGACamera.transform.position = new Vector3(0, 0, 12);
		EngineHost.Frame();
		Assert.Equal(0f, ring.transform.localScale.x);
		Assert.False(scale.meshRenderer.enabled);
	}
}
