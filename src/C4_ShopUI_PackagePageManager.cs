/*
 * Builds the package shop page, one row per package data asset, and drives each row's detail view.
 * createSingleBuyableObject places an empty holder at the row's height and instantiates the
 * package prefab plus one song icon per song. It wires audio players, the data holder, and the
 * buy, detail and collapse handlers. It also adds three button colliders to the base class's
 * allButtonsColliderInPackagePage, then sets name and price. Opening a detail view stops the row's
 * audio holder from scrolling, and scrolling comes back after collapse. When the base finishes
 * pushing the row to the top, the prefab expands.
 */
using UnityEngine;

public class C4_ShopUI_PackagePageManager : C4_ShopUI_BuyableObjectBaseManagerWithDefailButton<C4_ShopUI_PackagePageManager, C4_ShopUI_PackageDataScriptableObject>
{
    public GameObject songIconPrefab;
    public GameObject packagePrefabExcludeSongIcon;

    /// <summary>
    /// Returns the row found by the base class. The base returns -1 when it does not allow the
    /// call, which the warning reports as detail mode still active, and then nothing else is
    /// changed.
    /// </summary>
    public override int PlayDetailAnimation(string UID)
    {
        int targetRow = base.PlayDetailAnimation(UID);
        if (targetRow == -1)
        {
            Debug.LogWarning("package page still in detail mode, call to play another PlayGotoTargetPackageDetailModeAnimation() using C4_ShopUI_MasterManager is not allowed, ignore call");
            return -1;
        }
        // Turned off here and turned back on in onDetailCollapseFinished.
        holderGameObjectList[targetRow].GetComponent<C4_ShopUI_AudioPlayersHolder>().SetScrollable(false);
        // Leaves a playing preview from this package alone. Otherwise all players stop and the
        // background music continues.
        stopAudioAndPlayDefaultBGMIfDetailPackageSongIsNotAlreadyPlaying(targetRow);
        return targetRow;
    }

    protected override void createSingleBuyableObject(int row)
    {
        C4_ShopUI_PackageDataScriptableObject packageData = concreteBuyableScriptableObjectList[row];

        GameObject emptyHolder = new GameObject();
        holderGameObjectList[row] = emptyHolder;
        Vector3 position = new Vector3(0, C4_ShopUI_Utility.GetWorldHeight(row), 0);
        emptyHolder.transform.parent = transform;
        emptyHolder.transform.localPosition = position;

        GameObject packagePrefabInstance = (Instantiate(packagePrefabExcludeSongIcon, Vector3.zero, Quaternion.identity)) as GameObject;
        packagePrefabInstance.transform.parent = emptyHolder.transform;
        packagePrefabInstance.transform.localPosition = new Vector3(960, 0, 1);//this "1" is the base z for C4_Shop_UI_AudioPlayer

        C4_ShopUI_PackageHolderManager packageHolderManager = packagePrefabInstance.GetComponent<C4_ShopUI_PackageHolderManager>();
        packageHolderManager.audioPlayersHolder = emptyHolder.AddComponent<C4_ShopUI_AudioPlayersHolder>();

        C4_ShopUI_PackagePrefabButtonsReference buttonsRef = packageHolderManager.packagePrefabButtonReference;

        // One icon and one audio player per song; both arrays share the song index.
        GameObject[] songIconGroup = new GameObject[packageData.songDataList.Length];
        C4_Shop_UI_AudioPlayer[] audioPlayerGroup = packageHolderManager.audioPlayers = new C4_Shop_UI_AudioPlayer[packageData.songDataList.Length];
        for (int i = 0; i < packageData.songDataList.Length; i++)
        {
            GameObject songIcon = (Instantiate(songIconPrefab, Vector3.zero, Quaternion.identity)) as GameObject;
            songIconGroup[i] = songIcon;
            songIcon.transform.parent = emptyHolder.transform;
            // Icons sit 220 apart starting at x 149, so song 0 is at 149 and song 3 at 809. Their
            // z is -5, against the prefab's base z of 1.
            songIcon.transform.localPosition = new Vector3(149 + i * 220, 0, -5);
            C4_ShopUI_SongIconSwitchSprite songIconSwitchSprite = songIcon.GetComponentInChildren<C4_ShopUI_SongIconSwitchSprite>();
            songIconSwitchSprite.SetSprite(packageData.songDataList[i].songIconSprite);
            C4_Shop_UI_AudioPlayer audioplayer = songIcon.GetComponent<C4_Shop_UI_AudioPlayer>();
            audioPlayerGroup[i] = audioplayer;
            audioplayer.AudioClipID = packageData.songDataList[i].songAudioPreviewID;
            audioplayer.BGCoverSpriteID = packageData.songDataList[i].BGCoverSpriteID;
            // songNames must have at least as many entries as songDataList, or this index throws.
            buttonsRef.songNames[i].sprite = packageData.songDataList[i].songNameSprite;
        }

        packagePrefabInstance.GetComponent<C4_ShopUI_PackagePrefabAnimator>().songIcons = songIconGroup;
        packageHolderManager.audioPlayersHolder.audioPlayers = audioPlayerGroup;

        // The data holder sits on the empty holder and is shared with the buttons, so buy and
        // detail presses report this row's asset.
        packageHolderManager.packageDataHolder = emptyHolder.AddComponent<C4_ShopUI_PackageDataHolder>();
        packageHolderManager.packageDataHolder.packageDataScriptableObject = packageData;
        buttonsRef.dataHolder = packageHolderManager.packageDataHolder;
        buttonsRef.onBuyButtonPressEvent += actionToBuyButtonPress;
        buttonsRef.onDetailButtonPressEvent += actionToDetailButtonPress;
        // Collapsing the detail view goes to the base class's back-button handler.
        emptyHolder.GetComponentInChildren<C4_ShopUI_PackagePrefabAnimator>().onCollapse += actionToDetailBackButtonPress;

        // The buy, detail and detail-back colliders of every row are collected into one base class
        // list.
        allButtonsColliderInPackagePage.Add(buttonsRef.buyButtonHolder.GetComponentInChildren<BoxCollider2D>());
        allButtonsColliderInPackagePage.Add(buttonsRef.detailButtonHolder.GetComponentInChildren<BoxCollider2D>());
        allButtonsColliderInPackagePage.Add(buttonsRef.detailButtonBackHolder.GetComponentInChildren<BoxCollider2D>());

        updateSingleBuyableObject(row);
    }

