/*
 * Sets a fixed render queue on each listed material in Awake. This changes the referenced Material
 * objects themselves, so every renderer sharing one of them is affected.
 */
using UnityEngine;

public class C4EditRenderQueueOnStart : MonoBehaviour {

	[System.Serializable]
	public class MaterialsUseRenderQueue{
		public Material materialsToEditRenderQueue;
		public int newRenderQueue;
	}
	
	public MaterialsUseRenderQueue[] sets;
	
	
	
	void Awake () {
		for (int i = 0; i < sets.Length; i++) {
			sets[i].materialsToEditRenderQueue.renderQueue = sets[i].newRenderQueue;
		}
	}
}
