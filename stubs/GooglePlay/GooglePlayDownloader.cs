// Stands in for the Google Play OBB downloader plug-in (GooglePlayDownloader): looks for the main OBB, fetches nothing.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null)
			return null;
		string path = Path.Combine(expansionFilePath, "main.obb");
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: no expansion file to fetch");
	}
}
