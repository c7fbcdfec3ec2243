/*
 * Forwards mouse down, drag and up to songMove, and passes a press of btn on to onPressed only if
 * the object moved less than 50 units since mouse down, so drags are not taken as presses.
 */
using UnityEngine;

public class CFP_Cover_IconBtn : MonoBehaviour
{
    public CFP_SongMove_Float  songMove;
    public CUI_Button btn;

    public CUI_Button.OnPressed onPressed;

    private Vector3 loc;

    private void Awake()
    {
        btn.onPressedEvent += delegate()
        {
            if (Vector3.Distance(loc, transform.position) < 50.0f)
            {
                if (onPressed != null)
                {
                    onPressed();
                }
            }
        };
    }

    void  OnMouseDown()
    {
        loc = transform.position;
        songMove.OnMouseDown();
    }

    void  OnMouseUp()
    {
        songMove.OnMouseUp();
    }

    void  OnMouseDrag()
    {
        songMove.OnMouseDrag();
    }
}
