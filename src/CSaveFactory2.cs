using System;
using System.Collections.Generic;

/// <summary>
/// Builds new saves and holds the save layout. Every saved class keeps its data in public fields,
/// which is what JsonUtility writes.
/// </summary>
public class CSaveFactory2
{
    const int VERSION = 2;

    /// <summary>
    /// A new save with a new identifier, written into both sysinfo blocks.
    /// </summary>
    public CSaveDataBase Create()
    {
        SaveData data = new SaveData();
        data.sysinfo0.identifier = data.sysinfo1.identifier = Guid.NewGuid().ToString("N");
        return data;
    }

    [Serializable]
    public class SysInfo
    {
        public string identifier = string.Empty;
    }

    /// <summary>
    /// sysinfo0 is written first and sysinfo1 last; a file whose two identifiers differ did not come
    /// from one Save.
    /// </summary>
    [Serializable]
    public class SaveData : CSaveDataBase
    {
        public SysInfo sysinfo0 = new SysInfo();
        public int Version = VERSION;
        public PlayerInfo PlayerInfo = new PlayerInfo();
        public PlayerSetting Setting = new PlayerSetting();
        public LocalData LocalData = new LocalData();
        public MapList Maps = new MapList();
        public MapMod Mod_Regular = new MapMod();
        public MapMod Mod_Extra = new MapMod();
        public MapMod Mod_Event = new MapMod();
        public MapMod Mod_Other = new MapMod();
        public SysInfo sysinfo1 = new SysInfo();

        public MapMod GetMod(EFreePlayPage page)
        {
            switch (page)
            {
                case EFreePlayPage.EXTRA:
                    return Mod_Extra;
                case EFreePlayPage.EVENT:
                    return Mod_Event;
                default:
                    return Mod_Regular;
            }
        }
    }

    [Serializable]
    public class PlayerInfo
    {
        public readonly int FULL = 1;

        public int Rank = 1;
        public int Experience;
        public int Bits;
        public string AvatorID = string.Empty;
        // Seconds, like LastDoubleEXPTime (UTC).
        public long DoubleExpTimeLeft;
        public long LastDoubleEXPTime;
        public int FullVersion;
        public PurchaseRecordList PurchaseRecord = new PurchaseRecordList();

        /// <summary>
        /// Owned once a finished PACKAGE record names the package (bought, shared or redeemed).
        /// </summary>
        public bool isPackageOwned(string packageId)
        {
            return isOwned(EShopItemType.PACKAGE, packageId);
        }

        /// <summary>
        /// Owned once a finished ITEM record names the avatar or map.
        /// </summary>
        public bool isItemOwned(string itemId)
        {
            return isOwned(EShopItemType.ITEM, itemId);
        }

        bool isOwned(EShopItemType type, string content)
        {
            foreach (PurchaseRecord r in PurchaseRecord.records)
            {
                if (r.Finished && r.ItemType == type && r.Content == content)
                {
                    return true;
                }
            }
            return false;
        }
    }

    [Serializable]
    public class PlayerSetting
    {
        public readonly int BGA_OFF = 0;
        public readonly int BGA_ON = 1;

        public ELanguage Language = ELanguage.en;
        public int EnableBGA = 1; // BGA_ON
        public bool EnableEffect = true;
        public bool AutoLoginGPG;
        public bool ShownEventTutorial;
        public float Calibration;
    }

    /// <summary>
    /// Account and event state cached from the servers.
    /// </summary>
    [Serializable]
    public class LocalData
    {
        public readonly string NO_ID = "NO_ID";
        public readonly int LoginType_No = 0;
        public readonly int LoginType_Gen = 1;
        public readonly int LoginType_Acpw = 2;
        public readonly int LoginType_Google = 3;
        public readonly int LoginType_GameCenter = 4;

        public int LoginType;
        public string googleId = string.Empty;
        public string id = string.Empty;
        public string token = string.Empty;
        public string ac = string.Empty;
        public string pw = string.Empty;
        // DateTime ticks.
        public long LastUploadrecord;
        public long LastUploadPlayerInfo;
        public long FreeCreditAddedLastTime;
        public int FreeCredit;
        public int PaidCredit;
        public int eventAssist;
        public int Frags;
        // Hours; the same default as the server's frtime.
        public float FreeCreditRecoverTime = 12;
        public string eventcode = string.Empty;
    }

    [Serializable]
    public class MapMod
    {
        public readonly int BGA_OFF = 0;
        public readonly int BGA_ON = 1;
        public readonly int BGA_COVER = 2;

        public bool LAuto;
        public bool RAuto;
        public bool PAuto;
        public bool Mirror;
        public bool Bleed;
        public int Narrow = 100;
        public int Accel;
        public float speed = 1f;
        public int BGAnimMode = 1; // BGA_ON
        public bool isEvent;
        public bool PaidCredit;
        public int EventHPBoost;
        public int EventHealBoost;
    }

    [Serializable]
    public class MapData
    {
        public string mapID = string.Empty;
        public int HighScore;
        public int Prefect;
        public int Good;
        public int Miss;
        public int Combo;
        public MapMod ModHighScore = new MapMod();
    }

    [Serializable]
    public class MapList
    {
        public List<MapData> maps = new List<MapData>();

        public int Count
        {
            get { return maps.Count; }
        }

        public MapData this[int index]
        {
            get { return maps[index]; }
        }

        /// <summary>
        /// A map with no record yet gets an empty one, so the lookup never returns null.
        /// </summary>
        public MapData this[string mapID]
        {
            get
            {
                MapData md = maps.Find(m => m.mapID == mapID);
                if (md == null)
                {
                    md = new MapData() { mapID = mapID };
                    maps.Add(md);
                }
                return md;
            }
        }

        public MapList Create()
        {
            return new MapList();
        }
    }

    [Serializable]
    public class PurchaseRecord
    {
        public string Content = string.Empty;
        public string ItemSku = string.Empty;
        public string OrderID = string.Empty;
        public EShopType ShopType;
        public EShopItemType ItemType;
        // DateTime ticks.
        public long Time;
        public int Cost;
        public bool Finished;
    }

    [Serializable]
    public class PurchaseRecordList
    {
        public List<PurchaseRecord> records = new List<PurchaseRecord>();

        public int Count
        {
            get { return records.Count; }
        }

        public PurchaseRecord this[int index]
        {
            get { return records[index]; }
        }

        public void Add(PurchaseRecord r)
        {
            records.Add(r);
        }

        /// <summary>
        /// The record for the same order (OrderID, ItemSku, Content, ShopType and ItemType), or null.
        /// </summary>
        public PurchaseRecord Contain(PurchaseRecord p)
        {
            return records.Find(r => r.OrderID == p.OrderID && r.ItemSku == p.ItemSku && r.Content == p.Content && r.ShopType == p.ShopType && r.ItemType == p.ItemType);
        }

        /// <summary>
        /// A new record stamped with the current time; the caller fills it and adds it.
        /// </summary>
        public PurchaseRecord MakeRecord()
        {
            return new PurchaseRecord() { Time = DateTime.Now.Ticks };
        }
    }
}
