/*
 * Buyable data asset for one event music entry on the music page. The music page manager copies
 * its fields into a row: description, icon, name sprite or fallback name text, price type and
 * price, current level, preview audio ID, and per-level available and locked flags.
 */
using UnityEngine;

public class C4_ShopUI_MusicDataScriptableObject : C4_ShopUI_BuyableScriptableObject
{

    /// <summary>
    /// The music page hides the description text object when this is null or empty, and shows it
    /// with this text otherwise.
    /// </summary>
    [SerializeField]public string descString = string.Empty;//DESC
    [Tooltip("a 201*201 icon")]
    [SerializeField]
    public Sprite musicIcon;
    [Tooltip("back up, if musicNameSprite exists, this will be ignored")]
    [SerializeField]
    public string musicNameString;
    [Tooltip("Left center anchor, if this is null, musicNameString will be used(render using TextMesh)")]
    [SerializeField]
    public Sprite musicNameSprite;
    [Tooltip("The playerCurrentPlayingLevel will be highlighted with level color")]
    [SerializeField]
    public EMapLevelName playerCurrentPlayingLevel;
    [Tooltip("priceType of an event music purchase. either bit/frag")]
    [SerializeField]
    public C4_ShopUI_PriceType.PriceType priceType;
    [Tooltip("The Price string to show for bit/frag. e.g. 3000")]
    [SerializeField]
    public string musicPrice;

    [Tooltip("The AudioClip to play when user press the play button in event music page inside shopUI3.0")]
    [SerializeField]
    public string eventPreviewMusicID;

    [Tooltip("Did the casual level of this single music exist?")]
    [SerializeField]
    public bool isCasualAvailable = true;
    [Tooltip("Did the normal level of this single music exist?")]
    [SerializeField]
    public bool isNormalAvailable = true;
    [Tooltip("Did the hard level of this single music exist?")]
    [SerializeField]
    public bool isHardAvailable = true;
    [Tooltip("Did the mega level of this single music exist?")]
    [SerializeField]
    public bool isMegaAvailable = true;
    [Tooltip("Did the giga level of this single music exist?")]
    [SerializeField]
    public bool isGigaAvailable = true;
    [Tooltip("Did the casual level of this single music locked?")]
    [SerializeField]
    public bool isCasualLocked;
    [Tooltip("Did the normal level of this single music locked?")]
    [SerializeField]
    public bool isNormalLocked;
    [Tooltip("Did the hard level of this single music locked?")]
    [SerializeField]
    public bool isHardLocked;
    [Tooltip("Did the mega level of this single music locked?")]
    [SerializeField]
    public bool isMegaLocked;
    [Tooltip("Did the giga level of this single music locked?")]
    [SerializeField]
    public bool isGigaLocked;
}
