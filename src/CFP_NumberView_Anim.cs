/*
 * Animated seven-digit counter. setNumber(int) restarts the count from 0 and Update eases toward
 * target. setNumber(string) shows the text directly and sets now to target, so Update stops.
 */
using UnityEngine;

public class CFP_NumberView_Anim : MonoBehaviour {
    public CNumberView numberView;

    public int target;
    public float now;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (Mathf.Abs(target - now) > 0.5f) {
            now = Mathf.Lerp(now, target, 20 * Time.deltaTime);
            if (Mathf.Abs(target - now) < 0.5f) {
                now = target;
            }
            // The 0000000 format rounds the float and pads to seven digits; 1234.6 shows as
            // 0001235.
            numberView.number = string.Format("{0:0000000}", now);
        }
    }

    public void setNumber(int number) {
        now = 0;
        target = number;
    }

    public void setNumber(string number) {
        now = target;
        numberView.number = number;
    }
}
