/*
 * Defines load operations that a coroutine can yield on. The abstract base implements IEnumerator
 * and continues while IsDone is false, and subclasses supply Update, IsDone and Progress. The
 * simulation variant is finished from construction and returns the object it was given. The
 * manifest variant stores the loaded manifest on AssetBundleManager once its request completes.
 * LoadedAssetBundle pairs a bundle with a reference count that starts at 1.
 */
using UnityEngine;
using System.Collections;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true while work remains, so a coroutine that yields this object waits one frame
		/// per call until IsDone reports true.
		/// </summary>
		public bool MoveNext()
		{
			return !IsDone ();
		}


		public void Reset()
		{
		}

		abstract public bool Update();

		abstract public bool IsDone();

		abstract public float Progress{ get; }
	}

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        abstract public T GetAsset<T>() where T : UnityEngine.Object;
    }

    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
	{
		Object m_SimulatedObject;

		public AssetBundleLoadAssetOperationSimulation (Object simulatedObject)
		{
			m_SimulatedObject = simulatedObject;
		}

		public override float Progress
		{
			get
			{
				return 1;
			}
		}

		public override T GetAsset<T>()
		{
			return m_SimulatedObject as T;
		}

		public override bool Update()
		{
			return false;
		}

		public override bool IsDone()
		{
			return true;
		}
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
			: base(bundleName, assetName, type)
		{
		}

		public override bool Update()
		{
			base.Update();

			if (m_Request != null && m_Request.isDone)
			{
				AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
				return false;
			}
			else
				return true;
		}
	}

    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            m_ReferencedCount = 1;
        }
    }
}
