/*
 * Runs scene transitions through an additive "Loading" scene. The static load call records the
 * target and loads that scene; its instance later unloads the old content, collects garbage, may
 * show an ad, and then loads the target additively. sceneToLoad allows only one pending transition
 * at a time. The next scene calls loadEnd to fade out, and Update runs that scene's callback once
 * startNextScene has been called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class CLoadScene : MonoBehaviour {
	public delegate void OnLoad();
	public delegate IEnumerator OnUnload();

	static string sceneToLoad = string.Empty;
    static int adsCounter = 1;

	private OnLoad _onLoadEvent;
	private static CLoadScene _instance;
	private static OnUnload _unload;
	private static GameObject _unloadObj;
	private static Sprite _background;

	public static CLoadScene g_instance
	{
		get{
			return _instance;
		}
	}

    private static bool g_showAds;

	public static void load(string loadSceneName, GameObject unloadObj, OnUnload unload, Sprite background, bool showAds)
	{ 
        g_showAds = showAds;

		// A non-empty sceneToLoad means a transition is pending, so this call is ignored.
		if (sceneToLoad != string.Empty) {
			return;
		}
		sceneToLoad = loadSceneName;
		_unloadObj = unloadObj;
		_unload = unload;
		_background = background;

		CGlobalMgr.get ().StartCoroutine (loadSceneAdditive(showAds));
	}
	
	static IEnumerator loadSceneAdditive(bool showAds) {
		Debug.Log(System.DateTime.Now.Millisecond);

		yield return new WaitForEndOfFrame ();
		yield return SceneManager.LoadSceneAsync ("Loading", LoadSceneMode.Additive);

        Debug.Log(System.DateTime.Now.Millisecond);//profiling
    }

	bool loadend;

	public SpriteRenderer backgroundRenderer;

	float timer;
	void Awake()
	{
		Debug.Log (System.DateTime.Now.Millisecond);

        if (_background != null) {
			backgroundRenderer.sprite = _background;
			_background = null;
		}

		_instance = this;
	}

    bool gotoNextScene;
	void Update()
	{
		timer += Time.deltaTime;
		float delay = 1.5f;

		if (loadend)
		{
			loadend = false;
			
			Animator anim = GetComponent<Animator>();
			anim.Play("FadeOut");
		}

		// The callback runs only after loadEnd has stored one and startNextScene has set the flag,
		// and at least 1.5 s after this object's first Update. Destroy takes effect at frame end,
		// so the callback still runs.
		if (timer > delay && gotoNextScene)
		{
			gotoNextScene = false;
			if (_onLoadEvent != null)
			{
				Destroy(gameObject);
				if (_onLoadEvent != null) 
				{
					_onLoadEvent();
				}
				_onLoadEvent = null;
				_instance = null;
			}
		}
	}

	void startUnload()
	{
		StartCoroutine (UnloadScene ());
	}

	IEnumerator UnloadScene()
	{
		Debug.Log(System.DateTime.Now.Millisecond);

        CLoadPkgMgr.UnloadAllLoadPkg();

        if (_unload != null)
		{
			yield return StartCoroutine(_unload());
			_unload = null;
		}
		
		yield return new WaitForEndOfFrame ();
		if (_unloadObj != null)
		{
			Destroy(_unloadObj);
			_unloadObj = null;
			
			yield return new WaitForEndOfFrame ();
		}

		//START GC
		yield return 0;
        System.GC.Collect(0);
        yield return 0;
        System.GC.Collect(1);
        yield return 0;
        System.GC.Collect(2);
        yield return 0;
        AsyncOperation recycle = Resources.UnloadUnusedAssets();
		yield return recycle;

        // adsCounter starts at 1, so the first ad can appear on the second unload and then every
        // third; when no ad is ready, the counter keeps growing and the next unload with an ad
        // ready shows one.
        if(!CPlayerInfo.isFullVersion() && g_showAds)
        {
            adsCounter++;
            if (adsCounter >= 3 && Advertisement.IsReady())
            {
                adsCounter = 0;
                Advertisement.Show();
            }
        }

        yield return new WaitForEndOfFrame ();

		yield return SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Additive);

		// Cleared only after the target scene has loaded, which lets the next load call through.
		sceneToLoad = string.Empty;
	}

	public void loadEnd(OnLoad onload)
	{
		//START GC
        System.GC.Collect();
		_onLoadEvent = onload;
		loadend = true;
    }

    void startNextScene()
    {
		gotoNextScene = true;
    }
}
