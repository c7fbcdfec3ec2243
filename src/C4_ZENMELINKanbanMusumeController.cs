/*
 * Animates a character drawn as three layered meshes for body, eye and mouth. FadeInNow plays the
 * animator's fade-in and stores target poses, which OnInitFinished_StartChange later copies into
 * the public controls. Update watches eyeControl, mouthControl and bodyControl; when one changes,
 * it starts a coroutine that cross-fades that mesh from the previous pose's texture to the new
 * one. Update also pushes alpha and colour values to all three materials. FadeOutNow closes every
 * pose and plays the shutdown animation.
 */
using UnityEngine;
using System.Collections;

public class C4_ZENMELINKanbanMusumeController : MonoBehaviour
{
	public void FadeInNow(InitPreset initMode = InitPreset.None)
	{
		// Presets only choose arguments for the overload below; noticePage picks full or half-open
		// eyes with equal odds.
		switch (initMode)
		{
			case InitPreset.None:
				FadeInNow(false, EyeControl.Close, MouthControl.Close, BodyControl.HandsDown);
				break;
			case InitPreset.noticePage:
				
				FadeInNow(false, UnityEngine.Random.value < 0.5f ? EyeControl.FullOpen : EyeControl.HalfOpen, MouthControl.HalfOpen, BodyControl.LeftHandUp);
				break;
			case InitPreset.eventPage:

				FadeInNow(true, EyeControl.LookAtMonitor,MouthControl.FullOpen, BodyControl.BothHandUp);
				break;
		}
	}

	public void FadeInNow(bool shouldShowMonitorWhenFadeIn = false, EyeControl switchToEyeAfterFadeIn = EyeControl.Close, MouthControl switchToMouthAfterFadeIn = MouthControl.Close, BodyControl switchToBodyAfterFadeIn = BodyControl.HandsDown)
	{				
		// The root is activated before the running check, so a rejected call still shows it.
		renderer_Root.SetActive(true);


		// stillRunning stays true until FadeOutNow clears it, so a second fade-in is refused.
		if (!stillRunning)
		{
			stillRunning = true;
		} else
		{
			Debug.LogWarning("Call FadeInNow() while KanbanMusume still running, abort call. Please call FadeOutNow() if you want to shutdown kanbanMusume", this);
			return;
		}
				
		// Starts from closed poses; if the previous poses were different, the next Update
		// cross-fades to these.
		eyeControl = 		EyeControl.Close;
		mouthControl = 		MouthControl.Close;
		bodyControl = 		BodyControl.HandsDown;

		// Held here until OnInitFinished_StartChange copies them into the live controls.
		this.switchToBodyAfterFadeIn = switchToBodyAfterFadeIn;
		this.switchToEyeAfterFadeIn = switchToEyeAfterFadeIn;
		this.switchToMouthAfterFadeIn = switchToMouthAfterFadeIn;

		kanbanAnimator.Play("init_fadein");
		if (shouldShowMonitorWhenFadeIn)
		{
			kanbanAnimator.Play("Monitor_init");
			// Remembered so that FadeOutNow also plays the monitor shutdown.
			monitorAlreadyShown = shouldShowMonitorWhenFadeIn;

		}
	}

	/// <summary>
	/// There is no running check here, so a call in any state plays shutdown_fadeout.
	/// </summary>
	public void FadeOutNow()
	{
		eyeControl = 		EyeControl.Close;
		mouthControl = 		MouthControl.Close;
		bodyControl = 		BodyControl.HandsDown;

		kanbanAnimator.Play("shutdown_fadeout");
		if (monitorAlreadyShown)
		{
			kanbanAnimator.Play("shutdown_monitor");
			monitorAlreadyShown = false;
		}

		stillRunning = false;
	}

	[Header("User editable")]
	public EyeControl 	eyeControl;
	public MouthControl mouthControl;
	public BodyControl 	bodyControl;

	[Range(0.01f,4)]
	public float crossFadeSpeed = 1;

	/// <summary>
	/// The poses seen last frame; each cross-fade takes its outgoing texture from these.
	/// </summary>
	EyeControl 	_lastFrameEyeControl;
	MouthControl _lastFrameMouthControl;
	BodyControl _lastFrameBodyControl;

