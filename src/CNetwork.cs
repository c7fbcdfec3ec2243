/*
 * Reports a connection whenever Unity's reachability is anything but NotReachable.
 */
using UnityEngine;

public class CNetwork  {
    public static bool isNetworkConnected()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        return true;
    }
}
