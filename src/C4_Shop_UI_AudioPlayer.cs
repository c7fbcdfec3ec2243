/*
 * A clickable song player that loads its clip by ID when first played and either restarts or
 * resumes it, as RestartOption says. A click toggles playback through the audio manager, which
 * first stops every registered player. Press and release are passed on to the page scroller unless
 * scrollable is false. A direct Stop or Pause also changes RestartOption, so it sets the mode that
 * the next SmartPlay and SmartStop use.
 */
using UnityEngine;
using System.Collections;

public class C4_Shop_UI_AudioPlayer : C4_ClickHoldEvent
{
    public enum RestartType
    {
        Restart,    //resart means clip goes from beginning
        Continue    //continue means pause and un-pause. In this case resource need not be released
    }
    #region public inspector variables
    public RestartType RestartOption;
    public string AudioClipID;
    public string BGCoverSpriteID;
    #endregion
    #region public variables
    /// <summary>
    /// Created in Awake, so other components should read it in Start or later.
    /// </summary>
    public AudioSource AudioSource { get; private set; }
    #endregion
    #region private data member
    /// <summary>
    /// The wanted state, not the AudioSource's real state. loadAudioThenPlay checks it after
    /// loading, so a Stop or Pause during the load keeps the clip from starting.
    /// </summary>
    private bool isPlaying;
    #endregion

    public bool scrollable = true;
    #region public methods
    public void SmartPlay()
    {
        switch (RestartOption)
        {
            case RestartType.Restart:
                Play();
                break;
            case RestartType.Continue:
                UnPause();
                break;
            default:
                break;
        }
    }
    public void SmartStop()
    {
        switch (RestartOption)
        {
            case RestartType.Restart:
                Stop();
                break;
            case RestartType.Continue:
                Pause();
                break;
            default:
                break;
        }
    }

    public void Play()
    {
        isPlaying = true;
        // If the source is already playing, only the flag is set.
        if (!AudioSource.isPlaying)
        {
            //eventually calls AudioSource.Play(), unless stopped while the clip loads
            StartCoroutine(loadAudioThenPlay());
        }
        //this place cannot call AudioSource.Play() directly because AudioSource.clip is not loaded yet
    }
    private IEnumerator loadAudioThenPlay()
    {
        // Loads only when no clip is assigned and the ID is not the background one, whose clip the
        // audio manager assigns directly.
        if (!AudioSource.clip
            && !string.Equals(AudioClipID, "Shop_Background"))
        {
            Debug.Log("Start load: " + AudioClipID);
            CLoadPkgMgr.CLoadPkgAsynOp<AudioClip> acload = new CLoadPkgMgr.CLoadPkgAsynOp<AudioClip>();
            // Waits for the asynchronous package load, then takes the clip from acload.obj.
            yield return acload.getAsyn(AudioClipID, false);
            AudioSource.clip = acload.obj;
        }
        if (isPlaying)
        {
            AudioSource.Play();
        }
    }
    public void Stop()
    {
        isPlaying = false;
        // Forces Restart, so the next SmartPlay plays from the start, because the clip is released
        // below.
        RestartOption = RestartType.Restart;
        // With no clip loaded there is nothing to stop or unload.
        if (!AudioSource.clip)
        {
            return;
        }
        AudioSource.Stop();
        // The background clip is kept. Any other named clip is detached and its package unloaded,
        // so a later Play goes through loadAudioThenPlay again.
        if (!string.IsNullOrEmpty(AudioClipID)
            && !string.Equals(AudioClipID, "Shop_Background"))
        {
            AudioSource.clip = null;
            Debug.Log("stop but not unload: " + AudioClipID);
            CLoadPkgMgr.UnloadLoadPkg(AudioClipID);
        }
    }
    public void UnPause()
    {
        isPlaying = true;
        AudioSource.UnPause();
    }
    public void Pause()
    {
        isPlaying = false;
        // Keeps the clip loaded, so SmartPlay can resume at the same point with UnPause.
        RestartOption = RestartType.Continue;
        AudioSource.Pause();
    }

    #endregion
    #region unity engine methods
    // Use this for initialization
    void Awake()
    {
        AudioSource = gameObject.AddComponent<AudioSource>();
        AudioSource.loop = true;
        AudioSource.playOnAwake = false;
    }
    private void Start()
    {
        CSingleton<C4_Shop_UI_AudioManager>.Instance.SubscribeMusicPlayer(this);
    }
    #endregion

    #region overriding Click events
    /// <summary>
    /// Toggles from the flag, not from the AudioSource. True asks the manager to stop all players
    /// and then play this one, and false returns to the background music.
    /// </summary>
    protected override void onClick()
    {
        isPlaying = !isPlaying;
        if (isPlaying)
        {
            CSingleton<C4_Shop_UI_AudioManager>.Instance.StopAllAudioPlayerAndPlay(this);
        }
        else
        {
            CSingleton<C4_Shop_UI_AudioManager>.Instance.StopAllAudioPlayerAndContinueBGM();
        }
    }
    protected override void onHolding()
    {
    }
    /// <summary>
    /// Press and release start and end scrolling of the active page, so dragging over a player
    /// still scrolls it. A hold ending also ends the scroll.
    /// </summary>
    protected override void onUnityMouseDown()
    {
		if (scrollable)
		{
        	CSingleton<C4_ShopUI_ScrollWhenBlockerHolding>.Instance.StartScroll();
		}
    }
    protected override void onUnityMouseUp()
    {
		if (scrollable)
		{
        	CSingleton<C4_ShopUI_ScrollWhenBlockerHolding>.Instance.EndScroll();
		}
    }
    protected override void onHoldEnd()
    {
		if (scrollable)
		{
        	CSingleton<C4_ShopUI_ScrollWhenBlockerHolding>.Instance.EndScroll();
		}
    }
    #endregion
}
