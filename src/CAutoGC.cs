/*
 * Runs System.GC.Collect on each frame whose frame count is a multiple of perFrame.
 */
using UnityEngine;

public class CAutoGC : MonoBehaviour
{
    public int perFrame = 60;

    void Update()
    {
        if (Time.frameCount % perFrame == 0)
        {
            System.GC.Collect();
        }
    }

}
