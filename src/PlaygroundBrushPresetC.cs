/*
 * Holds inspector-editable fields for a named brush preset: texture, BRUSHDETAILC detail, scale,
 * distance, spacing and an exceedMaxStopsPaint flag.
 */
using ParticlePlayground;
using UnityEngine;

public class PlaygroundBrushPresetC : MonoBehaviour
{
    public string presetName = "Brush";

    public Texture2D texture;

    public BRUSHDETAILC detail;

    public float scale = 1f;

    public float distance = 10000f;

    public float spacing = 0.1f;

    public bool exceedMaxStopsPaint;
}
