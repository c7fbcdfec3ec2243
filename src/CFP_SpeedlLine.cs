/*
 * Turns the handle position into a play speed, shows it as two digit sprites, moves the handle to
 * the snapped spot and saves the speed in the current page's mod data. anim(t) stages how the line
 * appears.
 */
using UnityEngine;

public class CFP_SpeedlLine : MonoBehaviour {
    public CFP_SpeedBtn lineBtn;
    public SpriteRenderer ten;
    public SpriteRenderer one;
    public SpriteRenderer dot;
    public SpriteRenderer speed;
    public SpriteRenderer speedPanel;
    public Transform Number;
    public SpriteRenderer line;
    public SpriteRenderer line2;
    public BoxCollider2D coll;
    public Sprite[] digit;

    public void btnLoc(float x) {
        // Maps -500..0 to 0.2..1.0 and 0..500 to 1.0..2.0; for example, x = 130 gives 1.26.
        if (x <= 0) {
            x = (1.6f * x + 1000) / 1000;
        } else {
            x = (2f * x + 1000) / 1000;
        }
        float speedIncrement = 0.2f;
        if (CPlayerInfo.isFullVersion()) {
            speedIncrement = 0.1f;
        }
        // Rounds to the nearest step: 1.26 % 0.2 is about 0.06, which is below half a step, so the
        // result is 1.2.
        float m = x % speedIncrement;
        if (m < speedIncrement / 2f) {
            setSpeed(x - m);
        } else {
            setSpeed(x - m + speedIncrement);
        }
    }

    public void setSpeed(float sp) {
        sp = Mathf.Clamp(sp, 0.2f, 2.01f);
        // This assumes one digit before the point: ten gets the character before it and one gets
        // the character after it.
        string s = string.Format("{0:0.0}", sp);
        ten.sprite = digit[int.Parse(s[0].ToString())];
        one.sprite = digit[int.Parse(s[2].ToString())];
        if (sp <= 1)
        {
            // This inverts btnLoc's mapping; 1.2 takes the branch below and returns x = 100.
            lineBtn.fadeTo((sp * 1000 - 1000) / 1.6f);
        }
        else
        {
            lineBtn.fadeTo((sp * 1000 - 1000) / 2f);
        }
        CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType).speed = sp;
    }

    public void anim(float t) {
        // The collider is off only when t is exactly 0.
        coll.enabled = t != 0;
        // There are three overlapping phases: the lines over t 0 to 0.7, the digits and labels
        // over 0.4 to 1, and the handle over 0.6 to 1.
        float t1 = Mathf.Clamp01(t / 0.7f);
        float t2 = Mathf.Clamp01((t-0.4f) / 0.6f);
        float t3 = Mathf.Clamp01((t - 0.6f) / 0.4f);
        line.color = line2.color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t1));
        line.transform.localScale = Vector3.Lerp(new Vector3(0.85f, 1, 1), Vector3.one, CMath.smLerp(t1));
        line2.transform.localScale = Vector3.Lerp(new Vector3(-0.85f, 1, 1), new Vector3(-1, 1, 1), CMath.smLerp(t1));
        Number.localScale = Vector3.Lerp(new Vector3(0.8f, 1, 1), Vector3.one, CMath.smLerp(t2));
        speed.transform.localScale = Vector3.Lerp(new Vector3(0.9f, 0.95f, 1), Vector3.one, CMath.smLerp(t2));
        ten.color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t2));
        one.color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t2));
        dot.color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t2));
        speed.color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t2));
        speedPanel.color = speed.color;
        lineBtn.GetComponent<SpriteRenderer>().color = Color.Lerp(new Color(1f, 1f, 1, 0f), Color.white, CMath.smLerp(t3));
        lineBtn.transform.localScale = Vector3.Lerp(new Vector3(2.5f, 2.5f, 1), Vector3.one, CMath.smLerp(t3));
        // The handle stays inactive until t passes 0.6.
        if(t3 <= 0){
            lineBtn.gameObject.SetActive(false);
        }else{
            lineBtn.gameObject.SetActive(true);
        }
    }
}
