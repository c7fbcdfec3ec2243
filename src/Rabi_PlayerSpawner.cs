/*
 * On Awake, instantiates the player and ribbon prefabs and parents both under the main
 * controller's transform.
 */
using UnityEngine;

public class Rabi_PlayerSpawner : MonoBehaviour {
	public GameObject erina;
	public GameObject ribbon;
	private void Awake() {
		GameObject erinaGO = Instantiate(erina);
		erinaGO.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;

		GameObject ribbonGO = Instantiate(ribbon);
		ribbonGO.transform.parent = CSingleton<ZENMELIN_RabiBGAMainController>.Instance.transform;
	}
}