	bool stillRunning = false;

	EyeControl switchToEyeAfterFadeIn;
	MouthControl switchToMouthAfterFadeIn;
	BodyControl switchToBodyAfterFadeIn;
	
	bool monitorAlreadyShown = false;


	[Range(0,1)]
	[Header("internal")]
	public float overrallAlphaControl;
	[Range(0,1)]
	public float overrallColorLerp;

	public GameObject rendererRoot;

	public MeshRenderer bodyRenderer;
	public MeshRenderer eyeRenderer;
	public MeshRenderer mouthRenderer;

	public Texture2D eye_close;
	public Texture2D eye_halfOpen;
	public Texture2D eye_fullOpen;
	public Texture2D eye_lookAtMonitor;
	public Texture2D mouth_close;
	public Texture2D mouth_halfopen;
	public Texture2D mouth_fullOpen;
	public Texture2D body_handsDown;
	public Texture2D body_leftHandUp;
	public Texture2D body_bothHandUp;

	public Animator kanbanAnimator;
	public GameObject renderer_Root;

	void Update()
	{
		// Enum fields start at their first value, so the first Update starts no fade unless a
		// control has been set to something else.
		if (_lastFrameEyeControl != eyeControl)
		{
			CrossFadeToEye(eyeControl);
		}

		if (_lastFrameMouthControl != mouthControl)
		{
			CrossFadeToMouth(mouthControl);
		}

		if (_lastFrameBodyControl != bodyControl)
		{
			CrossFadeToBody(bodyControl);
		}

		// Recorded only after the cross-fades, because CrossFadeTo* read these as the outgoing
		// pose.
		_lastFrameEyeControl = eyeControl;
		_lastFrameMouthControl = mouthControl;
		_lastFrameBodyControl = bodyControl;


		// Renderer.material gives each renderer its own material instance, so these writes do not
		// touch other objects that use the same asset.
		bodyRenderer.material.SetFloat("_FinalAlphaMultiply", overrallAlphaControl);
		// Eye and mouth fade far faster than the body: at an overall alpha of 0.9 they get 0.9^16
		// ≈ 0.185, and at 0.5 about 0.000015.
		eyeRenderer.material.SetFloat("_FinalAlphaMultiply", Mathf.Pow(overrallAlphaControl, 16)); //eye is 4 time darker then body
		mouthRenderer.material.SetFloat("_FinalAlphaMultiply",Mathf.Pow( overrallAlphaControl,16));

		bodyRenderer.material.SetFloat("_LerpColorT",overrallColorLerp);
		eyeRenderer.material.SetFloat("_LerpColorT", overrallColorLerp);
		mouthRenderer.material.SetFloat("_LerpColorT", overrallColorLerp);

	}

	/// <summary>
	/// Maps last frame's eye value and the new one to textures; a value outside the enum throws
	/// NotImplementedException.
	/// </summary>
	private void CrossFadeToEye(EyeControl enabledEye)
	{
		Texture2D fromTex;

		switch (_lastFrameEyeControl)
		{
			case EyeControl.Close:

				fromTex = eye_close;
				break;

			case EyeControl.HalfOpen:
				fromTex = eye_halfOpen;
				break;
			case EyeControl.FullOpen:

				fromTex = eye_fullOpen;
				break;
			case EyeControl.LookAtMonitor:
			
				fromTex = eye_lookAtMonitor;
				break;
			default:
				throw new System.NotImplementedException();
		}


		Texture2D toTex;
		switch (enabledEye)
		{
			case EyeControl.Close:

				toTex = eye_close;
				break;

			case EyeControl.HalfOpen:

				toTex = eye_halfOpen;
				break;
			case EyeControl.FullOpen:

				toTex = eye_fullOpen;
				break;
			case EyeControl.LookAtMonitor:
			
			
				toTex = eye_lookAtMonitor;
				break;
			default:
				throw new System.NotImplementedException();

		}

		StartCoroutine(meshRendererCrossFade(eyeRenderer, fromTex, toTex));
	}

