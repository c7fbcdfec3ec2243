/*
 * In Awake, spawns the prefab as a child of this object and resets its local position, rotation
 * and scale so it sits exactly on the parent.
 */
using UnityEngine;

public class C4_InstantiatePrefabOnAwake : MonoBehaviour {
	public GameObject prefab;

	void Awake() {
		GameObject instance = Instantiate(prefab);
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = Vector3.one;
	}
}
