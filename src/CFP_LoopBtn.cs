/*
 * Button that shows one of several sprites, with a matching base sprite, by index. A completed
 * press passes the current index to onPressed; the button does not advance the index itself, so
 * the listener must call setBtnSprite to change it.
 */
using UnityEngine;

public class CFP_LoopBtn : MonoBehaviour {
    public Collider2D coll;
    public SpriteRenderer rend;

    public Sprite[] sprites;

    public SpriteRenderer rendBaseBtn;
    public Sprite[] baseSprite;

    public OnLoopBtnPressed onPressed;

    int currentIndex;

    public Color color {
        set {
            rend.color = value;
            rendBaseBtn.color = value;
        }
    }

    bool exited;
    void Awake() {
        // Sprite 0 is shown only when no index has been set yet.
        if (currentIndex == 0) {
            setBtnSprite(0);
        }
        exited = true;
    }

    public void setEnable(bool enable) {
        // With the collider off, the mouse callbacks below stop firing.
        coll.enabled = enable;
        enabled = enabled;
    }

    public void setBtnSprite(int index) {
        if (rend != null) {
            // Both sprite arrays must have an entry for any index passed in.
            rend.sprite = sprites[index];
        }
        if (rendBaseBtn != null) {
            rendBaseBtn.sprite = baseSprite[index];
        }
        currentIndex = index;
    }

    void OnMouseDown() {
        exited = false;
    }

    void OnMouseUp() {
        exited = true;
    }

    void OnMouseExit() {
        exited = true;
    }

    /// <summary>
    /// Fires only while exited is false, meaning the press began on this collider and the pointer
    /// has not left it.
    /// </summary>
    void OnMouseUpAsButton() {
        if (!exited) {
            if (onPressed != null) {
                onPressed(this, currentIndex);
            }
        }
    }

    public delegate void OnLoopBtnPressed(CFP_LoopBtn btn, int current);
}
