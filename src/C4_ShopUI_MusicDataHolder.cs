/*
 * Holds a reference to one music data asset on its GameObject.
 */
using UnityEngine;

public class C4_ShopUI_MusicDataHolder : MonoBehaviour
{
    public C4_ShopUI_MusicDataScriptableObject musicDataScriptableObject;
}
