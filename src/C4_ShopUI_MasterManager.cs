/*
 * Coordinates the shop scene. It hands data arrays to the package, item, music and bit page
 * managers and starts their prefab-building coroutines once. It then waits until all four report
 * loading finished, raises onAllLoadingFinish and fades out a black overlay. Buy presses and music
 * level clicks from the managers are re-raised on this object's own events, so outside code
 * subscribes here rather than to each manager. The back button raises onReadyToExitShopScene only
 * after loading is done, and the currency counts are written to text meshes every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C4_ShopUI_MasterManager : CSingleton<C4_ShopUI_MasterManager>
{
    #region references to holder managers
    [Space(40)]
    public C4_ShopUI_PackagePageManager packageManager;
    public C4_ShopUI_ItemPageManager itemManager;
    public C4_ShopUI_MusicPageManager musicManager;
    public C4_ShopUI_BitPageManager bitManager;
    #endregion

    #region buy button events declaration
    public delegate void OnPackageBuyButtonPressed(C4_ShopUI_PackageDataScriptableObject buyPackageData);
    public delegate void OnItemBuyButtonPressed(C4_ShopUI_ItemDataScriptableObject buyItemData);
    public delegate void OnMusicBuyButtonPressed(C4_ShopUI_MusicDataScriptableObject buyMusicData);
    public delegate void OnBitBuyButtonPressed(C4_ShopUI_BitDataScriptableObject buyBitData);

    public event OnPackageBuyButtonPressed onPackageBuyButtonPressedEvent;
    public event OnItemBuyButtonPressed onItemBuyButtonPressedEvent;
    public event OnMusicBuyButtonPressed onMusicBuyButtonPressedEvent;
    public event OnBitBuyButtonPressed onBitBuyButtonPressedEvent;
    #endregion

    public CUI_Button backButton;
    public TextMesh bitText;
    public TextMesh fragText;
    public SpriteRenderer screenBlackOverlay;
    /// <summary>
    /// Update shows these every frame, so setting them is enough to refresh the on-screen counts.
    /// </summary>
    public int userBitCount { get; set; }
    public int userFragCount { get; set; }
    private int originalUserBitCount;
    private int originalUserFragCount;

    public event System.Action onAllLoadingFinish;
    public event System.Action onReadyToExitShopScene;
    public delegate void OnMusicLevelButtonPressed(C4_ShopUIMusicLevelAddUnlockNotice.ClickedSongData data);
    public event OnMusicLevelButtonPressed onMusicLevelClickedEvent;
    /// <summary>
    /// True only when all four page managers report finished. isAllLoadingFinishedChecking polls it
    /// each frame, and it blocks page navigation and the back button until then.
    /// </summary>
    public bool isAllLoadingFinished
    {
        get
        {
            return packageManager.isAllLoadingFinished
                && itemManager.isAllLoadingFinished
                && musicManager.isAllLoadingFinished
                && bitManager.isAllLoadingFinished;
        }
    }
    /// <summary>
    /// Multiplier on Time.deltaTime in the overlay fade's Lerp; a higher value fades faster.
    /// </summary>
    public float screenOverlayFadeSpeed = 10f;

    #region list reference setting methods
    /// <summary>
    /// Set these before InstantiateAllPrefab, because the managers build their rows from these
    /// arrays. The array reference itself is assigned, so later edits to its elements only appear
    /// after an Update*PageData call.
    /// </summary>
    public void SetPackageListReference(C4_ShopUI_PackageDataScriptableObject[] packageList)
    {
        packageManager.concreteBuyableScriptableObjectList = packageList;
    }
    public void SetItemListReference(C4_ShopUI_ItemDataScriptableObject[] itemList)
    {
        itemManager.concreteBuyableScriptableObjectList = itemList;
    }
    public void SetMusicListReference(C4_ShopUI_MusicDataScriptableObject[] musicList)
    {
        musicManager.concreteBuyableScriptableObjectList = musicList;
    }
    public void SetBitListReference(C4_ShopUI_BitDataScriptableObject[] bitList)
    {
        bitManager.concreteBuyableScriptableObjectList = bitList;
    }
    #endregion

    #region update methods
    private bool isAlreadyStartedInstantiation = false;
    /// <summary>
    /// Repeat calls only log a warning, so a second round of row creation and a second loading
    /// watcher never start.
    /// </summary>
    public void InstantiateAllPrefab()
    {
        if (isAlreadyStartedInstantiation)
        {
            Debug.LogWarning("InstantiateAllPrefab() can call only once");
            return;
        }
        else
        {
            isAlreadyStartedInstantiation = true;
        }

        // Each coroutine runs on its own manager, so it stops if that manager's object is disabled
        // or destroyed.
        packageManager.StartCoroutine(packageManager.CreateAllPrefabs());
        itemManager.StartCoroutine(itemManager.CreateAllPrefabs());
        musicManager.StartCoroutine(musicManager.CreateAllPrefabs());
        bitManager.StartCoroutine(bitManager.CreateAllPrefabs());

        StartCoroutine(isAllLoadingFinishedChecking());


    }
    public void UpdatePackagePageData()
    {
        packageManager.StartCoroutine(packageManager.UpdateAllPrefabs());
    }
    public void UpdateItemPageData()
    {
        itemManager.StartCoroutine(itemManager.UpdateAllPrefabs());
    }
    public void UpdateMusicPageData()
    {
        musicManager.StartCoroutine(musicManager.UpdateAllPrefabs());
    }
    public void UpdateBitPageData()
    {
        bitManager.StartCoroutine(bitManager.UpdateAllPrefabs());
    }
    /// <summary>
    /// The four update coroutines are started, not awaited, so this returns before any row is
    /// refreshed.
    /// </summary>
    public void UpdateAllPageData()
    {
        UpdatePackagePageData();
        UpdateItemPageData();
        UpdateMusicPageData();
        UpdateBitPageData();
    }
    #endregion

    #region goto specified page 
    /// <summary>
    /// Refused until loading has finished, because the rows are built by coroutines. The page is
    /// switched first so the detail animation plays on the page that is shown.
    /// </summary>
    public void PlayGotoTargetPackageDetailModeAnimation(string packageUID)
    {
        if (!isAllLoadingFinished)
        {
            Debug.LogError("Can not PlayGotoTargetPackageDetailModeAnimation(), because not all loading has finished");
            return;
        }
        CSingleton<C4_ShopUI_PageSelection>.Instance.ActivePage = C4_ShopUI_PageSelection.Page.Package;
        packageManager.PlayDetailAnimation(packageUID);
    }
    public void PlayGotoTargetItemDetailModeAnimation(string itemUID)
    {
        if (!isAllLoadingFinished)
        {
            Debug.LogError("Can not PlayGotoTargetItemDetailModeAnimation(), because not all loading has finished");
            return;
        }
        CSingleton<C4_ShopUI_PageSelection>.Instance.ActivePage = C4_ShopUI_PageSelection.Page.Item;
        itemManager.PlayDetailAnimation(itemUID);
    }
    #endregion

    public void SetLanguage(C4_ShopUI_MultiLangManager.Language setTo)
    {
        CSingleton<C4_ShopUI_MultiLangManager>.Instance.LanguageOption = setTo;
    }

    #region unity engine methods
    /// <summary>
    /// Subscribes to the manager and back button events and covers the screen with a fully opaque
    /// black overlay. The overlay stays until loading ends and fadeinScreenFromBlack removes it.
    /// </summary>
    void Start()
    {
        packageManager.onBuyButtonPressedEvent += PackageManager_onBuyButtonPressedEvent;
        itemManager.onBuyButtonPressedEvent += ItemManager_onBuyButtonPressedEvent;
        musicManager.onBuyButtonPressedEvent += MusicManager_onBuyButtonPressedEvent;
        musicManager.OnLevelButtonClicked += MusicManager_OnLevelButtonClicked;
        bitManager.onBuyButtonPressedEvent += BitManager_onBuyButtonPressedEvent;

        backButton.onPressedEvent += BackButton_onPressedEvent;

        screenBlackOverlay.color = new Color(0, 0, 0, 1);
        screenBlackOverlay.gameObject.SetActive(true);
    }

    /// <summary>
    /// The null check drops clicks when no one is subscribed.
    /// </summary>
    private void MusicManager_OnLevelButtonClicked(C4_ShopUIMusicLevelAddUnlockNotice.ClickedSongData data)
    {
        if (onMusicLevelClickedEvent != null)
        {
            onMusicLevelClickedEvent(data);
        }
    }

    void Update()
    {
        bitText.text = userBitCount.ToString();
        fragText.text = userFragCount.ToString();
    }
    #endregion

    #region logic
    /// <summary>
    /// Checks once per frame at end of frame. The overlay fade starts only after the
    /// onAllLoadingFinish handlers have run.
    /// </summary>
    IEnumerator isAllLoadingFinishedChecking()
    {
        while (!isAllLoadingFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        //everything is loaded
        if (onAllLoadingFinish != null)
        {
            onAllLoadingFinish();
        }
        StartCoroutine(fadeinScreenFromBlack());
    }

    private void BackButton_onPressedEvent()
    {
        if (!isAllLoadingFinished)
        {
            Debug.Log("Loading not completed, can not back now");
            return;
        }
        StartCoroutine(darkenScreenToBlack());
    }
    /// <summary>
    /// Each frame moves alpha a fraction deltaTime*speed of the way toward 0. At 60 fps and speed
    /// 10 that is about 0.167 of the remaining alpha per frame, so starting from 1 it drops below
    /// 0.05 after about 17 frames. The overlay object is then deactivated.
    /// </summary>
    IEnumerator fadeinScreenFromBlack()
    {
        while(screenBlackOverlay.color.a > 0.05f)
        {
            float newAlpha = Mathf.Lerp(screenBlackOverlay.color.a, 0, Time.deltaTime * screenOverlayFadeSpeed);
            Color newColor = screenBlackOverlay.color;
            newColor.a = newAlpha;
            screenBlackOverlay.color = newColor;
            yield return null;
        }
        screenBlackOverlay.gameObject.SetActive(false);
    }
    /// <summary>
    /// Raises onReadyToExitShopScene and ends in the same frame.
    /// </summary>
    IEnumerator darkenScreenToBlack()
    {
        onReadyToExitShopScene();
        yield break;
    }

    /// <summary>
    /// These four handlers re-raise each manager's buy event, with the same data object, on this
    /// class's public events.
    /// </summary>
    private void PackageManager_onBuyButtonPressedEvent(C4_ShopUI_PackageDataScriptableObject buyPackageData)
    {
        onPackageBuyButtonPressedEvent(buyPackageData);
    }
    private void ItemManager_onBuyButtonPressedEvent(C4_ShopUI_ItemDataScriptableObject buyItemData)
    {
        onItemBuyButtonPressedEvent(buyItemData);
    }
    private void MusicManager_onBuyButtonPressedEvent(C4_ShopUI_MusicDataScriptableObject buyMusicData)
    {
        onMusicBuyButtonPressedEvent(buyMusicData);
    }
    private void BitManager_onBuyButtonPressedEvent(C4_ShopUI_BitDataScriptableObject buyBitData)
    {
        onBitBuyButtonPressedEvent(buyBitData);
    }
    #endregion
}
