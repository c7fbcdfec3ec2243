/*
 * Draws an on-screen button at (300, 100) that calls StartTakeDamage on the Rabi_ERINAControl
 * singleton cached in Start.
 */
using UnityEngine;

public class DebugErinaTakeDamage : MonoBehaviour
{
    private Rabi_ERINAControl erinaScript;

    private void Start()
    {
        erinaScript = CSingleton<Rabi_ERINAControl>.Instance;
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(300, 100, 100, 50), "TakeDamage"))
        {
            erinaScript.StartTakeDamage();
        }
    }
}
