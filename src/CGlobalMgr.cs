/*
 * Keeps one manager object alive across scene loads and gives static access to shared services and
 * to per-scene state. Awake registers the first instance and destroys any later duplicate. The
 * static properties reach that instance through get(), and the save, network-save and shop
 * managers are created on first use. The nested MapPlayer, FreePlay, StartUp and Shop classes each
 * store what the next scene needs, set the private current page and pass a scene name to
 * CLoadScene.load. For the map player, the unload callback shows a loading banner, and
 * loadMapAsset later fetches the map asset and hides the banner.
 */
using UnityEngine;
using System.Collections;
using System;

[ExecuteInEditMode()]
public class CGlobalMgr : MonoBehaviour
{
	/// <summary>
	/// Holds the single live instance set in Awake. Every static accessor and nested get() reads
	/// through it, so Awake must have run first.
	/// </summary>
	static CGlobalMgr g_instance = null;

    /// <summary>
    /// Set once a full download of every song finished without error.
    /// </summary>
    public static bool DownloadAllData;

    public enum Page
    {
        PREPARE,
        TITLE,
        FREE_PLAY,
        MAP_PLAYER,
        SHOP
    }

    [SerializeField]
    private CSaveMgr<CSaveFactory2.SaveData> saveMgr;
    /// <summary>
    /// When the serialized field is empty, the manager is created here on first access, so any
    /// caller, including Awake, gets a usable instance.
    /// </summary>
    public static CSaveMgr<CSaveFactory2.SaveData> SaveMgr
    {
        get
        {
            if (CGlobalMgr.get().saveMgr == null)
            {
                CGlobalMgr.get().saveMgr = new CSaveMgr<CSaveFactory2.SaveData>(new CSaveFactory2());
            }
            return CGlobalMgr.get().saveMgr;
        }
    }

    [SerializeField]
    private CNetworkSave<CSaveFactory2.SaveData> networkSave;
    /// <summary>
    /// On first access the network save is built and Init is called once before it is returned;
    /// later calls reuse the same object.
    /// </summary>
    public static CNetworkSave<CSaveFactory2.SaveData> NetworkSave
    {
        get
        {
            if (CGlobalMgr.get().networkSave == null)
            {
                CGlobalMgr.get().networkSave = new CNetworkSave<CSaveFactory2.SaveData>();
                CGlobalMgr.get().networkSave.Init();
            }
            return CGlobalMgr.get().networkSave;
        }
    }

    [SerializeField]
    private CShopMgr shopMgr;
    /// <summary>
    /// As with NetworkSave, SetUp runs only when the shop manager is first created here.
    /// </summary>
    public static CShopMgr ShopMgr
    {
        get
        {
            if (CGlobalMgr.get().shopMgr == null)
            {
                CGlobalMgr.get().shopMgr = new CShopMgr();
                CGlobalMgr.get().shopMgr.SetUp();
            }
            return CGlobalMgr.get().shopMgr;
        }
    }

    [SerializeField]
    private C4News c4news;
    public static C4News C4News
    {
        get
        {
            return CGlobalMgr.get().c4news;
        }
    }

    public static CServer Server
	{
		get{ return CGlobalMgr.get().server; }
	}
	[SerializeField]
	private CServer server;
    public static CEventManager EventMgr
    {
        get
        {
            return CGlobalMgr.get().eventMgr;
        }
    }
    [SerializeField]
    private CEventManager eventMgr;
    public static AssetBundleManagerUI AssetBundleManagerUI
    {
        get
        {
            return CGlobalMgr.get().assetBundleManagerUI;
        }
    }
    [SerializeField]
    private AssetBundleManagerUI assetBundleManagerUI;
    [Serializable]
    public class MapPlayer
    {
        [HideInInspector]
        [SerializeField]
        public string m_mapID;
        [SerializeField]
        public CMP_Mode m_mode = new CMP_Mode();
        [SerializeField]
        public CMapAsset m_asset;
        private C4_LoadingSongNameController loadingSongName;
        private bool showed;
        
        /// <summary>
        /// Returns the MapPlayer state held by the single manager instance rather than a new
        /// object, so every static load call edits shared state.
        /// </summary>
        public static CGlobalMgr.MapPlayer get()
        {
            return CGlobalMgr.g_instance.mapPlayerInfo;
        }

