/*
 * Buyable data asset for a shop item: name, icon sprite, currency type, price text and a list of
 * per-language descriptions. Each DescriptionInfo pairs a language with a short preview text and a
 * detail view. The detail view is a sprite or, when none is assigned, a text.
 */
using UnityEngine;

public class C4_ShopUI_ItemDataScriptableObject : C4_ShopUI_BuyableScriptableObject 
{
    [Tooltip("the string shown for an item's name")]
    [SerializeField]
    public string itemName;

    [Tooltip("a 201*201 sprite for an item")]
    [SerializeField]
    public Sprite itemSprite;

    [Tooltip("either bit/frag")]
    [SerializeField]
    public C4_ShopUI_PriceType.PriceType itemPriceType;
    
    [Tooltip("the string for an item's price. e.g. HKD 15.00")]
    [SerializeField]  
    public string itemPrice;

    [System.Serializable]
    public struct DescriptionInfo
    {
        [SerializeField]
        public C4_ShopUI_MultiLangManager.Language language;
        [Tooltip("a short description text before user press the detail button of an item")]
        [SerializeField]
        public string itemPreviewDescription;
        [Tooltip("Detail description text shown after the detail button is pressed in item page\n\nOnly useful if Item Detail Description Sprite is null.\n\n use \\n to add newline")]
        [SerializeField]
        public string itemDetailDescriptionText;
        [Tooltip("A top left anchor sprite shown after the detail button is pressed in item page.\n\nIf this is assigned(not none), Item Detail Description Text will be ignored.")]
        [SerializeField]
        public Sprite itemDetailDescriptionSprite;
    }

    /// <summary>
    /// Entries are told apart only by each one's own language field. The array order carries no
    /// meaning of its own here.
    /// </summary>
    public DescriptionInfo[] descriptionInfoList;
}
