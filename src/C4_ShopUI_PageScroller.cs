using UnityEngine;

/// <summary>
/// Drags one page up and down by the mouse and lets it glide on after release. The page y stays
/// between upperLimit (top) and lowerLimit (last row).
/// </summary>
public class C4_ShopUI_PageScroller : MonoBehaviour
{
    public Transform page;
    public float upperLimit;
    public float lowerLimit;
    public float damping = 5f;

    private bool directMouseControl;
    private float lastMouseY;
    private float velocityY;

    void OnMouseDown()
    {
        StartDirectMouseControl();
    }

    void OnMouseUp()
    {
        EndDirectMouseControl();
    }

    public void StartDirectMouseControl()
    {
        directMouseControl = true;
        lastMouseY = Input.mousePosition.y;
        velocityY = 0;
    }

    /// <summary>
    /// The page keeps the last drag frame's move and slows down from there.
    /// </summary>
    public void EndDirectMouseControl()
    {
        directMouseControl = false;
    }

    public void ResetVelocityY()
    {
        velocityY = 0;
    }

    void Update()
    {
        Vector3 pos = page.position;
        if (directMouseControl)
        {
            float move = Input.mousePosition.y - lastMouseY;
            lastMouseY = Input.mousePosition.y;
            pos.y += move;
            velocityY = move;
        }
        else
        {
            pos.y += velocityY;
            velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * damping);
        }

        // The top wins when the rows are fewer than one screen.
        if (pos.y > lowerLimit)
        {
            pos.y = lowerLimit;
            velocityY = 0;
        }
        if (pos.y < upperLimit)
        {
            pos.y = upperLimit;
            velocityY = 0;
        }
        page.position = pos;
    }
}
