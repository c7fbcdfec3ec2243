/*
 * Drives a song-name banner for a loading screen. StartExpand shows the chosen sprite and one
 * difficulty badge, plays the Animator's Expand state, and runs a coroutine that writes
 * blend-shape weights on three skinned meshes each frame. StartCollapse later triggers the
 * collapse state and runs a second coroutine over the same meshes. Both coroutines sample designer
 * curves by normalised time and remap them through blendToValueBaseOfNameLength01, which
 * StartExpand sets from the sprite's width, so a wider name changes how far the arrows open.
 * StartExpand has to run first, since it sets that value and the sprite.
 */
using System.Collections;
using UnityEngine;

public class C4_LoadingSongNameController : MonoBehaviour {

    /// <summary>
    /// These are the endpoints for blendToValueBaseOfNameLength01: a name with zero width gets
    /// minExpand, and the value moves toward maxExpand as the name widens, so with these defaults a
    /// longer name gives a smaller value.
    /// </summary>
    public float minExpand = 0.6f;
    public float maxExpand = 0.2f;
    /// <summary>
    /// Scales the sprite's half-width into the lerp factor; Mathf.Lerp clamps that factor to 0..1,
    /// so with 0.03 any half-width of about 33.3 or more gives exactly maxExpand.
    /// </summary>
    public float expandBaseOnSongNameLengthIntensity = 0.03f;

    /// <summary>
    /// Overwritten on each StartExpand; the serialized value only applies if a remap runs before
    /// any expand.
    /// </summary>
    [SerializeField]
    float blendToValueBaseOfNameLength01 = 0.4f;

    public enum ShowDifficulty { casual, normal, hard, mega, giga }

    [Header("User setting")]
    public ShowDifficulty difficultyToShow;
    public Sprite songNameSprite;

    [Header("Internal")]
    public GameObject renderingGO;
    public Animator animator;
    public GameObject casual;
    public GameObject normal;
    public GameObject hard;
    public GameObject mega;
    public GameObject giga;
    public SpriteRenderer songName;

    //For manual expand
    public SkinnedMeshRenderer arrowOut_SkinMeshRenderer; //There two skin mesh renderer is the one that need to be changed as they deform this whole thing
    public SkinnedMeshRenderer arrow_SkinMeshRenderer;
    public SkinnedMeshRenderer backLayer_SkinMeshRenderer;

    //Internal
    public AnimationCurve blendShapeLerpCurveForAllExpand;
    /// <summary>
    /// The all-expand and back-layer collapse curves feed transform_1ToPoint4_To_Final_100ToK,
    /// which treats 0.4..1 as its input range. The arrow-out key 1 curve feeds
    /// transform_Point4To0_To_Final_kTo0, which covers 0..0.4. The key 2 curve is multiplied by
    /// 100, so 0..1 becomes a full blend-shape weight.
    /// </summary>
    public AnimationCurve blendShapeLerpCurveForArrowBackLayerKey1Collapse;
    public AnimationCurve blendShapeLerpCurveForArrowOutKey1Collapse;
    public AnimationCurve blendShapeLerpCurveForArrowOutKey2Collapse;

    /// <summary>
    /// Coroutine lengths in seconds: 15/60 gives 0.25 s to expand and 22/48 gives about 0.458 s to
    /// collapse.
    /// </summary>
    public float expandDuration = 15f / 60f;
    public float collapseDuration = 22f / 48f;

    //In out can both use = public
    public void StartExpand() {

        renderingGO.SetActive(true);
        songName.sprite = songNameSprite;

        //calculation: resetX since we always using expanding animation
        //Which extends to left to right form same center point
        //We need to make sure song name only extend to right, by moving it somewhat here.
        Vector3 lp = songName.transform.localPosition;
        // Example: a sprite with half-width 5 puts the name at x = -0.05.
        lp.x = - songName.sprite.bounds.extents.x / 100f;
        songName.transform.localPosition = lp;

        // Worked example with the defaults: half-width 10 gives factor 0.3, and Lerp(0.6, 0.2,
        // 0.3) = 0.48.
        blendToValueBaseOfNameLength01 =
            Mathf.Lerp(minExpand, maxExpand, songName.sprite.bounds.extents.x * expandBaseOnSongNameLengthIntensity);

        onlyEnableTargetDifficulty();
        // Playing from normalised time 0 on layer 0 restarts the expand animation even if it was
        // already part-way through.
        animator.Play("Expand", 0, 0);   
        StartCoroutine(ExpandArrowBlendShapeAnimation());
    }

    public void StartCollapse() {        
        // Unlike expand, collapse goes through a trigger, so the Animator's transitions decide
        // when the collapse state starts; the blend-shape coroutine starts at once regardless.
        animator.SetTrigger("StartCollapse");
        StartCoroutine(CollapseArrowBlendShapeAnimation());
    }

