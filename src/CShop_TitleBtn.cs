/*
 * A page tab button that rises 40 units over 0.2 s when made active and sinks back when made
 * inactive. Its back sprite is shown only while it is active. While active, both the up and down
 * sprites are set to the pressed sprite so the tab keeps looking pressed. Deactivating restores
 * the original sprites.
 */
using UnityEngine;

public class CShop_TitleBtn : MonoBehaviour {

    public CUI_Button btn;
    public SpriteRenderer back;
    public SpriteRenderer rend;
    Sprite up, down;
    float _timerLast;
    float _timer;
    float _ta, _tb;
    float _speed = -1;
    public void setActive(bool act) {
        if (act) {
            _speed = 1;
        }
        else {
            _speed = -1;
        }
        back.gameObject.SetActive(act);


        // The original sprites are captured only on the first call, so later swaps never overwrite
        // them.
        if (up == null) {
            up = btn.btn_up;
            down = btn.btn_down;
        }
        if (act) {
            btn.btn_up = down;
            btn.btn_down = down;
        }
        else {
            btn.btn_up = up;
            btn.btn_down = down;
            btn.sp.sprite = up;
        }


    }

    // Update is called once per frame
    void Update() {
        anim(_speed);
    }
    /// <summary>
    /// Returns true if this frame's or last frame's timer is in range, and stores the bounds that t
    /// reads.
    /// </summary>
    bool inside(float a, float b) {
        _ta = a;
        _tb = b;
        bool isInside = _timer >= a && _timer <= b;
        bool wasInside = _timerLast >= a && _timerLast <= b;
        return isInside || wasInside;
    }
    float t {
        get { return Mathf.Clamp01((_timer - _ta) / (_tb - _ta)); }
    }
    void anim(float speed) {
        if ((speed > 0 && _timer < 0.2f) || (speed < 0 && _timer > 0)) {
            _timer += speed * Time.deltaTime;
            _timer = Mathf.Clamp(_timer, 0, 0.2f);

            if (inside(0f, 0.2f)) {
                // The current x is kept so that only the height animates.
                float x = transform.localPosition.x;
                transform.localPosition = Vector3.Lerp(new Vector3(x, 0, 0), new Vector3(x, 40, 0), CMath.smLerp(t));

            }
            _timerLast = _timer;
        }
    }

}
