using UnityEngine;

public static class CSystem
{
	// The immersive full-screen mode came with Android 4.4 (API level 19).
	public static bool ImmersiveModeAvaliable()
	{
		AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
		return version.GetStatic<int>("SDK_INT") >= 19;
	}
}
