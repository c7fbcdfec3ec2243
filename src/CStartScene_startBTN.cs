/*
 * Start button. Once the start scene's setup has ended, the first press sets the state to TITLE
 * and starts the downloader. The loading flag then ignores any further presses.
 */
using UnityEngine;

public class CStartScene_startBTN : MonoBehaviour {

    public CUI_Button btn;

    public CStartUp_Downloader downloader;
	
    bool loading;

    // Use this for initialization
    void Start() {
        loading = false;
        btn.onPressedEvent += delegate() {
            if (!loading && CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.TITLE;
                loading = true;
                downloader.StartDownload(false, true, null);
            }
        };
    }
}
