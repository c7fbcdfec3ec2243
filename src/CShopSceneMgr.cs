/*
 * Runs the shop scene: it sets up the shop UI from save data and the song, package, avatar and
 * track lists, and carries out the purchases the UI requests. Awake starts Setup, which
 * instantiates the shop prefab, sets the language and currency displays, subscribes to the UI
 * manager's events, then starts Init to build the package, bit, item and music data objects and
 * hand them to the UI. A purchase shows a waiting box in LoadingMB and uploads player info. It
 * then buys, uploads again and starts a save before calling its completion callback. m_actionBlock
 * is the shared guard that lets one purchase run at a time and stops new ones once the scene
 * starts exiting. Store prices can arrive later, so the StartShop callback refreshes package and
 * bit prices and redraws all pages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using EZAudioSystem;

public class CShopSceneMgr : CSingleton<CShopSceneMgr> {
    /// <summary>
    /// Premium, Exp2 and Chip head the item list built in Init, ahead of the avatars. Premium's
    /// purchased flag is set from CPlayerInfo.isFullVersion at startup and is checked again after
    /// each successful item purchase.
    /// </summary>
    public C4_ShopUI_ItemDataScriptableObject Premium;
    public C4_ShopUI_ItemDataScriptableObject Exp2;
    public C4_ShopUI_ItemDataScriptableObject Chip;
    /// <summary>
    /// Currency displays: setBit shows the player's Bits and setFrag the local Frags. Both are
    /// refreshed after item and track purchase attempts.
    /// </summary>
    public CShopSetBit setBit;
    public CShopSetBit setFrag;

    C4_ShopUI_PackageDataScriptableObject[] packageList;
    C4_ShopUI_BitDataScriptableObject[] bitList;
    C4_ShopUI_MusicDataScriptableObject[] musicList;

    /// <summary>
    /// Keyed by store SKU so the StartShop callback can find a package object and update its price.
    /// </summary>
    readonly Dictionary<string, C4_ShopUI_PackageDataScriptableObject> packageDict = new Dictionary<string, C4_ShopUI_PackageDataScriptableObject>();
    /// <summary>
    /// Keyed by track song ID, which SetTrackInfo also stores as the music object's UID. A bought
    /// music entry can therefore be looked up again to rebuild its levels.
    /// </summary>
    readonly Dictionary<string, C4_ShopUI_MusicDataScriptableObject> musicDict = new Dictionary<string, C4_ShopUI_MusicDataScriptableObject>();
    /// <summary>
    /// Becomes true only after all shop pages finish loading and any scene-loading screen has
    /// ended.
    /// </summary>
    public bool m_setupEnd = false;
    /// <summary>
    /// Guard for purchases: BuyTrack, BuyItem and StorePurchasingUI set it, and they return at once
    /// when it is already set. Their completion paths clear it. The exit handler also sets it, so
    /// no purchase can begin while the scene is leaving.
    /// </summary>
    public bool m_actionBlock = false;

    public GameObject shopPrefab;

    /// <summary>
    /// The single waiting box shown during a purchase. Every dismiss site sets it to null, so later
    /// null checks skip a second Dismiss.
    /// </summary>
    CUI_MessageBox LoadingMB = null;
    void Awake() {
        StartCoroutine(Setup());
    }

    /// <summary>
    /// The first yield defers the work by a frame. Event info is cached only when the network is
    /// connected. Init starts only after all handlers are attached, so the UI's events have
    /// listeners before its data is built.
    /// </summary>
    IEnumerator Setup(){
        m_actionBlock = false;
        yield return 0;

        if (CNetwork.isNetworkConnected()) {
            CServer.Result re = new CServer.Result();
            yield return StartCoroutine(CGlobalMgr.EventMgr.CacheUserEventInfo(false, re));
        }

        GameObject shop = Instantiate(shopPrefab);
        shop.transform.parent = this.transform;
        shop.transform.localPosition = Vector3.zero;

        // Only English, Japanese and Traditional Chinese map to a shop UI language. Any other
        // setting leaves the shop UI language as it was.
        if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.en) {
            CSingleton<C4_ShopUI_MasterManager>.Instance.SetLanguage(C4_ShopUI_MultiLangManager.Language.English);
        } else if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.jp) {
            CSingleton<C4_ShopUI_MasterManager>.Instance.SetLanguage(C4_ShopUI_MultiLangManager.Language.Japanese);
        } else if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.zh_tw) {
            CSingleton<C4_ShopUI_MasterManager>.Instance.SetLanguage(C4_ShopUI_MultiLangManager.Language.Chinese);
        }

        setBit.SetBit(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits);
        setFrag.SetBit(CGlobalMgr.SaveMgr.saveData.LocalData.Frags);

        // Actions are blocked before the page load, so a late button press cannot start a purchase
        // during the exit.
        CSingleton<C4_ShopUI_MasterManager>.Instance.onReadyToExitShopScene += () => {
            m_actionBlock = true;
            CGlobalMgr.FreePlay.load(this.gameObject, CGlobalMgr.FreePlay.get().pageType, null, false, null);
        };

        // A requested package takes precedence over a requested item when both are set. m_setupEnd
        // waits for the loading screen's end callback when one exists; otherwise it is set here at
        // once.
        CSingleton<C4_ShopUI_MasterManager>.Instance.onAllLoadingFinish += () => {
            if (!string.IsNullOrEmpty(CGlobalMgr.Shop.get().loadPackage)) {
                CSingleton<C4_ShopUI_MasterManager>.Instance.PlayGotoTargetPackageDetailModeAnimation(CGlobalMgr.Shop.get().loadPackage);
            }else if(!string.IsNullOrEmpty(CGlobalMgr.Shop.get().loadItem)){
                CSingleton<C4_ShopUI_MasterManager>.Instance.PlayGotoTargetItemDetailModeAnimation(CGlobalMgr.Shop.get().loadItem);
            }
            if(CLoadScene.g_instance != null){
                CLoadScene.g_instance.loadEnd(()=>{
                    m_setupEnd = true;
                });
            }else{
                m_setupEnd = true;
            }
        };

        // The Bits display is refreshed whatever the result. Failure messages come from the
        // purchase path itself.
        CSingleton<C4_ShopUI_MasterManager>.Instance.onBitBuyButtonPressedEvent += (C4_ShopUI_BitDataScriptableObject bit)=>{
            StorePurchasingUI(bit.UID, (bool res)=>{
                setBit.SetBit(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits);
            });
        };

        CSingleton<C4_ShopUI_MasterManager>.Instance.onItemBuyButtonPressedEvent += (C4_ShopUI_ItemDataScriptableObject item) => {
            CUILayer.MessageBox(string.Format(CMultiLangMgr.getString("_mess_purchase_confrim"), item.itemName), CUI_MessageBox.MB_Type.YES_NO, (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) => {
                mb.Dismiss();
                if (yes == CUI_MessageBox.MB_ActionType.MB_YES) {
                    BuyItem(item.UID, (bool res) => {
                        if (LoadingMB != null) {
                            LoadingMB.Dismiss();
                            LoadingMB = null;
                        }
                        // The save data is reloaded before the displays are refreshed, so they
                        // show the balances after the purchase.
                        CGlobalMgr.SaveMgr.Load();
                        setBit.SetBit(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits);
                        setFrag.SetBit(CGlobalMgr.SaveMgr.saveData.LocalData.Frags);
                        // On failure the displays are still refreshed, but nothing is marked as
                        // bought.
                        if (res == false)
                            return;
                        // Exp2 and Assist10 are not marked fully purchased, so they stay buyable
                        // after a purchase; every other item is marked.
                        if (item.UID != "Exp2" && item.UID != "Assist10")
                            item.alreadyFullyPurchased = true;
                        // A purchase can make the game the full version, so the Premium entry is
                        // checked again here.
                        if (CPlayerInfo.isFullVersion()) {
                            Premium.alreadyFullyPurchased = true;
                        }
                        CSingleton<C4_ShopUI_MasterManager>.Instance.UpdateItemPageData();
                        CAnalytics.ItemBought(item.UID);
                    });
                }
            });
        };
        CSingleton<C4_ShopUI_MasterManager>.Instance.onMusicBuyButtonPressedEvent += (C4_ShopUI_MusicDataScriptableObject music) => {
            CSongList.SongData sd = CSongList.songList[music.UID];
            CTrackList.TrackSongInfo ti = CTrackList.List.GetTrackInfo(music.UID);
            string mapid = string.Empty;
            if (sd == null || ti == null)
                return;

            // Finds the map for the level the UI currently offers. If that map still has an unlock
            // condition, the player sees why it is locked instead of a purchase prompt. If no map
            // matches, mapid stays empty and the handler returns silently, as it does for an
            // unknown song or track.
            for (int i = 0; i < ti.info.maps.Count; i++) {
                if (ti.info.maps[i].levelName == music.playerCurrentPlayingLevel) {
                    if (ti.info.maps[i].unloacktypeEnum != CTrackList.TrackUnlockType.NONE) {
                        showTrackLockedInfo(ti.info.maps[i].unloacktypeEnum, ti.info.maps[i].unlockreq, ti.info.maps[i].unlockprogress);
                        return;
                    }

                    mapid = ti.info.maps[i].mapid;
                    break;
                }
            }
            if (string.IsNullOrEmpty(mapid))
                return;

            CUILayer.MessageBox(string.Format(CMultiLangMgr.getString("_mess_purchase_confrim"), sd.Name + "[" + CSongList.LevelNameString(music.playerCurrentPlayingLevel) + "]"), CUI_MessageBox.MB_Type.YES_NO, (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) => {
                mb.Dismiss();
                if (yes == CUI_MessageBox.MB_ActionType.MB_YES) {
                    // After success, the music entry is rebuilt from the track info so the next
                    // level becomes the offered one, and then the music page is redrawn.
                    BuyTrack(mapid, (bool res) => {
                        if (LoadingMB != null) {
                            LoadingMB.Dismiss();
                            LoadingMB = null;
                        }
                        setBit.SetBit(CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits);
                        setFrag.SetBit(CGlobalMgr.SaveMgr.saveData.LocalData.Frags);
                        if (res == false)
                            return;
                        CAnalytics.ItemBought(mapid);
                        StartCoroutine(setTrackInfoAndUpdate(musicDict[music.UID], ti));
                    });
                }
            });
        };
        // Shows the unlock condition for the first map whose level matches the clicked difficulty.
        // Nothing happens if the track is unknown or no level matches.
        CSingleton<C4_ShopUI_MasterManager>.Instance.onMusicLevelClickedEvent += (C4_ShopUIMusicLevelAddUnlockNotice.ClickedSongData music) => {
            CTrackList.TrackSongInfo tsinfo = CTrackList.List.GetTrackInfo(music.songUID);
            for (int i = 0; tsinfo != null && i < tsinfo.info.maps.Count; i++) {

                CTrackList.MapInfo m = tsinfo.info.maps[i];

                if (tsinfo.info.maps[i].levelName == music.difficulty) {
                    CTrackList.TrackUnlockType type = m.unloacktypeEnum;
                    showTrackLockedInfo(type, m.unlockreq, m.unlockprogress);
                    return;
                }

            }
        };



        // Only a successful store purchase marks the package as owned. On failure the purchase
        // path has already shown a message.
        CSingleton<C4_ShopUI_MasterManager>.Instance.onPackageBuyButtonPressedEvent += (C4_ShopUI_PackageDataScriptableObject package) => {
            StorePurchasingUI(package.UID, (bool res) => {
                if (res == true) {
                    package.alreadyFullyPurchased = true;
                    CSingleton<C4_ShopUI_MasterManager>.Instance.UpdatePackagePageData();
                }
            });
        };

        StartCoroutine(Init());
    }
    /// <summary>
    /// Waits for the music entry to be rebuilt before asking the UI to redraw the music page.
    /// </summary>
    IEnumerator setTrackInfoAndUpdate(C4_ShopUI_MusicDataScriptableObject md, CTrackList.TrackSongInfo trackd) {
        yield return StartCoroutine(SetTrackInfo(md, trackd));
        CSingleton<C4_ShopUI_MasterManager>.Instance.UpdateMusicPageData();
    }
    /// <summary>
    /// Explains a locked map by its unlock type. NONE shows nothing, and any case that cannot be
    /// formatted falls through to the generic locked message at the end.
    /// </summary>
    void showTrackLockedInfo(CTrackList.TrackUnlockType type, string req, string progress) {
        if (type == CTrackList.TrackUnlockType.NONE)
            return;

        if (type == CTrackList.TrackUnlockType.LOCKED) {
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_tracklock_locked"));
            return;
        }
        else if (type == CTrackList.TrackUnlockType.CLEAR) {
            // For CLEAR, req is a comma-separated list of map IDs that must be cleared. Each found
            // map adds a "Name[Level]" line, the first without a leading newline. For req "a,b"
            // the text becomes "NameA[LevelA]\nNameB[LevelB]".
            string[] reqs = req.Split(new char[] { ',' });
            if (reqs.Length == 0) {
                reqs = new string[1];
                reqs[0] = req;
            }

            StringBuilder msg = new StringBuilder();
            if (reqs.Length > 0) {
                CSongList.SongData sd = CSongList.songList.getByMapID(reqs[0]);
                CSongList.MapData md = CSongList.songList.getMapData(reqs[0]);
                if (sd != null && reqs != null) {
                    msg.AppendFormat("{0}[{1}]", sd.Name, md.LevelNameString);
                }
            }
            for (int i = 1; i < reqs.Length; i++) {
                CSongList.SongData sd = CSongList.songList.getByMapID(reqs[i]);
                CSongList.MapData md = CSongList.songList.getMapData(reqs[i]);
                if (sd != null && reqs != null) {
                    msg.AppendFormat("\n{0}[{1}]", sd.Name, md.LevelNameString);
                }
            }
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_tracklock_clear") + msg.ToString());
            return;
        }
        else if (type == CTrackList.TrackUnlockType.CLEAR_TIMES) {
            // For CLEAR_TIMES, req has the form "mapid:count", shown together with the player's
            // progress; for example "m1:3" gives map m1 and count 3. Any other shape, or an
            // unknown map, falls through to the generic locked message.
            string[] reqs = req.Split(new char[] { ':' });
            if (reqs.Length == 2) {
                CSongList.SongData sd = CSongList.songList.getByMapID(reqs[0]);
                CSongList.MapData md = CSongList.songList.getMapData(reqs[0]);
                if (sd != null && md != null) {
                    string msg = string.Format(CMultiLangMgr.getString("_tracklock_clear_time"), sd.Name, md.LevelNameString, reqs[1], progress);
                    CUILayer.MessageBoxOK(msg);
                    return;
                }
            }
        }
        else if (type == CTrackList.TrackUnlockType.SCORE) {
            // SCORE uses the same "mapid:value" form, with the value as the required score, and
            // falls through the same way when it cannot be formatted.
            string[] reqs = req.Split(new char[] { ':' });
            if (reqs.Length == 2) {
                CSongList.SongData sd = CSongList.songList.getByMapID(reqs[0]);
                CSongList.MapData md = CSongList.songList.getMapData(reqs[0]);
                if (sd != null && md != null) {
                    string msg = string.Format(CMultiLangMgr.getString("_tracklock_score"), sd.Name, md.LevelNameString, reqs[1], progress);
                    CUILayer.MessageBoxOK(msg);
                    return;
                }
            }
        }
        //unknow type, show try to play mess.
        CUILayer.MessageBoxOK(CMultiLangMgr.getString("_tracklock_locked"));
    }

    /// <summary>
    /// Builds one line per skill. The first boost getter that returns a value decides the line, and
    /// the rest are skipped. A skill that matches none still gets a line break before it but no
    /// text.
    /// </summary>
    string getAvatorDescription(CAvatorList.AvatorInfo ava) {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < ava.skills.Count; i++) {
            if (i != 0) {
                sb.AppendLine();
            }
            CAvatorList.AvatorSkill s = ava.skills[i];
            CAvatorList.AvatorSkill.ExpBoost eb = s.GetEXPBoost();
            if (eb != null) {

                sb.AppendFormat("<color=\"cyan\">Exp    </color>\t+{0}%", eb.percent);
                continue;
            }

            CAvatorList.AvatorSkill.ExpGenreBoost egb = s.GetEXPGenreBoost();
            if (egb != null) {

                sb.AppendFormat("<color=\"cyan\">Exp    </color>\t+{0}% ({1})", egb.percent, egb.genre);
                continue;
            }

            CAvatorList.AvatorSkill.HpBoost hb = s.GetHpBoost();
            if (hb != null) {

                sb.AppendFormat("<color=\"cyan\">Hp      </color>\t+{0}%", hb.percent);
                continue;
            }

            CAvatorList.AvatorSkill.HealBoost healb = s.GetHealBoost();
            if (healb != null) {

                sb.AppendFormat("<color=\"cyan\">Heal    </color>\t+{0}%", healb.percent);
                continue;
            }

            CAvatorList.AvatorSkill.HealBoostType healt = s.GetHealBoostType();
            if (healt != null) {

                sb.AppendFormat("<color=\"cyan\">Heal    </color>\t+{0}% ({1})", healt.percent, healt.type.ToString());
                continue;
            }


            CAvatorList.AvatorSkill.DamageBonus db = s.GetDamageBonus();
            if (db != null) {


                // The custom format always shows a sign and two digits: 5 becomes "+05" and -12
                // becomes "-12". Zero uses the positive section and becomes "+00".
                sb.AppendFormat("<color=\"cyan\">Damage</color>\t{0:+00;-00}%", db.percent);
                continue;
            }
        }
        return sb.ToString();
    }

	/// <summary>
	/// Builds the UI data objects in order: packages, bits, items, then music. Each array goes to
	/// the UI manager before the prefabs are instantiated. Prices read here may be missing if the
	/// store has not reported yet; the StartShop callback fills them in afterwards.
	/// </summary>
	IEnumerator Init () {
        yield return 0;


        List<CSongPackageList.CSongPackageData> shopPackage = CSongPackageList.g_packageList.shopPackages;

        packageList = new C4_ShopUI_PackageDataScriptableObject[shopPackage.Count];

        for (int i = 0; i < shopPackage.Count; i++) {
            packageList[i] = ScriptableObject.CreateInstance<C4_ShopUI_PackageDataScriptableObject>();
            packageList[i].UID = shopPackage[i].packageSKU;
            packageDict[shopPackage[i].packageSKU] = packageList[i];

            // Song sprites and preview IDs are read from the song list using each package song's
            // id.
            packageList[i].songDataList = new C4_ShopUI_PackageDataScriptableObject.SongData[shopPackage[i].Songs.Length];
            packageList[i].packageNameSprite = shopPackage[i].PackageSpriteDef;

            for (int j = 0; j < shopPackage[i].Songs.Length; j++) {
                packageList[i].songDataList[j].songIconSprite = shopPackage[i].Songs[j].icon;

                packageList[i].songDataList[j].songNameSprite = CSongList.songList[shopPackage[i].Songs[j].id].Asset.m_songNameSprite;
                packageList[i].songDataList[j].songAudioPreviewID = CSongList.songList[shopPackage[i].Songs[j].id].PreviewAudio.id;

            }

            packageList[i].alreadyFullyPurchased = CGlobalMgr.SaveMgr.saveData.PlayerInfo.isPackageOwned(shopPackage[i].packageID);

            // Store details may be missing at this point. The price then stays unset until
            // StartShop's callback.
            CShopMgr.SKUItem skud = CGlobalMgr.ShopMgr.GetSKUDetailBySKU(shopPackage[i].packageSKU);
            if (skud != null) {
                packageList[i].packagePriceString = skud.price;
            }
        }


        CSingleton<C4_ShopUI_MasterManager>.Instance.SetPackageListReference(packageList);

        // Four fixed bit packs, each identified by its store SKU.
        bitList = new C4_ShopUI_BitDataScriptableObject[4];
        for (int i = 0; i < 4; i++) {
            bitList[i] = ScriptableObject.CreateInstance<C4_ShopUI_BitDataScriptableObject>();
        }
        SetUpBitsDesc(bitList[0], "100 Bits", "bits_100");
        SetUpBitsDesc(bitList[1], "300 Bits", "bits_300");
        SetUpBitsDesc(bitList[2], "600 Bits", "bits_600");
        SetUpBitsDesc(bitList[3], "1000 Bits", "bits_1000");

        CSingleton<C4_ShopUI_MasterManager>.Instance.SetBitListReference(bitList);

        Premium.alreadyFullyPurchased = CPlayerInfo.isFullVersion();

        // Fixed items come first, followed by the avatars flagged to show in the shop.
        List<C4_ShopUI_ItemDataScriptableObject> items = new List<C4_ShopUI_ItemDataScriptableObject>();

        items.Add(Premium);
        items.Add(Exp2);
        items.Add(Chip);

        for (int i = 0; i < CAvatorList.g_avatorList.avators.Count; i++) {
            CAvatorList.AvatorInfo ava = CAvatorList.g_avatorList.avators[i];
            if (!ava.showinShop)
                continue;

            C4_ShopUI_ItemDataScriptableObject it = ScriptableObject.CreateInstance<C4_ShopUI_ItemDataScriptableObject>();
            it.itemSprite = ava.thumb;
            // An avatar whose currency is neither BIT nor FRAG keeps the default price type.
            if (ava.curreny == CAvatorList.EAvatorCurrency.BIT)
                it.itemPriceType = C4_ShopUI_PriceType.PriceType.Bit;
            else if (ava.curreny == CAvatorList.EAvatorCurrency.FRAG)
                it.itemPriceType = C4_ShopUI_PriceType.PriceType.Frag;
            it.itemPrice = ava.price.ToString();

            it.itemName = "<color=\"cyan\">[Character]</color> " + ava.name;
            it.UID = ava.id;
            // All three language entries share the English detail text and the same preview
            // string, which is looked up in the current language.
            it.descriptionInfoList = new C4_ShopUI_ItemDataScriptableObject.DescriptionInfo[3];
            it.descriptionInfoList[0].language = C4_ShopUI_MultiLangManager.Language.English;
            it.descriptionInfoList[0].itemPreviewDescription = CMultiLangMgr.getString("_mess_shop_avator_desc");
            it.descriptionInfoList[0].itemDetailDescriptionText = getAvatorDescription(ava);

            it.descriptionInfoList[1].language = C4_ShopUI_MultiLangManager.Language.Chinese;
            it.descriptionInfoList[1].itemPreviewDescription = CMultiLangMgr.getString("_mess_shop_avator_desc");
            it.descriptionInfoList[1].itemDetailDescriptionText = it.descriptionInfoList[0].itemDetailDescriptionText;

            it.descriptionInfoList[2].language = C4_ShopUI_MultiLangManager.Language.Japanese;
            it.descriptionInfoList[2].itemPreviewDescription = CMultiLangMgr.getString("_mess_shop_avator_desc");
            it.descriptionInfoList[2].itemDetailDescriptionText = it.descriptionInfoList[0].itemDetailDescriptionText;

            it.alreadyFullyPurchased = CGlobalMgr.SaveMgr.saveData.PlayerInfo.isItemOwned(ava.id);
            items.Add(it);
        }

        CSingleton<C4_ShopUI_MasterManager>.Instance.SetItemListReference(items.ToArray());


        List<CTrackList.TrackSongInfo> tracklist = CTrackList.List.Tracks;
        musicList = new C4_ShopUI_MusicDataScriptableObject[tracklist.Count];
        for (int i = 0; i < tracklist.Count; i++) {
            CTrackList.TrackSongInfo trackd = tracklist[i];

            C4_ShopUI_MusicDataScriptableObject md = ScriptableObject.CreateInstance<C4_ShopUI_MusicDataScriptableObject>();
            musicDict[tracklist[i].songId] = md;

            yield return StartCoroutine(SetTrackInfo(md, trackd));
            musicList[i] = md;
        }

        CSingleton<C4_ShopUI_MasterManager>.Instance.SetMusicListReference(musicList);

        CSingleton<C4_ShopUI_MasterManager>.Instance.InstantiateAllPrefab();

        // Once the store reports, prices are read again for every package and bit pack, and all
        // pages are redrawn. Entries whose SKU still has no details keep their earlier price.
        CGlobalMgr.ShopMgr.StartShop((List<string> skus, bool succeed)=>{
            for(int i = 0 ; i < shopPackage.Count ; i++){
                CShopMgr.SKUItem skud = CGlobalMgr.ShopMgr.GetSKUDetailBySKU(shopPackage[i].packageSKU);
                if (skud != null) {
                    packageDict[shopPackage[i].packageSKU].packagePriceString = skud.price;
                }
            }

            SetUpBitsDesc(bitList[0], "100 Bits", "bits_100");
            SetUpBitsDesc(bitList[1], "300 Bits", "bits_300");
            SetUpBitsDesc(bitList[2], "600 Bits", "bits_600");
            SetUpBitsDesc(bitList[3], "1000 Bits", "bits_1000");

            CSingleton<C4_ShopUI_MasterManager>.Instance.UpdateAllPageData();
        });
    }


    /// <summary>
    /// Fills a music entry from a track. Defaults are a Frag price of "100", the BASIC level and no
    /// levels available; the first map, if any, then sets the offered level and price. Each map's
    /// level is marked available, and it is locked unless it has no unlock condition or the map or
    /// the whole song is owned. For each owned map the offered level moves to the next map, clamped
    /// to the last. With maps BASIC, NORMAL and HARD and the first two owned, the offer ends at
    /// HARD with HARD's price.
    /// </summary>
    IEnumerator SetTrackInfo(C4_ShopUI_MusicDataScriptableObject md, CTrackList.TrackSongInfo trackd){

        CSongList.SongData sd = trackd.songData;
        md.UID = trackd.songId;
        md.priceType = C4_ShopUI_PriceType.PriceType.Frag;
        md.eventPreviewMusicID = sd.PreviewAudio.id;

        md.musicIcon = trackd.Thumb;

        md.musicNameSprite = sd.Asset.m_songNameSprite;
        md.musicNameString = sd.Name;

        md.musicPrice = "100";

        md.priceType = C4_ShopUI_PriceType.PriceType.Frag;
        md.isCasualAvailable =
        md.isNormalAvailable =
        md.isHardAvailable =
        md.isMegaAvailable =
        md.isGigaAvailable = false;


        if (trackd.trackType == CTrackList.TrackSongType.TIME_LIMIT) {
            // Time-limited tracks show their end time as day/month/year and hour:minute after a
            // tilde.
            md.descString = String.Format("~ {0:dd/MM/yyyy HH:mm}", trackd.timeendtime);
        }

        md.playerCurrentPlayingLevel = EMapLevelName.BASIC;
        if (trackd.info.maps.Count > 0) {
            md.playerCurrentPlayingLevel = trackd.info.maps[0].levelName;
            md.musicPrice = trackd.info.maps[0].price.ToString();
        }

        // Owning the song's package counts as owning every map of it.
        bool ownedSong= CGlobalMgr.SaveMgr.saveData.PlayerInfo.isPackageOwned(sd.Package);

        if (ownedSong) {
            md.alreadyFullyPurchased = true;
        }

        for (int j = 0; j < trackd.info.maps.Count; j++) {
            CTrackList.MapInfo map = trackd.info.maps[j];
            bool locked = true;

            switch (map.unloacktypeEnum) {
                case CTrackList.TrackUnlockType.NONE:
                    locked = false;
                    break;
                case CTrackList.TrackUnlockType.LOCKED:
                case CTrackList.TrackUnlockType.CLEAR:
                case CTrackList.TrackUnlockType.CLEAR_TIMES:
                case CTrackList.TrackUnlockType.SCORE:
                default:
                    locked = true;
                    break;
            }

            bool ownedmap = CGlobalMgr.SaveMgr.saveData.PlayerInfo.isItemOwned(map.mapid);

            // This is reassigned for each map. After the loop it reflects the last map's
            // ownership, or it is true throughout when the song's package is owned.
            md.alreadyFullyPurchased = (ownedmap || ownedSong);

            if (ownedSong || (ownedmap && j == trackd.info.maps.Count - 1)) {
                locked = false;
            }

            if (ownedmap || ownedSong) {
                locked = false;
                md.alreadyFullyPurchased = true;
                int i = Mathf.Min(j + 1, trackd.info.maps.Count - 1);
                md.playerCurrentPlayingLevel = trackd.info.maps[i].levelName;
                md.musicPrice = trackd.info.maps[i].price.ToString();
            }

            // Levels other than the five named ones set no availability or lock flag.
            switch (map.levelName) {
                case EMapLevelName.BASIC:
                    md.isCasualAvailable = true;
                    md.isCasualLocked = locked;
                    break;
                case EMapLevelName.NORMAL:
                    md.isNormalAvailable = true;
                    md.isNormalLocked = locked;
                    break;
                case EMapLevelName.HARD:
                    md.isHardAvailable = true;
                    md.isHardLocked = locked;
                    break;
                case EMapLevelName.MEGA:
                    md.isMegaAvailable = true;
                    md.isMegaLocked = locked;
                    break;
                case EMapLevelName.GIGA:
                    md.isGigaAvailable = true;
                    md.isGigaLocked = locked;
                    break;
            }
        }

        yield break;
    }

    /// <summary>
    /// The price is overwritten only when the store has details for the SKU, so a later call can
    /// fill it in without clearing a known price.
    /// </summary>
    void SetUpBitsDesc(C4_ShopUI_BitDataScriptableObject bit, string name, string sku) {
        bit.bitName = name;
        bit.UID = sku;
        CShopMgr.SKUItem skud = CGlobalMgr.ShopMgr.GetSKUDetailBySKU(sku);
        if (skud != null) {
            bit.bitPrice = skud.price;
        }
    }

    delegate void OnBuyComplete(bool res);

    /// <summary>
    /// Returns without calling onBuy when another purchase holds the guard. Player info is uploaded
    /// first. If that fails, the purchase never starts, the waiting box closes and the guard is
    /// released.
    /// </summary>
    void BuyTrack(string mapid, OnBuyComplete onBuy) {
        if (CSingleton<CShopSceneMgr>.Instance.m_actionBlock == true)
            return;
        CSingleton<CShopSceneMgr>.Instance.m_actionBlock = true;
        LoadingMB = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait_purchase"));
        CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{
            if (!result.IsError()) {
                buyTrackInternal(mapid, onBuy);
            }else{
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                onBuy(false);
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
            }
        });
    }

    void buyTrackInternal(string mapid, OnBuyComplete onBuy) {
        // A map that is already owned is refused before the server call. The waiting box stays
        // open until onBuy's caller dismisses it.
        if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.isItemOwned(mapid)) {
            CUILayer.MessageBox(CMultiLangMgr.getString("_mess_owned"), CUI_MessageBox.MB_Type.OK, (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes)=>{
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                onBuy(false);
                mb.Dismiss();
            });
            return;
        }

        // On a track-purchase error, the guard and waiting box are released here. On success the
        // player info is uploaded again and a network save is started without waiting for its
        // result. The guard is cleared before onBuy, so the callback sees the shop free.
        StartCoroutine(CGlobalMgr.EventMgr.BuyTrackWithCB(true, mapid, (string err)=>{
            if (!String.IsNullOrEmpty(err)) {
                onBuy(false);
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                return;
            }

            CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{

                CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE,ENetworkSaveAction.WRITE, false, (ENetworkSaveResult r)=>{
                    
                });
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                if (!result.IsError()) {
                    onBuy(true);
                }else{
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                    onBuy(false);
                }
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
            });
        }));



    }

    /// <summary>
    /// Follows the same guard and upload-first pattern as BuyTrack, then continues in
    /// buyItemInternal.
    /// </summary>
    void BuyItem(string itemID, OnBuyComplete onBuy) {
        if (CSingleton<CShopSceneMgr>.Instance.m_actionBlock == true)
            return;
        CSingleton<CShopSceneMgr>.Instance.m_actionBlock = true;
        LoadingMB = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait_purchase"));
        CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{
            if(!result.IsError()){
                buyItemInternal(itemID, onBuy);
            }else{
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                onBuy(false);
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
            }
        });
    }

    /// <summary>
    /// A failed item purchase shows one failure message and releases the guard and waiting box. On
    /// success the player info is uploaded and a network save is started. onBuy runs before this
    /// method's own dismiss; the item handler has already dismissed and nulled LoadingMB, so the
    /// null check here skips a second Dismiss.
    /// </summary>
    void buyItemInternal(string itemID, OnBuyComplete onBuy) {
        CShopMgr.PurchaseItemInternal(itemID, (bool res) => {
            if (res == false) {
                onBuy(false);
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                return;
            }

            CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{
                CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE,ENetworkSaveAction.WRITE, false, (ENetworkSaveResult r)=>{
                    
                });
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                if (!result.IsError()) {
                    onBuy(true);
                }else{
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                    onBuy(false);
                }
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
            });
        });
    }

    /// <summary>
    /// Store purchase used for bit packs and packages, with the same guard and upload-first
    /// pattern. The actual purchase runs in a coroutine.
    /// </summary>
    void StorePurchasingUI(string isku, OnBuyComplete cb) {
        if (CSingleton<CShopSceneMgr>.Instance.m_actionBlock == true)
            return;
        CSingleton<CShopSceneMgr>.Instance.m_actionBlock = true;
        LoadingMB = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait_purchase"));
        CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{
            if(!result.IsError()){
                StartCoroutine(StorePurchasingUIInternal(isku, cb));
            }else{
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                cb(false);
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
            }
        });
    }

    IEnumerator StorePurchasingUIInternal(string isku, OnBuyComplete cb){
        // A delay of 0.8 seconds comes before the store purchase starts.
        yield return new WaitForSeconds(0.8f);
        CGlobalMgr.ShopMgr.Purchase(isku, (List<string> skus, bool succeed)=>{
            // Success needs the store to report success and to list this SKU among the returned
            // ones; anything else counts as failure. The network save starts right after the
            // upload is requested and is not awaited.
            if (succeed == true && skus != null && skus.Contains(isku)){
                CGlobalMgr.Server.UploadPlayerInfoWithCB(true, true, (CServer.Result result)=>{
                    CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
                    if (LoadingMB != null) {
                        LoadingMB.Dismiss();
                        LoadingMB = null;
                    }
                    if (!result.IsError()) {
                        cb(true);
                    }else{
                        cb(false);
                        CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                    }
                });

                CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE,ENetworkSaveAction.WRITE, false, (ENetworkSaveResult res)=>{
                    
                });
            }else{
                if (LoadingMB != null) {
                    LoadingMB.Dismiss();
                    LoadingMB = null;
                }
                cb(false);
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_purchase_failed"));
                CSingleton<CShopSceneMgr>.Instance.m_actionBlock = false;
            }

        });
    }
	/// <summary>
	/// Sends UIMinimun to this object and all of its children.
	/// </summary>
	public void sendUIMinmumMessage(){
        BroadcastMessage("UIMinimun");
    }
    /// <summary>
    /// Gives the broadcast a receiver on this object itself. BroadcastMessage by default reports an
    /// error when no receiver is found.
    /// </summary>
    void UIMinimun(){
        
    }
    public void resetShopState(){
    }
}
