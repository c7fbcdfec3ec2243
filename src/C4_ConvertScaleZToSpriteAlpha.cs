/*
 * Drives sprite colors from another transform's local Z scale, so an animation can fade sprites by
 * animating scale.z. OnEnable stores each sprite's starting color. Every Update rebuilds the color
 * from that stored copy, using scale.z clamped to 0..1 as the factor.
 */
using UnityEngine;

public class C4_ConvertScaleZToSpriteAlpha : MonoBehaviour {
	[System.Serializable]
	public class AnimSet{
		public SpriteRenderer spriteRenderer;
		public Transform controlBy;
		public ConvertTo convertTo = ConvertTo.ColorA_Only;
		
		/// <summary>
		/// Captured in OnEnable; any color set on the renderer by other code is overwritten from
		/// this copy on the next Update.
		/// </summary>
		internal Color originalSpriteRendererColor;
	}
	
	public enum ConvertTo{
		ColorA_Only,
		FullColorRGBA
	}
	
	public AnimSet[] animSetList;
		
	void OnEnable(){
		for (int i = 0; i < animSetList.Length; i++) {
			animSetList[i].originalSpriteRendererColor = animSetList[i].spriteRenderer.color;
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < animSetList.Length; i++) {
			// Scale.z values above 1 or below 0 are clamped, so 1.5 gives full opacity and -1
			// gives zero.
			float alpha = Mathf.Clamp01( animSetList[i].controlBy.localScale.z );
			Color tempSpriteRendererColor = animSetList[i].originalSpriteRendererColor;
			
			switch(animSetList[i].convertTo){
			case ConvertTo.ColorA_Only:
			
				tempSpriteRendererColor.a = alpha;
				animSetList[i].spriteRenderer.color = tempSpriteRendererColor; 
			
				break;
				
			case ConvertTo.FullColorRGBA:
			
				// Premultiplies RGB too: an original white color with scale.z at 0.5 becomes (0.5,
				// 0.5, 0.5, 0.5). The multiply also scales alpha, which the next line then
				// replaces.
				tempSpriteRendererColor *= alpha;
				tempSpriteRendererColor.a = alpha;
				animSetList[i].spriteRenderer.color = tempSpriteRendererColor;
			
				break;
			default:
				break;
			}
			
			
			
		}
	}
}
