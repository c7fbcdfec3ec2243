/*
 * Publishes this object's Camera through g_camera on Awake; the last one to wake wins.
 */
using UnityEngine;

public class CMP_Camera : MonoBehaviour {

	public static Camera g_camera;

	void Awake() {
		g_camera = GetComponent<Camera>();
	}
}
