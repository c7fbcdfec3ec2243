/*
 * Drives the title screen's sign-in controls and tutorial: of the login and logout buttons, only
 * logout shows while CGooglePlayGameMgr reports authenticated, and only login otherwise. Awake
 * wires both buttons and the tutorial, sets the initial pair and starts AutoSyncTip; Update
 * re-checks the pair every tenth frame. Logging out runs a chain of server calls, each started
 * from the previous one's callback.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

#pragma warning disable 0108

public class CStartUp_Title : MonoBehaviour {
    public CUI_Button gpglogin;
    public CUI_Button gpglogout;
    public CUI_Button introduction;
    
    void Awake() {
        CGooglePlayGameMgr.SetUp();
        gpglogout.onPressedEvent += delegate() {
            if (CGooglePlayGameMgr.isAuthenticated()) {
                CUILayer.MessageBox(CMultiLangMgr.getString("_mess_logout_confrim"), CUI_MessageBox.MB_Type.YES_NO, (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) => {
                    mb.Dismiss();
                    if (yes == CUI_MessageBox.MB_ActionType.YES) {
                        CUI_MessageBox waitBox = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_wait_gpg_logouting"));
                        // Steps run strictly in order: upload record, upload player info, the two
                        // server logouts, stop and reset the server, then sign out; no step checks
                        // the previous result, so a failed upload does not stop the logout.
                        CGlobalMgr.Server.UploadRecordWithCB(true, null, (CServer.Result r0) => {
                            CGlobalMgr.Server.UploadPlayerInfoWithCB(true, false, (CServer.Result r3) => {
                                CGlobalMgr.Server.LogoutC4IDWithCB((CServer.Result r) => {
                                    CGlobalMgr.Server.LogoutDynamixWithCB((CServer.Result r2) => {
                                        CGlobalMgr.Server.StopAllWork();
                                        CGlobalMgr.Server.Reset();
                                        CGooglePlayGameMgr.Logout((bool res) => {
                                            // The wait box closes and the pair is set from the
                                            // state after sign-out, so a failed sign-out keeps
                                            // logout visible.
                                            waitBox.Dismiss();
                                            if (CGooglePlayGameMgr.isAuthenticated()) {
                                                gpglogout.gameObject.SetActive(true);
                                                gpglogin.gameObject.SetActive(false);
                                            } else {
                                                gpglogout.gameObject.SetActive(false);
                                                gpglogin.gameObject.SetActive(true);
                                            }
                                        }, true);
                                    });
                                });
                            });
                        });
                    }
                });
            }
        };

        gpglogin.onPressedEvent += delegate() {
            CGooglePlayGameMgr.Authenticate((bool yes) => {
                // The cookie is reset whether or not authentication succeeded.
                CGlobalMgr.Server.ResetCookie();
                if (CGooglePlayGameMgr.isAuthenticated()) {
                    gpglogout.gameObject.SetActive(true);
                    gpglogin.gameObject.SetActive(false);
                } else {
                    gpglogout.gameObject.SetActive(false);
                    gpglogin.gameObject.SetActive(true);
                }
            }, true, true);
        };
        if (CGooglePlayGameMgr.isAuthenticated()) {
            gpglogout.gameObject.SetActive(true);
            gpglogin.gameObject.SetActive(false);
        } else {
            gpglogout.gameObject.SetActive(false);
            gpglogin.gameObject.SetActive(true);
        }

        introduction.onPressedEvent += delegate() {
            if (CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                // The tutorial uses the calibration setup but with PAuto set and speed 0.6, saving
                // before the map loads.
                CSaveFactory2.MapMod data = CGlobalMgr.SaveMgr.saveData.Mod_Other;

                data.LAuto = true;
                data.RAuto = true;
                data.PAuto = true;
                data.BGAnimMode = data.BGA_ON;
                data.speed = 0.6f;
                CGlobalMgr.SaveMgr.Save();
                CGlobalMgr.MapPlayer.load("_map_tutorial", GameObject.Find("StartUpRoot"), null, null, data);
            }
        };

        StartCoroutine(AutoSyncTip());
    }

    IEnumerator AutoSyncTip() {
        // Waits until the end of the first frame before trying auto sign-in.
        yield return new WaitForEndOfFrame();
        if (CGlobalMgr.SaveMgr.saveData.Setting.AutoLoginGPG && !CGooglePlayGameMgr.isAuthenticated()) {
            // With auto sign-in on and not yet signed in, the callback loads the network save and
            // writes it back from the load callback, whatever the sign-in result; buttons update
            // only while the page is still TITLE.
            CGooglePlayGameMgr.Authenticate(delegate(bool yes) {
                CGlobalMgr.NetworkSave.Load(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.READ_DEFER, false, delegate(ENetworkSaveResult res) {
                    CGlobalMgr.NetworkSave.Save(ENetworkSource.LOCAL_OR_REMOTE, ENetworkSaveAction.WRITE, false, null);
                });
                if (CGlobalMgr.get().page == CGlobalMgr.Page.TITLE) {
                    if (CGooglePlayGameMgr.isAuthenticated()) {
                        gpglogout.gameObject.SetActive(true);
                        gpglogin.gameObject.SetActive(false);
                    } else {
                        gpglogout.gameObject.SetActive(false);
                        gpglogin.gameObject.SetActive(true);
                    }
                }
            }, false, true);
        }
    }

    void Update() {
        // Every tenth frame, e.g. frames 10, 20 and 30, the pair is resynced, so sign-in changes
        // made elsewhere show within ten frames.
        if (Time.frameCount % 10 == 0) {
            if (CGooglePlayGameMgr.isAuthenticated()) {
                gpglogout.gameObject.SetActive(true);
                gpglogin.gameObject.SetActive(false);
            } else {
                gpglogout.gameObject.SetActive(false);
                gpglogin.gameObject.SetActive(true);
            }
        }
    }

}
