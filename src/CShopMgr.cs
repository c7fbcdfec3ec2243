using System;
using System.Collections.Generic;
using Billing;

/// <summary>
/// Wraps the platform store. Store purchases are granted into the save before their callback;
/// items are paid with bits straight from the save, while items priced in frags and the assist
/// item are bought from the event server, which holds frags and assists.
/// </summary>
public class CShopMgr
{
    public class SKUItem
    {
        public string price;
        public string currency;
    }

    public delegate void DShopResult(List<string> skus, bool succeed);
    public delegate void DItemResult(bool res);

    static readonly string[] BIT_SKUS = { "bits_100", "bits_300", "bits_600", "bits_1000" };
    const string BIT_SKU_PREFIX = "bits_";
    const string ASSIST_ITEM = "Assist10";
    const int ASSIST_ITEM_COUNT = 10;
    const int EXP2_SECONDS = 3600;

    readonly Dictionary<string, SKUItem> m_skuItems = new Dictionary<string, SKUItem>();

    public void SetUp()
    {
        Store.Init();
    }

    /// <summary>
    /// Loads the product details of the bit packs and the shop packages; until then
    /// GetSKUDetailBySKU answers null.
    /// </summary>
    public void StartShop(DShopResult cb)
    {
        List<string> skus = new List<string>(BIT_SKUS);
        foreach (CSongPackageList.CSongPackageData p in CSongPackageList.g_packageList.shopPackages)
        {
            skus.Add(p.packageSKU);
        }
        Store.QueryProducts(skus, (List<Product> products) =>
        {
            List<string> found = new List<string>();
            foreach (Product p in products)
            {
                m_skuItems[p.sku] = new SKUItem { price = p.price, currency = p.currency };
                found.Add(p.sku);
            }
            cb(found, true);
        });
    }

    public SKUItem GetSKUDetailBySKU(string sku)
    {
        SKUItem item;
        m_skuItems.TryGetValue(sku, out item);
        return item;
    }

    public void Purchase(string sku, DShopResult cb)
    {
        Store.Purchase(sku, (bool paid) =>
        {
            List<string> skus = new List<string>();
            if (paid)
            {
                Grant(sku);
                skus.Add(sku);
            }
            cb(skus, paid);
        });
    }

    /// <summary>
    /// Grants every package the store restores that the save has no record of; bit packs are used
    /// up once granted. Nothing to restore is no failure.
    /// </summary>
    public void RestorePurchase(DShopResult cb)
    {
        Store.RestorePurchases((List<string> skus) =>
        {
            foreach (string sku in skus)
            {
                if (SkuToBitCount(sku) == 0 && CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.records.Find(r => r.ItemSku == sku) == null)
                    Grant(sku);
            }
            cb(skus, true);
        });
    }

    /// <summary>
    /// A bit pack adds its bits; any other SKU is a shop package and is recorded as owned.
    /// </summary>
    static void Grant(string sku)
    {
        CSaveFactory2.PlayerInfo player = CGlobalMgr.SaveMgr.saveData.PlayerInfo;
        CSaveFactory2.PurchaseRecord r = player.PurchaseRecord.MakeRecord();
        int bits = SkuToBitCount(sku);
        if (bits > 0)
        {
            player.Bits += bits;
            r.ItemType = EShopItemType.BITS;
            r.Content = bits.ToString();
        }
        else
        {
            r.ItemType = EShopItemType.PACKAGE;
            foreach (CSongPackageList.CSongPackageData p in CSongPackageList.g_packageList.shopPackages)
            {
                if (p.packageSKU == sku)
                    r.Content = p.packageID;
            }
        }
        r.ItemSku = sku;
        r.OrderID = r.Time.ToString();
        r.Finished = true;
        player.PurchaseRecord.Add(r);
        CGlobalMgr.SaveMgr.Save();
    }

    /// <summary>
    /// Pays for a shop item with the bits or frags its shop entry asks; fails, changing nothing,
    /// when the item is not in the shop or the player has too few. The event server sells the
    /// assist item and the items priced in frags, and its answer decides the result.
    /// </summary>
    public static void PurchaseItemInternal(string itemId, DItemResult cb)
    {
        CSaveFactory2.SaveData save = CGlobalMgr.SaveMgr.saveData;
        C4_ShopUI_ItemDataScriptableObject item = Array.Find(C4_ShopUI_ItemPageManager.Instance.concreteBuyableScriptableObjectList, x => x.UID == itemId);
        int price;
        if (item == null || !int.TryParse(item.itemPrice, out price))
        {
            cb(false);
            return;
        }
        bool frag = item.itemPriceType == C4_ShopUI_PriceType.PriceType.Frag;
        if ((frag ? save.LocalData.Frags : save.PlayerInfo.Bits) < price)
        {
            cb(false);
            return;
        }
        if (frag || itemId == ASSIST_ITEM)
        {
            CEventManager events = CGlobalMgr.EventMgr;
            Action<string> done = (string err) => cb(string.IsNullOrEmpty(err));
            events.StartCoroutine(frag ? events.BuyItemWithCB(true, itemId, done) : events.BuyAssistWithCB(true, ASSIST_ITEM_COUNT, done));
            return;
        }
        save.PlayerInfo.Bits -= price;

        CSaveFactory2.PurchaseRecord r = save.PlayerInfo.PurchaseRecord.MakeRecord();
        r.ItemType = EShopItemType.ITEM;
        if (itemId == "Premium")
        {
            r.ItemType = EShopItemType.PREMIUM;
            save.PlayerInfo.FullVersion = save.PlayerInfo.FULL;
        }
        else if (itemId == "Exp2")
        {
            CPlayerInfo.addDoubleExpTime(EXP2_SECONDS);
        }
        r.ItemSku = itemId;
        r.Content = itemId;
        r.OrderID = r.Time.ToString();
        r.Cost = price;
        r.Finished = true;
        save.PlayerInfo.PurchaseRecord.Add(r);
        CGlobalMgr.SaveMgr.Save();
        cb(true);
    }

    /// <summary>
    /// "bits_300" gives 300; any SKU that is not a bit pack gives 0.
    /// </summary>
    public static int SkuToBitCount(string sku)
    {
        int bits = 0;
        if (sku.StartsWith(BIT_SKU_PREFIX))
            int.TryParse(sku.Substring(BIT_SKU_PREFIX.Length), out bits);
        return bits;
    }
}
