/*
 * Shares a link to the Facebook feed through the Facebook Unity SDK, allowing one share at a time.
 * ShareLink and PostScore build a dictionary of contentURL, title, imageURL and description and
 * hand it to Feed. Feed stores the dictionary and the callback in static fields, sets FeedLock,
 * initializes the SDK and logs in when needed, then calls sessionOpenedEvent to open the feed
 * share. The handlers loginFailedEvent, shareDialogFailedEvent and shareDialogSucceededEvent each
 * invoke the stored callback once, clear it and release FeedLock.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using System.Collections.Generic;
public class CFacebook {
    static bool FeedLock = false;

    #region Tool
    public delegate void OnResult(bool result);
    static OnResult onResult = null;
    static Dictionary<string, object> param = new Dictionary<string, object>();

    

     public static void ShareLink(OnResult res)
     {
         // The buttonless wait box stays up until the share callback dismisses it.
         CUI_MessageBox mb = CUILayer.MessageBoxNoBtn(CMultiLangMgr.getString("_wait_fb_posting"));
         
         Dictionary<string,object> param = new Dictionary<string,object> 
         { 
             {"contentURL","http://download.example"},
             {"title",    "Dynamix"},
             {"imageURL", "https://assets.example/ZENMELIN_WebAsset/safe_image.png"},
             {"description", CMultiLangMgr.getString("_mess_share_message") } 
         };
        
         CFacebook.Feed(new OnResult((b) => 
         {
             mb.Dismiss();
             // res is called without a null check, so callers of ShareLink must pass one.
             if (b)
             {
                 CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_shareFB_succeed"));
                 res(true);
             }
             else
             {
                 CUILayer.MessageBoxOK(CMultiLangMgr.getString("_mess_shareFB_failed"));
                 res(false);
             }
         }), param);
     }

    public static void PostScore(string songName, string level, int score, EGameGrade rank, OnResult res)
    {
        // The grade's enum name is shown except for X, Y and O, which become CHI, PSI and OMEGA;
        // for example, X gives the title "CHI!!!".
        string rankShow = rank.ToString();
        if (rank == EGameGrade.X)
        {
            rankShow = "CHI";
        }
        else if (rank == EGameGrade.Y)
        {
            rankShow = "PSI";
        }
        else if (rank == EGameGrade.O)
        {
            rankShow = "OMEGA";
        }

        // A grade with no entry here makes the rankimage[rank] lookup below throw
        // KeyNotFoundException.
        Dictionary<EGameGrade, string> rankimage = new Dictionary<EGameGrade, string>();
        rankimage[EGameGrade.A] = "https://assets.example/ZENMELIN_WebAsset/A.jpg";
        rankimage[EGameGrade.B] = "https://assets.example/ZENMELIN_WebAsset/B.jpg";
        rankimage[EGameGrade.C] = "https://assets.example/ZENMELIN_WebAsset/C.jpg";
        rankimage[EGameGrade.D] = "https://assets.example/ZENMELIN_WebAsset/D.jpg";
        rankimage[EGameGrade.E] = "https://assets.example/ZENMELIN_WebAsset/E.jpg";
        rankimage[EGameGrade.F] = "https://assets.example/ZENMELIN_WebAsset/F.jpg";
        rankimage[EGameGrade.S] = "https://assets.example/ZENMELIN_WebAsset/S.jpg";
        rankimage[EGameGrade.X] = "https://assets.example/ZENMELIN_WebAsset/X.jpg";
        rankimage[EGameGrade.Y] = "https://assets.example/ZENMELIN_WebAsset/Y.jpg";
        rankimage[EGameGrade.O] = "https://assets.example/ZENMELIN_WebAsset/O.jpg";

        Dictionary<string, object> param = new Dictionary<string, object> 
         { 
             {"contentURL","http://download.example"},
             {"title",    rankShow+"!!!"},
             {"imageURL", rankimage[rank]},
             {"description", string.Format(CMultiLangMgr.getString("_article_screenShot_share_pure"), songName, level,rankShow, score) } 
         };


        CFacebook.Feed(new OnResult((b) =>
        {
            if (res != null)
                res(b);
        }), param);
    }


    public static void Feed(OnResult res, Dictionary<string, object> parameters)
    {
        // While a share is in progress, a new request fails at once and leaves the stored callback
        // and parameters of the running share untouched.
        if (FeedLock)
        {
            res(false);
            return ;
        }
        FeedLock = true;
        onResult = res;
        param = parameters;
        Init();
        
        if (!FB.IsInitialized)
        {
            // Both branches run the same sequence, activating the app and then sharing or logging
            // in; they differ only in whether FB.Init runs first.
            FB.Init(() =>
            {
                if (!FB.IsInitialized)
                {
                    loginFailedEvent("ini error");
                }
                else
                {
                    FB.ActivateApp();
                    if (FB.IsLoggedIn)
                    {
                        sessionOpenedEvent();
                    }
                    else
                    {
                        // Login success is judged by FB.IsLoggedIn after the callback, not by the
                        // result object; only the email read permission is requested.
                        FB.LogInWithReadPermissions(new List<string>() { "email" }, (es) =>
                        {
                            if (FB.IsLoggedIn)
                            {
                                sessionOpenedEvent();
                            }
                            else if (es != null)
                            {
                                loginFailedEvent(es.Error);
                            }
                            else
                            {
                                loginFailedEvent("none");
                            }
                        });
                    }
                }
            });
        }
        else
        {
            FB.ActivateApp();
            if (FB.IsLoggedIn)
            {
                sessionOpenedEvent();
            }
            else
            {
                FB.LogInWithReadPermissions(new List<string>() { "email" }, (es) =>
                {
                    if (FB.IsLoggedIn)
                    {
                        sessionOpenedEvent();
                    }
                    else if (es != null)
                    {
                        loginFailedEvent(es.Error);
                    }
                    else
                    {
                        loginFailedEvent("none");
                    }
                });
            }
        }
    }

    static void Init()
    {
    }

    static void Release()
    {
    }

    static void sessionOpenedEvent()
    {
        Dictionary<string, object> obj = CFacebook.param;
        // All four keys must be present and both URL entries must parse as Uri, otherwise this
        // throws before the dialog opens.
        FB.FeedShare(string.Empty, new Uri(obj["contentURL"].ToString()), "Dynamix", 
            obj["title"].ToString(), 
            obj["description"].ToString(),
            new Uri(obj["imageURL"].ToString()), string.Empty,(res)=>{
             // A null or cancelled result, any error text or an empty raw result counts as
             // failure; anything else is success.
             if (res == null || res.Cancelled || !string.IsNullOrEmpty(res.Error) || string.IsNullOrEmpty(res.RawResult))
             {
                 shareDialogFailedEvent(res != null ? res.Error : null);
             }
             else
             {
                 // The fixed non-empty id makes the success handler report true.
                 shareDialogSucceededEvent("jj");
             }
        });
    }

    static void loginFailedEvent(string error)
    {

        if (error!=null)
        {
            Debug.Log("login Fail:"+error.ToString());
        }
        else
        {
            Debug.Log("login Fail: null");
        }
        // The callback is cleared after one call so a later handler call cannot invoke it again.
        if (onResult != null)
        {
            onResult(false);
            onResult = null;
        }
        FeedLock = false;
        Release();
    }

    static void graphRequestCompletedEvent(object obj)
    {
        Debug.Log("graphRequestCompletedEvent");
    }

    static void facebookCustomRequestFailed(string error)
    {
        Debug.Log("facebookCustomRequestFailed failed: " + error);
    }

    static void facebookComposerCompletedEvent(bool didSucceed)
    {
        Debug.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
    }

    static void shareDialogFailedEvent(string error)
    {
        Debug.Log("shareDialogFailedEvent: " + error);
        if (onResult != null)
        {
            onResult(false);
            onResult = null;
        }
        FeedLock = false;
        Release();
    }

    static void shareDialogSucceededEvent(string postId)
    {
        if (onResult != null)
        {
            // A null or empty post id is reported as false even on this path.
            if (!string.IsNullOrEmpty(postId))
            {
                onResult(true);
                onResult = null;
            }
            else
            {
                onResult(false);
                onResult = null;
            }
        }
        FeedLock = false;
        Release();
    }
    #endregion
}