        /// <summary>
        /// Records the map ID and copies the play options from mod when one is given. It then
        /// rebuilds the bonus multipliers from zero and starts loading the MapPlayer scene, with
        /// _loadMapAsset added after the caller's unload callback.
        /// </summary>
        public static void load(string mapID, GameObject unloadObj, CLoadScene.OnUnload unload, UnityEngine.Sprite background, CSaveFactory2.MapMod mod = null)
        {
            CGlobalMgr.MapPlayer.get().m_mapID = mapID;
            // Delegates are immutable, so += builds a new combined delegate in this local and
            // leaves the caller's delegate unchanged. _loadMapAsset runs whether or not a callback
            // was passed.
            CLoadScene.OnUnload onUnload = unload;
            if (onUnload != null)
            {
                onUnload += new CLoadScene.OnUnload(CGlobalMgr.MapPlayer.get()._loadMapAsset);
            }
            else
            {
                onUnload = new CLoadScene.OnUnload(CGlobalMgr.MapPlayer.get()._loadMapAsset);
            }
            if (mod != null)
            {
                CGlobalMgr.MapPlayer.get().m_mode.LAuto = mod.LAuto;
                CGlobalMgr.MapPlayer.get().m_mode.RAuto = mod.RAuto;
                CGlobalMgr.MapPlayer.get().m_mode.PAuto = mod.PAuto;
                CGlobalMgr.MapPlayer.get().m_mode.Narrow = mod.Narrow;
                CGlobalMgr.MapPlayer.get().m_mode.Mirror = mod.Mirror;
                CGlobalMgr.MapPlayer.get().m_mode.Bleed = mod.Bleed;
                CGlobalMgr.MapPlayer.get().m_mode.speed = mod.speed;
                CGlobalMgr.MapPlayer.get().m_mode.Ospeed = mod.speed;
                CGlobalMgr.MapPlayer.get().m_mode.Accel = mod.Accel;
                CGlobalMgr.MapPlayer.get().m_mode.isEvent = mod.isEvent;
                // BGAnimMode is compared with the mode constants on the same mod object. If none
                // match, EnableBGA keeps the value it had from an earlier load.
                if (mod.BGAnimMode == mod.BGA_ON)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.EnableBGA = CMP_Mode.BGAMode.ON;
                }
                else if (mod.BGAnimMode == mod.BGA_OFF)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.EnableBGA = CMP_Mode.BGAMode.OFF;
                }
                else if (mod.BGAnimMode == mod.BGA_COVER)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.EnableBGA = CMP_Mode.BGAMode.COVER;
                }
            }


            // The multipliers are reset to zero before the additions below, so bonuses from a
            // previous song do not carry over.
            CGlobalMgr.MapPlayer.get().m_mode.HpMultiple = 0;
            CGlobalMgr.MapPlayer.get().m_mode.HealMultipleP = 0;
            CGlobalMgr.MapPlayer.get().m_mode.HealMultipleG = 0;
            CGlobalMgr.MapPlayer.get().m_mode.ExpMultiple = 0;
            CGlobalMgr.MapPlayer.get().m_mode.FragMultiple = 0;
            CGlobalMgr.MapPlayer.get().m_mode.damageMultiple = 0;
            // An active double-exp timer adds 100; for example, 0 becomes 100 before any avatar
            // boost is added.
            if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.DoubleExpTimeLeft > 0)
            {
                CGlobalMgr.MapPlayer.get().m_mode.ExpMultiple += 100;
            }

            // Avatar boosts apply only when the avatar list is loaded, the saved AvatorID resolves
            // to an entry, and the map ID matches a song. That song's genre selects the exp boost.
            if (CAvatorList.g_avatorList != null)
            {
                CAvatorList.AvatorInfo a = CAvatorList.g_avatorList[CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID];
                if (a != null)
                {
                    CSongList.SongData songData = CSongList.songList.getByMapID(mapID);
                    if (songData != null)
                    {

                        CGlobalMgr.MapPlayer.get().m_mode.ExpMultiple += a.getExpBoost(songData.Genre);
                        CGlobalMgr.MapPlayer.get().m_mode.HpMultiple += a.getHpBoost();
                        CGlobalMgr.MapPlayer.get().m_mode.HealMultipleP += a.getHealBoostP();
                        CGlobalMgr.MapPlayer.get().m_mode.HealMultipleG += a.getHealBoostG();
                        CGlobalMgr.MapPlayer.get().m_mode.damageMultiple += a.getDamageBonus();
                    }
                }
            }
            if (mod != null)
            {
                // An event boost of level 1 adds 200 and level 2 adds 900; any other value adds
                // nothing. The heal boost raises HealMultipleP and HealMultipleG by the same
                // amount.
                if (mod.EventHPBoost == 1)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.HpMultiple += 200;
                }
                else if (mod.EventHPBoost == 2)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.HpMultiple += 900;
                }

                if (mod.EventHealBoost == 1)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.HealMultipleP += 200;
                    CGlobalMgr.MapPlayer.get().m_mode.HealMultipleG += 200;
                }
                else if (mod.EventHealBoost == 2)
                {
                    CGlobalMgr.MapPlayer.get().m_mode.HealMultipleP += 900;
                    CGlobalMgr.MapPlayer.get().m_mode.HealMultipleG += 900;
                }
            }

            CLoadScene.load("MapPlayer", unloadObj, onUnload, background, false);
        }

        /// <summary>
        /// Runs inside the unload callback chain. It marks the page as MAP_PLAYER and waits until
        /// showLoading has finished.
        /// </summary>
        private IEnumerator _loadMapAsset()
        {
            CGlobalMgr.get()._page = CGlobalMgr.Page.MAP_PLAYER;

            yield return CGlobalMgr.get().StartCoroutine(this.showLoading());
            yield break;
        }

        /// <summary>
        /// Loads the asset for m_mapID through CLoadPkgMgr and stores it in m_asset; an empty ID
        /// ends at once and leaves m_asset untouched. hideLoading is started without being yielded,
        /// so this coroutine finishes while the banner is still collapsing.
        /// </summary>
        public IEnumerator loadMapAsset()
        {
            if (string.IsNullOrEmpty(this.m_mapID))
            {
                yield break;
            }
            CLoadPkgMgr.CLoadPkgAsynOp<CMapAsset> loadAsy = new CLoadPkgMgr.CLoadPkgAsynOp<CMapAsset>();
            yield return CGlobalMgr.get().StartCoroutine(loadAsy.getAsyn(this.m_mapID, false));
            CGlobalMgr.MapPlayer.get().m_asset = loadAsy.obj;
            CGlobalMgr.get().StartCoroutine(this.hideLoading());
            yield break;
        }

        /// <summary>
        /// showed starts false and is set true only at the end, so hideLoading does nothing when
        /// this exits early because the song list, the song or the map entry is missing.
        /// </summary>
        private IEnumerator showLoading()
        {
            this.showed = false;
            CSongList songList = CSongList.songList;
            if (songList == null)
            {
                yield break;
            }
            CSongList.SongData songData = songList.getByMapID(this.m_mapID);
            CSongList.MapData mapData = songList.getMapData(this.m_mapID);
            if (songData == null || mapData == null)
            {
                yield break;
            }
            // The banner prefab is loaded and instantiated only once per MapPlayer; after that it
            // is reactivated and reused on each load.
            if (this.loadingSongName == null)
            {
                CLoadPkgMgr.CLoadPkgAsynOp<UnityEngine.GameObject> loadC4 = new CLoadPkgMgr.CLoadPkgAsynOp<GameObject>();
                yield return CGlobalMgr.get().StartCoroutine(loadC4.getAsyn("_LoadingShowSongName", true));
                UnityEngine.GameObject loadingObj = UnityEngine.GameObject.Instantiate(loadC4.obj);
                this.loadingSongName = loadingObj.GetComponent<C4_LoadingSongNameController>();
            }
            this.loadingSongName.gameObject.SetActive(true);
            // An unknown level name falls back to the giga display, the same as GIGA.
            switch (mapData.LevelName)
            {
                case EMapLevelName.BASIC:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.casual;
                    break;
                case EMapLevelName.NORMAL:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.normal;
                    break;
                case EMapLevelName.HARD:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.hard;
                    break;
                case EMapLevelName.MEGA:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.mega;
                    break;
                case EMapLevelName.GIGA:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.giga;
                    break;
                default:
                    this.loadingSongName.difficultyToShow = C4_LoadingSongNameController.ShowDifficulty.giga;
                    break;
            }
            // The sprite is replaced only when the song asset has one; otherwise the banner keeps
            // its previous sprite.
            if (songData.Asset.m_songNameSprite != null)
            {
                this.loadingSongName.songNameSprite = songData.Asset.m_songNameSprite;
            }
            this.loadingSongName.StartExpand();
            this.showed = true;
            yield break;
        }
        /// <summary>
        /// Waits 0.7 s, starts the collapse, clears showed, waits another 0.5 s and then
        /// deactivates the banner, so hiding takes about 1.2 s in total.
        /// </summary>
        private IEnumerator hideLoading()
        {
            if (this.showed)
            {
                if (this.loadingSongName != null)
                {
                    C4_LoadingSongNameController loadingSongName = this.loadingSongName;
                    yield return new WaitForSeconds(0.7f);
                    loadingSongName.StartCollapse();
                    this.showed = false;
                    yield return new WaitForSeconds(0.5f);
                    loadingSongName.gameObject.SetActive(false);
                }
            }
            yield break;
        }
    }


    [SerializeField]
    private MapPlayer mapPlayerInfo = new MapPlayer();

    //---------------------------------
    [Serializable]
    public class FreePlay
    {
        public EFreePlayPage pageType;
        public EFreePlaySort sortType;
        public bool sortAscend = true;
        public int songCounter;
        public int levelCounter;
        public string songID;
        public bool showedNews = false;
        public static CGlobalMgr.FreePlay get()
        {
            return CGlobalMgr.g_instance.freePlayInfo;
        }
        /// <summary>
        /// Saves before reloading, so in-memory changes are written rather than discarded by Load.
        /// It then records the page type, sets the page and switches to the FreePlaySelection
        /// scene.
        /// </summary>
        public static void load(GameObject unloadObj, EFreePlayPage page, CLoadScene.OnUnload unload = null, bool showAds = false, UnityEngine.Sprite background = null)
        {
            CGlobalMgr.SaveMgr.Save();
            CGlobalMgr.SaveMgr.Load();
            CGlobalMgr.FreePlay.get().pageType = page;
            CGlobalMgr.get()._page = CGlobalMgr.Page.FREE_PLAY;
            CLoadScene.load("FreePlaySelection", unloadObj, unload, background, showAds);
        }
    }

    [SerializeField]
    private FreePlay freePlayInfo = new FreePlay();
    //-----------------------------------------
    [Serializable]
    public class StartUp
    {
        public static void load(GameObject unloadObj, CLoadScene.OnUnload unload = null, UnityEngine.Sprite bg = null)
        {
            CGlobalMgr.get()._page = CGlobalMgr.Page.TITLE;
            // The StartUp scene is always loaded with ads turned off.
            CLoadScene.load("StartUp", unloadObj, unload, bg, false);
        }
    }
    //-----------------------------------------
    [Serializable]
    public class Shop
    {
        public string loadItem = string.Empty;
        public string loadPackage = string.Empty;
        public static CGlobalMgr.Shop get()
        {
            return CGlobalMgr.g_instance.shop;
        }
        /// <summary>
        /// Clears both pending shop targets. If a package name is given, it stores the SKU of the
        /// first package whose packageID matches. With no match, loadPackage stays empty and the
        /// Shop scene opens without a preselected package.
        /// </summary>
        public static void loadAndOpenPackage(GameObject unloadObj, CLoadScene.OnUnload unload, UnityEngine.Sprite bg, string packageName)
        {
            CGlobalMgr.Shop.get().loadItem = string.Empty;
            CGlobalMgr.Shop.get().loadPackage = string.Empty;
            CGlobalMgr.get()._page = CGlobalMgr.Page.SHOP;
            if (!string.IsNullOrEmpty(packageName))
            {
                foreach (CSongPackageList.CSongPackageData packageData in CSongPackageList.g_packageList.packages)
                {
                    if (packageData.packageID == packageName)
                    {
                        CGlobalMgr.Shop.get().loadPackage = packageData.packageSKU;
                        break;
                    }
                }
            }
            CLoadScene.load("Shop", unloadObj, unload, bg, false);
        }
        /// <summary>
        /// Clears any package target so that only the given item is preselected when the Shop scene
        /// opens.
        /// </summary>
        public static void loadAndOpenItem(GameObject unloadObj, CLoadScene.OnUnload unload, UnityEngine.Sprite bg, string itemId)
        {
            CGlobalMgr.Shop.get().loadItem = string.Empty;
            CGlobalMgr.Shop.get().loadPackage = string.Empty;
            CGlobalMgr.get()._page = CGlobalMgr.Page.SHOP;
            CGlobalMgr.Shop.get().loadItem = itemId;
            CLoadScene.load("Shop", unloadObj, unload, bg, false);
        }
    }
    [SerializeField]
    private Shop shop = new Shop();
    //--------- end class -------------


    private CGlobalMgr.Page _page = CGlobalMgr.Page.PREPARE;
    /// <summary>
    /// Gives a read-only view of the current page. The nested classes change it by writing the
    /// private field directly, which nested types are allowed to do.
    /// </summary>
    public CGlobalMgr.Page page
    {
        get
        {
            return this._page;
        }
    }

	/// <summary>
	/// Caps the frame rate at 60. It then keeps the first instance alive across scene loads and
	/// destroys any later copy, so a scene that also contains this object does not create a second
	/// manager.
	/// </summary>
	void Awake()
	{
        UnityEngine.Application.targetFrameRate = 60;

        if (null == g_instance) 
		{
			// The GetHashCode calls below only touch the properties, which forces the network save
			// and the shop manager to be created and initialised now.
			g_instance = this;
			DontDestroyOnLoad( gameObject );

            //  init network save
            CGlobalMgr.NetworkSave.GetHashCode();

            //  init shop
            CGlobalMgr.ShopMgr.GetHashCode();
        } 
		else 
		{
			Destroy( gameObject );
		}
	}

	public static CGlobalMgr get()
	{
		return CGlobalMgr.g_instance;
	}

	public static CSongList SongList { get { return CSongList.songList; } }

	/// <summary>
	/// Hands the global avatar list out through the out parameter and reports whether it is loaded;
	/// list is null when the result is false.
	/// </summary>
	public bool tryGetCAvatorList(out CAvatorList list)
	{
		list = CAvatorList.g_avatorList;
		return list != null;
	}
}
