/*
 * Freezes and resumes each Spine SkeletonAnimation in skeletons by toggling its enabled flag from
 * CMP_BGAnim pause and play events. The array must be filled before those events fire.
 */
using UnityEngine;

public class C4_SpineBGAPauseController : MonoBehaviour {

    public Spine.Unity.SkeletonAnimation[] skeletons;

    public CMP_BGAnim CMP_BGAnimScript;

	// Use this for initialization
	void Start () {
        CMP_BGAnimScript.onPause += () => 
        { 
            setShouldUpdate(false); 
        };
        CMP_BGAnimScript.onPlay += () =>
        { 
            setShouldUpdate(true); 
        };
    }

    private void setShouldUpdate(bool shouldUpdate)
    {
        foreach(var anims in skeletons)
        {
            anims.enabled = shouldUpdate;
        }
    }

}
