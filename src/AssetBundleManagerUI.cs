using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using AssetBundles;

/// <summary>
/// The game's entry to the asset bundles. A song counts as downloaded once its bundle (the song url,
/// lowercased) is in the cache.
/// </summary>
public class AssetBundleManagerUI : MonoBehaviour
{
    public class LoadClass<T>
    {
        public T obj;
    }

    private Dictionary<string, AssetBundleLoadAssetOperation> songDownloads = new Dictionary<string, AssetBundleLoadAssetOperation>();

    void Awake()
    {
        if (AssetBundleManager.Instance == null)
        {
            gameObject.AddComponent<AssetBundleManager>();
        }
    }

    public LoadClass<T> GetLoadClass<T>()
    {
        return new LoadClass<T>();
    }

    /// <summary>
    /// Downloads the bundle if it is not cached and loads the asset from it; result.obj stays null on
    /// failure. The bundle stays loaded until Unload.
    /// </summary>
    public IEnumerator LoadAync<T>(string assetBundleName, string assetName, LoadClass<T> result) where T : Object
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
        yield return request;
        result.obj = request.GetAsset<T>();
    }

    public void Unload(string assetBundleName)
    {
        AssetBundleManager.UnloadAssetBundle(assetBundleName);
    }

    public bool isCached(string assetBundleName)
    {
        return File.Exists(AssetBundleManager.CachedPath(assetBundleName));
    }

    public void DeleteAssetBundle(string assetBundleName)
    {
        File.Delete(AssetBundleManager.CachedPath(assetBundleName));
    }

    public void ClearCache()
    {
        foreach (string file in Directory.GetFiles(AssetBundleManager.CacheFolder))
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Bundles ship in the Resources folder beside the program, with no version list naming newer
    /// ones, so the list starts empty.
    /// </summary>
    public List<string> GetNewestAssetBundle()
    {
        return new List<string>();
    }

    public bool IsSongDownloaded(CSongList.SongData sd)
    {
        return isCached(sd.url);
    }

    public bool IsSongDownloading(CSongList.SongData sd)
    {
        return songDownloads.ContainsKey(sd.url.ToLower());
    }

    public float SongDownloadProgress(CSongList.SongData sd)
    {
        AssetBundleLoadAssetOperation op;
        if (songDownloads.TryGetValue(sd.url.ToLower(), out op))
        {
            return op.Progress;
        }
        return IsSongDownloaded(sd) ? 1 : 0;
    }

    public void songDownload(CSongList.SongData sd, System.Action<CSongList.SongData, bool> cb)
    {
        string name = sd.url.ToLower();
        if (!songDownloads.ContainsKey(name))
        {
            songDownloads[name] = AssetBundleManager.LoadAssetAsync(name, name, typeof(CLoadPkg));
            StartCoroutine(waitSongDownload(sd, name, cb));
        }
    }

    IEnumerator waitSongDownload(CSongList.SongData sd, string name, System.Action<CSongList.SongData, bool> cb)
    {
        yield return songDownloads[name];
        songDownloads.Remove(name);
        Unload(name);
        cb(sd, isCached(name));
    }
}
