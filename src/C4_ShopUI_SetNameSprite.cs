using UnityEngine;

/// <summary>
/// Shows the name sprite in the SpriteRenderer on this same object.
/// </summary>
public class C4_ShopUI_SetNameSprite : MonoBehaviour
{
    public void SetNameSprite(Sprite nameSprite)
    {
        GetComponent<SpriteRenderer>().sprite = nameSprite;
    }
}
