/*
 * Each LateUpdate, moves the camera to the player's x while keeping its own y and z.
 */
using UnityEngine;

public class Rabi_ERINA_Camera : MonoBehaviour {
	private Transform target;

	private void Start() {
		target = CSingleton<Rabi_ERINAControl>.Instance.transform;
	}

	/// <summary>
	/// LateUpdate runs after the player's Update has moved it, so the camera follows this frame's
	/// position.
	/// </summary>
	private void LateUpdate() {
		transform.position = new Vector3(target.position.x, transform.position.y, transform.position.z);
	}
}
