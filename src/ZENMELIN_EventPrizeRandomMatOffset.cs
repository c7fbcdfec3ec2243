/*
 * Gives this renderer its own material copy with a random texture offset at start.
 */
using UnityEngine;

public class ZENMELIN_EventPrizeRandomMatOffset : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Random.value, Random.value);
    }
}
