/*
 * Keeps static tables of loaded bundles, errors, pending downloads and queued load operations, and
 * advances them from the singleton's Update. LoadAssetAsync starts or reuses a bundle load and
 * queues an operation. A bundle with a marker opens at once, and any other is opened after its
 * frame count runs out. Operations poll GetLoadedAssetBundle until the bundle or an error shows
 * up, and UnloadAssetBundle releases one reference, freeing the bundle at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace AssetBundles
{
	/// <summary>
	/// Loads bundles from BaseDownloadingURL and drives the load operations each frame. A bundle not
	/// in the cache is downloaded over DOWNLOAD_FRAMES frames and then recorded by a marker file
	/// under persistentDataPath/bundles.
	/// </summary>
	public class AssetBundleManager : CSingleton<AssetBundleManager>
	{
		const int DOWNLOAD_FRAMES = 10;

		public string BaseDownloadingURL;

		public static AssetBundleManifest AssetBundleManifestObject { get; set; }

		/// <summary>
		/// Keyed by the bundle name as passed, while CachedPath lowercases the marker file's name.
		/// </summary>
		public static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
		static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
		static Dictionary<string, int> m_DownloadingFrames = new Dictionary<string, int>();
		static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();

		void Awake()
		{
			BaseDownloadingURL = Application.dataPath + "Resources/";
		}

		public static string CacheFolder
		{
			get
			{
				string dir = Path.Combine(Application.persistentDataPath, "bundles");
				// CreateDirectory does nothing when the folder exists, so every read of this
				// property makes sure the cache folder is there.
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string CachedPath(string assetBundleName)
		{
			return Path.Combine(CacheFolder, assetBundleName.ToLower());
		}

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			LoadedAssetBundle bundle;
			// A recorded error takes precedence over any loaded entry, so callers get null along
			// with the message.
			if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
				return null;
			m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
			return bundle;
		}

		public static float GetDownloadProgress(string assetBundleName)
		{
			if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
				return 1;
			if (m_DownloadingFrames.ContainsKey(assetBundleName))
				return (float)m_DownloadingFrames[assetBundleName] / DOWNLOAD_FRAMES;
			return 0;
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
		{
			LoadAssetBundle(assetBundleName);
			AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
			m_InProgressOperations.Add(operation);
			return operation;
		}

		static void LoadAssetBundle(string assetBundleName)
		{
			LoadedAssetBundle bundle;
			if (m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
			{
				bundle.m_ReferencedCount++;
				return;
			}
			if (m_DownloadingFrames.ContainsKey(assetBundleName))
				return;
			// Clearing the old error when a new load begins lets a bundle that failed be tried
			// again.
			m_DownloadingErrors.Remove(assetBundleName);
			if (File.Exists(CachedPath(assetBundleName)))
				OpenAssetBundle(assetBundleName);
			else
				m_DownloadingFrames[assetBundleName] = 0;
		}

		static void OpenAssetBundle(string assetBundleName)
		{
			AssetBundle bundle = AssetBundle.LoadFromFile(Instance.BaseDownloadingURL + assetBundleName);
			if (bundle == null)
			{
				m_DownloadingErrors[assetBundleName] = "Failed downloading bundle " + assetBundleName + " from " + Instance.BaseDownloadingURL;
				return;
			}
			// This empty marker is what later loads and AssetBundleManagerUI.isCached take as the
			// bundle being cached.
			File.WriteAllText(CachedPath(assetBundleName), "");
			m_LoadedAssetBundles[assetBundleName] = new LoadedAssetBundle(bundle);
		}

		public static void UnloadAssetBundle(string assetBundleName)
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
			if (bundle == null)
				return;
			if (--bundle.m_ReferencedCount == 0)
			{
				bundle.m_AssetBundle.Unload(false);
				m_LoadedAssetBundles.Remove(assetBundleName);
			}
		}

		void Update()
		{
			// Keys are copied first because entries are removed inside the loop. Counters start at
			// 0, so a bundle opens on the tenth Update after its load began.
			foreach (string name in new List<string>(m_DownloadingFrames.Keys))
			{
				if (++m_DownloadingFrames[name] < DOWNLOAD_FRAMES)
					continue;
				m_DownloadingFrames.Remove(name);
				OpenAssetBundle(name);
			}

			for (int i = 0; i < m_InProgressOperations.Count;)
			{
				// A finished operation is removed without advancing i, so the one that slides into
				// slot i is not skipped.
				if (!m_InProgressOperations[i].Update())
					m_InProgressOperations.RemoveAt(i);
				else
					i++;
			}
		}
	}
}
