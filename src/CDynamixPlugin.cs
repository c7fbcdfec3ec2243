/*
 * Static helpers that call a Java plugin class on Android to switch full-screen modes, either
 * hiding or showing the navigation bar. Each helper fetches the current activity from UnityPlayer
 * and passes it to a static method of the plugin class.
 */
using UnityEngine;


public class CDynamixPlugin : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void SetFullScreenNoNav()
    {
        // Nav hiding is applied only when CSystem reports immersive mode as available and the
        // plugin reports no permanent menu key.
        if (CSystem.ImmersiveModeAvaliable())
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass pluginClass = new AndroidJavaClass("com.ixritro.dynamixplugin.CDynamixPlugin");

            // 判断是否有底部Menu键，没有才设置SetFullScreenNoNav
            bool hasPermanentMenuKey = pluginClass.CallStatic<bool>("hasPermanentMenuKey", activity);
            if (!hasPermanentMenuKey) {
                pluginClass.CallStatic("SetFullScreenNoNav", activity);
            }
        }
    }

    /// <summary>
    /// Unlike the method above, this one makes no availability check.
    /// </summary>
    public static void SetFullScreenWithNav()
    {
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pluginClass = new AndroidJavaClass("com.ixritro.dynamixplugin.CDynamixPlugin");
        pluginClass.CallStatic("SetFullScreenWithNav", activity);
    }

}
