/*
 * Slides the song list horizontally to a given x using a 0.5-second CAnim animation.
 */
using UnityEngine;

public class CShop_Song_List : CAnim {

    float x0, x1;
    void Start() {
        length = 0.5f;
    }
    public void fadeTo(float x) {
        // The slide starts from the current x, so a call made mid-slide carries on from where the
        // list is.
        x0 = transform.localPosition.x;
        x1 = x;
        timer = 0f;
        animateSpeed = 1;
    }

    // Update is called once per frame
    void Update() {
        AnimUpdate();
    }
    public override void Animate() {
        if (inside(0f, 0.5f))
            transform.localPosition = Vector3.Lerp(new Vector3(x0, 0, 0), new Vector3(x1, 0, 0), sm_t);
    }
}
