/*
 * Shows download progress: setFraction sets a target fraction and "current/total" text, and Update
 * eases the bar's x scale toward it, 0 at fraction 0 and 1465 at 1.
 */
using UnityEngine;
public class CStartUp_DownloadBar : MonoBehaviour {
    public Transform loadBar;
    public TextMesh progress;

    private float buffer = 0.0f;
    private float target = 0.0f;


    // Use this for initialization
    void Start () {
        loadBar.localScale = Vector3.Lerp(new Vector3(0, 1.02f, 1), new Vector3(1465, 1.02f, 1), 0);
    }






    // Update is called once per frame
    void Update () {
        if (!Mathf.Approximately(buffer, target)) {
            // At 60 fps the step is about 0.17, so each frame covers about a sixth of the
            // remaining gap.
            buffer = Mathf.Lerp(buffer, target, 10f * Time.deltaTime);
            loadBar.localScale = Vector3.Lerp(new Vector3(0, 1.02f, 1), new Vector3(1465, 1.02f, 1), buffer);
        }
	}

    public void setFraction(int current, int total) {
        target = (float)current / (float)total;
        progress.text = string.Empty + current + "/" + total;
    }


    
}
