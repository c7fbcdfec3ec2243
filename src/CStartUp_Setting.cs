/*
 * Wires the settings page: Start loads the saved player settings into the toggles and binds each
 * toggle and button to write back to CGlobalMgr.SaveMgr.saveData or start an action. The
 * calibration, restore, download-all and clear-all buttons act only once the start scene manager
 * reports setUpEnd; download-all hands off to CStartUp_Downloader. The three language buttons keep
 * one rule: the selected language's button is grey and disabled, the other two white and enabled,
 * and each change is broadcast to child components.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;

#pragma warning disable 0108

public class CStartUp_Setting : MonoBehaviour {
    public CStartUp_Downloader downloader;

    public CToogleBtn toogleBGA;
    public CToogleBtn toogleEffect;
    public CToogleBtn toogleGPGAutoLog;

    public CUI_Button calibrateBtn;
    public CUI_Button restoreBtn;
    public CUI_Button download_all;
    public CUI_Button clear_all;

    public CUI_Button backBtn;

    public CUI_Button langBtnZH;
    public CUI_Button langBtnEng;
    public CUI_Button langBtnJp;

    /// <summary>
    /// Static, so it is kept across instances and only the first Start fills it.
    /// </summary>
    static Resolution? resolution;
    #region Code Area
    void Start() {
        if (resolution == null) {
            resolution = Screen.currentResolution;
        }
        CSaveFactory2.PlayerSetting data = CGlobalMgr.SaveMgr.saveData.Setting;
        // BGA is stored as the BGA_ON or BGA_OFF value, so the toggle is on only when the saved
        // value equals BGA_ON, and changes map back the same way.
        toogleBGA.setToogle((data.EnableBGA == data.BGA_ON), false);
        toogleBGA.onToogleEvent += delegate(bool toogle) {
            CGlobalMgr.SaveMgr.saveData.Setting.EnableBGA = toogle ? CGlobalMgr.SaveMgr.saveData.Setting.BGA_ON : CGlobalMgr.SaveMgr.saveData.Setting.BGA_OFF;
        };
        toogleEffect.setToogle(data.EnableEffect, false);
        toogleEffect.onToogleEvent += delegate(bool toogle) {
            CGlobalMgr.SaveMgr.saveData.Setting.EnableEffect = toogle;
        };

        // Calibration sets LAuto and RAuto, clears PAuto, turns BGA on and sets speed 1;
        // SaveMgr.Save runs before the calibration map loads under StartUpRoot.
        calibrateBtn.onPressedEvent += delegate() {
            if (CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                CSaveFactory2.MapMod mod = CGlobalMgr.SaveMgr.saveData.Mod_Other;

                mod.LAuto = true;
                mod.RAuto = true;
                mod.PAuto = false;
                mod.BGAnimMode = mod.BGA_ON;
                mod.speed = 1;
                CGlobalMgr.SaveMgr.Save();

                CGlobalMgr.MapPlayer.load("_map_calibration", GameObject.Find("StartUpRoot"), null, null, mod);
            }
        };

        restoreBtn.onPressedEvent += delegate() {
            if (CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                // A wait box with no buttons stays up until the restore callback dismisses it; an
                // error box follows only when the restore reports failure.
                CUI_MessageBox mb2 = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_mess_wait"));
                CGlobalMgr.ShopMgr.RestorePurchase(delegate(List<string> pids, bool res) {
                    mb2.Dismiss();
                    if (!res) {
                        CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_code_error"));
                    }
                });
            }
        };

        download_all.onPressedEvent += delegate() {
            if (CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                CUILayer.MessageBox(CMultiLangMgr.getString("_mess_download_alldata"), CUI_MessageBox.MB_Type.YES_NO,
                    delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) {
                        if (yes == CUI_MessageBox.MB_ActionType.YES) {
                            // The scene goes back to TITLE before the download starts; the
                            // completion box appears only when the downloader reports no error.
                            CSingleton<CStartScene_Mgr>.Instance.SceneState = EStartSceneState.TITLE;
                            downloader.StartDownload(true, false, delegate(bool res) {
                                if (res) {
                                    CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_download_complete"));
                                }
                            });
                        }
                        // The box is dismissed for either answer, as in the clear-all handler.
                        mb.Dismiss();
                    });
            }
        };
        clear_all.onPressedEvent += delegate() {
            if (CSingleton<CStartScene_Mgr>.Instance.setUpEnd) {
                CUILayer.MessageBox(CMultiLangMgr.getString("_mess_clear_alldata"), CUI_MessageBox.MB_Type.YES_NO,
                    delegate(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) {
                        if (yes == CUI_MessageBox.MB_ActionType.YES) {
                            // Clears the asset bundle cache right away and confirms; nothing is
                            // downloaded again here.
                            CGlobalMgr.AssetBundleManagerUI.ClearCache();
                            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_clear_complete"));
                        }
                        mb.Dismiss();
                    });
            }
        };
        toogleGPGAutoLog.setToogle(data.AutoLoginGPG, false);
        toogleGPGAutoLog.onToogleEvent += delegate(bool toogle) {
            CGlobalMgr.SaveMgr.saveData.Setting.AutoLoginGPG = toogle;
            toogleGPGAutoLog.setToogle(toogle, true);
        };

        backBtn.onPressedEvent += delegate() {
        };
        // Each language handler saves the choice, greys and disables its own button, whitens and
        // enables the other two, then broadcasts ResetLanguage.
        langBtnEng.onPressedEvent += delegate() {
            CGlobalMgr.SaveMgr.saveData.Setting.Language = ELanguage.en;
            langBtnEng.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnJp.sp.color = new Color(1f, 1f, 1f);
            langBtnZH.sp.color = new Color(1f, 1f, 1f);

            langBtnJp.setEnable(true);
            langBtnZH.setEnable(true);
            langBtnEng.setEnable(false);
            resetLanguage();
        };
        langBtnZH.onPressedEvent += delegate() {
            CGlobalMgr.SaveMgr.saveData.Setting.Language = ELanguage.zh_tw;
            langBtnZH.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnJp.sp.color = new Color(1f, 1f, 1f);
            langBtnEng.sp.color = new Color(1f, 1f, 1f);

            langBtnJp.setEnable(true);
            langBtnEng.setEnable(true);
            langBtnZH.setEnable(false);
            resetLanguage();
        };
        langBtnJp.onPressedEvent += delegate() {
            CGlobalMgr.SaveMgr.saveData.Setting.Language = ELanguage.jp;
            langBtnJp.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnZH.sp.color = new Color(1f, 1f, 1f);
            langBtnEng.sp.color = new Color(1f, 1f, 1f);

            langBtnZH.setEnable(true);
            langBtnEng.setEnable(true);
            langBtnJp.setEnable(false);
            resetLanguage();
        };

        // Start applies the same look for the saved language; a language other than these three
        // leaves all buttons as set in the scene.
        if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.en) {
            langBtnEng.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnJp.sp.color = new Color(1f, 1f, 1f);
            langBtnZH.sp.color = new Color(1f, 1f, 1f);

            langBtnJp.setEnable(true);
            langBtnZH.setEnable(true);
            langBtnEng.setEnable(false);
        } else if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.zh_tw) {
            langBtnZH.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnJp.sp.color = new Color(1f, 1f, 1f);
            langBtnEng.sp.color = new Color(1f, 1f, 1f);

            langBtnJp.setEnable(true);
            langBtnEng.setEnable(true);
            langBtnZH.setEnable(false);
        } else if (CGlobalMgr.SaveMgr.saveData.Setting.Language == ELanguage.jp) {
            langBtnJp.sp.color = new Color(0.5f, 0.5f, 0.5f);
            langBtnZH.sp.color = new Color(1f, 1f, 1f);
            langBtnEng.sp.color = new Color(1f, 1f, 1f);

            langBtnZH.setEnable(true);
            langBtnEng.setEnable(true);
            langBtnJp.setEnable(false);
        }
    }
    #endregion

    /// <summary>
    /// BroadcastMessage calls ResetLanguage on every component of this object and its children that
    /// defines it.
    /// </summary>
    void resetLanguage() {
        BroadcastMessage("ResetLanguage");
    }
    /// <summary>
    /// This empty method gives the broadcast a receiver on this object, which BroadcastMessage's
    /// default RequireReceiver option expects.
    /// </summary>
    void ResetLanguage() {

    }
}
