/*
 * Downloads the start screen's asset bundles, with a retry prompt on failure. StartDownload hides
 * controls and starts StartGameDownloader, which waits for a bundle base URL, syncs with the
 * server through Login when online, builds the list of bundle names and starts a
 * DownloadAssetBundle coroutine for each. Those coroutines and the launcher's waiting loops share
 * runningDownloads, current, timeout, downloadThread and downloadError, which decide when to wait,
 * when to stop a bundle at the 16 second limit and what to report. The run then moves the scene to
 * END from a save-then-load callback, or back to TITLE, and reports the outcome to the delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class CStartUp_Downloader : MonoBehaviour {
    /// <summary>
    /// Receives true when the run ended with no download error flagged.
    /// </summary>
    public delegate void DOnResult(bool result);
    public GameObject _loadingServerMassage;
    public CStartUp_DownloadBar _loadingBar;
    public GameObject _startBTN;
    public TextMesh _message;
    public CUI_Button credit;
    public CUI_Button setting;
    public GameObject onTop;
    
    /// <summary>
    /// runningDownloads counts running bundle downloads, and downloadThread maps bundle name to its
    /// coroutine; timeout holds each start time for the 16 second limit.
    /// </summary>
    bool syncfinish = false;
    /// <summary>
    /// totalAsset and current are the bar's total and done count; current rises in
    /// DownloadAssetBundle as each bundle finishes.
    /// </summary>
    int totalAsset = 0;
    int current = 0;
    int runningDownloads = 0;
    int countToUnload = 5;
    int MaxDownloadThread = 8;
    /// <summary>
    /// Set by failed loads and by the time-limit sweeps, and reset only when a run has something to
    /// download.
    /// </summary>
    bool downloadError = false;
    Dictionary<string, IEnumerator> downloadThread = new Dictionary<string, IEnumerator>();
    Dictionary<string, float> timeout = new Dictionary<string, float>();

    /// <summary>
    /// Hides the credit, setting and top controls for the length of the download; a download that
    /// stays on the title shows them again at its end.
    /// </summary>
    public void StartDownload(bool all, bool goIngame, DOnResult res) {
        credit.setEnable(false);
        credit.gameObject.SetActive(false);
        setting.setEnable(false);
        setting.gameObject.SetActive(false);
        onTop.SetActive(false);

        StartCoroutine(StartGameDownloader(all, goIngame, res));


    }
    /// <summary>
    /// Sends player info, caches event info and uploads the record one after another, logging each
    /// error without stopping; syncfinish becomes true at the end, or at once when offline.
    /// </summary>
    IEnumerator Login() {
        if (!CNetwork.isNetworkConnected()) {
            syncfinish = true;
            yield break;
        }
        CServer.Result r = new CServer.Result();
        yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, r));
        Debug.Log("UploadPlayerInfo : " + r.err);

        r = new CServer.Result();
        yield return StartCoroutine(CGlobalMgr.EventMgr.CacheUserEventInfo(true, r));
        Debug.Log("CacheUserEventInfo : " + r.err);

        r = new CServer.Result();
        yield return StartCoroutine(CGlobalMgr.Server.UploadRecord(true, null, r));
        Debug.Log("UploadRecord : " + r.err);

        syncfinish = true;
    }

    IEnumerator StartGameDownloader(bool all, bool goIngame, DOnResult res) {
        syncfinish = false;
        // Waits frame by frame until the asset bundle manager has a base URL; no sync or download
        // starts before it.
        while (CSingleton<AssetBundleManager>.Instance.BaseDownloadingURL == null) {
            yield return null;
        }
        if (CNetwork.isNetworkConnected()) {
            // Sync
            Debug.Log("Start Sync");
            yield return StartCoroutine(Login());
        } else {
            Debug.Log("No Connection");
            syncfinish = true;
        }
        CStartScene_Mgr.CLongTime allowTime = new CStartScene_Mgr.CLongTime(EStartSceneState.LOADING, 10);
        while (!syncfinish && !allowTime.isActionProb()) {
            _message.text = "";
            Debug.Log("Sync");
            yield return null;
        }
        
        // AssetVariant holds lowercase names: the newest bundles, then each available song URL and
        // avatar name not already listed, so a song "Song_A" is skipped when "song_a" is already
        // in the newest list.
        List<string> AssetVariant = CGlobalMgr.AssetBundleManagerUI.GetNewestAssetBundle();
        List<string> UrlName = new List<string>();

        foreach (CSongList.SongData song in CGlobalMgr.SongList.mList()) {
            if (song.Availiable) {
                if (!AssetVariant.Contains(song.url.ToLower())) {
                    AssetVariant.Add(song.url.ToLower());
                    continue;
                }
            }
        }
        CAvatorList avatorList;
        CGlobalMgr.get().tryGetCAvatorList(out avatorList);
        foreach (CAvatorList.AvatorInfo info in avatorList.mList()) {
            if (info.available == 1) {
                if (!AssetVariant.Contains(info.v_name.ToLower())) {
                    AssetVariant.Add(info.v_name.ToLower());
                    continue;
                }
            }
        }
        // A full download also lists each available song URL in its original case, once per URL.
        if (all) {
            foreach (CSongList.SongData song in CGlobalMgr.SongList.mList()) {
                if (song.Availiable) {
                    if (!UrlName.Contains(song.url)) {
                        UrlName.Add(song.url);
                        continue;
                    }
                }
            }
        }

        // With nothing to download, the run goes straight to the scene change.
        if (UrlName.Count + AssetVariant.Count != 0) {
            CUI_MessageBox mb = null;
            downloadError = false;
            // The total counts both lists, e.g. 3 song URLs plus 5 variants gives 8, so the bar
            // starts at 0/8.
            totalAsset = UrlName.Count + AssetVariant.Count;
            current = 0;
            _loadingBar.setFraction(0, totalAsset);
            // Downloads are launched only when none from an earlier run are still tracked;
            // otherwise the run goes straight to the error check.
            if (downloadThread.Count <= 0) {
                // The newest bundles, songs and avatars are downloaded after the full download's URLs.
                UrlName.AddRange(AssetVariant);
                for (int n = 0; n < UrlName.Count;n++) {
                    // A name already in downloadThread is not added a second time.
                    if (!downloadThread.ContainsKey(UrlName[n])) {
                        downloadThread[UrlName[n]] = DownloadAssetBundle(UrlName[n]);

                        bool isContainMaxDownloadThread = false;
                        // Iterates over a copy because finished downloads remove themselves from
                        // downloadThread while this loop yields.
                        foreach (KeyValuePair<string, IEnumerator> pair in new List<KeyValuePair<string, IEnumerator>>(downloadThread)) {
                            // Each new download is waited for in turn, at most until the 16 second limit
                            // on which the wait below stops it; the loop stops launching once
                            // MaxDownloadThread, which is 8, are left running.
                            if (!timeout.ContainsKey(pair.Key)) {
                                StartCoroutine(pair.Value);
                                while (timeout.ContainsKey(pair.Key) && Time.time - timeout[pair.Key] < 16.0f) {
                                    yield return null;
                                }
                            }
                            if (runningDownloads >= MaxDownloadThread) {
                                isContainMaxDownloadThread = true;
                                break;
                            }
                        }
                        if (isContainMaxDownloadThread) {
                            break;
                        }
                    }
                }
                // Wait for asset 
                float lastTime = Time.time;
                // Each frame the sweep stops any bundle whose start time is 16 seconds old: its
                // coroutine is stopped, its bundle deleted, its entry dropped, the error flag set
                // and the running count lowered, e.g. one started at 100.0 is dropped at 116.0 or
                // later.
                while (runningDownloads > 0) {
                    List<string> removekey = new List<string>();
                    foreach (KeyValuePair<string, float> pair in timeout) {
                        if (Time.time - pair.Value >= 16.0f) {
                            if (downloadThread.ContainsKey(pair.Key)) {
                                StopCoroutine(downloadThread[pair.Key]);
                                CGlobalMgr.AssetBundleManagerUI.DeleteAssetBundle(pair.Key);
                                downloadThread.Remove(pair.Key);
                            }
                            downloadError = true;
                            removekey.Add(pair.Key);
                            runningDownloads--;
                        }
                    }
                    // Keys are removed after the loop because timeout cannot change while it is
                    // being enumerated.
                    foreach (string key in removekey) {
                        timeout.Remove(key);
                    }
                    removekey.Clear();
                    if (Time.time - lastTime >= 2) {
                        foreach (KeyValuePair<string, IEnumerator> pair in new List<KeyValuePair<string, IEnumerator>>(downloadThread)) {
                            yield return StartCoroutine(pair.Value);
                        }
                        lastTime = Time.time;
                    }
                    yield return null;
                }
                foreach (KeyValuePair<string, IEnumerator> pair in new List<KeyValuePair<string, IEnumerator>>(downloadThread)) {
                    if (pair.Value == null) {
                        continue;
                    }
                    yield return StartCoroutine(pair.Value);
                }

                lastTime = Time.time;
                // This second wait runs the same sweep, but only once every 2 seconds.
                while (runningDownloads > 0) {
                    if (Time.time - lastTime >= 2) {
                        lastTime = Time.time;
                        List<string> removekey = new List<string>();
                        foreach (KeyValuePair<string, float> pair in timeout) {
                            if (Time.time - pair.Value >= 16.0f) {
                                if (downloadThread.ContainsKey(pair.Key)) {
                                    StopCoroutine(downloadThread[pair.Key]);
                                    CGlobalMgr.AssetBundleManagerUI.DeleteAssetBundle(pair.Key);
                                    downloadThread.Remove(pair.Key);
                                }
                                downloadError = true;
                                removekey.Add(pair.Key);
                                runningDownloads--;
                            }
                        }
                        foreach (string key in removekey) {
                            timeout.Remove(key);
                        }
                        removekey.Clear();
                    }
                    yield return null;
                }
                // Clearing both maps lets the next run pass the empty-map check above and launch
                // again.
                downloadThread.Clear();
                timeout.Clear();
            }

            // On error the user is asked whether to retry; getRetry stays true unless the answer
            // is something other than YES.
            if (downloadError) {
                bool getRetry = true;
                mb = CUILayer.MessageBox(CMultiLangMgr.getString("_download_error_message"), CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox _ui, CUI_MessageBox.MB_ActionType yes) {
                    if (yes == CUI_MessageBox.MB_ActionType.YES) {
                        getRetry = true;
                    } else {
                        getRetry = false;
                    }
                    _ui.Dismiss();
                });
                // Blocks until mb compares equal to null; getRetry is read only after that.
                while (mb != null) {
                    yield return null;
                }
                if (getRetry) {
                    // StopAllCoroutines also stops every other coroutine on this component,
                    // including any download still running; the fresh run reuses the same
                    // arguments, and yield break leaves the result call to it.
                    StopAllCoroutines();
                    StartCoroutine(StartGameDownloader(all, goIngame, res));
                    yield break;
                }
            }

            // Only a full download that ended without error marks all data as downloaded;
            // declining a retry continues with the error still set.
            if (all && !downloadError) {
                CGlobalMgr.DownloadAllData = true;
            }
        }


        // Going in game writes the save, then reads it back, and only in the read callback moves
        // the start scene to END; the hidden controls are not shown again on this path.
        if (goIngame) {
            CGlobalMgr.NetworkSave.ShowConfirm = false;
            CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, false, delegate(ENetworkSaveResult nRes) {
                CGlobalMgr.NetworkSave.Load(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.READ_DEFER, false, delegate(ENetworkSaveResult res2) {
                    CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.END;
                });
            });
        } else {
            // Staying on the title shows the bar full, e.g. 8/8, before the controls return.
            current = totalAsset;
            _loadingBar.setFraction(totalAsset, totalAsset);
            CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.TITLE;
            credit.setEnable(true);
            credit.gameObject.SetActive(true);
            setting.setEnable(true);
            setting.gameObject.SetActive(true);
            onTop.SetActive(true);
        }
        if (res != null) {
            res(!downloadError);
        }
    }
    /// <summary>
    /// Counts itself as running and stamps its start time first, which the launch wait and the
    /// sweeps both read.
    /// </summary>
    IEnumerator DownloadAssetBundle(string ab) {
        runningDownloads++;
        CLoadPkgMgr.CLoadPkgAsynOp<Object> abobj = new CLoadPkgMgr.CLoadPkgAsynOp<Object>();
        timeout[ab] = Time.time;
        yield return StartCoroutine(abobj.getAsyn(ab, true));
        // A bundle counts as loaded only when the load returned an object and the bundle is
        // cached; an object without cache gets one more load, a null object fails at once, and any
        // error AssetBundleManager recorded for the name is logged.
        if (abobj.obj == null || !CGlobalMgr.AssetBundleManagerUI.isCached(ab)) {
            if (abobj.obj != null) {

                yield return StartCoroutine(abobj.getAsyn(ab, true));
                if (!CGlobalMgr.AssetBundleManagerUI.isCached(ab)) {
                    Debug.Log("Not Cached" + ab);
                    if (AssetBundles.AssetBundleManager.m_DownloadingErrors.ContainsKey(ab)) {
                        Debug.Log(ab + " : " + AssetBundles.AssetBundleManager.m_DownloadingErrors[ab]);
                    }

                    downloadError = true;
                }
            } else {
                if (AssetBundles.AssetBundleManager.m_DownloadingErrors.ContainsKey(ab)) {
                    Debug.Log(ab + " : " + AssetBundles.AssetBundleManager.m_DownloadingErrors[ab]);
                }
                downloadError = true;
            }
        }
        // Post-decrement from 5 tests 5, 4, 3, 2, 1 and then 0, so unused assets are unloaded
        // after every sixth finished download; the count carries over between runs.
        if (countToUnload-- <= 0) {
            countToUnload = 5;
            yield return Resources.UnloadUnusedAssets();
        }
        timeout.Remove(ab);
        // current is counted even for failed bundles, so the bar also reaches the total on errors,
        // but not for one stopped at the time limit.
        _loadingBar.setFraction(++current, totalAsset);
        // The running count and map entry are released last, so the waits treat the bundle as
        // running until its bar update is done.
        runningDownloads--;
        if (downloadThread.ContainsKey(ab)) {
            downloadThread.Remove(ab);
        }
    }
}
