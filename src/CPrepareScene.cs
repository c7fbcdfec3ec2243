/*
 * Runs the launch checks before handing off to the start-up scene. Awake fetches the expansion
 * file if it is missing, keeps the screen awake, caps the frame rate and sets up crash reporting
 * and CGooglePlayGameMgr. Start loads an existing save, and on a corrupted one asks twice before
 * recreating it or quitting. Without a save it shows the frist panel: the player picks a language,
 * then a new save or a cloud restore, and each OK button is enabled only once a choice is made. A
 * new save offers the tutorial map, and a cloud restore retries login until it succeeds or the
 * player declines.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.CrashLog;
public class CPrepareScene : MonoBehaviour
{
	public Sprite enterStarUp;
	public CUI_Button eng,zh,jp,langOK;
	public CUI_Button newSave,oldSave,saveOK;
	/// <summary>
	/// Stays 0 until a save button is pressed; 1 means a new save and 2 a cloud restore. saveOK
	/// does nothing while it is 0.
	/// </summary>
	private int saveType = 0;
	public GameObject frist;
	public Animation anim;

	void Awake()
	{
		string expPath = GooglePlayDownloader.GetExpansionFilePath ();
		string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);

		// A null main OBB path means the expansion file is not on the device, so it is fetched.
		if (mainPath == null) {
			GooglePlayDownloader.FetchOBB ();
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Application.targetFrameRate = 60;

		CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", "", "");

		CGooglePlayGameMgr.SetUp ();
	}

	// Use this for initialization
	void Start ()
	{
		if (CGlobalMgr.SaveMgr.exist ()) {
			frist.SetActive (false);
			bool saveValid = CGlobalMgr.SaveMgr.Load ();
			// A save whose two sysinfo identifiers differ is treated as corrupted even if Load
			// succeeded.
			if(saveValid && CGlobalMgr.SaveMgr.saveData.sysinfo0.identifier!= CGlobalMgr.SaveMgr.saveData.sysinfo1.identifier) saveValid=false;
            if (!saveValid)
            {
				// Asks twice: the first YES asks again, and only a second YES renews, saves and
				// continues. NO at either step quits the application.
				CUILayer.MessageBox(CMultiLangMgr.getString("_error_save_corrupted"),CUI_MessageBox.MB_Type.YES_NO,(mb,yes)=>{
					mb.Dismiss();
					if(yes==CUI_MessageBox.MB_ActionType.YES){
						CUILayer.MessageBox(CMultiLangMgr.getString("_mess_save_recreate_confirm"),CUI_MessageBox.MB_Type.YES_NO,(mb2,yes2)=>{
							if(yes2==CUI_MessageBox.MB_ActionType.YES){
								CGlobalMgr.SaveMgr.Renew();
								CGlobalMgr.SaveMgr.Save();
								CGlobalMgr.StartUp.load(this.gameObject, null, enterStarUp);
							}else{
								Application.Quit();
							}
							mb2.Dismiss();
						});
					}else{
						Application.Quit();
					}
				});
            }
            else
            {
				CGlobalMgr.StartUp.load(this.gameObject, null, enterStarUp);
			}
			// Returning here skips all the first-launch button wiring below.
			return;
		}else{
			frist.SetActive (true);
			// Each language button stores its choice, shows itself at full alpha, dims the other
			// two to 0.4 and enables langOK.
			zh.onPressedEvent+=()=>{
				CGlobalMgr.SaveMgr.saveData.Setting.Language=ELanguage.zh_tw;
				zh.sp.color=new Color(1,1,1,1);
				eng.sp.color=new Color(1,1,1,0.4f);
				jp.sp.color=new Color(1,1,1,0.4f);
				langOK.sp.color=new Color(1,1,1,1);
				langOK.setEnable(true);
			};
			eng.onPressedEvent+=()=>{
				CGlobalMgr.SaveMgr.saveData.Setting.Language=ELanguage.en;
				eng.sp.color=new Color(1,1,1,1);
				zh.sp.color=new Color(1,1,1,0.4f);
				jp.sp.color=new Color(1,1,1,0.4f);
				langOK.sp.color=new Color(1,1,1,1);
				langOK.setEnable(true);
			};
			jp.onPressedEvent+=()=>{
				CGlobalMgr.SaveMgr.saveData.Setting.Language=ELanguage.jp;
				jp.sp.color=new Color(1,1,1,1);
				eng.sp.color=new Color(1,1,1,0.4f);
				zh.sp.color=new Color(1,1,1,0.4f);
				langOK.sp.color=new Color(1,1,1,1);
				langOK.setEnable(true);
			};
			// langOK starts dimmed and disabled until a language is picked; pressing it only plays
			// anim.
			langOK.sp.color=new Color(1,1,1,0.4f);
			langOK.setEnable(false);
			langOK.onPressedEvent+=()=>{
				anim.Play();
			};

			newSave.onPressedEvent+=()=>{
				newSave.sp.color=new Color(1,1,1,1);
				oldSave.sp.color=new Color(1,1,1,0.4f);
				saveOK.sp.color=new Color(1,1,1,1);
				saveOK.setEnable(true);
				saveType=1;
			};
			oldSave.onPressedEvent+=()=>{
				oldSave.sp.color=new Color(1,1,1,1);
				newSave.sp.color=new Color(1,1,1,0.4f);
				saveOK.sp.color=new Color(1,1,1,1);
				saveOK.setEnable(true);
				saveType=2;
			};
			saveOK.sp.color=new Color(1,1,1,0.4f);
			saveOK.setEnable(false);
			// Both paths disable the three save buttons before saving. The cloud path also sets
			// AutoLoginGPG to true before it saves.
			saveOK.onPressedEvent+=()=>{
				if(saveType==1){
					newSave.setEnable(false);
					oldSave.setEnable(false);
					saveOK.setEnable(false);
					CGlobalMgr.SaveMgr.Save();
					enterIntro();
				}
				if(saveType==2){
					newSave.setEnable(false);
					oldSave.setEnable(false);
					saveOK.setEnable(false);
					CGlobalMgr.SaveMgr.saveData.Setting.AutoLoginGPG=true;
					CGlobalMgr.SaveMgr.Save();
					loadCloud();
				}
			};
		}
	}
	/// <summary>
	/// On success the flow goes on to start-up. On failure it asks whether to retry: YES runs setup
	/// again and calls loadCloud again, while NO saves and falls back to enterIntro, as for a new
	/// save.
	/// </summary>
	void loadCloud(){
		CGooglePlayGameMgr.Authenticate(res=>{
			if(res){
				CGlobalMgr.StartUp.load(this.gameObject, null, enterStarUp);
			}else{
				CUILayer.MessageBox(CMultiLangMgr.getString("_mess_sync_retry"),CUI_MessageBox.MB_Type.YES_NO,(mb,yes)=>{
					mb.Dismiss();
					if(yes==CUI_MessageBox.MB_ActionType.YES){
						CGooglePlayGameMgr.SetUp();
						loadCloud();
					}else{
						CGlobalMgr.SaveMgr.Save();
						enterIntro();
					}
				},true);
			}
		},true,true);
	}
	/// <summary>
	/// YES turns on L, R and P auto and background animation on Mod_Other, sets speed 0.6, saves,
	/// and loads the _map_tutorial map with that mod. NO goes straight to start-up.
	/// </summary>
	void enterIntro(){
		CUILayer.MessageBox(CMultiLangMgr.getString("_mess_enter_intro"),CUI_MessageBox.MB_Type.YES_NO,(mb,yes)=>{
			if(yes==CUI_MessageBox.MB_ActionType.YES){
				CSaveFactory2.MapMod mod=CGlobalMgr.SaveMgr.saveData.Mod_Other;
				mod.LAuto=true;
				mod.RAuto=true;
				mod.PAuto=true;
				mod.BGAnimMode=mod.BGA_ON;
				mod.speed=0.6f;
				CGlobalMgr.SaveMgr.Save();
				CGlobalMgr.MapPlayer.load ("_map_tutorial", this.gameObject, null, null, mod);
			}else if(yes==CUI_MessageBox.MB_ActionType.NO){
				CGlobalMgr.StartUp.load(this.gameObject, null, enterStarUp);
			}
			mb.Dismiss();
		});
	}
}
