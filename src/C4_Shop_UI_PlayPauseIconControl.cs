/*
 * Shows the pause icon while this object's audio player is sounding and the play icon otherwise.
 * It polls AudioSource.isPlaying each frame and changes the renderers only when that value
 * changes.
 */
using UnityEngine;

public class C4_Shop_UI_PlayPauseIconControl : MonoBehaviour
{
	public SpriteRenderer playIcon;
	public SpriteRenderer pauseIcon;
	
	private AudioSource audioSource;
	private bool isPlaying;
	
	// Use this for initialization
	void Start ()
	{
		audioSource = GetComponent<C4_Shop_UI_AudioPlayer>().AudioSource;
		UpdateIcon();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateIcon();
	}
	
	private void UpdateIcon()
	{
		bool valueToCompare = audioSource.isPlaying;
		if (isPlaying != valueToCompare)
		{
			isPlaying = valueToCompare;
			pauseIcon.enabled = isPlaying;
			playIcon.enabled = !isPlaying;
		}
	}
}
