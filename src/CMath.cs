using UnityEngine;

public static class CMath
{
    /// <summary>
    /// Smoothstep easing: t is clamped to 0..1 and the curve is flat at both ends.
    /// </summary>
    public static float smLerp(float t)
    {
        t = Mathf.Clamp01(t);
        return t * t * (3f - 2f * t);
    }
}
