/*
 * Runs the event page of free play. It shows free and paid credit counts, offers a paid refill
 * behind a confirmation box, pops the event tutorial once and restores free credits over time.
 * FreePlayLoadEnded wires the buttons and sets the starting bars, and Update recovers credits from
 * the saved timestamp every fifth frame. The refill coroutine updates the UI after a server
 * refill, and LoadCoverAndPlay spends a credit through the event manager, loads the song cover and
 * starts the map. All counts and timestamps live in the shared save data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CFreePlayEventMgr : CSingleton<CFreePlayEventMgr>
{



    [SerializeField]
    CFP_CreditBar FreeCreditBar;
    [SerializeField]
    CFP_CreditBar FreeCreditBar2;
    [SerializeField]
    CFP_CreditBar PaidCreditBar;

    [SerializeField]
    CFP_SongAssetMgr songAssetMgr;

    [SerializeField]
    CUI_Button RefillGoldBtn;

    [SerializeField]
    CFP_LoopBtn PaidCreditBtn;
    [SerializeField]
    CFP_LoopBtn FreeCreditBtn;
    [SerializeField]
    CFP_StartOverlay startOverlay;

    [SerializeField]
    CUI_Button tutorial;

    [SerializeField]
    float HoursPerFreeCredit;
   

	/// <summary>
	/// Handlers are added with +=, so each call subscribes again and a later press would then act
	/// once per call.
	/// </summary>
	void FreePlayLoadEnded()
    {
        FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit,false);
        PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit,false);

        RefillGoldBtn.onPressedEvent += () =>
        {
            string str = string.Format( CMultiLangMgr.getString("_mess_purchase_confrim_credit"),100) ;
            // The localized prompt is formatted with 100 as its argument. Any answer dismisses the
            // box, and only YES starts the refill coroutine.
            CUILayer.MessageBox(str, CUI_MessageBox.MB_Type.YES_NO,(
              CUI_MessageBox mb,CUI_MessageBox.MB_ActionType yes)=>
            {
              if( yes ==   CUI_MessageBox.MB_ActionType.YES_BTN   )
              {
                StartCoroutine(refill()); 
              }
              mb.Dismiss();  

            } );

        };

        tutorial.onPressedEvent += () =>
        {
            GameObject prefabTuto = CLoadPkgMgr.get<GameObject>("EventTutorial");
            // If the tutorial prefab is missing from the package, the press does nothing.
            if(prefabTuto != null){
                
               GameObject eventTutorial = Instantiate(prefabTuto);
               eventTutorial.transform.parent = transform; 
            }

        }; 

        // auto pop the tutorial 
        if( CSingleton< CFreePlaySceneMgr >.Instance.pageType == EFreePlayPage.EVENT && ! CGlobalMgr.SaveMgr.saveData.Setting.ShownEventTutorial){
            // The flag is set before loading, so the tutorial pops automatically at most once,
            // even when the prefab is missing.
            CGlobalMgr.SaveMgr.saveData.Setting.ShownEventTutorial = true;
            
            
            GameObject prefabTuto = CLoadPkgMgr.get<GameObject>("EventTutorial");
            if(prefabTuto != null){

               GameObject eventTutorial = Instantiate(prefabTuto);
               eventTutorial.transform.parent = transform; 
            }
        }

    }


    void Update()
    {
        // Runs the recovery check on every fifth frame only.
        if (Time.frameCount % 5 != 0)
            return;
        TimeSpan ts = TimeSpan.FromHours(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditRecoverTime) - TimeSpan.FromTicks(DateTime.Now.Ticks - CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime);
        // Hours is the hour component of the time left; an overdue timer yields zero or a negative
        // value and passes.
        if (ts.Hours < 1)
        {
            Int64 compare = TimeSpan.FromHours(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditRecoverTime).Ticks;
            Int64 now = DateTime.Now.Ticks;

            if (now - CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime > compare)
            {

                // Credits earned equal the whole recovery periods elapsed. With a 2-hour recovery
                // time and 5 hours since the last add, number is 2 and the timestamp advances 4
                // hours, keeping the extra hour toward the next credit.
                int number = (int)((now - CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime) / compare);
                CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit += number;
                CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime += number * compare;

                // completed regain? 
                if (CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit >= 3)
                {
                    // At the cap of 3, the leftover time is discarded and the timer restarts from
                    // now.
                    CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime = now; // update data to current time 
                    CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit = 3;
                }

                FreeCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, false);
                FreeCreditBar2.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit, false);
            }
        }
    }


    /// <summary>
    /// After a successful server refill, shows the paid count, hides the refill button, marks paid
    /// credit for this page's mode, and re-enables start.
    /// </summary>
    IEnumerator refill()
    {
        CServer.Result r = new CServer.Result();

        // A failed refill leaves the refill button visible and the overlay as it was.
        yield return StartCoroutine(CGlobalMgr.EventMgr.RefillGoldCredit(r));
        if (r.IsError())
            yield break;

        PaidCreditBar.SetCreditNumber(CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit, CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit);

        RefillGoldBtn.gameObject.SetActive(false);
        
        CSaveFactory2.MapMod m =  CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton< CFreePlaySceneMgr >.Instance.pageType);
        m.PaidCredit = true; 

        startOverlay.setVisible(true);
        startOverlay.BtnEnable=true;
    }


    public IEnumerator LoadCoverAndPlay(string mapID)
    {
        // These event flags are written before any credit check, so they stay set even when entry
        // fails.
        CGlobalMgr.SaveMgr.saveData.Mod_Event.isEvent = true;
        CGlobalMgr.SaveMgr.saveData.Mod_Event.Bleed=true;

        // A paid credit is used when the event mod is marked paid; otherwise a free credit is
        // used.
        CEventManager.ECreditType cre = CEventManager.ECreditType.FREE;
        if (CGlobalMgr.SaveMgr.saveData.Mod_Event.PaidCredit)
        {
            cre = CEventManager.ECreditType.PAID;
        }

        CServer.Result rc = new CServer.Result();

		List< CEventManager.EventItem >  events = CGlobalMgr.EventMgr.getEvent() ; 
		string eventid = string.Empty;

		bool found = false;
		// The !found test in the outer loop and the inner break together stop both loops at the
		// first event listing this map. If no event lists it, eventid stays empty and is still
		// sent.
		for( int i = 0 ; i < events.Count && !found ; i ++){
			for(int j = 0 ;j < events[i].info.maps.Count ; j ++){
				if( events[i].info.maps[j].mapid == mapID ){
					eventid = events[i].eventid.ToString();
					found = true;
					break;
				}
			}
		}

        // && binds tighter than ||, so entry only needs a positive count of the chosen credit
        // type.
        if (cre == CEventManager.ECreditType.FREE && CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit > 0 ||
            cre == CEventManager.ECreditType.PAID && CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit > 0)
        {
            yield return StartCoroutine(CGlobalMgr.EventMgr.EnterEvent(
                true, cre, mapID,
                eventid,
                CGlobalMgr.SaveMgr.saveData.Mod_Event.EventHPBoost,
                CGlobalMgr.SaveMgr.saveData.Mod_Event.EventHealBoost,
                CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID, rc
                ));


            if ( rc.IsError())
            {
                Debug.Log(rc.err);
                // Both failure paths clear the scene's action block and re-enable the start
                // button, handing control back to the player.
                CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock = false;
                startOverlay.BtnEnable=true;

                yield break;
            }
        }
        else
        {
            CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_not_enough_credit"));
            CSingleton<CFreePlaySceneMgr>.Instance.m_actionBlock = false;
            startOverlay.BtnEnable=true;

            yield break;
        }
        CSongList.SongData songda = CSongList.songList.getByMapID(mapID);
        // The cached cover is tried first; on a miss, the cover asset is loaded asynchronously and
        // whatever it returns is used.
        Sprite cover = songAssetMgr.getCoverFromCache(songda, true);
        if (cover == null)
        {
            CLoadPkgMgr.CLoadPkgAsynOp<Sprite> coverLC = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
            yield return coverLC.getAsyn(songda.Cover.id, true);
            cover = coverLC.obj;
        }

        // The mod settings passed to the player are looked up by the current page type.
        CGlobalMgr.MapPlayer.load(mapID, CSingleton< CFreePlaySceneMgr >.InstanceGameObject, null, cover, CGlobalMgr.SaveMgr.saveData.GetMod(CSingleton<CFreePlaySceneMgr>.Instance.pageType));
    }

}
