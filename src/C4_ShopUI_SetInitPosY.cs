/*
 * On Start, sets the local Y position to startLocalPosY, keeping X and Z.
 */
using UnityEngine;

public class C4_ShopUI_SetInitPosY : MonoBehaviour {
	public float startLocalPosY = 70;
	void Start () {
		Vector3 newPos = transform.localPosition;
		newPos.y = startLocalPosY;
		transform.localPosition = newPos;
	}
}