    /// <summary>
    /// Runs the base collapse handling first, then re-enables scrolling of this row's audio holder.
    /// </summary>
    protected override void onDetailCollapseFinished(int row)
    {
        base.onDetailCollapseFinished(row);
        holderGameObjectList[row].GetComponent<C4_ShopUI_AudioPlayersHolder>().SetScrollable(true);
    }

    /// <summary>
    /// After the base finishes the push, the row's prefab expands at the same push speed.
    /// </summary>
    protected override void onPushTargetRowToTopFinished(int row, float pushSpeed)
    {
        base.onPushTargetRowToTopFinished(row, pushSpeed);
        holderGameObjectList[row].GetComponentInChildren<C4_ShopUI_PackagePrefabAnimator>().Expand(pushSpeed);
    }

    /// <summary>
    /// Checks only this row's players and stops at the first one playing. If none is playing,
    /// including when the list is empty, every player stops and the background music continues.
    /// </summary>
    private void stopAudioAndPlayDefaultBGMIfDetailPackageSongIsNotAlreadyPlaying(int targetRow)
    {
        C4_Shop_UI_AudioPlayer[] audioPlayers = holderGameObjectList[targetRow].GetComponent<C4_ShopUI_AudioPlayersHolder>().audioPlayers;
        bool audioNotPlaying = true;
        foreach (C4_Shop_UI_AudioPlayer item in audioPlayers)
        {
            if (item.AudioSource.isPlaying)
            {
                audioNotPlaying = false;
                break;
            }
        }

        if (audioNotPlaying)
        {
            C4_Shop_UI_AudioManager.Instance.StopAllAudioPlayerAndContinueBGM();
        }
    }

    /// <summary>
    /// Rerunnable for an existing row. The name sprite is assigned even when null, and that value
    /// decides which name object stays active.
    /// </summary>
    public override void updateSingleBuyableObject(int row)
    {
        GameObject emptyHolder = holderGameObjectList[row];
        C4_ShopUI_PackageDataScriptableObject packageData = concreteBuyableScriptableObjectList[row];
        // includeInactive true finds the manager even when the prefab object is disabled.
        C4_ShopUI_PackageHolderManager packageHolderManager = emptyHolder.GetComponentInChildren<C4_ShopUI_PackageHolderManager>(true);
        emptyHolder.name = "package - " + packageData.packageNameString;

        C4_ShopUI_PackagePrefabButtonsReference buttonsRef = packageHolderManager.packagePrefabButtonReference;
        buttonsRef.nameSprite.sprite = packageData.packageNameSprite;
        buttonsRef.nameTextMesh.text = packageData.packageNameString;
        buttonsRef.priceString.text = packageData.packagePriceString;
        if (buttonsRef.nameSprite.sprite != null)
        {
            buttonsRef.nameSprite.gameObject.SetActive(true);
            buttonsRef.nameTextMesh.gameObject.SetActive(false);
        }
        else
        {
            buttonsRef.nameTextMesh.gameObject.SetActive(true);
            buttonsRef.nameSprite.gameObject.SetActive(false);
        }

    }
}
