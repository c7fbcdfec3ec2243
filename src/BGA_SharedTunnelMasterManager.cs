/*
 * Drives the shared tunnel background from the map player's state. Each frame it turns remaining
 * HP into a 0–1 speedLerpPercentage, which widens the camera FOV and speeds the camera loop. It
 * also publishes a pause-aware delta that the camera loop and this class's coroutines advance by.
 * A miss reported by bgAnimScript starts a coroutine that flashes the rim, fog and background
 * toward damage colours and then fades them back. Start waits a frame for the shared materials,
 * restores their base state and runs a fade-in from fadeInFromColor.
 */
using UnityEngine;
using System.Collections;

public class BGA_SharedTunnelMasterManager : CSingleton<BGA_SharedTunnelMasterManager>
{
	[Header("When user press pause")]
	public bool isPausing = false;

	/// <summary>
	/// Zero while paused, so anything stepping by it freezes instead of skipping ahead.
	/// </summary>
	public float ManagedDeltaTime { get; private set; }

	// fog
	[Header("Fog")]
	public Color originalFogColor = Color.black;

	// speed up base on user remaining HP
	[Header("speed up base on user remaining HP")]
	public float cameraLoopCycleTime = 4;
	public float cameraMoveSpeedMin = 1;
	public float cameraMoveSpeedMax = 1.25f;
	public float cameraFovMin = 70;
	public float cameraFovMax = 120;

	[Range(0,1)]
	public float speedLerpPercentage =0; // this 0~1 controls the following speed / colors / etc.

	// flash red when user miss a note
	[Header("flash red when user miss a note")]
	public Color rimColorOverrideOnTakeDamage = Color.red; // flash red the color
	public Color fogColorOverideOnTakeDamage = Color.black; // flash color
	public float rimColorRecoverTime = 2; // recover to normal in seconds
	private bool needRestartTakeDamageCoroutine;

	// sin glow flash
	[Header("sin glow flash")]
	public float glowFlashFreq = 16;
	private float managedTime;	

	// start fade in
	[Header("start fade in")]
	public float fadeInTimeInSecond = 10;
	public Color fadeInFromColor = Color.black;

	// internal ref 
	[Header("internal ref")]
	public Camera BGACamera;
	public BGA_SharedTunnelCameraLoop cameraMoveLoopScript;

	public Material OpaqueTunnelSharedMaterial { get; set; }
	public Material GlowTunnelSharedMaterial { get; set; }

	/// <summary>
	/// Set for the whole damage flash; while it is true, further misses are ignored rather than
	/// restarting the flash.
	/// </summary>
	bool takeDamageisLocking;
	
	public CMP_BGAnim bgAnimScript;
	CMapPlayer mapPlayer;

	void StartTakeDamageOnce (INote note)
	{
		if (!takeDamageisLocking)
		{			
			StartCoroutine(flashToRedAndFadeOutOverTime());
		}
	}

	// Use this for initialization
	IEnumerator Start ()
	{	
		// Miss, pause and play events from the background animation script feed the damage flash
		// and the pause flag.
		bgAnimScript.onMiss += StartTakeDamageOnce;
		bgAnimScript.onPause += BgAnimScript_onPause;
		bgAnimScript.onPlay += BgAnimScript_onPlay;

		mapPlayer = CSingleton<CMapPlayer>.Instance;
		// Overrides the inspector value with the map's bars-per-minute.
		glowFlashFreq = CSingleton<CMapPlayer>.Instance.m_mapAsset.m_barPerMin; // 16 on beat

		// reset glow background default
		Shader.SetGlobalFloat("_LerpToDamageColor", 0);
		
		yield return null;
		ResetParam(OpaqueTunnelSharedMaterial.GetColor("_RimColor"),BGACamera.backgroundColor);
		// wait one frame so OpaqueTunnelSharedMaterial is done.

		OpaqueTunnelSharedMaterial.SetColor("_FogColor", originalFogColor);
		BGACamera.backgroundColor = originalFogColor;

		StartCoroutine(fadeGlobalTintFromBlackToWhite());
	}

	void BgAnimScript_onPlay ()
	{		
		isPausing = false;
	}

	void BgAnimScript_onPause()
	{
		isPausing = true;
	}

	IEnumerator fadeGlobalTintFromBlackToWhite()
	{
		Shader.EnableKeyword("GlobalFinalMultiplyColor_ON");
		Shader.SetGlobalColor("_GlobalFinalMultiplyColor",fadeInFromColor);		
		
		Color originalBackgroundColor = BGACamera.backgroundColor;

		float t = 0;
		// Advancing by ManagedDeltaTime holds the fade while paused; with fadeInTimeInSecond 10,
		// at t = 2.5 the tint is a quarter of the way to white.
		while (t < fadeInTimeInSecond)
		{
			float t01 = t/fadeInTimeInSecond;
			Shader.SetGlobalColor("_GlobalFinalMultiplyColor",Color.Lerp(fadeInFromColor,Color.white,t01));
			BGACamera.backgroundColor = Color.Lerp(fadeInFromColor,originalBackgroundColor,t01);
			t += ManagedDeltaTime;

			yield return null;
		}

		// The loop exits before t01 reaches 1, so the final colour is written directly.
		BGACamera.backgroundColor = originalBackgroundColor;
		Shader.DisableKeyword("GlobalFinalMultiplyColor_ON");
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isPausing)
		{		
			ManagedDeltaTime = Time.deltaTime;
		} else
		{		
			// pausing, no update.
			ManagedDeltaTime = 0;
		}

