/*
 * Slides the item page's tiles in and out as a staggered animation. Tiles sit in rows of four, 460
 * units apart. Hiding (_speed 1) moves each tile down from y 33 to y -860, offset per row, and
 * deactivates the page once everything has finished. Showing (_speed -1) runs the timer backward.
 * Each tile moves for 0.3 s, and tiles start 0.1 s apart. resetShopState removes the full-version
 * item once it is owned and snaps the tiles to the layout that matches the page state.
 */
using UnityEngine;
using System.Collections.Generic;

public class CShop_PageItem : MonoBehaviour {
    public List<CShop_Item_Item> items;
    public CShop_Item_Item fullver;

    [SerializeField]
    float _timerLast;
    [SerializeField]
    float _timer;
    float _ta, _tb;
    [SerializeField]
    float _speed = -1;
    public void Start() {
        // The page starts inactive; setVisible(true) is what activates it.
        gameObject.SetActive(false);
    }
    public void setVisible(bool vis) {
        if (!vis) {
            _speed = 1;
        }
        else {
            gameObject.SetActive(true);
            // If the page is shown while a hide is still in its trailing 0.5 s, the timer is
            // capped to the end of the tile motions so the tiles start moving back at once. With 8
            // items that cap is 0.1×7+0.3 = 1.0.
            if (_speed > 0 && _timer > 0.1f * (items.Count - 1) + 0.3f) {
                _timer = 0.1f * (items.Count - 1) + 0.3f;
                _timerLast = 0.1f * (items.Count - 1) + 0.3f;
            }
            _speed = -1;
        }
    }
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
        if ((speed > 0 && _timer < 0.1f * (items.Count - 1) + 0.3f + 0.5f) || (speed < 0 && _timer > 0)) {
            _timer += speed * Time.deltaTime;
            _timer = Mathf.Clamp(_timer, 0, 0.1f * (items.Count - 1) + 0.3f + 0.5f);

            for (int i = 0; i < items.Count; i++) {
                // Tile i's window starts at 0.1×(Count-1-i). With 8 items, tile 7 moves during
                // 0–0.3 and tile 0 during 0.7–1.0.
                if (inside(0.1f * (items.Count - 1 - i), 0.1f * (items.Count - 1 - i) + 0.3f)) {
                    // The column is i%4, giving x from -690 to 690. The row is the integer
                    // division i/4, which moves a tile 460 units lower per row.
                    items[i].transform.localPosition = Vector3.Lerp(new Vector3(-690 + (i % 4) * 460f, 33 + -460f * (i / 4), 0f),
                                                                    new Vector3(-690 + (i % 4) * 460f, -860 + -460f * (i / 4), 0f)
                                                                    , CMath.smLerp(t));
                }
            }
            if (speed > 0 && _timer >= 0.1f * (items.Count - 1) + 0.3f + 0.5f) {
                gameObject.SetActive(false);
            }

            _timerLast = _timer;
        }
    }
    void Update() {
        anim(_speed);
    }
    public void resetShopState() {
        CSaveFactory2.SaveData save = CGlobalMgr.SaveMgr.saveData;
        // Removing the full-version tile before the layout below lets the remaining tiles close
        // the gap.
        if (save.PlayerInfo.FullVersion == save.PlayerInfo.FULL) {
            if (items.Contains(fullver)) {
                items.Remove(fullver);
                fullver.gameObject.SetActive(false);
            }
        }
        // An inactive page, or a timer past the tile motions, counts as hidden, so the tiles snap
        // to their lower positions. Otherwise they snap to their visible positions.
        if (!gameObject.activeSelf || _timer >= 0.1f * (items.Count - 1) + 0.3f) {
            for (int i = 0; i < items.Count; i++) {
                items[i].transform.localPosition = new Vector3(-690 + (i % 4) * 460f, -860 + -460f * (i / 4), 0f);
            }
        }
        else {
            for (int i = 0; i < items.Count; i++) {
                items[i].transform.localPosition = new Vector3(-690 + (i % 4) * 460f, 33 + -460f * (i / 4), 0f);
            }

        }
    }
}
