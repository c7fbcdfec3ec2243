/*
 * Sets render queue 3000 on even-indexed children and 3001 on each following child, so the second
 * child of each pair draws later.
 */
using UnityEngine;

public class WorldConnectTextMaterialOrder : MonoBehaviour {

	// Use this for initialization
	void Start () {
        for(int no = 0; no < transform.GetChildCount() / 2; no++)
        {
            transform.GetChild(no * 2).GetComponent<Renderer>().material.renderQueue = 3000;
            transform.GetChild(no * 2 + 1).GetComponent<Renderer>().material.renderQueue = 3001;
        }
	}
}
