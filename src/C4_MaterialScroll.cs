/*
 * Scrolls a renderer's main texture offset at offsetSpeed per second. The offset is computed from
 * total Time.time, not accumulated, and is applied either to this renderer's own material instance
 * or to the shared material seen by every renderer using it.
 */
using UnityEngine;

public class C4_MaterialScroll : MonoBehaviour {
	
	public enum materialType{
		CloneSeperate,
		Shared
	}
	
	public materialType materialTypeOption;
	public Renderer materialToScroll;
	public Vector2 offsetSpeed;

	// Update is called once per frame
	void Update () {
		switch(materialTypeOption){
		case materialType.CloneSeperate:
			// Accessing .material makes Unity create a per-renderer copy on first use.
			materialToScroll.material.mainTextureOffset = offsetSpeed*Time.time;
			break;
		case materialType.Shared:
			materialToScroll.sharedMaterial.mainTextureOffset = offsetSpeed*Time.time;
			break;
		default:
			break;
		}
	}
}
