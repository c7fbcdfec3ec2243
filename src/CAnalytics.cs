/*
 * Sends Unity Analytics custom events for a finished free-play song and for a bought item, setting
 * the saved identifier as user id before each.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class CAnalytics {

    public static void FreePlayGameOver(string songID,string levelName,bool clear,int score,float time,CMP_Mode mode)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>() 
        {
            {"song", songID},
            {"level", levelName},
            {"score", score},
            {"rank",CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank},
            {"time",time},
            {"clear",clear},
            {"deviceModel",SystemInfo.deviceModel}
        };


        // Default modes are left out: Narrow 100 and Accel 0 add nothing, while, say, Narrow 80
        // adds "narrow" as the string "80".
        if (mode.Narrow != 100) eventData["narrow"] = mode.Narrow.ToString();
        if (mode.Accel != 0) eventData["accel"] = mode.Accel.ToString();
        if (mode.Mirror) eventData["mirror"] = mode.Mirror;
        if (mode.Bleed) eventData["bleed"] = mode.Bleed;
        // "auto" is added as true when any of the three auto flags is set and is never sent as
        // false.
        if (mode.LAuto || mode.RAuto || mode.PAuto) eventData["auto"] = mode.LAuto || mode.RAuto || mode.PAuto;
        
        Analytics.SetUserId(CGlobalMgr.SaveMgr.saveData.sysinfo1.identifier.ToString());
        Analytics.CustomEvent("FreePlayGameOver",eventData);
    }

    public static void ItemBought(string itemid)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>() 
        {
            {"itemID", itemid}
        };

        Analytics.SetUserId(CGlobalMgr.SaveMgr.saveData.sysinfo1.identifier.ToString());
        Analytics.CustomEvent("ItemBought",eventData);
    }
	
}
