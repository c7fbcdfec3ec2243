/*
 * Raises onPressedEvent when a mouse press is released over the same collider it started on.
 */
using UnityEngine;
public class C4_UI_buttonEvent : MonoBehaviour
{
    public delegate void OnPressEvent();
    public event OnPressEvent onPressedEvent;

    void OnMouseUpAsButton()
    {
        if (onPressedEvent != null)
        {
            onPressedEvent();
        }
    }
}
