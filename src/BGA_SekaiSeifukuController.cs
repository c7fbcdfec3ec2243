/*
 * Pauses and resumes a scene's two stepped animations and its countdown clock from CMP_BGAnim play
 * and pause events. It also switches the camera blur cache on while paused and off while playing.
 */
using UnityEngine;

public class BGA_SekaiSeifukuController : MonoBehaviour {
    public CMP_BGAnim CMP_BGAnim;

    public C4PlayAnimationAtFrameRateStepped animationPlayScript;
    public C4PlayAnimationAtFrameRateStepped additionalAnim;

    public C4CameraPauseCacheBlur camBlurScript;

    public ZENMELIN_BGAWorldDominationClockTextMesh clockScript;

    private void Start()
    {
        // Handlers are attached only here, so all four references must be assigned before Start
        // runs.
        CMP_BGAnim.onPause += OnPause;
        CMP_BGAnim.onPlay += OnPlay;
    }

    private void OnPlay()
    {
        camBlurScript.SetBlurCacheEnable(false);
        clockScript.shouldUpdateTime = true;
        animationPlayScript.enabled = true;
        additionalAnim.enabled = true;
    }

    private void OnPause()
    {
        camBlurScript.SetBlurCacheEnable(true);
        clockScript.shouldUpdateTime = false;
        animationPlayScript.enabled = false;
        additionalAnim.enabled = false;
    }
}
