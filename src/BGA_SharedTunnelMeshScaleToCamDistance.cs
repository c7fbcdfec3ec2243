/*
 * Scales this object from 0 up to 1 as the BGA camera comes within offset + lerpDistance of it.
 * Each time the camera moves past it along z, it rerolls whether the object is drawn, with
 * showPossibility as the chance.
 */
using UnityEngine;

public class BGA_SharedTunnelMeshScaleToCamDistance : MonoBehaviour
{
	public AnimationCurve scaleCurve;
	Transform cameraTransform;
	public float objectDistanceToCamera;
	public MeshRenderer meshRenderer;

	public float lerpDistance = 1;
	public float offset = 1;

	bool previousIsPassed = false;

	bool shouldRender = false;

	[Range(0,1)]
	public float showPossibility = 0.5f;

	void Start ()
	{
		cameraTransform = CSingleton<BGA_SharedTunnelMasterManager>.Instance.BGACamera.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool isPassed = cameraTransform.position.z > transform.position.z;
		// Fires only on the frame the camera crosses this object's z; because previousIsPassed
		// starts false, an object already behind the camera fires on its first frame.
		if (isPassed != previousIsPassed && isPassed)
		{
			onCameraPassObject();
		}
		previousIsPassed = isPassed;

		float scaleOfThis = calculateScale();
		transform.localScale = new Vector3(scaleOfThis,scaleOfThis,scaleOfThis);

		// shouldRender starts false, so the mesh stays hidden until the first pass.
		meshRenderer.enabled = shouldRender && (scaleOfThis > 0);
	}

	void onCameraPassObject()
	{		
		this.shouldRender = UnityEngine.Random.value < showPossibility;

	}

	float calculateScale()
	{
		objectDistanceToCamera =Vector3.Distance(cameraTransform.position, transform.position);

		// With offset 1 and lerpDistance 1, a distance of 2.5 gives 0, 0.5 gives 1, and 1.5
		// evaluates the curve at 0.5.
		if (objectDistanceToCamera > offset + lerpDistance)
		{
			return 0;
		}
		else if (objectDistanceToCamera < offset)
		{
			return 1;
		} else
		{
			float t01 = (objectDistanceToCamera - offset)/lerpDistance;

			return scaleCurve.Evaluate(t01);
		}
	}

}
