/*
 * Client for an account web service. Each public method builds an optional WWWForm and starts the
 * inherited WWWRequest coroutine on a path under URL. It then hands the outcome to a delegate the
 * caller supplies. Every callback runs the same steps: a transport error from the request object
 * is passed straight through; otherwise the response text is parsed with FromJson into a small
 * result class, and a null parse becomes the message "Server Error". Results arrive on a later
 * frame, so callers must act inside the callback rather than after the call returns.
 */
using UnityEngine;
using MiniJSON;
public class C4ID : CWebServiceBase
{
    /// <summary>
    /// Login maps each of these values to its own two-letter prefix on the username.
    /// </summary>
    public enum UserType{
        Gen,
        AcPw,
        GoogleID,
        GameCenterID,
    }

    /// <summary>
    /// When set in the Inspector, serverurl returns _testserverurl instead of _serverurl, so every
    /// request goes to the test address.
    /// </summary>
    [SerializeField]
    bool UseTestServer;

    [SerializeField]
    string _serverurl = "http://localhost:3001";

    [Space(10)]
    [SerializeField]
    string _testserverurl = "http://localhost:3001";

    /// <summary>
    /// Evaluated on every access, so toggling UseTestServer at runtime redirects later requests
    /// without any reset.
    /// </summary>
    public string serverurl
    {
        get
        {
            if (UseTestServer)
            {
                return _testserverurl;
            }
            else
            {
                return _serverurl;
            }
        }
    }

    /// <summary>
    /// Supplies the base class's URL from serverurl, so it follows the UseTestServer switch.
    /// </summary>
    public override string URL
    {
        get
        {
            return serverurl;
        }
    }

    #region GetNewUser
    public delegate void DGetNewUserResult(GetNewUser_Result newUser);
    /// <summary>
    /// Sends no form (null) and passes the parsed username and password to the callback; err is set
    /// locally only on transport or parse failure, and otherwise holds whatever the server sent.
    /// </summary>
    public void GetNewUser(DGetNewUserResult cb)
    {
        StartCoroutine(WWWRequest("/newUser", null, (WWWRequestClass reqClass) =>
            {
                // On a transport failure the callback still gets a result object, with only err
                // filled, so callers can test err instead of checking for null.
                if (reqClass.IsError)
                {
                    var ret = new GetNewUser_Result();
                    ret.err = reqClass.Error;
                    cb(ret);
                    return;
                }

                var jret = this.FromJson<GetNewUser_Result>(reqClass.Respond);
                // A response that FromJson could not turn into an object is reported as "Server
                // Error" rather than passing null to the callback.
                if (jret == null)
                {
                    jret = new GetNewUser_Result();
                    jret.err = "Server Error";
                }
                cb(jret);
            }
        ));
    }

    public class GetNewUser_Result
    {
        public string err;
        public string username;
        public string password;
    }
    #endregion

