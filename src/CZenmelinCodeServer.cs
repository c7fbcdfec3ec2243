/*
 * Redeems promotional codes in two server round trips and applies the reward to the local save.
 * codeEntry checks the text and starts codeEntryCorotine, which asks addEntryUrl what the code
 * grants and checks the grant against local data. The grant is then stored as an unfinished CODE
 * purchase record, the save is written, and codeCommit is called. codeCommitCorotine confirms the
 * code at commitCodeUrl and, on success, applies the reward from the matching record, marks it
 * finished and pushes the save to the network. Because records are saved before the commit,
 * checkAllLocalRecord can resend commits for any that never finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Text.RegularExpressions;
using System;

public class CZenmelinCodeServer : CSingletonGlobal<CZenmelinCodeServer>
{
    /// <summary>
    /// Format string for the lookup request: {0} receives the upper-cased code and {1} the order
    /// id.
    /// </summary>
    public string addEntryUrl;
    /// <summary>
    /// Format string for the confirmation request, filled the same way: {0} is the code and {1} is
    /// the order id.
    /// </summary>
    public string commitCodeUrl;

    /// <summary>
    /// Rejects null, empty or non-alphanumeric codes with a format error before any network use.
    /// The pattern is anchored at both ends, so ABC123 passes and ABC-123 fails. Letters are
    /// upper-cased before the request, so abc and ABC redeem the same code and are stored the same
    /// way.
    /// </summary>
    public void codeEntry(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            Regex rgx = new Regex("^[a-zA-Z0-9]*$");
            if (rgx.IsMatch(code))
            {
                // When offline, only a network error box is shown; nothing is saved or queued for
                // later.
                if (CNetwork.isNetworkConnected())
                {
                    CGlobalMgr.get().StartCoroutine(codeEntryCorotine(code.ToUpper()));
                }
                else
                {
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_network_error"));
                }
            }
            else
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
            }
        }
        else
        {
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
        }
    }

    IEnumerator codeEntryCorotine(string code)
    {
        var mb = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait"));
        // The order id is read from the save's identifier when the lookup starts; together with
        // the code, it later finds the stored record in codeCommitCorotine.
        string orderID = CGlobalMgr.SaveMgr.saveData.sysinfo0.identifier.ToString();

        string u = string.Format(addEntryUrl, code, orderID);

        WWW w = new WWW(u);
        yield return w;

        // Any transport error, whatever its cause, ends in the generic code error message.
        if (string.IsNullOrEmpty(w.error))
        {
            Dictionary<string, object> res = Json.Deserialize(w.text) as Dictionary<string, object>;
            // A reply with an error key takes precedence over everything else. Known server
            // strings map to specific messages, and any other text falls through to the generic
            // code error.
            if (res.ContainsKey("error"))
            {
                // The wait box is dismissed in each branch before any result message appears.
                mb.Dismiss();
                string err = res["error"].ToString();

                switch (err)
                {
                    case "Server Maintenance":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_server_maintenance"));
                        }
                        break;
                    case "Code Invalid":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
                        }
                        break;
                    case "Code Used":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_used"));
                        }
                        break;
                    case "Code Invalid Or Used":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_used_or_error"));
                        }
                        break;
                    default:
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                        }
                        break;
                }
            }
            else
            {
                mb.Dismiss();
                // A grant needs both type and content. Content is kept as a string in the record
                // and parsed again when the reward is applied.
                if (res.ContainsKey("type") && res.ContainsKey("content"))
                {
                    string type = res["type"].ToString();
                    string content = res["content"].ToString();

                    // Each accepted type runs the same sequence: make a record with Finished
                    // false, store the code, order id and content, add it, write the save, then
                    // commit. Writing before the commit is what lets checkAllLocalRecord retry
                    // later. A type other than B, I, R or P matches no case, so the only visible
                    // result is the dismissed wait box.
                    switch (type)
                    {
                        // Bits: content must parse as an int, such as 500, or nothing is recorded
                        // and the generic error is shown.
                        case "B":
                            {
                                int bits = 0;
                                if (int.TryParse(content, out bits))
                                {
                                    var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                    pr.ItemSku = code;
                                    pr.OrderID = orderID;
                                    pr.ShopType = EShopType.CODE;
                                    pr.ItemType = EShopItemType.BITS;
                                    pr.Content = content;
                                    pr.Finished = false;
                                    CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                    CGlobalMgr.SaveMgr.Save();

                                    codeCommit(code, orderID);
                                }
                                else
                                {
                                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                                }
                            }
                            break;
                        case "I":
                            {
                                if (content == "Premium")
                                {
                                    var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                    pr.ItemSku = code;
                                    pr.OrderID = orderID;
                                    pr.ShopType = EShopType.CODE;
                                    pr.ItemType = EShopItemType.PREMIUM;
                                    pr.Content = content;
                                    pr.Finished = false;
                                    CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                    CGlobalMgr.SaveMgr.Save();

                                    codeCommit(code, orderID);
                                }
                                else
                                {
                                    // The avatar list is indexed directly, and a null result
                                    // passes the lookup on to the song list.
                                    var ava = CAvatorList.g_avatorList[content];
                                    if (ava == null)
                                    {
                                        var sd = CSongList.songList.getByMapID(content);
                                        var md = CSongList.songList.getMapData(content);

                                        if (sd != null && md != null)
                                        {
                                            var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                            pr.ItemSku = code;
                                            pr.OrderID = orderID;
                                            pr.ShopType = EShopType.CODE;
                                            pr.ItemType = EShopItemType.ITEM;
                                            pr.Content = content;
                                            pr.Finished = false;
                                            CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                            CGlobalMgr.SaveMgr.Save();

                                            codeCommit(code, orderID);
                                        }
                                        else
                                        {
                                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                                        }
                                    }
                                    else
                                    {


                                        var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                        pr.ItemSku = code;
                                        pr.OrderID = orderID;
                                        pr.ShopType = EShopType.CODE;
                                        pr.ItemType = EShopItemType.ITEM;
                                        pr.Content = content;
                                        pr.Finished = false;
                                        CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                        CGlobalMgr.SaveMgr.Save();

                                        codeCommit(code, orderID);
                                    }
                                }
                            }
                            break;
                        // Rank: content must parse as an int; whether it actually raises the
                        // player's rank is decided only at commit time.
                        case "R":
                            {
                                int ranks = 0;
                                if (int.TryParse(content, out ranks))
                                {
                                    var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                    pr.ItemSku = code;
                                    pr.OrderID = orderID;
                                    pr.ShopType = EShopType.CODE;
                                    pr.ItemType = EShopItemType.RANK;
                                    pr.Content = content;
                                    pr.Finished = false;
                                    CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                    CGlobalMgr.SaveMgr.Save();

                                    codeCommit(code, orderID);
                                }
                                else
                                {
                                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                                }
                            }
                            break;
                        case "P":
                            {
                                // Package: accepted only when the game settings return a package
                                // for this content.
                                if (CGameSetting.getPackageMap(content) != null)
                                {
                                    var pr = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.MakeRecord();
                                    pr.ItemSku = code;
                                    pr.OrderID = orderID;
                                    pr.ShopType = EShopType.CODE;
                                    pr.ItemType = EShopItemType.PACKAGE;
                                    pr.Content = content;
                                    pr.Finished = false;
                                    CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.Add(pr);
                                    CGlobalMgr.SaveMgr.Save();

                                    codeCommit(code, orderID);
                                }
                                else
                                {
                                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                                }
                            }
                            break;
                    }
                }
                else
                {
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                }
            }
        }
        else
        {
            mb.Dismiss();
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
        }
    }

    /// <summary>
    /// Repeats codeEntry's checks and network test because checkAllLocalRecord calls this directly
    /// with stored values. Upper-casing again leaves a code that is already upper-cased unchanged.
    /// </summary>
    public void codeCommit(string code, string orderID)
    {
        if (!string.IsNullOrEmpty(code))
        {
            Regex rgx = new Regex("^[a-zA-Z0-9]*$");
            if (rgx.IsMatch(code))
            {
                if (CNetwork.isNetworkConnected())
                {
                    CGlobalMgr.get().StartCoroutine(codeCommitCorotine(code.ToUpper(), orderID));
                }
                else
                {
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_network_error"));
                }
            }
            else
            {
                CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
            }
        }
        else
        {
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
        }
    }

    IEnumerator codeCommitCorotine(string code, string orderID)
    {
        var mb = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait"));
        string u = string.Format(commitCodeUrl, code, orderID);
        WWW w = new WWW(u);
        yield return w;

        if (string.IsNullOrEmpty(w.error))
        {
            Dictionary<string, object> res = Json.Deserialize(w.text) as Dictionary<string, object>;
            // Error replies map to the same messages as in the lookup step. The local record stays
            // unfinished, so a later checkAllLocalRecord sends the commit again.
            if (res.ContainsKey("error"))
            {
                mb.Dismiss();
                string err = res["error"].ToString();


                switch (err)
                {
                    case "Server Maintenance":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_server_maintenance"));
                        }
                        break;
                    case "Code Invalid":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_entry_format_error"));
                        }
                        break;
                    case "Code Used":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_used"));
                        }
                        break;
                    case "Code Invalid Or Used":
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_used_or_error"));
                        }
                        break;
                    default:
                        {
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                        }
                        break;
                }
            }
            else
            {
                mb.Dismiss();
                // Only the exact result Succeed, with a capital S, applies the reward. Any other
                // reply shows the generic code error and leaves the record unfinished.
                if (res.ContainsKey("result") && res["result"].ToString() == "Succeed")
                {
                    // Finds the first unfinished record with the same code and order id. The break
                    // after the switch ends the loop there, so at most one record is applied per
                    // successful commit, even if several match.
                    foreach (var pr in CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.records)
                    {
                        if (!pr.Finished && pr.ItemSku == code && pr.OrderID == orderID)
                        {
                            switch (pr.ItemType)
                            {
                                case EShopItemType.BITS:
                                    {
                                        int b = 0;
                                        // Bits are added, not set: with 1200 bits and content 500
                                        // the player ends with 1700. If the stored content no
                                        // longer parses, the record stays unfinished and no
                                        // message appears.
                                        if (int.TryParse(pr.Content, out b))
                                        {
                                            pr.Finished = true;
                                            CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits += b;
                                            CGlobalMgr.SaveMgr.Save();

                                            string mess = string.Format(CMultiLangMgr.getString("_mess_code_added_bit"), b);
                                            CUILayer.MessageBoxOK(mess);
                                        }
                                    }
                                    break;
                                case EShopItemType.PACKAGE:
                                    {
                                        // The package is checked again at commit time; if it is no
                                        // longer found, the record stays unfinished and no message
                                        // appears.
                                        if (CGameSetting.getPackageMap(pr.Content) != null)
                                        {
                                            pr.Finished = true;
                                            CGlobalMgr.SaveMgr.Save();

                                            string packagename = CGameSetting.getPackageMap(pr.Content).packageName;

                                            string mess = string.Format(CMultiLangMgr.getString("_mess_code_added_package"), packagename);

                                            // Once the player closes the box, the free-play page
                                            // is reloaded if it is the current page, so it is
                                            // rebuilt from the updated save.
                                            CUILayer.MessageBox(mess, CUI_MessageBox.MB_Type.OK, (mmb, yes) =>
                                                {
                                                    mmb.Dismiss();
                                                    if (CGlobalMgr.get().page == CGlobalMgr.Page.FREE_PLAY)
                                                    {
                                                        CGlobalMgr.FreePlay.load(CFreePlaySceneMgr.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType);
                                                    }
                                                });
                                        }
                                    }
                                    break;
                                case EShopItemType.RANK:
                                    {
                                        int r = 0;
                                        if (int.TryParse(pr.Content, out r))
                                        {
                                            pr.Finished = true;
                                            // Rank only ever rises: with rank 5, a code for 3
                                            // leaves 5, while a code for 8 sets 8. Either way the
                                            // record is marked finished.
                                            if (r > CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank)
                                            {
                                                CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank = r;
                                            }
                                            CGlobalMgr.SaveMgr.Save();

                                            string mess = CMultiLangMgr.getString("_mess_code_added_rank");
                                            CUILayer.MessageBoxOK(mess);
                                        }
                                    }
                                    break;
                                case EShopItemType.PREMIUM:
                                    {
                                        pr.Finished = true;
                                        // Premium sets FullVersion to the FULL value defined on
                                        // the player info.
                                        CGlobalMgr.SaveMgr.saveData.PlayerInfo.FullVersion = CGlobalMgr.SaveMgr.saveData.PlayerInfo.FULL;
                                        CGlobalMgr.SaveMgr.Save();

                                        string mess = CMultiLangMgr.getString("_mess_code_added_premium");
                                        CUILayer.MessageBoxOK(mess);
                                    }
                                    break;
                                case EShopItemType.ITEM:
                                    {
                                        // An ITEM record is marked finished before the name
                                        // lookup, so it counts as done even if neither an avatar
                                        // nor a song map matches; in that case the name in the
                                        // message stays empty.
                                        pr.Finished = true;
                                         CGlobalMgr.SaveMgr.Save();

                                        string itemname = string.Empty;
                                       var ava = CAvatorList.g_avatorList[pr.Content];
                                        if (ava != null)
                                        {
                                            itemname = ava.name;
                                        }

                                        var sd = CSongList.songList.getByMapID(pr.Content);
                                        var md = CSongList.songList.getMapData(pr.Content);
                                        // A song map match overrides an avatar name and gives text
                                        // such as Name [Level], built from the song name and the
                                        // map's level name.
                                        if (sd != null && md != null)
                                        {
                                            itemname = sd.Name + " [" + md.LevelNameString + "]";

                                        }

                                        string mess = string.Format(CMultiLangMgr.getString("_mess_code_added_item"), itemname);

                                        CUILayer.MessageBox(mess, CUI_MessageBox.MB_Type.OK, (bmb, yes) =>
                                            {
                                                bmb.Dismiss();
                                                if (CGlobalMgr.get().page == CGlobalMgr.Page.FREE_PLAY)
                                                {
                                                    CGlobalMgr.FreePlay.load(CFreePlaySceneMgr.InstanceGameObject, CGlobalMgr.FreePlay.get().pageType);
                                                }
                                            });
                                    }
                                    break;
                            }
                            break;
                        }
                    }

                    // Runs after any Succeed reply, even when no unfinished record matched: it
                    // writes the save through network save and uploads player info, and the upload
                    // callback does nothing.
                    CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, true);
                    CGlobalMgr.Server.UploadPlayerInfoWithCB(true, false, r =>
                        {

                        });
                }
                else
                {
                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                }
            }
        }
        else
        {
            mb.Dismiss();
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
        }
    }

    /// <summary>
    /// Sends a commit for every unfinished CODE record. Each call starts its own coroutine with its
    /// own wait box, so several pending records produce several requests at once; when offline,
    /// each record shows its own network error box. Records are marked finished only by
    /// codeCommitCorotine on success, never here.
    /// </summary>
    public void checkAllLocalRecord()
    {
        foreach(var pr in CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord.records)
        {
            if (!pr.Finished  && pr.ShopType == EShopType.CODE)
            {
                codeCommit(pr.ItemSku,pr.OrderID);
            }
        }
    }
}
