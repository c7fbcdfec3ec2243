/*
 * Instantiates goToSpawn on Start and parents it to this object, placing it at this object's
 * position and rotation.
 */
using UnityEngine;

public class BGA_SharedTunnelSpawnGameObjectOnStart : MonoBehaviour
{
	public GameObject goToSpawn;

	void Start ()
	{
		GameObject go = Instantiate(goToSpawn);
		go.transform.parent = this.transform;

		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
	}
}
