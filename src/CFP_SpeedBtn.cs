/*
 * A drag handle for the speed line. Dragging moves it along x within -500 to 500 and reports each
 * position to CFP_SpeedlLine, which snaps the position to a speed and calls fadeTo. While the
 * handle is held, the easing in Update is skipped, so after release the handle glides to the
 * snapped spot over 0.3 s.
 */
using UnityEngine;

public class CFP_SpeedBtn : MonoBehaviour {
    public Camera cam;
    public CFP_SpeedlLine line;
    public Transform Btntransfrom;
    /// <summary>
    /// The timer starts at 0.3, so no easing runs until fadeTo resets it.
    /// </summary>
    float timer = 0.3f;
    float from;
    float to;
    Vector3 mousePos;
    bool hold;
    void Start() {
        transform.localPosition = new Vector3(0, 15, -10);
    }
	// Update is called once per frame
    void Update()
    {
        if(!hold){
            if(timer < 0.30f){
                timer += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(new Vector3(from, 15, -10),new Vector3(to, 15, -10),CMath.smLerp(timer/0.3f));
            }
        }
    }
    void OnMouseDrag()
    {
        Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.localPosition = new Vector3( Mathf.Clamp(transform.localPosition.x + pos.x - mousePos.x,-500,500),15,-10);
        mousePos = pos;
        line.btnLoc(transform.localPosition.x);
    }
    void OnMouseDown() {
        hold = true;
        mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
        Btntransfrom.localScale = new Vector3(1.3f, 1.3f, 1);
    }
    void OnMouseUp() {
        hold = false;
        Btntransfrom.localScale = Vector3.one;
    }

    public void fadeTo(float x){
        timer = 0;
        from = transform.localPosition.x;
        to = x;
    }
}
