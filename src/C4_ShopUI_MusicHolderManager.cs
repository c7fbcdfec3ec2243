/*
 * Groups references to the parts of one music row: audio, data, icon, name, price, level display,
 * description text and buttons. It contains no logic.
 */
using UnityEngine;

public class C4_ShopUI_MusicHolderManager : MonoBehaviour
{
    /// <summary>
    /// The first four references are hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public C4_ShopUI_AudioPlayersHolder audioPlayersHolder;

    [HideInInspector]
    public C4_ShopUI_MusicDataHolder musicDataHolder;
    [HideInInspector]
    public C4_Shop_UI_AudioPlayer audioPlayer;
    [HideInInspector]
    public C4_ShopUI_SongIconSwitchSprite switchSpriteScript;

    public C4_ShopUI_SetNameTextMesh setNameTextMeshScript;
    public C4_ShopUI_SetNameSprite setNameSpriteScript;
    public C4_ShopUI_SetPriceTypeIcon setPriceTypeIconScript;
    public C4_ShopUI_SetPriceString setPriceStringScript;
    public C4_ShopUI_MusicLevelController musicLevelController;
    public TextMesh DescTextMesh;

    public C4_ShopUI_MusicPrefabButtonReference musicPrefabbuttonsRef;
}
