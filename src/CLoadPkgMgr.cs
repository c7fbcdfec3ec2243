/*
 * Loads CLoadPkg wrapper assets and returns the object each one holds. get loads synchronously
 * from Resources. CLoadPkgAsynOp first tries an asset bundle named by the lower-cased id, falls
 * back to Resources.LoadAsync, and leaves the result in obj. Packages loaded with autounload off
 * are kept in the static loadpkgs map under their id. UnloadLoadPkg or UnloadAllLoadPkg later
 * releases both the asset and its bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CLoadPkgMgr : MonoBehaviour
{
    private static Dictionary<string, CLoadPkg> loadpkgs = new Dictionary<string, CLoadPkg>();
    public static T get<T>(string name) where T : Object
    {
        CLoadPkg res = Resources.Load<CLoadPkg>(name);
        // The hard cast throws if m_object is not a T.
        if (res != null) return (T)res.m_object;
        return null;
    }

    public static void UnloadLoadPkg(string id)
    {
        if (loadpkgs.ContainsKey(id))
        {
            Resources.UnloadAsset(loadpkgs[id]);
            // Bundle names are the lower-cased id, matching how getAsyn loads them.
            string assetBundleName = id.ToLower();
            CGlobalMgr.AssetBundleManagerUI.Unload(assetBundleName);
            loadpkgs.Remove(id);
        }
    }
    public static void UnloadAllLoadPkg()
    {
        foreach (var item in loadpkgs)
        {
            Resources.UnloadAsset(item.Value);
            string assetBundleName = item.Key.ToLower();
            CGlobalMgr.AssetBundleManagerUI.Unload(assetBundleName);
        }
        loadpkgs.Clear();
    }
    public class CLoadPkgAsynOp<T> where T : Object
    {
        public T obj;
        /// <summary>
        /// Run this as a coroutine and read obj after it finishes. An empty or null id leaves obj
        /// unchanged.
        /// </summary>
        public IEnumerator getAsyn(string id, bool autounload = true)
        {
            CLoadPkg lodpkg = null;
            if (string.IsNullOrEmpty(id))
            {
                yield break;
            }
            if (lodpkg == null)
            {
                string assetBundleName = id.ToLower();
                AssetBundleManagerUI.LoadClass<CLoadPkg> loadClass = CGlobalMgr.AssetBundleManagerUI.GetLoadClass<CLoadPkg>();
                // Waits for the bundle load coroutine started on CGlobalMgr's object, and then
                // reads the result from loadClass.
                yield return CGlobalMgr.get().StartCoroutine(CGlobalMgr.AssetBundleManagerUI.LoadAync<CLoadPkg>(assetBundleName, assetBundleName, loadClass));
                lodpkg = loadClass.obj;
                if (lodpkg != null)
                {
                    if (autounload)
                    {
                        // With autounload on, the bundle is unloaded right after loading. With it
                        // off, the package is recorded so the unload methods can release it later.
                        CGlobalMgr.AssetBundleManagerUI.Unload(assetBundleName);
                    }
                    else
                    {
                        loadpkgs[id] = lodpkg;
                    }
                }
            }
            if (lodpkg == null)
            {
                // The Resources fallback runs only when the bundle load produced nothing.
                ResourceRequest request = Resources.LoadAsync<CLoadPkg>(id);
                if (request != null)
                {
                    yield return request;
                    lodpkg = (CLoadPkg)request.asset;
                }
            }

            if (lodpkg == null)
            {
                obj = null;
                yield break;
            }


            if (lodpkg.m_object == null)
            {
                obj = null;
                yield break;
            }
            // The as-cast yields null on a type mismatch, unlike the cast in get.
            obj = lodpkg.m_object as T;
            if (autounload)
            {
                Resources.UnloadAsset(lodpkg);
            }
            else
            {
                loadpkgs[id] = lodpkg;
            }


        }
    }
}
