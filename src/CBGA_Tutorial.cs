/*
 * Adapts the map player scene for a tutorial. Awake hides the song info and background objects,
 * and Update keeps the system region hidden every frame until exit. When CMP_BGAnim reports the
 * end past bar 33, it calls CGlobalMgr.StartUp.load with the MapPlayer object and destroys the
 * CMapPlayer component. Backgrounding the app stops playback and shows the resume button. Pressing
 * the button restarts playback and hides it again.
 */
using UnityEngine;
using System.Collections;

public class CBGA_Tutorial : MonoBehaviour {

    public CMP_BGAnim anim;
    public CUI_Button resume;
    GameObject systemRegion;
    private bool exited;

    void Awake() {
        var info = GameObject.Find("SongInfo");
        if (info != null) {
            info.SetActive(false);
        }

        systemRegion = GameObject.Find("Region_System");
        var bg = GameObject.Find("SysBg");
        if (bg != null) {
            bg.SetActive(false);
        }

        exited = false;

        anim.onEnded += delegate {
            // exited makes this run at most once, and the bar check ignores end events at or
            // before bar 33.
            if (!exited && CSingleton<CMapPlayer>.Instance.barTime > 33) {
                exited = true;
                CGlobalMgr.StartUp.load(GameObject.Find("MapPlayer"));
                Destroy(CSingleton<CMapPlayer>.Instance);
            }
        };

        resume.onPressedEvent += delegate {
            if (!CSingleton<CMapPlayer>.Instance.isEnded && !CSingleton<CMapPlayer>.Instance.m_isPlaying) {
                CSingleton<CMapPlayer>.Instance.m_isPlaying = true;
                resume.gameObject.SetActive(false);
                // The sprite is reset to its up state so the button does not reappear looking
                // pressed.
                resume.sp.sprite = resume.btn_up;
            }
        };

        resume.gameObject.SetActive(false);
    }

    void Update()
    {
        if(!exited)
            systemRegion.SetActive(false);
    }
    IEnumerator OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            Application.runInBackground = true;
            if (!CSingleton<CMapPlayer>.Instance.isEnded && CSingleton<CMapPlayer>.Instance.m_isPlaying) {
                CSingleton<CMapPlayer>.Instance.m_isPlaying = false;
                resume.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(0.5f);
            Application.runInBackground = false;
        } else {
            Application.runInBackground = false;
        }
    }
}
