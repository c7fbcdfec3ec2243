using UnityEngine;

public class C4_ShopUI_OffsetFromRightToLeftAnchor : MonoBehaviour
{

	public SpriteRenderer songNameSprite;
	
	Vector3 originalLocalPosition;

	void Start() {
		originalLocalPosition = transform.localPosition;
	}

	void Update()
	{
		// Waits until a sprite renderer and its sprite are assigned, applies the offset once, then
		// disables itself.
		if (songNameSprite != null) {
			if (songNameSprite.sprite == null)
			{
				Debug.LogError("Sprite missing", this);
				return;
			}
			
			// Full sprite width is twice the extents. Example: an extent of 1.2 shifts by 2.4.
			var spriteOffset = songNameSprite.sprite.bounds.extents.x * 2;
			
			Vector3 newPos = originalLocalPosition;
			
			newPos.x += spriteOffset; 
			
			transform.localPosition = newPos;
			
			this.enabled = false; // turn off the script
		}
	}
}
