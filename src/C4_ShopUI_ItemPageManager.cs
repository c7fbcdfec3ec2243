/*
 * Builds and refreshes the shop's item rows. For each entry in concreteBuyableScriptableObjectList
 * it creates a holder object under this transform, instantiates a text prefab and an icon prefab
 * into it, fills in name, price type, price, preview text and icon, and attaches the row's data.
 * The row's buy and detail button events and the animator's collapse event are routed to
 * actionToBuyButtonPress, actionToDetailButtonPress and actionToDetailBackButtonPress. A row
 * expands when it finishes being pushed to the top, and later updates rewrite the same children in
 * place. Description text and sprite are chosen by the current language from the item's
 * description list.
 */
using UnityEngine;
using System;

public class C4_ShopUI_ItemPageManager : C4_ShopUI_BuyableObjectBaseManagerWithDefailButton<C4_ShopUI_ItemPageManager, C4_ShopUI_ItemDataScriptableObject>
{
    /// <summary>
    /// Prefab holding the icon sprite switcher; each row holder gets one copy.
    /// </summary>
    public GameObject itemIconPrefab;
    /// <summary>
    /// Prefab carrying the name, price-type, price and preview text setters; each row holder gets
    /// one copy.
    /// </summary>
    public GameObject itemNonIconPrefab;
    
    /// <summary>
    /// Selects which field getDescriptionText returns: the short preview text, or the detail text
    /// with escaped newlines expanded.
    /// </summary>
    enum DescriptionTextType
    {
        Preview,
        Detail
    }