	/// <summary>
	/// Same mapping as the eye version, for the three mouth poses.
	/// </summary>
	private void CrossFadeToMouth(MouthControl enabledMouth)
	{
		Texture2D fromTex;

		switch (_lastFrameMouthControl)
		{
			case MouthControl.Close:

				fromTex = mouth_close;
				break;

			case MouthControl.HalfOpen:
				fromTex = mouth_halfopen;
				break;
			case MouthControl.FullOpen:

				fromTex = mouth_fullOpen;
				break;

			default:
				throw new System.NotImplementedException();
		}


		Texture2D toTex;
		switch (enabledMouth)
		{
			case MouthControl.Close:

				toTex = mouth_close;
				break;

			case MouthControl.HalfOpen:

				toTex = mouth_halfopen;
				break;
			case MouthControl.FullOpen:

				toTex = mouth_fullOpen;
				break;

			default:
				throw new System.NotImplementedException();

		}

		StartCoroutine(meshRendererCrossFade(mouthRenderer, fromTex, toTex));
	}

	/// <summary>
	/// Same mapping for the three body poses.
	/// </summary>
	private void CrossFadeToBody(BodyControl enabledBody)
	{
		Texture2D fromTex;

		switch (_lastFrameBodyControl)
		{
			case BodyControl.HandsDown:

				fromTex = body_handsDown;
				break;

			case BodyControl.LeftHandUp:
				fromTex = body_leftHandUp;
				break;
			case BodyControl.BothHandUp:

				fromTex = body_bothHandUp;
				break;

			default:
				throw new System.NotImplementedException();
		}


		Texture2D toTex;
		switch (enabledBody)
		{
			case BodyControl.HandsDown:

				toTex = body_handsDown;
				break;

			case BodyControl.LeftHandUp:

				toTex = body_leftHandUp;
				break;
			case BodyControl.BothHandUp:

				toTex = body_bothHandUp;
				break;

			default:
				throw new System.NotImplementedException();

		}

		StartCoroutine(meshRendererCrossFade(bodyRenderer, fromTex, toTex));
	}
	
	public enum EyeControl
	{
		Close,
		HalfOpen,
		FullOpen,
		LookAtMonitor
	}

	public enum MouthControl
	{
		Close,
		HalfOpen,
		FullOpen
	}

	public enum BodyControl
	{
		HandsDown,
		LeftHandUp,
		BothHandUp
	}

	public enum InitPreset
	{
		None,
		noticePage,
		eventPage
	}

	/// <summary>
	/// t follows the time elapsed since the coroutine began. Overlapping fades on one renderer both
	/// write _LerpT.
	/// </summary>
	IEnumerator meshRendererCrossFade(MeshRenderer target, Texture2D from, Texture2D to)
	{
		float t = 0;

		// Both textures and _LerpT are set first, so the fade starts from the outgoing pose.
		target.material.SetTexture("_FromTex", from);
		target.material.SetTexture("_ToTex", to);
		target.material.SetFloat("_LerpT", 0);

		float currentTime = Time.time;
		while (t < 1)
		{
			float deltaTime = Time.time - currentTime;
			// With crossFadeSpeed 2, t reaches 1 after 0.5 s of Time.time.
			t = crossFadeSpeed * deltaTime;
			target.material.SetFloat("_LerpT",t);

			yield return null;
		}

		// The last write in the loop can go above 1, for example 1.03, so the end value is pinned
		// to 1.
		target.material.SetFloat("_LerpT", 1);
	  
	}

	private void OnInitFinished_StartChange()
	{
		// Setting the controls here makes the next Update cross-fade from the closed poses to the
		// stored targets.
		eyeControl = 		switchToEyeAfterFadeIn;
		mouthControl = 		switchToMouthAfterFadeIn;
		bodyControl = 		switchToBodyAfterFadeIn;

	}
	
	private void OnShutDownFinished_DisableRenderer()
	{
		renderer_Root.SetActive(false);
	}
	
	private void SwitchEyeTo(EyeControl newEye)
	{
		// Only sets the control; Update performs the cross-fade.
		this.eyeControl = newEye;
	}

	private void SwitchMouthTo(MouthControl newMouth)
	{
		this.mouthControl = newMouth;
	}

	private void SwitchBodyTo(BodyControl newBody)
	{
		this.bodyControl = newBody;
	}

}
