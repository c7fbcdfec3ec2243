/*
 * Builds and refreshes one row of the music shop page per music data asset.
 * createSingleBuyableObject makes an empty holder at the row's height and instantiates the music
 * prefab under it. It then attaches the data and audio holders, wires every level controller and
 * the buy button, and ends with updateSingleBuyableObject. That method copies the asset's fields
 * into the prefab. holderGameObjectList and concreteBuyableScriptableObjectList are shared with
 * the base class and indexed by the same row. Level clicks from all rows reach listeners through
 * the single OnLevelButtonClicked event.
 */
using UnityEngine;

public class C4_ShopUI_MusicPageManager : C4_ShopUI_BuyableObjectBaseManager<C4_ShopUI_MusicPageManager,C4_ShopUI_MusicDataScriptableObject> 
{
    [SerializeField]private GameObject musicPrefab;

    public delegate void levelButtonClicked(C4_ShopUIMusicLevelAddUnlockNotice.ClickedSongData data);
    public event levelButtonClicked OnLevelButtonClicked;
    /// <summary>
    /// Row y comes from GetWorldHeight. Row 0 sits at 622 and row 2 at 622 - 2*316 = -10.
    /// </summary>
    protected override void createSingleBuyableObject(int row)
    {
        GameObject emptyHolder = new GameObject();
        holderGameObjectList[row] = emptyHolder;
        Vector3 position = new Vector3(0, C4_ShopUI_Utility.GetWorldHeight(row), 0);
        emptyHolder.transform.parent = transform;
        emptyHolder.transform.localPosition = position;

        GameObject musicHolder = Instantiate(musicPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        musicHolder.transform.parent = emptyHolder.transform;
        musicHolder.transform.localPosition = new Vector3(960, 0, 1);//this "1" is the base z for C4_Shop_UI_AudioPlayer
        C4_ShopUI_MusicHolderManager musicHolderManager = musicHolder.GetComponent<C4_ShopUI_MusicHolderManager>();

        // The audio-player and data holders go on the empty holder, not the prefab. The manager
        // keeps references to them so updateSingleBuyableObject can fill them.
        musicHolderManager.audioPlayersHolder =emptyHolder.AddComponent<C4_ShopUI_AudioPlayersHolder>();
        musicHolderManager.musicDataHolder =emptyHolder.AddComponent<C4_ShopUI_MusicDataHolder>();
        musicHolderManager.audioPlayer =musicHolder.GetComponentInChildren<C4_Shop_UI_AudioPlayer>();
        musicHolderManager.switchSpriteScript =musicHolder.GetComponentInChildren<C4_ShopUI_SongIconSwitchSprite>();
        //only song icon need switch sprite, all other icons are not using switchSprite
        C4_ShopUIMusicLevelAddUnlockNotice[] controllers = musicHolder.GetComponentsInChildren<C4_ShopUIMusicLevelAddUnlockNotice>();
        // Each level controller in the prefab reports clicks to OnMusicLevelClick and gets the
        // base class's page scroller.
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].OnMusicLevelClick += OnMusicLevelClick;
            controllers[i].pageToScroll = scrollerScript.GetComponent<C4_ShopUI_PageScroller>();
        }
        
        // A buy press sends the asset from musicDataHolder to the base class handler. That link is
        // set in updateSingleBuyableObject below.
        musicHolderManager.musicPrefabbuttonsRef.onBuyButtonPressEvent += actionToBuyButtonPress;

        // Runs last because it reads the audioPlayer, musicDataHolder and switchSpriteScript
        // references assigned above.
        updateSingleBuyableObject(row);
    }

    /// <summary>
    /// Passes a level click on to OnLevelButtonClicked. With no subscribers the click is dropped.
    /// </summary>
    private void OnMusicLevelClick(C4_ShopUIMusicLevelAddUnlockNotice.ClickedSongData data)
    {
        if(OnLevelButtonClicked != null)
        {
            OnLevelButtonClicked(data);
        }
    }

    /// <summary>
    /// Can be rerun for an existing row. It only sets fields and toggles objects, so repeating it
    /// adds no components or handlers.
    /// </summary>
    public override void updateSingleBuyableObject(int row)
    {
        GameObject emptyHolder = holderGameObjectList[row];
        C4_ShopUI_MusicDataScriptableObject musicData = concreteBuyableScriptableObjectList[row];
        // includeInactive true finds the manager even when the prefab object is disabled.
        C4_ShopUI_MusicHolderManager musicHolderManager = emptyHolder.GetComponentInChildren<C4_ShopUI_MusicHolderManager>(true);
        emptyHolder.name = "music - "+musicData.musicNameString;
        musicHolderManager.setNameTextMeshScript.SetName(musicData.musicNameString);

        //DESCTEXT HANDLING
        if (string.IsNullOrEmpty(musicData.descString))
        {
            musicHolderManager.DescTextMesh.gameObject.SetActive(false);
        }
        else 
        {
            musicHolderManager.DescTextMesh.gameObject.SetActive(true);
            musicHolderManager.DescTextMesh.text = musicData.descString;
        }

        // A name sprite wins over the text. Exactly one of the sprite and text-mesh name objects
        // stays active.
        if (musicData.musicNameSprite != null)
        {
            musicHolderManager.setNameSpriteScript.SetNameSprite(musicData.musicNameSprite);

            musicHolderManager.setNameSpriteScript.gameObject.SetActive(true);
            musicHolderManager.setNameTextMeshScript.gameObject.SetActive(false);
        }
        else
        {
            musicHolderManager.setNameTextMeshScript.gameObject.SetActive(true);
            musicHolderManager.setNameSpriteScript.gameObject.SetActive(false);
        }

        musicHolderManager.setPriceTypeIconScript.SetPriceTypeIcon(musicData.priceType);
        musicHolderManager.setPriceStringScript.SetPriceString(concreteBuyableScriptableObjectList[row].musicPrice);
        musicHolderManager.musicLevelController.setEventMusicCurrentLevel(musicData.playerCurrentPlayingLevel);

        //indicates what level of an event music is "existed"
        bool isCasualAvailable = musicData.isCasualAvailable;
        bool isNormalAvailable = musicData.isNormalAvailable;
        bool isHardAvailable = musicData.isHardAvailable;
        bool isMegaAvailable = musicData.isMegaAvailable;
        bool isGigaAvailable = musicData.isGigaAvailable;
        musicHolderManager.musicLevelController.setEventMusicAvailableLevel
            (isCasualAvailable,isNormalAvailable,isHardAvailable,isMegaAvailable,isGigaAvailable);

        //indicates what level of an event music "cannot be clicked to add to mapPool"
        musicHolderManager.musicLevelController.setEventMusicLockedLevel
            (musicData.isCasualLocked,musicData.isNormalLocked,musicData.isHardLocked,musicData.isMegaLocked,musicData.isGigaLocked);   

        musicHolderManager.audioPlayer.AudioClipID =musicData.eventPreviewMusicID;
        // A music row has one preview player, so the holder's list is replaced by a one-element
        // array.
        musicHolderManager.audioPlayersHolder.audioPlayers= new C4_Shop_UI_AudioPlayer[1]{musicHolderManager.audioPlayer};
        musicHolderManager.switchSpriteScript.SetSprite(musicData.musicIcon);
        // Points the buy-button reference at this row's data holder, so a press reports the
        // current asset.
        musicHolderManager.musicDataHolder.musicDataScriptableObject = concreteBuyableScriptableObjectList[row];
        musicHolderManager.musicPrefabbuttonsRef.dataHolder = musicHolderManager.musicDataHolder;
    }
}
