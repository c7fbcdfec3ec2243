/*
 * Plays an Animation clip at a chosen frame rate. The clip is held at speed 0 and its time is
 * snapped down to whole frame steps each Update. Each frame's unsnapped play time is also
 * published through onNextFrame.
 */
using UnityEngine;

public class C4PlayAnimationAtFrameRateStepped : MonoBehaviour {

	public Animation targetClip;
	
	public string ClipName;
	public int targetFrameRate = 24;
	public float speed = 1;
	public float playTimeOffset;
	
	public bool debugLogPlayTime;
	
	public System.Action<float> onNextFrame;
	
	[HideInInspector]
	public float startTime = -1;
	[HideInInspector]
	public float currentTime = -1;
	float stepTime = -1;
	
	
	void Start () {
		startTime = Time.time;
		currentTime = startTime;
	}
	
	public void SetDisable (bool set) {
		enabled = !set;
	}
	
	
	
	// Update is called once per frame
	void Update () {
		// Recomputed every frame, so targetFrameRate can be changed at runtime, for example by
		// C4ControlAnimationFrameRate.
		stepTime = 1.0f / targetFrameRate;
		
		// Advances by scaled deltaTime: a speed of 2 plays twice as fast, and 0 freezes the clip.
		currentTime += Time.deltaTime * speed;
		float currentMomementTime = currentTime - startTime + playTimeOffset;
		
		
		if(onNextFrame != null){
			onNextFrame( currentMomementTime );
		}
		
		
		// Example: at 24 fps the step is about 0.0417 s, so a play time of 0.1 gives step 2 and
		// the clip time is set to about 0.0833.
		int currentStep = ( (int)(currentMomementTime/stepTime) );
		float animSetTime = currentStep * stepTime;
		
		
		targetClip[ClipName].time = animSetTime;
			// Speed 0 keeps the clip from advancing by itself between these writes of its time.
			targetClip[ClipName].speed = 0;
		targetClip.Play(ClipName);
	}
}
