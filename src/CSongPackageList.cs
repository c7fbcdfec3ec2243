using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The song package catalogue asset. g_packageList loads it from Resources on first use.
/// </summary>
public class CSongPackageList : ScriptableObject
{
    static CSongPackageList g_list;
    public static CSongPackageList g_packageList
    {
        get
        {
            if (g_list == null)
            {
                g_list = Resources.Load<CSongPackageList>("_packagelist");
            }
            return g_list;
        }
    }

    [Serializable]
    public class PackageSong
    {
        public string id;
        public Sprite icon;
    }

    [Serializable]
    public class CSongPackageData
    {
        public string packageID;
        public string packageSKU;
        public Sprite PackageSpriteDef;
        public Sprite FPLockPackageSpriteDef;
        public PackageSong[] Songs = new PackageSong[0];
    }

    public List<CSongPackageData> packages = new List<CSongPackageData>();

    /// <summary>
    /// The packages sold in the store, which are the ones with a SKU.
    /// </summary>
    public List<CSongPackageData> shopPackages { get { return packages.FindAll(p => !string.IsNullOrEmpty(p.packageSKU)); } }
}