    IEnumerator ExpandArrowBlendShapeAnimation(){

        //Reset before first frame:
        arrowOut_SkinMeshRenderer.SetBlendShapeWeight(1, 0f);
        float timePassed = 0f;

        // The first frame samples t01 = 0, and the loop ends once accumulated deltaTime reaches
        // the duration, so t01 stays below 1 inside it.
        while (timePassed < expandDuration) {

            float t01 = timePassed / expandDuration;

            //do all arrow
            float finalBlendShapeValueForAll_key1 = blendShapeLerpCurveForAllExpand.Evaluate(t01);
            finalBlendShapeValueForAll_key1 = transform_1ToPoint4_To_Final_100ToK(finalBlendShapeValueForAll_key1);    
            
            // While expanding, all three meshes get the same weight on blend shape 0.
            arrowOut_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForAll_key1);
            arrow_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForAll_key1);
            backLayer_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForAll_key1);

            timePassed = timePassed + Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator CollapseArrowBlendShapeAnimation() {

        float timePassed = 0f;

        while (timePassed < collapseDuration) {

            float t01 = timePassed / collapseDuration;

            float finalBlendShapeValueForArrowOut_key1 = blendShapeLerpCurveForArrowOutKey1Collapse.Evaluate(t01);
            // The outer arrow's shape 0 uses the 0..0.4 remap, while the inner arrow and back
            // layer use the 0.4..1 remap. At a curve value of 0.4 both give
            // blendToValueBaseOfNameLength01 × 100, so the two meet there.
            finalBlendShapeValueForArrowOut_key1 = transform_Point4To0_To_Final_kTo0(finalBlendShapeValueForArrowOut_key1);

            float finalBlendShapeValueForArrowBackLayer_key1 = blendShapeLerpCurveForArrowBackLayerKey1Collapse.Evaluate(t01);
            finalBlendShapeValueForArrowBackLayer_key1 = transform_1ToPoint4_To_Final_100ToK(finalBlendShapeValueForArrowBackLayer_key1);

            //Make them relate to name length
            arrowOut_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForArrowOut_key1);
            arrow_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForArrowBackLayer_key1);
            backLayer_SkinMeshRenderer.SetBlendShapeWeight(0, finalBlendShapeValueForArrowBackLayer_key1);

            float finalBlendShapeValueForArrowOut_key2 = blendShapeLerpCurveForArrowOutKey2Collapse.Evaluate(t01);
            // The key 2 curve drives blend-shape index 1 and skips the name-length remap, so a
            // curve value of 1 gives weight 100.
            finalBlendShapeValueForArrowOut_key2 = finalBlendShapeValueForArrowOut_key2 * 100; //Since it's total flat

            arrowOut_SkinMeshRenderer.SetBlendShapeWeight(1, finalBlendShapeValueForArrowOut_key2);

            timePassed = timePassed + Time.deltaTime;

            yield return null;
        }

        //To finish off things at end of frame
        float _t01 = 1f;

        float _finalBlendShapeValueForArrowOut_key1 = blendShapeLerpCurveForArrowOutKey1Collapse.Evaluate(_t01);
        _finalBlendShapeValueForArrowOut_key1 = transform_Point4To0_To_Final_kTo0(_finalBlendShapeValueForArrowOut_key1);

        float _finalBlendShapeValueForArrowBackLayer_key1 = blendShapeLerpCurveForArrowBackLayerKey1Collapse.Evaluate(_t01);
        _finalBlendShapeValueForArrowBackLayer_key1 = transform_1ToPoint4_To_Final_100ToK(_finalBlendShapeValueForArrowBackLayer_key1);

        //Make them relate to name length
        arrowOut_SkinMeshRenderer.SetBlendShapeWeight(0, _finalBlendShapeValueForArrowOut_key1);
        arrow_SkinMeshRenderer.SetBlendShapeWeight(0, _finalBlendShapeValueForArrowBackLayer_key1);
        backLayer_SkinMeshRenderer.SetBlendShapeWeight(0, _finalBlendShapeValueForArrowBackLayer_key1);

        float _finalBlendShapeValueForArrowOut_key2 = blendShapeLerpCurveForArrowOutKey2Collapse.Evaluate(_t01);
        _finalBlendShapeValueForArrowOut_key2 = _finalBlendShapeValueForArrowOut_key2 * 100; //Since it's total flat

        arrowOut_SkinMeshRenderer.SetBlendShapeWeight(1, _finalBlendShapeValueForArrowOut_key2);

    }

    //get a curve readValue (x x 1 x 1) and transform to (x x bA x 100|k blabla)
    float transform_1ToPoint4_To_Final_100ToK(float originalCurveReadValue) {
        // Maps a curve value in 0.4..1 onto blendToValueBaseOfNameLength01..1, then scales it to a
        // 0..100 weight. Example with b = 0.4: 1 gives 100, 0.7 becomes 0.5 then 0.7 and gives 70,
        // and 0.4 gives 40. Inputs below 0.4 land below b.
        originalCurveReadValue -= 0.4f;

        originalCurveReadValue /= 0.6f;

        originalCurveReadValue *= (1f - blendToValueBaseOfNameLength01);

        originalCurveReadValue += blendToValueBaseOfNameLength01;

        originalCurveReadValue *= 100;

        return originalCurveReadValue;
    }

    float transform_Point4To0_To_Final_kTo0(float originalCurveReadValue) {

        //div by 0.4 - 100(1) -> 250(6.25) 
        //mul by .4  - 100(.4) -> 100(0)
        //mul by 100 - 10000 -> 0

        originalCurveReadValue /= 0.4f;
        originalCurveReadValue *= blendToValueBaseOfNameLength01;
        originalCurveReadValue *= 100;

        return originalCurveReadValue;
    }

    void onlyEnableTargetDifficulty() {
        // Every badge is hidden first, so at most one is active afterwards even if several were on
        // before.
        casual.SetActive(false);
        normal.SetActive(false);
        hard.SetActive(false);
        mega.SetActive(false);
        giga.SetActive(false);

        switch (difficultyToShow) {
            case ShowDifficulty.casual:
                casual.SetActive(true);
                break;
            case ShowDifficulty.normal:
                normal.SetActive(true);
                break;
            case ShowDifficulty.hard:
                hard.SetActive(true);
                break;
            case ShowDifficulty.mega:
                mega.SetActive(true);
                break;
            case ShowDifficulty.giga:
                giga.SetActive(true);
                break;
            default:
                //if nothing matches, nothing is shown
                break;
        }
    }
}
