using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// Waits for its bundle to be loaded, then loads the asset from it. Done with a null asset when
	/// the bundle failed to download.
	/// </summary>
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		string m_AssetBundleName;
		string m_AssetName;
		string m_DownloadingError;
		System.Type m_Type;
		protected AssetBundleRequest m_Request = null;

		public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
		{
			m_AssetBundleName = bundleName;
			m_AssetName = assetName;
			m_Type = type;
		}

		public override float Progress
		{
			get
			{
				return m_Request != null ? m_Request.progress : AssetBundleManager.GetDownloadProgress(m_AssetBundleName);
			}
		}

		public override T GetAsset<T>()
		{
			if (m_Request != null && m_Request.isDone)
				return m_Request.asset as T;
			return null;
		}

		// Returns true to keep being updated, and false once the request is made or the download failed.
		public override bool Update()
		{
			if (m_Request != null)
				return false;

			LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
			if (bundle != null)
			{
				m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
				return false;
			}
			return m_DownloadingError == null;
		}

		public override bool IsDone()
		{
			if (m_Request == null)
				return m_DownloadingError != null;
			return m_Request.isDone;
		}
	}
}
