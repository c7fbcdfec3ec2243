/*
 * Relays Unity's OnMouseDown for this object's collider to every handler on onClick.
 */
using UnityEngine;

public class C4_RandomPrizeClickableCollider : MonoBehaviour {
    public System.Action onClick;

	// Use this for initialization
	void Start () {
		
	}

    void OnMouseDown() {
        if (onClick != null)
            onClick();
    }
}
