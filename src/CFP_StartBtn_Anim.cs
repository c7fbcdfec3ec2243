/*
 * Animates the start button away and back. At timeline start everything is at full size and
 * opacity; later times shrink or grow the button sprite, enlarge and fade the base, shrink and
 * fade the caption or event timer, and push both credit bars outward. Show picks the direction,
 * with on running the timeline backward to the visible state, and it can also snap instantly by
 * evaluating Animate once near an end. FreePlayLoadEnded swaps the caption for the timer on the
 * event page.
 */
using UnityEngine;

public class CFP_StartBtn_Anim : CAnim {
    public SpriteRenderer spriteRend;
    public SpriteRenderer baseSP;
    public SpriteRenderer captionSP;
    public CFP_EventSongTimer songTimer;
    public CSpriteColorAssignation paidcreditBarColor;
    public CSpriteColorAssignation freecreditBarColor;

    public Collider2D coll;

    public override void Animate() {
        // The sign of animateSpeed chooses the effect: hiding shrinks the sprite toward 0.2, while
        // showing runs the growth to 2x backward.
        if (animateSpeed > 0) {
            if (inside(0, 0.2f)) {
                spriteRend.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(0.2f, 0.2f, 0.2f), t*t*t);
                spriteRend.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t*t);
            }        
        } else if (animateSpeed < 0) {
            if (inside(0, 0.2f)) {
                spriteRend.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(2f, 2f, 2f), t * t * t);
                spriteRend.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t * t);
            }        
        }
        if (inside(0.05f, length)) {
            baseSP.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(1.5f, 1.5f, 1.5f), t *t* t);
            baseSP.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t * t);
            captionSP.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(0.2f, 0.2f, 0), t * t);
            // songTimer copies the caption's scale, and below its color, so whichever of the two
            // is active animates the same way.
            songTimer.transform.localScale = captionSP.transform.localScale;
            paidcreditBarColor.transform.localPosition = Vector3.Lerp(new Vector3(-300, 165, 0), new Vector3(-200, 265, 0f), t*t*t);
            freecreditBarColor.transform.localPosition = Vector3.Lerp(new Vector3(-300, -165, 0), new Vector3(-200, -265, 0f), t * t * t);
        }
        if (inside(0.05f, 0.2f)) {
            captionSP.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t);
            songTimer.color = captionSP.color;
            paidcreditBarColor.colorTo = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t);
            freecreditBarColor.colorTo = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), t);
        }
    }

    void FreePlayLoadEnded() {
        if (CSingleton<CFreePlaySceneMgr>.Instance.pageType == EFreePlayPage.EVENT) {
            captionSP.gameObject.SetActive(false);
            songTimer.gameObject.SetActive(true);
        } else {
            captionSP.gameObject.SetActive(true);
            songTimer.gameObject.SetActive(false);
        }
    }

    void Start() {
        length= 0.25f;
        // This snaps to hidden first, so the animated show starts from the hidden end.
        Show(false, false);
        Show(true, true);
        FreePlayLoadEnded();
    }

    void Update() {
        AnimUpdate();
    }

    public void Show(bool on, bool anim) {
        FreePlayLoadEnded();
        if (anim) {
            if (on) {
                coll.enabled = true;
                animateSpeed = -1;
            } else {
                coll.enabled = false;
                animateSpeed = 1;
            }
        } else {
            if (on) {
                coll.enabled = true;
                // The timer sits 0.001 past the visible end, so the windows starting at 0 apply,
                // and Animate runs once to set that look immediately.
                timer = 0.001f;
                animateSpeed = -1;
                Animate();
            } else {
                // Likewise, the timer sits just short of length for the hidden look, and the
                // collider is then turned off so the hidden button takes no clicks.
                timer = length - 0.001f;
                animateSpeed = 1;
                Animate();
                coll.enabled = false;
            }            
        }
    }
}
