/*
 * Hosts the prize sequence over a blurred background. StartNow adds and configures a
 * C4CameraPauseCacheBlur on cameraToBlur, instantiates the prize prefab, and after one
 * end-of-frame gives the controller its mode, its prize data and the blurred camera's depth.
 * Controller events are relayed outward, and a Gold pick briefly darkens the blur tint.
 * Confirmation calls SetBlurCacheEnable(false), and the final event destroys the blur component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C4_RandomPrizeAfterEventPlayMasterManager : MonoBehaviour {

    [Header("User setting")]
    public Camera cameraToBlur;//Cam to add blur, actual prefab rendering on another empty cam

    public C4_RandomPrizeAfterEventPlayController.PrizeMode prizeMode =
        C4_RandomPrizeAfterEventPlayController.PrizeMode.ThreeChooseOne;

    public C4_RandomPrizeAfterEventPlayController.PrizeInfo clickedPrize;
    public C4_RandomPrizeAfterEventPlayController.PrizeInfo discardedPrizeA;
    public C4_RandomPrizeAfterEventPlayController.PrizeInfo discardedPrizeB;

    [Header("Internal")]
    public GameObject randomPrizePrefab;

    public System.Action ActionOnPrizeShowed;
    public System.Action ActionOnAnyPrizeButtonClicked;
    public System.Action ActionBeforeFinalDestroy;

    public Color goldenPrizeDarkenColor = new Color(0.25f, 0.25f, 0.25f);
    public float golddenPrizeDarkenFadeOutTime = 0.6f;

    // un-exposed field
    GameObject spawnedRandomPrizePrefab;
    C4CameraPauseCacheBlur camBlurScript;
    C4_RandomPrizeAfterEventPlayController randomPrizeController;

    public void StartNow() {
        StartCoroutine(startNowNextFrame());
    }


    IEnumerator startNowNextFrame() {
        camBlurScript = cameraToBlur.gameObject.AddComponent<C4CameraPauseCacheBlur>();
        camBlurScript.totalBlurFrameNum = 60;
        camBlurScript.memoryMBAllocateToCache = 0.025f;
        camBlurScript.targetAspect = calculateGoodAspectRatio();
        camBlurScript.shouldLogDebugMessage = false;
        camBlurScript.correctToTargetAspect = true;
        camBlurScript.fadeOutDuration = 0.66f;
        camBlurScript.SetBlurCacheEnable(true);
        
        //Camera should not be taking blur as it's currently taking it
        spawnedRandomPrizePrefab = Instantiate(randomPrizePrefab);

        yield return new WaitForEndOfFrame();

        randomPrizeController = spawnedRandomPrizePrefab.GetComponentInChildren<C4_RandomPrizeAfterEventPlayController>();

        randomPrizeController.SetPrizeMode(prizeMode);
        randomPrizeController.SetPrizeInfos(clickedPrize, discardedPrizeA, discardedPrizeB);
        randomPrizeController.StartNow(cameraToBlur.depth);
        randomPrizeController.onAllFinished += resetCamera;
        randomPrizeController.onConfirmQuit += FadeOutNow;
        randomPrizeController.actionOnAnyPrizeButtonClick += actionOnAnyPrizeButtonClicked;
        randomPrizeController.actionOnPrizeShow += actionOnPrizeShowed;
        // This adds whatever ActionBeforeFinalDestroy holds right now, so handlers added to it
        // later are not called. The other two actions are read through wrappers at call time.
        randomPrizeController.onAllFinished += ActionBeforeFinalDestroy;
    }

    float calculateGoodAspectRatio() {
        //finalAspect tell us the final aspect that don't sheer
        float normalAspect = 16f / 9f;
        float panelAspect = (float)Screen.width / (float)Screen.height;

        float panelAspectCompareToNormal = normalAspect / panelAspect;
        float finalAspect = normalAspect * panelAspectCompareToNormal;

        return finalAspect;
    }

    void actionOnPrizeShowed() {
        if (ActionOnPrizeShowed != null)
            ActionOnPrizeShowed();        
    }

    void actionOnAnyPrizeButtonClicked() {

        if (ActionOnAnyPrizeButtonClicked != null)
            ActionOnAnyPrizeButtonClicked();

        // Checks the configured clickedPrize, which is the PrizeInfo handed to the controller as
        // the selected one.
        if (clickedPrize.prizeGlowColor == C4_RandomPrizeAfterEventPlayController.PrizeGlowColor.Gold) {
            //darken BG            
            StartCoroutine(darkenBGThenFadeBackToNormal());
        }
    }

    IEnumerator darkenBGThenFadeBackToNormal() {
        // Starts at goldenPrizeDarkenColor and returns to the tint cached at the start over
        // golddenPrizeDarkenFadeOutTime seconds of Time.time. Color.Lerp clamps t, and the exact
        // original tint is restored afterwards.
        float startTime = Time.time;
        Color originalColor = camBlurScript.finalPauseColorTint;

        float t = 0;
        while (t < 1f) {
            t = (Time.time - startTime) / golddenPrizeDarkenFadeOutTime;
            camBlurScript.finalPauseColorTint = Color.Lerp(goldenPrizeDarkenColor, originalColor, t);
            yield return null;
        }
        camBlurScript.finalPauseColorTint = originalColor;
    }

    void resetCamera() {
        // Runs on onAllFinished, just before the prize prefab destroys itself, so the blur
        // component added in startNowNextFrame is removed.
        Destroy(camBlurScript);
    }

    void FadeOutNow() {
        //blur camera will fadeout
        camBlurScript.SetBlurCacheEnable(false);
    }
}
