/*
 * On Awake, when shouldSpawn is set, instantiates the boss prefab and parents the copy under the
 * main controller's transform.
 */
using UnityEngine;

public class Rabi_BossSpawner : MonoBehaviour {
	public GameObject boss;
	public bool shouldSpawn = true;

	private void Awake() {
		if (shouldSpawn) {
			GameObject rabi = Instantiate(boss);
			rabi.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;
		}
	}
}
