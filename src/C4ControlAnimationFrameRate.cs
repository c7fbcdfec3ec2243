/*
 * Switches a stepped animation player's frame rate according to play time. The player reports each
 * frame's play time through its onNextFrame callback. Every Update, the first event whose time
 * window contains that time sets the rate; if no window matches, defaultFrameRate applies.
 */
using UnityEngine;

public class C4ControlAnimationFrameRate : MonoBehaviour {

	
	
	
	[System.Serializable]
	public class FpsChangeEventData{
		public float startTime;
		public float duration;
		public int toFps;
	}
	
	public FpsChangeEventData[] events;
	public C4PlayAnimationAtFrameRateStepped steppedAnimationPlayScript; 
	public int defaultFrameRate = 60;
	
	/// <summary>
	/// Stays -1 until the first callback, so no event that starts at 0 or later can match before
	/// the player has run.
	/// </summary>
	float currentPlayTime = -1;
	
	
	void Start () {
		steppedAnimationPlayScript.onNextFrame += updatePlayTime;
	}
	
	void updatePlayTime(float newPlayTime){
		currentPlayTime = newPlayTime;
	}
	
	// Update is called once per frame
	void Update () {
		
		for (int i = 0; i < events.Length; i++) {
			
			// Both bounds are inclusive; when windows overlap, the earlier entry in the array
			// wins.
			if( isWithIn(currentPlayTime, events[i].startTime, events[i].startTime + events[i].duration) ){
				steppedAnimationPlayScript.targetFrameRate = events[i].toFps;
				return;
			}
			
		}
		steppedAnimationPlayScript.targetFrameRate = defaultFrameRate;
	}
	
	bool isWithIn(float target, float start, float end){
		return target >= start && target <= end;
	}
}
