/*
 * Every Update, disables each listed SpriteRenderer whose color alpha is exactly zero and
 * re-enables it otherwise. Any nonzero alpha, even 0.001, keeps the renderer drawing.
 */
using UnityEngine;

public class C4_AutoDisableSpriteRendererIfZeroAlpha : MonoBehaviour {
	
	public SpriteRenderer[] spriteRenderersToOptimize;
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < spriteRenderersToOptimize.Length; i++) {
			
			if(spriteRenderersToOptimize[i].color.a == 0){
				spriteRenderersToOptimize[i].enabled = false;
			}
			else{
				spriteRenderersToOptimize[i].enabled = true;
			}
			
		}
	}
}
