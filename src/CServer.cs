/*
 * Runs the game's account and cloud-sync flows as Unity coroutines on top of two server
 * components: c4id handles account creation, login, Google binding and tokens, and zenmelin
 * handles the game-server session and uploads. Each step takes a Result to fill in, and it waits
 * on a remote callback by setting captured variables and polling them once a frame. Login runs in
 * a fixed order: account creation or Google binding if needed, C4ID login, then a token fetch that
 * stores id and token in the save, then game-server login with that id and token. Uploads try
 * once, log in again on failure, try again, and merge what the server returns into the save. On
 * failure, a step can ask the player through a message box whether to run the whole step again.
 */
using UnityEngine;
using System.Collections;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public class CServer : MonoBehaviour 
{
	/// <summary>
	/// Carries a step's outcome from a coroutine back to its caller. The caller passes one in and
	/// reads err after the yield, because a coroutine cannot return a value.
	/// </summary>
	public class Result
	{
		private string _err;

		/// <summary>
		/// The getter trims, so a whitespace-only message reads back as empty. IsError and the
		/// string.IsNullOrEmpty checks used throughout therefore both treat it as success, while
		/// null stays null.
		/// </summary>
		public string err
		{
			get
			{
				if(_err != null)
				{
					return _err.Trim();
				}
				return null;
			}
			set
			{
				_err = value;
			}
		}
		
		public bool IsError()
		{
			return !string.IsNullOrEmpty(err);
		}
	}

	/// <summary>
	/// Completion callback for the ...WithCB entry points. It receives the Result once the wrapped
	/// coroutine has finished.
	/// </summary>
	public delegate void DServerResult(Result result);
    
    /// <summary>
    /// Wire form of a purchase record for JsonUtility. The enums and the long time are carried as
    /// strings and converted back when a server reply is merged.
    /// </summary>
    [System.Serializable]
    private class PlayerInfoPurchaseRecordClass
    {
        public string Content;
        public string ItemSku;
        public string OrderID;
        public string ShopType;
        public string ItemType;
        public string Time;
        public int Cost;
        public bool Finished;

        /// <summary>
        /// Enums become their names through ToString and Time becomes its decimal digits, so
        /// ToPurchaseRecord can parse each of them back.
        /// </summary>
        public static PlayerInfoPurchaseRecordClass FromPurchaseRecord(CSaveFactory2.PurchaseRecord pr)
        {
            return new PlayerInfoPurchaseRecordClass()
            {
                Content = pr.Content,
                ItemSku = pr.ItemSku,
                OrderID = pr.OrderID,
                ShopType = pr.ShopType.ToString(),
                ItemType = pr.ItemType.ToString(),
                Time = pr.Time.ToString(),
                Cost = pr.Cost,
                Finished = pr.Finished
            };
        }

        /// <summary>
        /// Enum.Parse and long.Parse throw on a name or number they cannot read. Such an exception
        /// ends the merge loop in DyUploadPlayerInfoInternal before Save is called.
        /// </summary>
        public CSaveFactory2.PurchaseRecord ToPurchaseRecord()
        {
            return new CSaveFactory2.PurchaseRecord()
            {
                Content = Content,
                ItemSku = ItemSku,
                OrderID = OrderID,
                ShopType = (EShopType)System.Enum.Parse(typeof(EShopType), ShopType),
                ItemType = (EShopItemType)System.Enum.Parse(typeof(EShopItemType), ItemType),
                Time = long.Parse(Time),
                Cost = Cost,
                Finished = Finished
            };
        }
    }

    /// <summary>
    /// Payload uploaded by DyUploadPlayerInfoInternal, and also the shape in which the server's
    /// reply is read back.
    /// </summary>
    [System.Serializable]
    private class PlayerInfoUploadClass
    {
        public int rank;
        public int exp;
        public List<PlayerInfoPurchaseRecordClass> purchaseRecord = new List<PlayerInfoPurchaseRecordClass>();
    }

	private const string MESS_RETRY_LOGIN = "_mess_sync_retry";
	private const string MESS_UPLOAD_FAIL = "_mess_sync_retry";

    /// <summary>
    /// Account service used for account creation, login, Google binding, token fetch and its own
    /// cookie.
    /// </summary>
    public C4ID c4id;
    /// <summary>
    /// Game-server session that logs in with the C4ID id and token and carries the record and
    /// player-info uploads.
    /// </summary>
    public CDynamixServer zenmelin;

    /// <summary>
    /// Stops the coroutines running on this component and on both servers. A pending ...WithCB call
    /// then never invokes its callback, because the wrapper that would call it is stopped too.
    /// </summary>
    public void StopAllWork()
    {
        this.StopAllCoroutines();
        c4id.StopAllCoroutines();
        zenmelin.StopAllCoroutines();
    }

    public void ResetCookie()
    {
        c4id.ResetCookie();
        zenmelin.ResetCookie();
        Debug.Log("Reset Cookie");
    }

    /// <summary>
    /// Does the same as StopAllWork followed by clearing both cookies, but without the log line.
    /// </summary>
    public void Reset()
    {
        this.StopAllCoroutines();
        c4id.StopAllCoroutines();
        zenmelin.StopAllCoroutines();
        
        c4id.ResetCookie();
        zenmelin.ResetCookie();
    }
    
    /// <summary>
    /// Logout without a retry prompt. cb receives the Result once the logout callback has arrived.
    /// </summary>
    public void LogoutC4IDWithCB(DServerResult cb)
    {
        StartCoroutine(LogoutC4IDC(false, cb));
    }
	private IEnumerator LogoutC4IDC(bool askRetryIfFailed, DServerResult cb)
	{
		Result r = new Result();
		yield return StartCoroutine(LogoutC4ID(askRetryIfFailed, r));
		cb(r);
	}
	
	/// <summary>
	/// Loops so that a retry sends the logout again. err is cleared at the top of each pass so an
	/// earlier failure does not carry into the next one.
	/// </summary>
	public IEnumerator LogoutC4ID(bool askRetryIfFailed, Result out_result)
	{
		while(true)
		{
			out_result.err = null;
			bool hasResult = false;
			c4id.Logout((string err) =>
			            {
				out_result.err = err;
				hasResult = true;
			});

			// The cookie is cleared right after the request is issued, without waiting for the
			// reply, so it is gone whether the logout succeeds or fails.
			c4id.ResetCookie();
			
			while(!hasResult)
			{
				yield return 0;
			}
			
			// Only with askRetryIfFailed does a failure prompt the player. A yes sends the logout
			// again, and any other answer leaves the error in out_result.
			if(!string.IsNullOrEmpty(out_result.err) && askRetryIfFailed)
			{
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
				
				if(sher.yes == true)
				{
					continue;
				}
			}
			
			break;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Brings up the C4ID session in stages, and each pass of the loop starts from the saved login
	/// type. A stored Google id first creates or binds an account, a save still at LoginType_No
	/// then gets a generated account, and every pass ends with login and token fetch. A retry
	/// restarts from the top, so earlier stages rerun against whatever they have already saved.
	/// </summary>
	public IEnumerator LoginC4ID(bool askRetryIfFailed, Result out_result)
	{
		while(true)
		{
			out_result.err = null;
			
			Result rc = null;
			
            CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;

			// A saved Google id (neither NO_ID nor empty) means this device switches to the
			// Google-backed account. The old id, token and cookies are cleared first.
			if(sd.LocalData.googleId != sd.LocalData.NO_ID &&
                sd.LocalData.googleId != string.Empty)
			{
                CGlobalMgr.SaveMgr.saveData.LocalData.id = string.Empty;
                CGlobalMgr.SaveMgr.saveData.LocalData.token = string.Empty;

                CGlobalMgr.Server.ResetCookie();

                // With no account yet, one is created straight from the Google id. On success
                // C4CreateACWithGoogleIdInternal stores LoginType_Google, so the LoginType_No
                // branch below is skipped.
                if (sd.LocalData.LoginType == sd.LocalData.LoginType_No)
				{
					rc = new Result();
					yield return StartCoroutine(C4CreateACWithGoogleIdInternal(rc));
					if(!string.IsNullOrEmpty(rc.err))
					{
						if(askRetryIfFailed)
						{
							CShowErrorResult sher = new CShowErrorResult();
							yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
							
							if(sher.yes == true)
							{
								continue;
							}
                            else if (sher.yes == false)
                            {
                                out_result.err = rc.err;
                                yield break;
                            }
						}
						else
						{
							out_result.err = rc.err;
							yield break;
						}						
					}
				}
				else if (sd.LocalData.LoginType == sd.LocalData.LoginType_Gen)
				{
					rc = new Result();
					yield return StartCoroutine(BindGoogleID(askRetryIfFailed, rc));
					if(rc.IsError())
					{
						out_result.err = rc.err;
						yield break;
					}
				}
			}
            Debug.Log("Login type before cac" + CGlobalMgr.SaveMgr.saveData.LocalData.LoginType);

			// Re-read so the check below sees the login type written by the stages above.
			sd = CGlobalMgr.SaveMgr.saveData;
            // If there is still no account (no Google id, or none was created), a generated one is
            // made. That sets LoginType_Gen and stores the ac and pw that C4LoginInternal reads
            // next.
            if (sd.LocalData.LoginType == sd.LocalData.LoginType_No)
			{
				rc = new Result();
				yield return StartCoroutine(C4CreateACInternal(rc));
				if(!string.IsNullOrEmpty(rc.err))
				{
					if(askRetryIfFailed)
					{
						CShowErrorResult sher = new CShowErrorResult();
						yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
						
						if(sher.yes == true)
						{
							continue;
						}
						else if (sher.yes == false)
						{
							out_result.err = rc.err;
							yield break;
						}
					}
					else
					{
						out_result.err = rc.err;
						yield break;
					}					
				}
			}
            
			rc = new Result();
			yield return StartCoroutine(C4LoginInternal(rc));
			if(!string.IsNullOrEmpty(rc.err))
			{
                Debug.Log("WHAT");
                Debug.Log(rc.err);
				if(askRetryIfFailed)
				{
					CShowErrorResult sher = new CShowErrorResult();
					yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
					
					if(sher.yes == true)
					{
                        // When a Google or GameCenter login is rejected, the retry starts from
                        // LoginType_No, so the next pass creates a fresh account, going through
                        // the Google branch if a Google id is still saved. Any other error retries
                        // with the login type unchanged.
                        if (rc.err == "Login Fail")
                        {
                            if (CGlobalMgr.SaveMgr.saveData.LocalData.LoginType == CGlobalMgr.SaveMgr.saveData.LocalData.LoginType_Google)
                            {
                                CGlobalMgr.SaveMgr.saveData.LocalData.LoginType = CGlobalMgr.SaveMgr.saveData.LocalData.LoginType_No;
                            }

                            if (CGlobalMgr.SaveMgr.saveData.LocalData.LoginType == CGlobalMgr.SaveMgr.saveData.LocalData.LoginType_GameCenter)
                            {
                                CGlobalMgr.SaveMgr.saveData.LocalData.LoginType = CGlobalMgr.SaveMgr.saveData.LocalData.LoginType_No;
                            }
                        }
						continue;
					}
					else if (sher.yes == false)
					{
						out_result.err = rc.err;
						yield break;
					}
				}
				else
				{
					out_result.err = rc.err;
					yield break;
				}
			}

			rc = new Result();
			// This step stores LocalData.id and token, which LoginDynamix then passes to the game
			// server.
			yield return StartCoroutine(C4GetTokenInternal(rc));
			if(!string.IsNullOrEmpty(rc.err))
			{
				if(askRetryIfFailed)
				{
					CShowErrorResult sher = new CShowErrorResult();
					yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
					
					if(sher.yes == true)
					{
						continue;
					}
					else if (sher.yes == false)
					{
						out_result.err = rc.err;
						yield break;
					}
				}
				else
				{
					out_result.err = rc.err;
					yield break;
				}
			}

			break;
		}
		
		yield break;
	}
	
	
    public void LogoutDynamixWithCB(DServerResult cb)
    {
        StartCoroutine(LogoutDynamixC(false, cb));
    }

    private IEnumerator LogoutDynamixC(bool askRetryIfFailed, DServerResult cb)
    {
        Result r = new Result();
        yield return StartCoroutine(LogoutDynamix(askRetryIfFailed, r));
        cb(r);
    }

    /// <summary>
    /// On success the saved id and token are cleared and saved. On failure they are kept.
    /// </summary>
    public IEnumerator LogoutDynamix(bool askRetryIfFailed, Result out_result)
    {
        while (true)
        {
            out_result.err = null;
            bool hasResult = false;

            zenmelin.Logout((string err) =>
            {
                out_result.err = err;
                hasResult = true;
            });

            while (!hasResult)
            {
                yield return 0;
            }

            if (!string.IsNullOrEmpty(out_result.err))
            {
                if (askRetryIfFailed)
                {
                    CShowErrorResult sher = new CShowErrorResult();
                    yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));

                    if (sher.yes == true)
                    {
                        continue;
                    }
                }
            }
            else
            {
                CGlobalMgr.SaveMgr.saveData.LocalData.id = string.Empty;
                CGlobalMgr.SaveMgr.saveData.LocalData.token = string.Empty;
                CGlobalMgr.SaveMgr.Save();
            }

            break;
        }

        yield break;
    }
    /// <summary>
    /// Always runs the full LoginC4ID chain first, because the game server needs a fresh id and
    /// token. A C4ID failure returns at once, since LoginC4ID has already offered its own retries.
    /// </summary>
    public IEnumerator LoginDynamix(bool askRetryIfFailed, Result out_result)
    {
        while (true)
        {
            out_result.err = null;

            Result rc = new Result();
            CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;

            yield return StartCoroutine(LoginC4ID(askRetryIfFailed, rc));
            if (!string.IsNullOrEmpty(rc.err))
            {
                out_result.err = rc.err;
                yield break;
            }

            rc = new Result();
            yield return StartCoroutine(DyLoginInternal(rc));
            if (!string.IsNullOrEmpty(rc.err))
            {
                // A rejected game-server login clears the id and token in the save before
                // prompting. A retry reruns LoginC4ID, which fetches a new pair.
                CGlobalMgr.SaveMgr.saveData.LocalData.id = string.Empty;
                CGlobalMgr.SaveMgr.saveData.LocalData.token = string.Empty;
                CGlobalMgr.SaveMgr.Save();

                if (askRetryIfFailed)
                {
                    CShowErrorResult sher = new CShowErrorResult();
                    yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));

                    if (sher.yes == true)
                    {
                        continue;
                    }
                    else if (sher.yes == false)
                    {
                        out_result.err = rc.err;
                        yield break;
                    }
                }
                else
                {
                    out_result.err = rc.err;
                    yield break;
                }
            }
            break;
        }

        yield break;
    }

    /// <summary>
    /// Filled by GetGooglePlayIdAndAuthCode. A non-empty err means the other fields were not
    /// filled.
    /// </summary>
    public class GetGooglePlayIdAndAuthCode_Result
    {
        public string err;
        public string googleId;
        public string email;
        public string name;
        public string authcode;
    };

    /// <summary>
    /// Signs in to Google Play Games if needed, then reads the user id and display name into
    /// out_rc. email and authcode are set to empty strings.
    /// </summary>
    public IEnumerator GetGooglePlayIdAndAuthCode(bool askRetryIfFailed, GetGooglePlayIdAndAuthCode_Result out_rc)
    {

        while (true)
        {
            out_rc.err = null;

            bool actionFail = false;
            // The Authenticate callback sets actionFail when it ends without an authenticated
            // user. The wait loop below checks the flag every frame.
            if (!CGooglePlayGameMgr.isAuthenticated())
            {
                CGooglePlayGameMgr.Authenticate((bool yes) =>
                {
                    Debug.Log("Google Login : " + yes + " " + CGooglePlayGameMgr.isAuthenticated());
                    if (!CGooglePlayGameMgr.isAuthenticated())
                    {
                        actionFail = true;
                    }
                }, true, true);
            }
            
            bool retry = false;
            // This loop is skipped entirely when the player is already signed in. A yes to the
            // retry prompt breaks out with retry set, so the outer loop calls Authenticate again.
            // A no, or failing with prompts turned off, ends with "Google Login Fail".
            while (!CGooglePlayGameMgr.isAuthenticated())
            {
                yield return 0;

                if (actionFail)
                {
                    if (askRetryIfFailed)
                    {
                        CShowErrorResult sher = new CShowErrorResult();
                        yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));

                        if (sher.yes == true)
                        {
                            retry = true;
                            break;
                        }
                        else if (sher.yes == false)
                        {
                            out_rc.err = "Google Login Fail";
                            yield break;
                        }
                    }
                    else
                    {
                        out_rc.err = "Google Login Fail";
                        yield break;
                    }
                }
            }
            if (retry)
            {
                continue;
            }
            actionFail = false;

            string code = string.Empty;
            string email = string.Empty;
            // Each value is read only when the platform or user object exists, so googleId or name
            // can stay null.
            if (CGooglePlayGameMgr.getPlayGamesPlatform() != null)
            {
                out_rc.googleId = CGooglePlayGameMgr.getPlayGamesPlatform().GetUserId();
            }
            if (CGooglePlayGameMgr.GetUser() != null)
            {
                out_rc.name = CGooglePlayGameMgr.GetUser().userName;
            }
            out_rc.email = email;
            out_rc.authcode = code;
            break;
        }
        yield break;
    }

    /// <summary>
    /// Attaches the Google Play id to the currently saved account. It signs in to Google, logs in
    /// to C4ID with the saved credentials, then asks c4id to bind. A retry restarts from the Google
    /// sign-in.
    /// </summary>
    public IEnumerator BindGoogleID(bool askRetryIfFailed, Result out_result)
    {
        while (true)
        {
            out_result.err = null;

            GetGooglePlayIdAndAuthCode_Result google_result = new GetGooglePlayIdAndAuthCode_Result();
            yield return StartCoroutine(GetGooglePlayIdAndAuthCode(askRetryIfFailed, google_result));
            if (!string.IsNullOrEmpty(google_result.err))
            {
                out_result.err = google_result.err;
                yield break;
            }

            Result rc = new Result();
            yield return StartCoroutine(C4LoginInternal(rc));
            if (rc.IsError())
            {
                if (askRetryIfFailed)
                {
                    CShowErrorResult sher = new CShowErrorResult();
                    yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));

                    if (sher.yes == true)
                    {
                        continue;
                    }
                    else if (sher.yes == false)
                    {
                        out_result.err = rc.err;
                        yield break;
                    }
                }
                else
                {
                    out_result.err = rc.err;
                    yield break;
                }
            }

            // Stays null until the bind callback runs. True or false then ends the wait.
            bool? error = null;

            c4id.BindGooglePlay(google_result.googleId, google_result.authcode, google_result.email, google_result.name, (string err) =>
                {
                    if (!string.IsNullOrEmpty(err))
                    {
                        out_result.err = err;
                        error = true;
                    }
                    else
                    {
                        error = false;
                    }
                });

            while (error == null)
            {
                yield return 0;
            }

			// Once the bind callback has run, the save switches to Google login with this id. The
			// id, token and cookies are dropped so that the login and token fetch that follow in
			// LoginC4ID use the Google identity.
			CGlobalMgr.SaveMgr.saveData.LocalData.LoginType = CGlobalMgr.SaveMgr.saveData.LocalData.LoginType_Google;
			CGlobalMgr.SaveMgr.saveData.LocalData.googleId = google_result.googleId;
            CGlobalMgr.SaveMgr.saveData.LocalData.id = string.Empty;
            CGlobalMgr.SaveMgr.saveData.LocalData.token = string.Empty;
            ResetCookie();
			
			CGlobalMgr.SaveMgr.Save();
            
            break;
        }
        yield break;
    }

    /// <summary>
    /// Starts UploadRecord and passes its Result to cb when it finishes.
    /// </summary>
    public void UploadRecordWithCB(bool askRetryIfFailed, string mapid, DServerResult cb)
    {
        StartCoroutine(UploadRecordC(askRetryIfFailed, mapid, cb));
    }
    private IEnumerator UploadRecordC(bool askRetryIfFailed, string mapid, DServerResult cb)
    {
        Result rc = new Result();
        yield return StartCoroutine(UploadRecord(askRetryIfFailed, mapid, rc));
        cb(rc);
    }

    /// <summary>
    /// An empty or null mapid uploads every scored map and asks the server for its records.
    /// Otherwise only that map is sent and no records are requested. On failure it logs in again
    /// through LoginDynamix and tries once more, and only a failure of that second upload can
    /// prompt a full retry.
    /// </summary>
    public IEnumerator UploadRecord(bool askRetryIfFailed, string mapid, Result out_result)
    {
        while (true)
        {
            CheckBinded();
            out_result.err = null;

            Result rc = new Result();

            // The list is built even for an empty mapid, but it is passed only when mapid is
            // non-empty.
            List<string> maps = new List<string>();
            maps.Add(mapid);
            if (!string.IsNullOrEmpty(mapid))
            {
                yield return StartCoroutine(DyUploadRecordInternal(rc, maps, false));
            }
            else
            {
                yield return StartCoroutine(DyUploadRecordInternal(rc, null, true));
            }

            if (!string.IsNullOrEmpty(rc.err))
            {
                rc = new Result();
                yield return StartCoroutine(LoginDynamix(askRetryIfFailed, rc));
                // If the relogin itself fails, its error is returned without another prompt here,
                // because LoginDynamix has already handled retries.
                if (string.IsNullOrEmpty(rc.err))
                {
                    rc = new Result();
                    if (!string.IsNullOrEmpty(mapid))
                    {
                        yield return StartCoroutine(DyUploadRecordInternal(rc, maps, false));
                    }
                    else
                    {
                        yield return StartCoroutine(DyUploadRecordInternal(rc, null, true));
                    }

                    if (!string.IsNullOrEmpty(rc.err))
                    {
                        if (askRetryIfFailed)
                        {
                            CShowErrorResult sher = new CShowErrorResult();
                            yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));

                            if (sher.yes == true)
                            {
                                continue;
                            }
                            else if (sher.yes == false)
                            {
                                out_result.err = rc.err;
                                yield break;
                            }
                        }
                        else
                        {
                            out_result.err = rc.err;
                            yield break;
                        }
                    }
                }
                else
                {
                    out_result.err = rc.err;
                }
            }
            break;
        }

        yield break;
    }

    /// <summary>
    /// Starts UploadPlayerInfo and passes its Result to cb when it finishes.
    /// </summary>
    public void UploadPlayerInfoWithCB(bool askRetryIfFailed, bool getRecord, DServerResult cb)
    {
        StartCoroutine(UploadPlayerInfoC(askRetryIfFailed, getRecord, cb));
    }
    private IEnumerator UploadPlayerInfoC(bool askRetryIfFailed, bool getRecord, DServerResult cb)
    {
        Result rc = new Result();
        yield return StartCoroutine(UploadPlayerInfo(askRetryIfFailed, getRecord, rc));
        cb(rc);
    }

    /// <summary>
    /// Follows the same try, relogin, try-again pattern as UploadRecord. A retry prompt follows
    /// either a failed relogin or a failed second upload, and out_result then gets whichever error
    /// came last.
    /// </summary>
    public IEnumerator UploadPlayerInfo(bool askRetryIfFailed, bool getRecord, Result out_result)
    {
        while(true)
        {
            CheckBinded();
            out_result.err = null;

            Result rc = new Result();
            yield return StartCoroutine(DyUploadPlayerInfoInternal(rc, getRecord));
            if (string.IsNullOrEmpty(rc.err))
            {
                // A success on the first try returns with out_result.err left null.
                yield break;
            }

            rc = new Result();
            yield return StartCoroutine(LoginDynamix(askRetryIfFailed, rc));
            if(string.IsNullOrEmpty(rc.err))
            {
                rc = new Result();
                yield return StartCoroutine(DyUploadPlayerInfoInternal(rc, getRecord));
                if(string.IsNullOrEmpty(rc.err))
                {
                    yield break;
                }
            }
                
            // Retry
            if(askRetryIfFailed)
            {
                CShowErrorResult sher = new CShowErrorResult();
                yield return StartCoroutine(showError(true, MESS_RETRY_LOGIN, sher));
            
                if(sher.yes == true)
                {
                    continue;
                }
                else if (sher.yes == false)
                {
                    out_result.err = rc.err;
                    yield break;
                }
            }
            else
            {
                out_result.err = rc.err;
                yield break;
            }
            
            break;
        }
        
        yield break;
    }

    void CheckBinded()
    {
    }

    /// <summary>
    /// yes is true for YES and false for NO, and stays null for any other action on the box.
    /// </summary>
    private class CShowErrorResult
    {
        public bool? yes;
    }
    /// <summary>
    /// Shows the localized message for errCode; userInput selects the Y_AErr box type instead of
    /// AErr. The coroutine ends only after the box callback has dismissed the box.
    /// </summary>
    private IEnumerator showError(bool userInput, string errCode, CShowErrorResult res)
    {
		bool finished = false;
		CUILayer.MessageBox(CMultiLangMgr.getString(errCode), userInput ?
			CUI_MessageBox.MB_Type.Y_AErr :
			CUI_MessageBox.MB_Type.AErr,
			(CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes) =>
			{
				if(yes == CUI_MessageBox.MB_ActionType.YES)
				{
					res.yes = true;
				}
				else if(yes == CUI_MessageBox.MB_ActionType.NO)
				{
					res.yes = false;
				}
				mb.Dismiss();
				finished = true;
			});
		
		while(!finished)
		{
			yield return 0;
		}
		yield break;
	}
    
    /// <summary>
    /// Collects map results from the save, zips their JSON and sends it together with the save
    /// version. When the server returns data, the maps are merged one by one and LastUploadrecord
    /// is stamped. An empty rc.err means success, including the case where nothing was sent.
    /// </summary>
    private IEnumerator DyUploadRecordInternal(Result rc, List<string> specificMapid, bool getRecord)
    {
        CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;
        string userID = sd.LocalData.id;

        rc.err = null;
        CSaveFactory2.MapList ml = sd.Maps.Create();
        // A whole-save upload keeps only maps with a HighScore above 0 and yields a frame at every
        // 20th index. With 45 maps it yields at i = 0, 20 and 40.
        if (specificMapid == null || specificMapid.Count == 0)
        {
            for (int i = 0; i < sd.Maps.Count; ++i)
            {
                if (sd.Maps[i].HighScore > 0)
                {
                    ml.maps.Add(sd.Maps[i]);
                }
                if (i % 20 == 0)
                {
                    yield return 0;
                }
            }
            // When nothing is scored and no records are wanted, it ends early with no server call
            // and no error.
            if (!getRecord && ml.Count == 0)
            {
                yield break;
            }
        }
        else
        {
            for (int i = 0; i < specificMapid.Count; ++i)
            {
                ml.maps.Add(sd.Maps[specificMapid[i]]);
            }
            if (ml.Count == 0)
            {
                rc.err = "Map not found";
                yield break;
            }
        }

        byte[] bs = CStringExtension.Zip(JsonUtility.ToJson(ml));

        CDynamixServer.UploadRecord_Result result = null;
        zenmelin.UploadRecord(sd.Version, bs, getRecord, (CDynamixServer.UploadRecord_Result r) =>
        {
            result = r;
        });

        while (result == null)
        {
            yield return 0;
        }

        #region Check error
        if (!string.IsNullOrEmpty(result.err))
        {
            rc.err = result.err;
            yield break;
        }

        // userID was captured before the request. If the saved id changed while waiting, the reply
        // belongs to a different account and is dropped as "Id not same". An empty starting id
        // skips this check.
        if (!string.IsNullOrEmpty(userID) && userID != CGlobalMgr.SaveMgr.saveData.LocalData.id)
        {
            rc.err = "Id not same";
            yield break;
        }
        #endregion

        // A reply without data leaves the save and LastUploadrecord untouched.
        if (result.data != null)
        {
            CSaveFactory2.MapList newmaplist = JsonUtility.FromJson<CSaveFactory2.MapList>(result.data.Unzip());

            yield return 0;

            sd = CGlobalMgr.SaveMgr.saveData;

            foreach (CSaveFactory2.MapData m in newmaplist.maps)
            {
                CSaveFactory2.MapData md = sd.Maps[m.mapID];
                // A server map replaces the local one only with a strictly higher HighScore, and
                // its judgement counts, combo and ModHighScore then come with it. A local 900
                // stays in place against a server 900.
                if (m.HighScore > md.HighScore)
                {
                    md.HighScore = m.HighScore;
                    md.Prefect = m.Prefect;
                    md.Good = m.Good;
                    md.Miss = m.Miss;
                    md.Combo = m.Combo;
					md.ModHighScore = m.ModHighScore;
                }
            }

            CGlobalMgr.SaveMgr.saveData.LocalData.LastUploadrecord = System.DateTime.Now.Ticks;
            CGlobalMgr.SaveMgr.Save();
            yield return 0;
        }
    }

    /// <summary>
    /// Sends rank, experience and every purchase record as zipped JSON. When the server returns
    /// data, it adds purchase records it does not find, keeps the better rank or experience and
    /// stamps LastUploadPlayerInfo.
    /// </summary>
    private IEnumerator DyUploadPlayerInfoInternal(Result rc, bool getRecord)
    {
        CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;
        string userID = sd.LocalData.id;

        PlayerInfoUploadClass pi = new PlayerInfoUploadClass();
        pi.rank      = sd.PlayerInfo.Rank;
        pi.exp       = sd.PlayerInfo.Experience;

        for (int i = 0; i < sd.PlayerInfo.PurchaseRecord.Count; ++i)
        {
            CSaveFactory2.PurchaseRecord pr = sd.PlayerInfo.PurchaseRecord[i];
            pi.purchaseRecord.Add( PlayerInfoPurchaseRecordClass.FromPurchaseRecord(pr) );
        }

        byte[] bs = JsonUtility.ToJson(pi).Zip();

        CDynamixServer.UploadRecord_Result result = null;
        zenmelin.UploadPlayerData(bs, getRecord, (CDynamixServer.UploadRecord_Result r) =>
        {
            result = r;
        });

        while (result == null)
        {
            yield return 0;
        }

        #region Check error
        if (!string.IsNullOrEmpty(result.err))
        {
            rc.err = result.err;
            yield break;
        }

        if (!string.IsNullOrEmpty(userID) && userID != CGlobalMgr.SaveMgr.saveData.LocalData.id)
        {
            rc.err = "Id not same";
            yield break;
        }
        #endregion

        if (result.data != null)
        {
            PlayerInfoUploadClass playerInfo = JsonUtility.FromJson<PlayerInfoUploadClass>(result.data.Unzip());

            yield return 0;

            CSaveFactory2.PurchaseRecordList purchasedRecordList = CGlobalMgr.SaveMgr.saveData.PlayerInfo.PurchaseRecord;
            foreach(PlayerInfoPurchaseRecordClass pr in playerInfo.purchaseRecord)
            {
                var p = pr.ToPurchaseRecord();
                // Contain returns null for a record it does not find in the list. Only those
                // records are added and counted toward Bits.
                if (purchasedRecordList.Contain(p) == null)
                {
                    purchasedRecordList.Add(p);
                    // A finished bits record new to the save moves the balance once (a spend is negative).
                    int bits;
                    if (p.Finished && p.ItemType == EShopItemType.BITS && int.TryParse(p.Content, out bits))
                    {
                        CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits += bits;
                    }
                }
            }

            // Rank comes before experience. A higher server rank is taken together with its exp
            // even if that exp is lower, while at equal rank only a higher exp is taken. Local
            // 5/300 against server 5/450 becomes 5/450, and against server 4/900 it stays 5/300.
            if (playerInfo.rank > CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank)
            {
                CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank = playerInfo.rank;
                CGlobalMgr.SaveMgr.saveData.PlayerInfo.Experience = playerInfo.exp;
            }
            else if (playerInfo.rank == CGlobalMgr.SaveMgr.saveData.PlayerInfo.Rank && playerInfo.exp > CGlobalMgr.SaveMgr.saveData.PlayerInfo.Experience)
            {
                CGlobalMgr.SaveMgr.saveData.PlayerInfo.Experience = playerInfo.exp;
            }

            CGlobalMgr.SaveMgr.saveData.LocalData.LastUploadPlayerInfo = System.DateTime.Now.Ticks;
            CGlobalMgr.SaveMgr.Save();
            yield return 0;
        }
    }

    /// <summary>
    /// Logs in to the game server with the id and token stored by C4GetTokenInternal. A false
    /// result sets "Dy Login Fail", overriding any error text from the callback.
    /// </summary>
    private IEnumerator DyLoginInternal(Result rc)
    {
        CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;
        string error = string.Empty;
        bool? loginRes = null;
        zenmelin.Login(sd.LocalData.id, sd.LocalData.token, (string err, bool result) =>
        {
            error = err;
            loginRes = result;
        });

        while (loginRes == null)
        {
            yield return 0;
        }

        if (!string.IsNullOrEmpty(error) || loginRes == false)
        {
            if(!string.IsNullOrEmpty(error))
            {
                rc.err = error;
            }
            
            if(loginRes == false)
            {
                rc.err = "Dy Login Fail";
            }
        }
    }
    

    /// <summary>
    /// Chooses account and password by saved login type. Gen and Acpw use the stored ac and pw with
    /// the matching user type, and Google fetches the Google id without a retry prompt. Any other
    /// type, including LoginType_No and GameCenter, fails with "Unknown Error" without contacting
    /// the server.
    /// </summary>
    private IEnumerator C4LoginInternal(Result rc)
    {
        rc.err = null;

        string ac = string.Empty;
        string pw = string.Empty;

        CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;
        C4ID.UserType ut = C4ID.UserType.Gen;
        if (sd.LocalData.LoginType == sd.LocalData.LoginType_Gen)
        {
            ac = sd.LocalData.ac;
            pw = sd.LocalData.pw;
            ut = C4ID.UserType.Gen;
        }
        else if (sd.LocalData.LoginType == sd.LocalData.LoginType_Acpw)
        {
            ac = sd.LocalData.ac;
            pw = sd.LocalData.pw;
            ut = C4ID.UserType.AcPw;
        }
        else if(sd.LocalData.LoginType == sd.LocalData.LoginType_Google)
        {
            ut = C4ID.UserType.GoogleID;

            GetGooglePlayIdAndAuthCode_Result getGooglePlay_reult = new GetGooglePlayIdAndAuthCode_Result();
            yield return StartCoroutine(GetGooglePlayIdAndAuthCode(false, getGooglePlay_reult));
            if (!string.IsNullOrEmpty(getGooglePlay_reult.err))
            {
                rc.err = getGooglePlay_reult.err;
                yield break;
            }

            ac = getGooglePlay_reult.googleId;
            pw = ac; 
        }
        else
        {
            rc.err = "Unknown Error";
            yield break;
        }

        string error = string.Empty;
        bool? loginRes = null;
        c4id.Login(ut, ac, pw, (string err, bool result) =>
        {
            error = err;
            loginRes = result;
        });

        while (loginRes == null)
        {
            yield return 0;
        }

        if (!string.IsNullOrEmpty(error) || loginRes == false)
        {
            if (!string.IsNullOrEmpty(error))
			{
				rc.err = error;
			}
			
			// "Login Fail" is written last, so it wins over the callback's text when the result is
			// false. LoginC4ID matches this exact string to reset Google or GameCenter logins.
			if(loginRes == false)
			{
				rc.err = "Login Fail";
			}
        }
    }

	
	/// <summary>
	/// Creates a C4ID account from the Google Play id. On success it stores LoginType_Google and
	/// the id and saves, while the returned user data itself is not kept.
	/// </summary>
	private IEnumerator C4CreateACWithGoogleIdInternal(Result rc)
	{

        GetGooglePlayIdAndAuthCode_Result google_result = new GetGooglePlayIdAndAuthCode_Result();
        yield return StartCoroutine(GetGooglePlayIdAndAuthCode(false, google_result));
        if (!string.IsNullOrEmpty(google_result.err))
        {
            rc.err = google_result.err;
            yield break;
        }


		CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;

		C4ID.GetNewUserGoogleId_Result getNewUser = null;
		c4id.GetNewUserGoogleId(google_result.googleId, google_result.authcode, google_result.email, google_result.name,
			(C4ID.GetNewUserGoogleId_Result g) =>
			{
				getNewUser = g;
			});
		
		while(getNewUser == null)
		{
			yield return 0;
		}

		if(!string.IsNullOrEmpty(getNewUser.err))
		{
            rc.err = getNewUser.err;
			Debug.LogWarning("Get new C4ID(Google) fail");
			yield break;
		}

        sd.LocalData.LoginType = sd.LocalData.LoginType_Google;
        sd.LocalData.googleId = google_result.googleId;

		CGlobalMgr.SaveMgr.Save();
	}

	/// <summary>
	/// Asks c4id for a generated account and stores its username and password as ac and pw with
	/// LoginType_Gen, which C4LoginInternal uses next.
	/// </summary>
	private IEnumerator C4CreateACInternal(Result rc)
	{
		CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;
		
		C4ID.GetNewUser_Result getNewUser = null;
		c4id.GetNewUser(
			(C4ID.GetNewUser_Result g) =>
			{
				getNewUser = g;
			});
		
		while(getNewUser == null)
		{
			yield return 0;
		}

		if(!string.IsNullOrEmpty(getNewUser.err))
		{
			rc.err = getNewUser.err;
			Debug.LogWarning("Get new C4ID fail");
			yield break;
		}

		sd = CGlobalMgr.SaveMgr.saveData;
		sd.LocalData.LoginType = sd.LocalData.LoginType_Gen;
		sd.LocalData.ac = getNewUser.username;
		sd.LocalData.pw = getNewUser.password;
		
		CGlobalMgr.SaveMgr.Save();
	}


    /// <summary>
    /// Fetches the token for the current session and saves userid and token as LocalData.id and
    /// token. DyLoginInternal sends these, and the upload replies are checked against the id.
    /// </summary>
    private IEnumerator C4GetTokenInternal(Result rc)
    {
        CSaveFactory2.SaveData sd = CGlobalMgr.SaveMgr.saveData;

        C4ID.GetToken_Result getToken = null;
        c4id.GetToken((C4ID.GetToken_Result g) =>
        {
            getToken = g;
        });

        while (getToken == null)
        {
            yield return 0;
        }

        if (!string.IsNullOrEmpty(getToken.err))
        {
            rc.err = getToken.err;
            Debug.LogWarning("Get Token fail : " + getToken.err);
            yield break;
        }

        sd.LocalData.id = getToken.userid;
        sd.LocalData.token = getToken.token;

        CGlobalMgr.SaveMgr.Save();
    }
}
