/*
 * Mirrors CMP_BGAnim play and pause onto an Animator's enabled state. The camera blur cache is
 * switched on while paused and off while playing.
 */
using UnityEngine;

public class BGA_WorldConnectController : MonoBehaviour {
    public CMP_BGAnim CMP_BGAnim;

    public Animator animationPlayScript;

    public C4CameraPauseCacheBlur camBlurScript;

    private void Start()
    {
        CMP_BGAnim.onPause += OnPause;
        CMP_BGAnim.onPlay += OnPlay;
    }

    private void OnPlay()
    {
        camBlurScript.SetBlurCacheEnable(false);
        animationPlayScript.enabled = true;
    }

    private void OnPause()
    {
        camBlurScript.SetBlurCacheEnable(true);
        animationPlayScript.enabled = false;
    }
}
