using UnityEngine;

/// <summary>
/// Writes the name into the TextMesh on the same object.
/// </summary>
public class C4_ShopUI_SetNameTextMesh : MonoBehaviour
{
    public void SetName(string name)
    {
        GetComponent<TextMesh>().text = name;
    }
}
