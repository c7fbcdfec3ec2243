/*
 * Buyable data asset for a song package: a list of songs plus a name sprite with fallback text,
 * and price text. Each SongData entry gives one song's name sprite, icon, preview audio ID, level
 * and background cover ID.
 */
using UnityEngine;

public class C4_ShopUI_PackageDataScriptableObject : C4_ShopUI_BuyableScriptableObject 
{
    [Tooltip("can be 1~4 song(s), packed into a package")]
    [SerializeField]
    public SongData[] songDataList;
    [Tooltip("back up, if packageNameSprite is null, this will be used(render using TextMesh)")]
    [SerializeField]
    public string packageNameString;
    [Tooltip("left anchor, if this is null, packageNameString will be used(render using TextMesh)")]
    [SerializeField]
    public Sprite packageNameSprite;
    [Tooltip("the string shown for price. e.g. HKD 00000000.00")]
    [SerializeField]
    public string packagePriceString;

    [System.Serializable]
    public struct SongData
    {
        [Tooltip("center anchor, if this is null, songNameString will be used(render using TextMesh)")]
        [SerializeField]
        public Sprite songNameSprite;
        [Tooltip("201*201 sprite icon")]
        [SerializeField]
        public Sprite songIconSprite;
        [Tooltip("should be able to loop, a short audio preview when user press the song icon play button")]
        [SerializeField]
        public string songAudioPreviewID;
        [Tooltip("the level icon shown when detail button is pressed")]
        [SerializeField]
        public Level level;
        [Tooltip("will use ID to load a 1920*1080, center anchor. when package detail button is pressed, BG image will switch to this image")]
        [SerializeField]
        public string BGCoverSpriteID;

        public enum Level
        {
            easy,normal,hard,mega,giga
        }
    }
}
