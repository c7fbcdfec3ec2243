/*
 * Both Log overloads do nothing, and any instance destroys itself in Awake.
 */
using UnityEngine;

public class DebugConsole : MonoBehaviour {
    public static void Log(string t){ }
    
    public static void Log(System.Object t){ }

    void Awake(){Destroy(this);}

}
