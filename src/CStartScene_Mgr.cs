/*
 * Controls the start scene. Awake marks setup as unfinished until the loading scene reports it has
 * finished, or marks it finished at once if there is no loading scene. Every state change goes
 * through the SceneState setter, which ignores repeats. setState then sets the Animator's
 * Title2Setting and Title2Credit flags, plays a sound when leaving title, and loads regular free
 * play on END. Start plays the scene audio and sets up ads only for players without the full
 * version, on platforms that support ads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
public class CStartScene_Mgr : CSingleton<CStartScene_Mgr> {
    [SerializeField]
    Animator m_anim;
    [SerializeField]
    CUI_Button backToTitleConfirmButton;
    public AudioClip FX;
    public bool setUpEnd;

    EStartSceneState _state;
    public EStartSceneState SceneState {
        get {
            return _state;
        }
        set {
            // Setting the same state again does nothing, so transitions and sounds never repeat.
            if (_state != value)
                setState(value);
        }
    }

    CUI_MessageBox quitMessageBox;

    /// <summary>
    /// A time allowance for a wait in the given scene state: it runs out after that many seconds.
    /// </summary>
    public class CLongTime {
        /// <summary>
        /// Fixed when the object is built. One created at time 10 with 3 seconds reports true from
        /// time 13 on.
        /// </summary>
        float m_end;
        public CLongTime(EStartSceneState state, float seconds) {
            m_end = Time.time + seconds;
        }
        public bool isActionProb() {
            return Time.time >= m_end;
        }
    }

    void Awake() {
        setUpEnd = false;
        // Going back to TITLE from SETTING or CREDIT clears the matching animator flag and plays
        // the return transition.
        backToTitleConfirmButton.onPressedEvent += delegate() {
            SceneState = EStartSceneState.TITLE;
        };
        if (CLoadScene.g_instance != null) {
            CLoadScene.g_instance.loadEnd(delegate() {
                setUpEnd = true;
            });
        }
        else {
            setUpEnd = true;
        }
    }

    void Start() {
        GetComponent<AudioSource>().Play();
        initializeAdvertisement();
    }

    void Update() {
        // A non-null quitMessageBox means a dialog is already open, which stops Escape from
        // opening a second one.
        if (quitMessageBox == null && setUpEnd) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                quitMessageBox = CUILayer.MessageBox(CMultiLangMgr.getString("_mess_exit_confrim"), CUI_MessageBox.MB_Type.YES_NO, delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) {
                    mb.Dismiss();
                    if (yes == CUI_MessageBox.MB_ActionType.YES) {
                        Application.Quit();
                    }
                    else {
                        // On No, the reference is cleared so Escape can open the dialog again.
                        quitMessageBox = null;
                    }
                });
            }
        }

    }
    void setState(EStartSceneState stateTo) {

        // Only title-to-setting/credit and back have transitions; END leaves for song select, and
        // any other change just updates the state.
        if (_state == EStartSceneState.TITLE && stateTo == EStartSceneState.SETTING) {
            m_anim.SetBool("Title2Setting", true);
			CSFX_Mgr.Play( FX, 1 );
            Debug.Log("from title to setting");
        }
        if (_state == EStartSceneState.SETTING && stateTo == EStartSceneState.TITLE) {
            m_anim.SetBool("Title2Setting", false);
            Debug.Log("from setting to title");
        }

        if (_state == EStartSceneState.TITLE && stateTo == EStartSceneState.CREDIT) {
            m_anim.SetBool("Title2Credit", true);
            Debug.Log("from title to credit");
			
			CSFX_Mgr.Play( FX, 1 );
			
        }
        if (_state == EStartSceneState.CREDIT && stateTo == EStartSceneState.TITLE) {
            m_anim.SetBool("Title2Credit", false);
            Debug.Log("from credit to title");
        }
        if (stateTo == EStartSceneState.END) {
            CGlobalMgr.FreePlay.load(gameObject, EFreePlayPage.REGULAR);
        }
		
		
        // The state is stored last because the checks above compare the old state with the new
        // one.
        _state = stateTo;
		
		
		
    }

    static void initializeAdvertisement() {
        if (!CPlayerInfo.isFullVersion()) {
            if (Advertisement.isSupported)
                Advertisement.Initialize("YOUR_ADS_GAME_ID");
        }
    }
}
