/*
 * A vertical drag panel that switches between a score page and an event page, active only in event
 * mode. When not dragged, Update eases PageGO toward y 190 or y -152, depending on which side of
 * 19 it sits. Dragging moves the page with the pointer, with resistance past either end. The
 * position maps to a t value that fades the score sprites and line out, fades the event sprites
 * in, and moves the page dot.
 */
using UnityEngine;

public class CMPRS_PageSlider : MonoBehaviour
{
    public GameObject PageGO;
    public Transform pageDot;
    public CSpriteColorAssignation[] scoreColor;
    public MeshRenderer scroceLine;
    public CSpriteColorAssignation[] eventColor;

    private Vector3 lastMousePos;
    private Vector3 lastGOPos;
    private bool physic = true;
    
    void Start()
    {
        if (!CSingleton<CMapPlayer>.Instance.m_mode.isEvent)
        {
            gameObject.SetActive(false);
        }
    }

    void SetPanelColor()
    {
        // Maps y to t, so y=-152 gives 0 and y=19 gives about 0.5. y=190 gives 342/344, which is
        // just under 1.
        float rat = (PageGO.transform.localPosition.y + 152) / 344;
        SetPanelColort(rat);
    }
    public void SetPanelColort(float t)
    {
        t = Mathf.Clamp01(t);
        for (int i = 0; i < scoreColor.Length; i++)
        {
            // The fades are squared, so at t=0.5 both sides have alpha 0.25.
            scoreColor[i].colorTo = new Color(1f,1f,1f,(1-t)*(1-t));
        }
        for (int i = 0; i < eventColor.Length; i++)
        {
            eventColor[i].colorTo = new Color(1f, 1f, 1f, t*t);
        }
        // Setting this on the shared material changes every renderer that uses it.
        scroceLine.sharedMaterial.SetFloat("_MasterAlphaControl", (1-t)*(1-t));
        pageDot.localPosition = Vector3.Lerp(new Vector3(934.4f, -26.6f, -101), new Vector3(934.4f, 22.4f, -101), 1 - t);
    }


    void Update()
    {
        if (physic)
        {
            if (PageGO.transform.localPosition.y > 19)
            {
                Vector3 pos = PageGO.transform.localPosition;
                // Each frame covers deltaTime*10 of the remaining distance, which is about a sixth
                // at 60 fps. The easing therefore depends on frame rate and never lands exactly on
                // the target.
                pos.y = Mathf.Lerp(pos.y, 190, Time.deltaTime * 10);
                PageGO.transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = PageGO.transform.localPosition;
                pos.y = Mathf.Lerp(pos.y, -152, Time.deltaTime * 10);
                PageGO.transform.localPosition = pos;
            }
            SetPanelColor();
        }
    }

    void OnMouseDown()
    {
        if (this.enabled)
        {
            // Clearing physic stops Update's easing, so during a drag the pointer alone sets the
            // position.
            physic = false;
            lastMousePos = CMP_Camera.g_camera.ScreenToWorldPoint(Input.mousePosition);
            lastGOPos = PageGO.transform.localPosition;
        }
    }
    void OnMouseDrag()
    {
        if (this.enabled)
        {
            Vector3 mmove = CMP_Camera.g_camera.ScreenToWorldPoint(Input.mousePosition) - lastMousePos;
            PageGO.transform.localPosition = lastGOPos + new Vector3(0, mmove.y, 0);
             Vector3 pos = PageGO.transform.localPosition;
            // Past either end, only 10% of the overshoot is kept, so a drag to y=290 settles at
            // y=200.
            if (pos.y > 190)
            {
                pos.y += (190 - pos.y) * 0.9f;
            }
            else if(pos.y<-152)
            {
                pos.y += (-152 - pos.y) * 0.9f;
            }
            PageGO.transform.localPosition=pos;
            SetPanelColor();
        }
    }
    void OnMouseUp()
    {
        if (this.enabled)
        {
            // Releasing hands the position back to Update's easing.
            physic = true;
        }
    }
}
