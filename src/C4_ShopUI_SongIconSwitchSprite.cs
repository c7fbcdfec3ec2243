using UnityEngine;

/// <summary>
/// Shows the given icon in the SpriteRenderer on this same object.
/// </summary>
public class C4_ShopUI_SongIconSwitchSprite : MonoBehaviour
{
    public void SetSprite(Sprite icon)
    {
        GetComponent<SpriteRenderer>().sprite = icon;
    }
}