    /// <summary>
    /// Creates the visuals for one row. holderGameObjectList needs a slot at row and
    /// concreteBuyableScriptableObjectList needs data there, because both are indexed directly and
    /// an out-of-range row throws.
    /// </summary>
    protected override void createSingleBuyableObject(int row)
    {
        GameObject itemHolderGameObjectLocal = new GameObject("item - " + concreteBuyableScriptableObjectList[row].itemName);

        // The slot is filled first so that updateSingleBuyableObject and
        // onPushTargetRowToTopFinished can later find this row's holder by index.
        holderGameObjectList[row] = itemHolderGameObjectLocal;
        // Rows stack vertically by index, with the y offset taken from the shared utility at the
        // default row height.
        Vector3 itemPosition = new Vector3(0, C4_ShopUI_Utility.GetWorldHeight(row, C4_ShopUI_Utility.DEFAULT_ROWHEIGHT), 0);



        // Assigning transform.parent keeps the world position, so localPosition is set only after
        // parenting to make the offset relative to this manager.
        itemHolderGameObjectLocal.transform.parent = transform;
        itemHolderGameObjectLocal.transform.localPosition = itemPosition;


        // Both prefabs are instantiated at the origin and then reparented, and their local offsets
        // are fixed constants relative to the holder.
        GameObject instantiatedNonIconPrefab = Instantiate(itemNonIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        instantiatedNonIconPrefab.transform.parent = itemHolderGameObjectLocal.transform;
        instantiatedNonIconPrefab.transform.localPosition = new Vector3(960, 0, 1);
        instantiatedNonIconPrefab.GetComponentInChildren<C4_ShopUI_ItemPage_SetItemName>().SetItemName(concreteBuyableScriptableObjectList[row].itemName);
        instantiatedNonIconPrefab.GetComponentInChildren<C4_ShopUI_SetPriceTypeIcon>().SetPriceTypeIcon(concreteBuyableScriptableObjectList[row].itemPriceType);
        instantiatedNonIconPrefab.GetComponentInChildren<C4_ShopUI_ItemPage_SetItemPrice>().SetItemPrice(concreteBuyableScriptableObjectList[row].itemPrice);
        // The preview line uses the language-matched preview text, which is an empty string when
        // no entry matches the current language.
        instantiatedNonIconPrefab.GetComponentInChildren<C4_ShopUI_ItemPage_SetItemPreviewDescription>().SetItemDetail(getDescriptionText(concreteBuyableScriptableObjectList[row], DescriptionTextType.Preview));

        GameObject instantiatedIconPrefab = Instantiate(itemIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        instantiatedIconPrefab.transform.parent = itemHolderGameObjectLocal.transform;
        instantiatedIconPrefab.transform.localPosition = new Vector3(149, 0, -5);
        C4_ShopUI_SongIconSwitchSprite itemIconSwitchSprite = instantiatedIconPrefab.GetComponentInChildren<C4_ShopUI_SongIconSwitchSprite>();
        itemIconSwitchSprite.SetSprite(concreteBuyableScriptableObjectList[row].itemSprite);



        // The data holder goes on the holder object itself and is the single reference from which
        // the buttons and the collapse event read the item.
        C4_ShopUI_ItemDataHolder itemDataHolder = itemHolderGameObjectLocal.AddComponent<C4_ShopUI_ItemDataHolder>();
        itemDataHolder.itemDataScriptableObject = concreteBuyableScriptableObjectList[row];

        // GetComponentInChildren searches the holder itself and its active children, which finds
        // the buttons reference inside one of the instantiated prefabs.
        C4_ShopUI_ItemPrefabButtonsReference itemPrefabButtonsReference = itemDataHolder.GetComponentInChildren<C4_ShopUI_ItemPrefabButtonsReference>();

        // Each button press reports the asset held by this data holder, so
        // updateSingleBuyableObject only has to swap the asset on the holder.
        itemPrefabButtonsReference.dataHolder = itemDataHolder;
        // Subscriptions are made only at creation, and updates reuse the same objects, so no
        // handler is added twice.
        itemPrefabButtonsReference.onBuyButtonPressEvent += new C4_ShopUI_ItemPrefabButtonsReference.OnItemButtonPressEvent(actionToBuyButtonPress);
        itemPrefabButtonsReference.onDetailButtonPressEvent += new C4_ShopUI_ItemPrefabButtonsReference.OnItemButtonPressEvent(actionToDetailButtonPress);

        C4_ShopUI_ItemPrefabAnimator itemPrefabAnimator = itemHolderGameObjectLocal.GetComponentInChildren<C4_ShopUI_ItemPrefabAnimator>();


        // The collapse event reuses the button delegate type and reports the item once the detail
        // view has faded out.
        itemPrefabAnimator.onCollapse += new C4_ShopUI_ItemPrefabButtonsReference.OnItemButtonPressEvent(actionToDetailBackButtonPress);
        // A language-matched detail sprite takes precedence, and the detail text is used only when
        // the sprite is null. Example: for an entry with a sprite, the text is emptied and its
        // renderer is turned off.
        itemPrefabAnimator.detailDescriptionSprite.sprite = getDescriptionSprite(concreteBuyableScriptableObjectList[row]);

        if (itemPrefabAnimator.detailDescriptionSprite.sprite == null)
        {
            itemPrefabAnimator.detailDescriptionText.text = getDescriptionText(concreteBuyableScriptableObjectList[row], DescriptionTextType.Detail);
        }
        else
        {
            itemPrefabAnimator.detailDescriptionText.text = string.Empty;
            // Hiding the renderer keeps the empty text from drawing; updateSingleBuyableObject
            // turns it back on when a later item has no sprite.
            itemPrefabAnimator.detailDescriptionText.GetComponent<MeshRenderer>().enabled = false;
        }


        // Each row adds three colliders to the shared list, in this order: buy, detail and
        // detail-back.
        allButtonsColliderInPackagePage.Add(itemPrefabButtonsReference.buyButtonHolder.GetComponentInChildren<BoxCollider2D>());
        allButtonsColliderInPackagePage.Add(itemPrefabButtonsReference.detailButtonHolder.GetComponentInChildren<BoxCollider2D>());
        allButtonsColliderInPackagePage.Add(itemPrefabButtonsReference.detailButtonBackHolder.GetComponentInChildren<BoxCollider2D>());
    }



    /// <summary>
    /// Runs the base behaviour first, then expands the row's animator with the same push speed,
    /// which the animator also keeps for its later collapse.
    /// </summary>
    protected override void onPushTargetRowToTopFinished(int row, float pushSpeed)
    {
        base.onPushTargetRowToTopFinished(row, pushSpeed);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_ItemPrefabAnimator>().Expand(pushSpeed);
    }

    /// <summary>
    /// Rewrites an existing row with the data now at that index instead of rebuilding it. The true
    /// argument includes inactive children, because the detail text and the back button can be
    /// switched off.
    /// </summary>
    public override void updateSingleBuyableObject(int row)
    {
        holderGameObjectList[row].name = "item - " + concreteBuyableScriptableObjectList[row].itemName;
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_ItemPage_SetItemName>(true).SetItemName(concreteBuyableScriptableObjectList[row].itemName);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_SetPriceTypeIcon>(true).SetPriceTypeIcon(concreteBuyableScriptableObjectList[row].itemPriceType);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_ItemPage_SetItemPrice>(true).SetItemPrice(concreteBuyableScriptableObjectList[row].itemPrice);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_ItemPage_SetItemPreviewDescription>(true).SetItemDetail(getDescriptionText(concreteBuyableScriptableObjectList[row], DescriptionTextType.Preview));

        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_SongIconSwitchSprite>(true).SetSprite(concreteBuyableScriptableObjectList[row].itemSprite);

        // Replacing the holder's asset is what redirects button presses and the collapse event to
        // the new item.
        holderGameObjectList[row].GetComponent<C4_ShopUI_ItemDataHolder>().itemDataScriptableObject = concreteBuyableScriptableObjectList[row];

        C4_ShopUI_ItemPrefabAnimator itemPrefabAnimator = holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_ItemPrefabAnimator>(true);

        itemPrefabAnimator.detailDescriptionSprite.sprite = getDescriptionSprite(concreteBuyableScriptableObjectList[row]);

        // Unlike creation, the text branch re-enables the renderer, since an earlier item in this
        // row may have hidden it.
        if (itemPrefabAnimator.detailDescriptionSprite.sprite == null)
        {
            itemPrefabAnimator.detailDescriptionText.text = getDescriptionText(concreteBuyableScriptableObjectList[row], DescriptionTextType.Detail);
            itemPrefabAnimator.detailDescriptionText.GetComponent<MeshRenderer>().enabled = true;
        }
        else
        {
            itemPrefabAnimator.detailDescriptionText.text = string.Empty;
            itemPrefabAnimator.detailDescriptionText.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Returns the requested text from the first description entry whose language equals the
    /// current option; later entries with the same language are ignored.
    /// </summary>
    private string getDescriptionText(C4_ShopUI_ItemDataScriptableObject rowScriptableObject, DescriptionTextType descriptionTextType = DescriptionTextType.Preview)
    {
        C4_ShopUI_MultiLangManager.Language languageOption = C4_ShopUI_MultiLangManager.Instance.LanguageOption;

        foreach(C4_ShopUI_ItemDataScriptableObject.DescriptionInfo descriptionInfo in rowScriptableObject.descriptionInfoList)
        {
            if(descriptionInfo.language == languageOption)
            {
                switch(descriptionTextType)
                {
                    case DescriptionTextType.Preview:
                        return descriptionInfo.itemPreviewDescription;
                    case DescriptionTextType.Detail:
                        // Where the stored text has a backslash followed by n, that pair becomes a
                        // real line break, so stored A\nB shows as two lines.
                        return descriptionInfo.itemDetailDescriptionText.Replace("\\n", "\n");
                    default:
                        // Reached only by a DescriptionTextType value that has no case here.
                        throw new NotImplementedException();
                }
            }
        }

        // When no entry matches the current language, including when the list is empty, this logs
        // an error and returns an empty string instead of throwing.
        Debug.LogError("New lang text data not found!!!");

        return string.Empty;
    }

    /// <summary>
    /// Uses the same language lookup as getDescriptionText but returns the detail sprite. A
    /// matching entry may itself hold null, and either null result makes callers fall back to the
    /// detail text.
    /// </summary>
    private Sprite getDescriptionSprite(C4_ShopUI_ItemDataScriptableObject rowScriptableObject)
    {
        C4_ShopUI_MultiLangManager.Language languageOption = C4_ShopUI_MultiLangManager.Instance.LanguageOption;

        foreach (C4_ShopUI_ItemDataScriptableObject.DescriptionInfo descriptionInfo in rowScriptableObject.descriptionInfoList)
        {
            if (descriptionInfo.language == languageOption)
            {
                return descriptionInfo.itemDetailDescriptionSprite;
            }
        }

        // With no matching language, both lookups log, because the text fallback then runs its own
        // search.
        Debug.LogError("New lang sprite data not found!!!");

        return null;
    }

}
