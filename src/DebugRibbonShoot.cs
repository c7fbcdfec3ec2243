/*
 * Draws an on-screen button at (400, 100) that makes the Rabi_RIBBONControl singleton cached in
 * Start call ShootOnce on each press.
 */
using UnityEngine;

public class DebugRibbonShoot : MonoBehaviour
{
    private Rabi_RIBBONControl ribbonScript;

    private void Start()
    {
        ribbonScript = CSingleton<Rabi_RIBBONControl>.Instance;
    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(400, 100, 100, 50), "RibbonShoot!"))
        {
            ribbonScript.ShootOnce();
        }
    }
}
