using UnityEngine;

/// <summary>
/// Writes the already formatted price string into the TextMesh on the same object.
/// </summary>
public class C4_ShopUI_SetPriceString : MonoBehaviour
{
    public void SetPriceString(string price)
    {
        GetComponent<TextMesh>().text = price;
    }
}
