using UnityEngine;

public class ZENMELIN_EventPrizeClickFinishDestroySelf : MonoBehaviour {
    //This script is attached to the ending animation of the esp as this animation is not skinned, 
    //this serve to notify unity to destroy this portion when the animation stop

	public void DestroyParentGO () {
        // Called by an animation event at the end of the clip; it destroys the parent, so it must
        // sit on a child object.
        Destroy(this.transform.parent.gameObject);
	}
}
