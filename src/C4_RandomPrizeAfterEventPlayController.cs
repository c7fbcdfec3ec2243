/*
 * Runs a one-shot prize reveal. The manager instantiates it, then calls SetPrizeMode,
 * SetPrizeInfos and StartNow, which starts the fade-in behind a camera kept off for a few frames.
 * Start waits 0.7 s before hooking the three click colliders. The first click runs
 * actionToAnyButtonClick, which starts timed coroutines and then lets the side-specific handler
 * swap holders using the positions it captured. Confirming fades everything out, raises
 * onConfirmQuit at once and onAllFinished a second later, then destroys this GameObject; isEpic,
 * set from the selected prize, gates the particle effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C4_RandomPrizeAfterEventPlayController : MonoBehaviour {

    //--------public-----------
    [System.Serializable]
    public class PrizeInfo {
        public Sprite prizeSprite;
        public PrizeGlowColor prizeGlowColor;
    }

    public enum PrizeGlowColor {
        Cyan, Gold
    }

    public enum PrizeMode {
        ThreeChooseOne, OneAndOnlyOne
    }
 
    /// <summary>
    /// Callbacks for the owner: actionOnAnyPrizeButtonClick fires on the first prize click,
    /// actionOnPrizeShow 1.8 s later when the prize grows, onConfirmQuit when the player confirms,
    /// and onAllFinished one second after that, just before this object is destroyed.
    /// </summary>
    public System.Action actionOnAnyPrizeButtonClick;
    public System.Action actionOnPrizeShow;
    public System.Action onAllFinished;
    public System.Action onConfirmQuit;

    public float moveSpeed = 1f;
    public float fadeOutSpeed = 1f;
    public float totalMoveTime = 1f;
    /// <summary>
    /// Seconds over which both discarded prizes fade to transparent, starting 1.7 s after the
    /// click.
    /// </summary>
    public float discardedPrizeFadeOutTime = 0.66f;

    //-------------------------- internal field-------------------

    [Header("internal")]

    //Camera
    public Camera randomPriceCamera;

    //Animator control
    public Animator platformAnimator;
    public Animator playerClicked;
    public Animator playerNotClicked01;
    public Animator playerNotClicked02;

    //Holders, subobject
    public C4_RandomPrizeClickableCollider leftClickScript;
    public C4_RandomPrizeClickableCollider middleClickScript;
    public C4_RandomPrizeClickableCollider rightClickScript;

    //Animation curve
    public GameObject leftHolder;
    public GameObject midHolder;
    public GameObject rightHolder;
    public MeshRenderer[] ringEffectsToFadeOut;
    public AnimationCurve moveClickedToCenterCurve;

    //Reveal prize:
    public SpriteRenderer selectedPrize;
    public SpriteRenderer discardedPrizeA;
    public SpriteRenderer discardedPrizeB;

    //final fade and quit
    public C4_RandomPrizeClickableCollider fullScreenConfirmArea;

    //---------------------- public method-------------------
    public void SetPrizeMode(PrizeMode newPrizeMode) {
        // OneAndOnlyOne hides the side holders and leaves only the middle one; any enum value
        // outside the two cases throws before a holder is touched.
        bool isThreeChooseOne;
        switch (newPrizeMode) {
            case PrizeMode.ThreeChooseOne:
                isThreeChooseOne = true;
                break;
            case PrizeMode.OneAndOnlyOne:
                isThreeChooseOne = false;
                break;
            default:
                throw new System.NotImplementedException("PrizeMode not implemented");
        }

        leftHolder.SetActive(isThreeChooseOne);
        rightHolder.SetActive(isThreeChooseOne);
    }

    //Epic or normal lights
    public MeshRenderer selectedEpicLight;
    public MeshRenderer selectNormalLight;

    public GameObject prizeShowParticle;
    public GameObject prizeClickEffectPrefab;

    public SpriteRenderer whiteOverSpriteRenderer;
    public void SetPrizeInfos(PrizeInfo selected, PrizeInfo discardedA, PrizeInfo discardedB) {
        selectedPrize.sprite = selected.prizeSprite;
        discardedPrizeA.sprite = discardedA.prizeSprite;
        discardedPrizeB.sprite = discardedB.prizeSprite;

        // Only the selected prize's glow colour matters here: it decides which light shows and
        // sets isEpic.
        setEpicOrNormal(selectedEpicLight, selectNormalLight, selected);
    }

    /// <summary>
    /// Set only by setEpicOrNormal and read when spawning the show and click particles, so
    /// SetPrizeInfos must run before a click for them to appear.
    /// </summary>
    private bool isEpic = false;    

    public void StartNow(float cameraDepth) {
        // One above the given depth, so this camera draws after the camera whose depth was passed
        // in; it stays disabled until the fade-in has begun.
        randomPriceCamera.depth = cameraDepth + 1f;
        randomPriceCamera.enabled = false;
        StartCoroutine(waitOneFrameThenShowPrefab());
    }

    IEnumerator waitOneFrameThenShowPrefab() {
        // Two end-of-frame waits come before starting the FadeIn states and two more before
        // enabling the camera, so the camera's first rendered frame comes after the animators have
        // started fading in.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //trigger fade in  
        platformAnimator.Play("FadeIn");
        playerClicked.Play("FadeIn");
        playerNotClicked01.Play("FadeIn");
        playerNotClicked02.Play("FadeIn");

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        randomPriceCamera.enabled = true;
    }

    public void confirmAndFadeOut() {
        // Unsubscribing first means a second tap on the confirm area does nothing, so the
        // triggers, the coroutines and onConfirmQuit run only once.
        fullScreenConfirmArea.onClick -= confirmAndFadeOut;
        platformAnimator.SetTrigger("AfterConfirm");
        playerClicked.SetTrigger("AfterConfirm");
        playerNotClicked01.SetTrigger("AfterConfirm");
        playerNotClicked02.SetTrigger("AfterConfirm");

        StartCoroutine(fadeoutClickedPrize());

        // Destruction comes one second later. The 0.5 s light and prize fades started here finish
        // before then, and any coroutine still running on this object stops with it.
        StartCoroutine(destroySelfAfterFinish());

        //fade out selected prize
        StartCoroutine(fadeOutSelectedLight(1f, 0f, 2f, 0f, true));

        if (onConfirmQuit != null)
            onConfirmQuit();
    }

    // Private:
    void setEpicOrNormal(MeshRenderer epic, MeshRenderer normal, PrizeInfo info) {
        // Cyan shows the normal light with no white flash and no particles; Gold shows the epic
        // light, the white-over sprite and particles. The other light object is switched off in
        // both cases.
        if (info.prizeGlowColor == PrizeGlowColor.Cyan) {
            epic.gameObject.SetActive(false);
            normal.gameObject.SetActive(true);

            isEpic= false;
            whiteOverSpriteRenderer.enabled = false;
        }else if(info.prizeGlowColor == PrizeGlowColor.Gold) {
            epic.gameObject.SetActive(true);
            normal.gameObject.SetActive(false);

            isEpic = true;
            whiteOverSpriteRenderer.enabled = true;
        }
    }

    IEnumerator destroySelfAfterFinish() {

        //wait until true ending animation finish
        yield return new WaitForSeconds(1f);

        //call final functioon
        if (onAllFinished != null)
            onAllFinished();

        //destroy in the end
        Destroy(this.gameObject);
    }

    IEnumerator fadeoutClickedPrize() {
        Color originalColor = selectedPrize.color;
        Color destColor = new Color(0f, 0f, 0f, 0f);
        float t = 0;
        // Speed 2 makes the fade last about 0.5 s, and Pow(t, 0.4) front-loads it: at t = 0.25 the
        // colour is already about 57% of the way to transparent black. Color.Lerp clamps t, and
        // the last line sets the exact end colour.
        float speed = 2f;
        while(t < 1f) {
            t = t + Time.deltaTime * speed;
            selectedPrize.color = Color.Lerp(originalColor, destColor, Mathf.Pow(t,0.4f));
            yield return null;
        }
        selectedPrize.color = destColor;
    }

    IEnumerator Start() {
        //hide all prefab first 
        selectedEpicLight.material.SetFloat("_Alpha", 0f);
        selectNormalLight.material.SetFloat("_Alpha", 0f);

        yield return new WaitForSeconds(0.7f);

        //Make clickable
        leftClickScript.onClick += actionToAnyButtonClick;
        middleClickScript.onClick += actionToAnyButtonClick;
        rightClickScript.onClick += actionToAnyButtonClick;

        leftClickScript.onClick += actionToClickLeft;
        middleClickScript.onClick += actionToClickMiddle;
        rightClickScript.onClick += actionToClickRight;
    }

    void actionToAnyButtonClick() {
        // Timing from this click: the rings fade over 1/fadeOutSpeed s and the lights fade in over
        // 0.2 s at once, the white flash starts at 1 s, the discarded prizes fade at 1.7 s, the
        // selected prize grows at 1.8 s, a side pick slides to centre at 2.25 s, and confirmation
        // opens at 3 s.
        if (actionOnAnyPrizeButtonClick != null)
            actionOnAnyPrizeButtonClick();

        //for all
        platformAnimator.SetTrigger("AfterClick");
        playerClicked.SetTrigger("AfterClick");
        playerNotClicked01.SetTrigger("AfterClick");
        playerNotClicked02.SetTrigger("AfterClick");
        // Captured before the side handler moves any holder; these are the colliders' current
        // world positions, used as the swap targets.
        leftPos = leftClickScript.transform.position;
        midPos = middleClickScript.transform.position;
        rightPos = rightClickScript.transform.position;

        StartCoroutine(fadeOutAllRingEffecs());
        StartCoroutine(fadeinWhiteOver());

        //make uninteractable
        leftClickScript.enabled = false;
        middleClickScript.enabled = false;
        rightClickScript.enabled = false;

        // Removing handlers here does not cut short the current click, because the delegate being
        // invoked was read before this change. The side handler still runs once, and later clicks
        // reach neither handler.
        leftClickScript.onClick -= actionToAnyButtonClick;
        middleClickScript.onClick -= actionToAnyButtonClick;
        rightClickScript.onClick -= actionToAnyButtonClick;

        leftClickScript.onClick -= actionToClickLeft;
        middleClickScript.onClick -= actionToClickMiddle;
        rightClickScript.onClick -= actionToClickRight;

        //show clicked prize
        selectedPrize.enabled = true;
        discardedPrizeA.enabled = true;
        discardedPrizeB.enabled = true;

        //fade out not clicked prize
        StartCoroutine(fadeOutDiscardedPrizeLater());

        //after some secs -> scale up selected prize
        StartCoroutine(scaleUpClickedPrizeLater());

        //allow confirm later
        StartCoroutine(allowConfirmLater());

        //light for selected
        StartCoroutine(fadeOutSelectedLight(0f, 1f, 5f, 0f, false));
    }

    IEnumerator fadeinWhiteOver() {
        // This only shows for Gold prizes, since setEpicOrNormal disables the renderer otherwise.
        // After 1 s it fades white in over about 0.5 s (speed 2), holds for 0.5 s, fades out over
        // about 0.2 s (speed 5), and ends fully transparent.
        yield return new WaitForSeconds(1f);
        float t = 0f;
        float speed = 2f;

        while(t < 1f) {
            whiteOverSpriteRenderer.color = new Color(1, 1, 1, t);
            t += Time.deltaTime * speed;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        t = 0f;
        speed = 5f;

        while(t < 1f) {
            whiteOverSpriteRenderer.color = new Color(1, 1, 1, 1f-t);
            t += Time.deltaTime * speed;
            yield return null;
        }

        whiteOverSpriteRenderer.color = new Color(1, 1, 1, 0);
    }

    private IEnumerator fadeOutSelectedLight(float fromAlpha, float toAlpha, float speed, float waitSecondsUntilStart, bool disableWhenComplete) {
        // The fade lasts 1/speed seconds: speed 5 on click gives 0.2 s and speed 2 on confirm
        // gives 0.5 s. Both lights get the same alpha, and with disableWhenComplete both renderers
        // are switched off afterwards.
        yield return new WaitForSeconds(waitSecondsUntilStart);
        float t = 0f;

        while (t < 1f) {
            selectedEpicLight.material.SetFloat("_Alpha", Mathf.Lerp(fromAlpha, toAlpha, t));
            selectNormalLight.material.SetFloat("_Alpha", Mathf.Lerp(fromAlpha, toAlpha, t));
            t += Time.deltaTime * speed;
            yield return null;
        }

        if (disableWhenComplete) {
            selectedEpicLight.enabled = false;
            selectNormalLight.enabled = false;
        }
         
    }

    IEnumerator allowConfirmLater() {
        yield return new WaitForSeconds(3f);
        // The confirm area's collider is enabled only now, 3 s after the click, and
        // confirmAndFadeOut is subscribed here.
        fullScreenConfirmArea.GetComponent<BoxCollider2D>().enabled = true;
        fullScreenConfirmArea.onClick += confirmAndFadeOut;
    }

    IEnumerator scaleUpClickedPrizeLater() {

        yield return new WaitForSeconds(1.8f);

        if (actionOnPrizeShow != null){
            actionOnPrizeShow();
        }

        spawnPrizeShowParticle();

        // The prize eases out to 1.3 times its starting scale over 0.25 s. Pow(x, 0.3) puts the
        // halfway point at about 81% of the growth, and Vector3.Lerp clamps the last frame's
        // overshoot, so it ends at exactly 1.3×.
        float scaleTimePassed = 0;
        float totalTimeNeeded = 0.25f;
        Vector3 originalLocalScale = selectedPrize.transform.localScale;
        Vector3 newLocalScale = originalLocalScale * 1.3f;

        while (scaleTimePassed < totalTimeNeeded) {
            scaleTimePassed = scaleTimePassed + Time.deltaTime;

            float linearTime01 = scaleTimePassed / totalTimeNeeded;
            float finalTime01 = Mathf.Pow(linearTime01, 0.3f);

            selectedPrize.transform.localScale = Vector3.Lerp(originalLocalScale, newLocalScale, finalTime01);
            yield return null;
        }        
    }

    void spawnPrizeShowParticle() {
        if(prizeShowParticle!=null && isEpic) {
            GameObject.Instantiate(prizeShowParticle, selectedPrize.transform.position, Quaternion.identity);
        }
    }

    void spawnPrizeClickEffect(Vector3 pos) {
        if (prizeClickEffectPrefab != null && isEpic) {
            // The effect is spawned slightly right of and below the given position, and only for
            // Gold prizes with a prefab assigned.
            GameObject.Instantiate(prizeClickEffectPrefab, pos + new Vector3(0.02f,-0.1f,0f), Quaternion.identity);
        }
    }

    IEnumerator fadeOutDiscardedPrizeLater() {
        yield return new WaitForSeconds(1.7f);

        // If discardedPrizeFadeOutTime is zero or less, the loop is skipped and both prizes become
        // transparent at once. Otherwise they fade from white to transparent black and are snapped
        // there at the end.
        float passedTime = 0;

        //fadeout A and B
        while (passedTime < discardedPrizeFadeOutTime) {
            passedTime = passedTime + Time.deltaTime;
            float t = passedTime / discardedPrizeFadeOutTime;
            discardedPrizeA.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), t);
            discardedPrizeB.color = Color.Lerp(Color.white, new Color(0, 0, 0, 0), t);
            yield return null;
        }

        discardedPrizeA.color = new Color(0, 0, 0, 0);
        discardedPrizeB.color = new Color(0, 0, 0, 0);

    }

    IEnumerator fadeOutAllRingEffecs() {
        // Alpha drops by fadeOutSpeed per second, so a speed of 1 gives a one-second fade. The
        // last write can dip below zero, and then every ring renderer is disabled.
        float setAlpha = 1f;
        while(setAlpha > 0f) {

            setAlpha -= Time.deltaTime * fadeOutSpeed;

            for(int i=0; i < ringEffectsToFadeOut.Length; i++) {
                ringEffectsToFadeOut[i].material.SetFloat("_Alpha", setAlpha);
            }

            yield return null;
        }

        for (int i = 0; i < ringEffectsToFadeOut.Length; i++) {
            ringEffectsToFadeOut[i].enabled = false;
        }
    }

    void actionToClickLeft() {
         
        // The middle holder jumps to the clicked side and the left holder takes the centre; after
        // the 2.25 s wait, the middle holder slides back to the centre. The click effect uses the
        // clicked side's position.
        midHolder.transform.position = leftPos;

        leftHolder.transform.position = midPos;

        StartCoroutine(moveTargetEaseout(midHolder.transform, totalMoveTime, midPos)); 
        spawnPrizeClickEffect(leftPos);
    }

    Vector3 leftPos;
    Vector3 midPos;
    Vector3 rightPos;

    void actionToClickMiddle() {
        // Clicking the middle moves nothing; only the effect is spawned at its current position.
        spawnPrizeClickEffect(midHolder.transform.position);
    }

    void actionToClickRight() {
         
        midHolder.transform.position = rightPos;

        rightHolder.transform.position = midPos;

        StartCoroutine(moveTargetEaseout(midHolder.transform, totalMoveTime, midPos));
        spawnPrizeClickEffect(rightPos);
    }

    IEnumerator moveTargetEaseout(Transform target, float totalTime, Vector3 targetPos) {
        //wait for animation of others
        yield return new WaitForSeconds(2.25f);

        float passedTime = 0;
        Vector3 originalPos = target.position;

        while (passedTime < totalTime) {
            passedTime = passedTime + Time.deltaTime;
            float samplePoint = passedTime / totalTime;
            target.position = Vector3.Lerp(originalPos, targetPos, moveClickedToCenterCurve.Evaluate(samplePoint));
            yield return null;

        }

        target.position = targetPos;
    }
    
}
