/*
 * Passes shop-wide control to a fixed set of audio players: it returns to the background music
 * when any of them is playing, and it sets whether pressing them scrolls the page.
 */
using UnityEngine;

public class C4_ShopUI_AudioPlayersHolder : MonoBehaviour
{
	public C4_Shop_UI_AudioPlayer[] audioPlayers;

	public void TurnOffAddAudio()
	{
		foreach (C4_Shop_UI_AudioPlayer player in audioPlayers)
		{
			if (player.AudioSource.isPlaying)
			{
				CSingleton<C4_Shop_UI_AudioManager>.Instance.StopAllAudioPlayerAndContinueBGM();
			}
		}
	}
	public void SetScrollable(bool scrollable)
	{
		foreach (C4_Shop_UI_AudioPlayer player in audioPlayers)
		{
			player.scrollable = scrollable;
		}
	}
}
