/*
 * Keeps the song-name sprite placed for its width. Each frame whose sprite bounds differ from the
 * last seen bounds, it moves the object left of its starting position by half of maxWidth minus
 * the sprite width, and sets the scale to 0.45.
 */
using UnityEngine;

public class C4_ShopUI_AutoScaleSongNameSprite : MonoBehaviour 
{
    public SpriteRenderer songNameSprite;
    private Vector3 originalLocalPosition;
    public float maxWidth = 440;
    public float StandardHeight = 98;

	// Use this for initialization
	void Start () 
    {
        originalLocalPosition = transform.localPosition;
	}

    private Bounds bcache = new Bounds(Vector3.zero, Vector3.zero);
	// Update is called once per frame
	void Update () 
    {
        // Bounds are compared whole, so a change in position or size alone triggers the
        // recalculation.
        if(bcache == songNameSprite.bounds) return;//an optimization to save cpu time

        bcache = songNameSprite.bounds;
        float spriteWidth = songNameSprite.bounds.extents.x * 2.0f;
        float spriteHeight = songNameSprite.bounds.extents.y * 2.0f;
        float difference = maxWidth - spriteWidth;
        Vector3 newPosition = originalLocalPosition;
        // Example: maxWidth 440 and a sprite 340 wide give a difference of 100, so x ends 50 left
        // of the start. A wider sprite moves right instead.
        newPosition.x = newPosition.x - difference / 2.0f;
        transform.localPosition = newPosition;

        transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
	}
}
