/*
 * Pressing the button sets the start scene state to SETTING, which from TITLE plays the settings
 * transition.
 */
using UnityEngine;

public class CStartUpScene_settingBTN : MonoBehaviour {

    public CUI_Button btn;

	// Use this for initialization
	void Start () {
        btn.onPressedEvent += delegate() {
            CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.SETTING;
        };
	}
	
	
}
