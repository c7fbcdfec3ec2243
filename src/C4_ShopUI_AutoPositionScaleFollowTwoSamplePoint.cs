/*
 * Keeps this object midway between two transforms and scales it per axis by their current
 * separation over their separation at Start. It works only while the renderer is visible, and
 * skips the work when neither point moved since the last update.
 */
using UnityEngine;

public class C4_ShopUI_AutoPositionScaleFollowTwoSamplePoint : MonoBehaviour {

	public Transform leftTriangle;
	public Transform rightTriangle;

	Vector3 originalDistance;
	Vector3 originalScale;
	Transform selfTransform;

	public float differenceThresold = 0.05f;

	// Use this for initialization
	void Start () {
		originalDistance = leftTriangle.position - rightTriangle.position;
		originalScale = transform.localScale;
		selfTransform = transform;
	}
	bool shouldUpdate;
	// Update is called once per frame
	void Update () {
		if (shouldUpdate) {
			updatePositionAndScale();
		}
	}

	Vector3 lcache;
	Vector3 rcache;

	void updatePositionAndScale() {
		Vector3 cLT = leftTriangle.position;
		Vector3 cRT = rightTriangle.position;
		if (cLT == lcache && cRT == rcache) {
			return;
		}
		lcache = cLT;
		rcache = cRT;
		
		// middle point:
		selfTransform.position = (cLT + cRT) / 2f;
		
		// distance to scale:
		Vector3 currentDistance = cLT - cRT;
		
		Vector3 scaleValue;
		// An axis whose starting separation is within differenceThresold keeps factor 1 to avoid
		// dividing by near zero. For example, an original x of 2 and a current x of 3 gives 1.5
		// times originalScale.x.
		if (Mathf.Abs(originalDistance.x) > differenceThresold)
			scaleValue.x = currentDistance.x / originalDistance.x;
		else
			scaleValue.x = 1f;
		
		if (Mathf.Abs(originalDistance.y) > differenceThresold)
			scaleValue.y = currentDistance.y / originalDistance.y;
		else
			scaleValue.y = 1f;
		
		if (Mathf.Abs(originalDistance.z) > differenceThresold)
			scaleValue.z = currentDistance.z / originalDistance.z;
		else
			scaleValue.z = 1f;
		
		Vector3 newScale = Vector3.Scale(originalScale, scaleValue);
		selfTransform.localScale = newScale;
	}

	void OnBecameVisible() {
		shouldUpdate = true;
	}

	void OnBecameInvisible() {
		shouldUpdate = false;
	}
}