		// Recomputed from HP every frame: at 75 of 100 HP it is (1 - 0.75) * 2 = 0.5, which gives
		// FOV 95 and speed multiplier 1.125 with the default ranges; at half HP or less it clamps
		// to 1.
		speedLerpPercentage = Mathf.Clamp01((1f - (float)mapPlayer.m_hp / (float)mapPlayer.m_hp_max)*2);
	
		// BGACameraFOVoffset adds the damage flash's zoom on top.
		BGACamera.fieldOfView = Mathf.Lerp(cameraFovMin, cameraFovMax, speedLerpPercentage) + BGACameraFOVoffset;

		cameraMoveLoopScript.originalLoopCycleTime = cameraLoopCycleTime;
	
		cameraMoveLoopScript.speedMultiplier = Mathf.Lerp(cameraMoveSpeedMin, cameraMoveSpeedMax, speedLerpPercentage);

		managedTime += ManagedDeltaTime * glowFlashFreq; // 16 is base on music bar per second
		// Wrapping at 2π keeps the value small and leaves its sine and cosine unchanged; with
		// glowFlashFreq 16 and a 0.02 s frame it advances 0.32 radians.
		managedTime %= (2 * Mathf.PI);
		Shader.SetGlobalFloat("_ManagedTime",managedTime);
	
	}
	
	IEnumerator flashToRedAndFadeOutOverTime()
	{		
		takeDamageisLocking = true;
		// The flag stays true for one frame and is then cleared; if it is set again while the loop
		// runs, the loop stops early and the colours are reset.
		needRestartTakeDamageCoroutine = true;
		yield return null;
		needRestartTakeDamageCoroutine = false;

		float timePassed = 0;
		Shader.EnableKeyword("DamageTexLerp_ON");		

		// The current values are captured as the targets the flash fades back to.
		Color originalRimColor = OpaqueTunnelSharedMaterial.GetColor("_RimColor");
		Color originalCamClearColor = BGACamera.backgroundColor;
		while (timePassed < rimColorRecoverTime && !needRestartTakeDamageCoroutine)
		{
			float t01 = timePassed / rimColorRecoverTime;

			Color newRimColor = Color.Lerp(rimColorOverrideOnTakeDamage, originalRimColor, t01);
			Color newGlowTintColor = Color.Lerp(Color.red, Color.white, t01);
			Color newCamBackgroundColor = Color.Lerp(fogColorOverideOnTakeDamage, originalCamClearColor, t01);

			BGACamera.backgroundColor = newCamBackgroundColor;
			OpaqueTunnelSharedMaterial.SetColor("_RimColor",newRimColor);
			OpaqueTunnelSharedMaterial.SetColor("_FogColor", newCamBackgroundColor);
			Shader.SetGlobalFloat("_LerpToDamageTex",1-t01);
			GlowTunnelSharedMaterial.SetFloat("_LerpToDamageTex", 1 - t01);
			// The zoom pulse grows with danger: a curve value of 1 at speedLerpPercentage 0.5
			// gives 1 * 4 * 1.5 = 6 degrees.
			BGACameraFOVoffset = BGACameraFOVoffsetCurve.Evaluate(t01) * 4 * (speedLerpPercentage + 1);

			timePassed += ManagedDeltaTime;

			yield return null;
		}

		// Restores the exact base values and turns off the damage keyword before releasing the
		// lock.
		ResetParam(originalRimColor, originalCamClearColor);

		takeDamageisLocking = false;
	}

	/// <summary>
	/// Puts the materials, the global shader values and the camera background into their non-damage
	/// state, using the given rim and fog colours.
	/// </summary>
	void ResetParam (Color originalRimColor, Color originalCamClearColor)
	{
		OpaqueTunnelSharedMaterial.SetColor("_RimColor",originalRimColor);
		Shader.SetGlobalFloat("_LerpToDamageTex", 0);
		GlowTunnelSharedMaterial.SetFloat("_LerpToDamageTex", 0);
		BGACamera.backgroundColor = originalCamClearColor;
		OpaqueTunnelSharedMaterial.SetColor("_FogColor", originalCamClearColor);
		OpaqueTunnelSharedMaterial.DisableKeyword("DamageTexLerp_ON");
		Shader.DisableKeyword("DamageTexLerp_ON");
	}

	// remaining HP
	// o = full HP
	// 1= blanks
	public void SetHPpercentage(float value)
	{
		speedLerpPercentage = value; // bypass for now
	}

	float BGACameraFOVoffset;
	// when miss the beat; camera FOV increase a little to show user is missing the beat LOL
	public AnimationCurve BGACameraFOVoffsetCurve;
}
