/*
 * Enables a scene's two stepped animators and turns the camera blur cache off on CMP_BGAnim play
 * events. Pause events reverse both.
 */
using UnityEngine;

public class BGA_SpecialLiveController : MonoBehaviour {
    public CMP_BGAnim bgAnimScript;
    public C4PlayAnimationAtFrameRateStepped fps24AnimScript;
    public C4PlayAnimationAtFrameRateStepped additional;

    public C4CameraPauseCacheBlur c4BlurCamScript;

    bool firstPlay = true;

    public string animationName = "BGA_SpecialLiveAdditional";

    private void Start()
    {
        bgAnimScript.onPause += BgAnimScript_onPause;
        bgAnimScript.onPlay += BgAnimScript_onPlay;

        // Disabling here keeps both animators still until the first play event, whatever their
        // inspector state.
        fps24AnimScript.enabled = false;
        additional.enabled = false;
    }

    private void BgAnimScript_onPlay()
    {
        fps24AnimScript.enabled = true;
        additional.enabled = true;

        c4BlurCamScript.SetBlurCacheEnable(false);

    }

    private void BgAnimScript_onPause()
    {
        fps24AnimScript.enabled = false;
        additional.enabled = false;

        c4BlurCamScript.SetBlurCacheEnable(true);
    }
}
