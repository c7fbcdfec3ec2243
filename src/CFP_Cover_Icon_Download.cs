/*
 * Toggles between a download prompt and a progress view. While the progress view is active, the
 * shown percentage eases toward the last target from SetView and drives both the circle bar and
 * the percent text.
 */
using UnityEngine;


public class CFP_Cover_Icon_Download : MonoBehaviour
{

    public GameObject download;
    public GameObject downloading;

    public TextMesh percentText;

    public CGeo2D_Cricle downloaderBar;

    private float target;
    private float buffer;

    // Update is called once per frame
    void Update()
    {
        if (downloading.gameObject.activeInHierarchy)
        {
            // Buffer moves toward target at a rate of 10 per second; the bar takes a 0 to 1
            // fraction, so a buffer of 50 gives 0.5.
            buffer = Mathf.Lerp(buffer, target, 10.0f * Time.deltaTime);
            downloaderBar.m_fraction = buffer / 100.0f;
            percentText.text = "" + (int)buffer + "%";
        }
    }
    public void SetView(bool showDownload, int percent, bool anim = true)
    {
        if (showDownload)
        {
            download.SetActive(true);
            downloading.SetActive(false);

            target = 0;
            buffer = 0;
        }
        else
        {
            target = percent;

            if (!anim)
            {
                buffer = target;
            }

            download.SetActive(false);
            downloading.SetActive(true);

            percentText.text = "" + (int)buffer + "%";
            downloaderBar.m_fraction = buffer / 100.0f;
        }
    }
}
