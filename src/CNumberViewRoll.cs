/*
 * Shows the integer Lerp(From, To, t) in a CNumberView, redrawing only when t changes; old_t
 * starts at -1, outside t's range, so the first Update draws. With From 0, To 10 and t 0.25, the
 * cast truncates 2.5 to 2.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class CNumberViewRoll : MonoBehaviour
{
    public CNumberView number;
    public int From;
    public int To;
    public string format;
    [Range(0.0f,1.0f)]public float t;

    float old_t = -1.0f;

    void Update()
    {
        if (old_t != t)
        {
            old_t = t;
            int shown = (int)Mathf.Lerp(From,To,t);
            if (string.IsNullOrEmpty(format))
            {
                number.number = shown.ToString(); 
            }
            else
            {
                // format is a composite format string whose {0} receives shown, for example
                // "{0:000000}".
                number.number = string.Format(format,shown);
            }
        }
    }
}
