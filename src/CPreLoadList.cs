/*
 * Holds the assets in list and turns itself off on Start.
 */
using UnityEngine;

public class CPreLoadList : MonoBehaviour {

	public Object[] list;

	void Start () {

		this.enabled = false;
	
	}
}
