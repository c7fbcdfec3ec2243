// Stand-in for the Unity engine's asset bundles: a bundle named X holds the assets Resources loads by name (Resources/ beside the program, and EngineHost.AddAsset).
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		bool m_unloaded;

		// The bundle file is the Resources asset named by the file name (the folder part is the Resources folder); null when there is none.
		public static AssetBundle LoadFromFile(string path)
		{
			string name = Path.GetFileName(path);
			if (!EngineHost.s_assets.ContainsKey(name) && !File.Exists(Path.Combine(Resources.Folder, name + ".json"))) return null;
			return new AssetBundle { name = name };
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(m_unloaded ? null : Resources.Load(name, type));
		}

		public void Unload(bool unloadAllLoadedObjects) { m_unloaded = true; }
	}

	public class AssetBundleManifest : Object { }

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		internal AssetBundleRequest(Object asset) : base(true) { this.asset = asset; }
	}
}