    #region NewUserGoogleId
    public delegate void DGetNewUserGoogleIdResult(GetNewUserGoogleId_Result newUser);
    /// <summary>
    /// googleid is always sent, while code, email and name are added only when non-empty, so the
    /// server sees those fields missing rather than blank. The state field of the result is passed
    /// through as parsed and is not interpreted here.
    /// </summary>
    public void GetNewUserGoogleId(string googleId, string code, string email, string name, DGetNewUserGoogleIdResult cb)
    {
        var form = new WWWForm();
        form.AddField("googleid", googleId);
        if (!string.IsNullOrEmpty(code)) form.AddField("code", code);
        if (!string.IsNullOrEmpty(email)) form.AddField("email", email);
        if (!string.IsNullOrEmpty(name)) form.AddField("name", name);

        StartCoroutine(WWWRequest("/newUserGoogleId", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    var ret = new GetNewUserGoogleId_Result();
                    ret.err = reqClass.Error;
                    cb(ret);
                    return;
                }

                var jret = this.FromJson<GetNewUserGoogleId_Result>(reqClass.Respond);
                if (jret == null)
                {
                    jret = new GetNewUserGoogleId_Result();
                    jret.err = "Server Error";
                }
                cb(jret);
            }
        ));
    }

    public class GetNewUserGoogleId_Result
    {
        public string err;
        public string state;
    }
    #endregion

    #region NewUserGameCenterId
    public delegate void DGetNewUserGameCenterIdResult(GetNewUserGameCenterId_Result newUser);
    /// <summary>
    /// Unlike the Google variant, even the id field is optional: with an empty gamecenterid and an
    /// empty name the form goes out with no fields at all.
    /// </summary>
    public void GetNewUserGameCenterId(string gamecenterid, string name, DGetNewUserGameCenterIdResult cb)
    {
        var form = new WWWForm();
        if (!string.IsNullOrEmpty(gamecenterid)) form.AddField("gameCenterId", gamecenterid);
        if (!string.IsNullOrEmpty(name)) form.AddField("name", name);

        StartCoroutine(WWWRequest("/newUserGameCenterId", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    var ret = new GetNewUserGameCenterId_Result();
                    ret.err = reqClass.Error;
                    cb(ret);
                    return;
                }

                var jret = this.FromJson<GetNewUserGameCenterId_Result>(reqClass.Respond);
                if (jret == null)
                {
                    jret = new GetNewUserGameCenterId_Result();
                    jret.err = "Server Error";
                }
                cb(jret);
            }
        ));
    }

    public class GetNewUserGameCenterId_Result
    {
        public string err;
        public string state;
    }
    #endregion

    #region Login
    public delegate void DLoginResult(string err, bool result);
    /// <summary>
    /// The username is the prefix plus name: for example, type GoogleID with name abc sends goabc.
    /// The callback gets (error, false) on a transport or parse failure. Otherwise it gets a null
    /// error, with true only when the parsed result field equals succeed exactly; any other value,
    /// including a missing field, yields (null, false).
    /// </summary>
    public void Login(UserType type, string name, string pw, DLoginResult cb)
    {
        var form = new WWWForm();

        if (type == UserType.Gen)
        {
            form.AddField("username", "ge"+name);
        }
        else if (type == UserType.AcPw)
        {
            form.AddField("username", "ac" + name);
        }
        else if (type == UserType.GoogleID)
        {
            form.AddField("username", "go" + name);
        }
        else if (type == UserType.GameCenterID)
        {
            form.AddField("username", "gc" + name);
        }
        form.AddField("password", pw);
        StartCoroutine(WWWRequest("/login", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    cb(reqClass.Error, false);
                    return;
                }

                var jret = this.FromJson<Login_Result>(reqClass.Respond);
                if (jret == null)
                {
                    cb("Server Error", false);
                    return;
                }
                if (jret.result == "succeed")
                {
                    cb(null, true);
                }
                else
                {
                    cb(null, false);
                }
            }
        ));
    }

    class Login_Result
    {
        public string err;
        public string result;
    }
    #endregion

    #region BindGooglePlay
    public delegate void DBindGooglePlayResult(string err);
    /// <summary>
    /// Uses the same optional-field rules as GetNewUserGoogleId. The callback receives null on
    /// success. Otherwise it receives the transport error, "Server Error" for a reply that cannot
    /// be parsed, or the server's own err text.
    /// </summary>
    public void BindGooglePlay(string googleid, string authCode, string email, string name, DBindGooglePlayResult cb)
    {
        var form = new WWWForm();
        form.AddField("googleid", googleid);
        if (!string.IsNullOrEmpty(authCode)) form.AddField("code", authCode);
        if (!string.IsNullOrEmpty(email)) form.AddField("email", email);
        if (!string.IsNullOrEmpty(name)) form.AddField("name", name);

        StartCoroutine(WWWRequest("/bindGooglePlay", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    cb(reqClass.Error);
                    return;
                }

                var jret = this.FromJson<BindGooglePlay_Result>(reqClass.Respond);
                if (jret == null)
                {
                    cb("Server Error");
                    return;
                }
                // A parsed reply with a non-empty err is a refusal from the server; its text is
                // forwarded unchanged, so callers show the server's wording rather than a local
                // message.
                if (!string.IsNullOrEmpty(jret.err))
                {
                    cb(jret.err); // alreay exist
                }
                else
                {
                    cb(null);
                }
            }
        ));
    }

    class BindGooglePlay_Result
    {
        public string err;
    }
    #endregion

    #region BindGameCenter
    public delegate void DBindGameCenterResult(string err);
    /// <summary>
    /// Same callback contract as BindGooglePlay; both fields are optional, and the request is sent
    /// even when the id is empty.
    /// </summary>
    public void BindGameCenter(string gamecenterid, string name, DBindGameCenterResult cb)
    {
        var form = new WWWForm();
        if (!string.IsNullOrEmpty(gamecenterid)) form.AddField("gameCenterId", gamecenterid);
        if (!string.IsNullOrEmpty(name)) form.AddField("name", name);

        StartCoroutine(WWWRequest("/bindGameCenter", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    cb(reqClass.Error);
                    return;
                }

                var jret = this.FromJson<BindGameCenter_Result>(reqClass.Respond);
                if (jret == null)
                {
                    cb("Server Error");
                    return;
                }
                if (!string.IsNullOrEmpty(jret.err))
                {
                    cb(jret.err); // alreay exist
                }
                else
                {
                    cb(null);
                }
            }
        ));
    }

    class BindGameCenter_Result
    {
        public string err;
    }
    #endregion

    #region GetToken
    public delegate void DGetTokenResult(GetToken_Result token);
    /// <summary>
    /// Posts a fixed appname field and returns userid and token as parsed; as with the other result
    /// types, err is set locally only on transport or parse failure.
    /// </summary>
    public void GetToken(DGetTokenResult cb)
    {
        var form = new WWWForm();
        form.AddField("appname", "Dynamix");
        StartCoroutine(WWWRequest("/token", form, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    var ret = new GetToken_Result();
                    ret.err = reqClass.Error;
                    cb(ret);
                    return;
                }

                var jret = this.FromJson<GetToken_Result>(reqClass.Respond);
                if (jret == null)
                {
                    jret = new GetToken_Result();
                    jret.err = "Server Error";
                }
                cb(jret);
            }
        ));
    }

    public class GetToken_Result
    {
        public string err;
        public string userid;
        public string token;
    }
    #endregion

    #region Logout
    public delegate void DLogoutResult(string err); //err = null if success
    /// <summary>
    /// Only transport errors are reported. The response body is never parsed, so any reply that
    /// WWWRequest does not flag as an error counts as a successful logout.
    /// </summary>
    public void Logout(DLogoutResult cb)
    {
        StartCoroutine(WWWRequest("/logout", null, (WWWRequestClass reqClass) =>
            {
                if (reqClass.IsError)
                {
                    cb(reqClass.Error);
                    return;
                }

                cb(null);
            }
        ));
    }
    #endregion
}
