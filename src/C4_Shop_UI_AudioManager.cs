/*
 * Keeps the shop's background music looping and holds a list of song players. Starting a song
 * stops every registered player and switches the backdrop to that song's cover. Since every audio
 * player subscribes itself in Start, the registered players include the background one. Returning
 * to the BGM stops them all, restores the default cover and unpauses the background track.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C4_Shop_UI_AudioManager : CSingleton<C4_Shop_UI_AudioManager>
{
    public C4_Shop_UI_AudioPlayer backgroundAudioPlayer;
    public AudioClip BGM;
    private List<C4_Shop_UI_AudioPlayer> musicPlayerList = new List<C4_Shop_UI_AudioPlayer>();

    void Start()
    {
        // Continue makes SmartStop pause the background track instead of stopping and unloading
        // it, so UnPause later resumes where it left off.
        backgroundAudioPlayer.RestartOption = C4_Shop_UI_AudioPlayer.RestartType.Continue;
        backgroundAudioPlayer.AudioSource.clip = BGM;
        backgroundAudioPlayer.Play();
    }

    /// <summary>
    /// A duplicate is logged and skipped, so each player is stopped once per stopAllAudioPlayers.
    /// </summary>
    public void SubscribeMusicPlayer(C4_Shop_UI_AudioPlayer audioPlayer)
    {
        if (!musicPlayerList.Contains(audioPlayer))
        {
            musicPlayerList.Add(audioPlayer);
        }
        else
        {
            Debug.Log(audioPlayer + "already in list, ignore subscribe");
        }
    }

    public void StopAllAudioPlayerAndPlay(C4_Shop_UI_AudioPlayer musicPlayer)
    {
        C4_ShopUI_BGCoverManager.Instance.SwitchTo(musicPlayer.BGCoverSpriteID);
        stopAllAudioPlayers();
        musicPlayer.SmartPlay();
    }
    public void StopAllAudioPlayerAndContinueBGM()
    {
        C4_ShopUI_BGCoverManager.Instance.SwitchBackToDefaultShopCover();
        stopAllAudioPlayers();
        backgroundAudioPlayer.UnPause();
        if (!backgroundAudioPlayer.AudioSource.isPlaying)
        {
            backgroundAudioPlayer.AudioSource.volume = 0;
            StartCoroutine(fadeinAudio(backgroundAudioPlayer.AudioSource));
        }
    }
    private void stopAllAudioPlayers()
    {
        foreach (C4_Shop_UI_AudioPlayer musicPlayer in musicPlayerList)
        {
            musicPlayer.SmartStop();
        }
    }
    /// <summary>
    /// Adds 0.2 per second, so from 0 it reaches full volume in about 5 seconds. The last step can
    /// overshoot 1, so volume is set to exactly 1 afterwards.
    /// </summary>
    IEnumerator fadeinAudio(AudioSource audioSource)
    {
        while(audioSource.volume < 1)
        {
            audioSource.volume += Time.deltaTime * 0.2f;
            yield return null;
        }
        audioSource.volume = 1;
    }
}
