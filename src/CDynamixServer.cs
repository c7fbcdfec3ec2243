/*
 * Exposes one game server's HTTP endpoints as callback methods. Each method fills a WWWForm, or
 * passes none, and starts the inherited WWWRequest coroutine with an endpoint path. The finished
 * request is handed to a lambda that calls the caller's delegate. Login and the upload methods
 * parse the JSON reply into small result classes and reduce it to an error string and a flag. The
 * event methods pass the raw error and body through unparsed. The address used comes from URL,
 * which picks the test or live server by a serialized flag.
 */
using UnityEngine;
using System.Security.Cryptography;


public class CDynamixServer : CWebServiceBase
{
	/// <summary>
	/// JSON reply shape for /login; only result is read, and it counts as success only when it
	/// equals "succeed".
	/// </summary>
	private class Login_Result
	{
		public string err;
		public string result;
	}

	private class Upload_Result
	{
		public string err;
		public string result;
	}

	/// <summary>
	/// Result handed to upload callbacks; data is filled only when the call asked for the record
	/// back.
	/// </summary>
	public class UploadRecord_Result
	{
		public string err;
		public bool result;
		public byte[] data = null;
	}

	public delegate void DLoginResult(string err, bool result);
	public delegate void DLogoutResult(string err);
	public delegate void DUploadRecordResult(UploadRecord_Result result);

	[SerializeField]
	bool	UseTestServer;
	[SerializeField]
	string _serverurl = "http://localhost:3001";
	[SerializeField]
	[Space(10)]
	string _testserverurl = "http://localhost:3001";
	
	public string serverurl
	{
		get
		{
			if (UseTestServer)
				return _testserverurl;
			return _serverurl;
		}
	}

	/// <summary>
	/// Routes the base class address to whichever server the UseTestServer flag selects.
	/// </summary>
	public override string URL
	{
		get { return serverurl; }
	}

	public void Login(string id, string token, DLoginResult cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("username", id);
		form.AddField("password", token);
		StartCoroutine(WWWRequest("/login",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			// A transport error gives the request's error text and false. A reply that does not
			// parse as JSON gives "Server Error". A parsed reply whose result is not "succeed"
			// gives a null error with false, so a refused login carries no message.
			if (!reqClass.IsError)
			{
				Login_Result loginresult = FromJson<Login_Result>(reqClass.Respond);
				if (loginresult == null)
				{
					cb("Server Error", false);
					return;
				}
				if (loginresult.result == "succeed")
				{
					cb(null, true);
				}
				else
				{
					cb(null, false);
				}
			}
			else
				cb(reqClass.Error, false);
		})));

	}

	public void UploadRecord(int version, byte[] data, bool getrecord, DUploadRecordResult cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("version",version);
		// getRecordMode asks the server to send the record back; the reply bytes are then read
		// from reqClass.data rather than parsed from JSON.
		if (getrecord)
		{
			form.AddField ("getRecordMode", 1);
		}
		form.AddBinaryData("data",data);
		StartCoroutine(WWWRequest("/uploadRecord",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			if (!reqClass.IsError)
			{
				if (getrecord)
				{
					Upload_Result result = FromJson<Upload_Result>(reqClass.Respond);
					// In this branch result_out.result is left at its default false, so a returned
					// record shows up as non-null data, not as a true flag.
					UploadRecord_Result result_out = new UploadRecord_Result ();
					result_out.data = reqClass.data;
					if (result != null)
					{
						result_out.err = result.err;
					}
					// Missing bytes override any server err with "nullData".
					if (result_out.data == null)
					{
						result_out.result = false;
						result_out.err = "nullData";
					}
					cb (result_out);
				}
				else 
				{
					Upload_Result result = FromJson<Upload_Result>(reqClass.Respond);
					UploadRecord_Result result_out = new UploadRecord_Result ();
					// An unparsable reply leaves result false and sets err to an empty string
					// rather than null, so callers cannot tell it from success by err being null.
					if (result != null)
						result_out.result = (result.result == "succeed");
					else
						result_out.err = string.Empty;
					cb(result_out);
				}
			}
			else
			{
				UploadRecord_Result result_out = new UploadRecord_Result ();
				result_out.err = reqClass.Error;
				result_out.result = false;
				cb (result_out);
			}
		})));

	}

	/// <summary>
	/// Posts to /uploadPlayerData and handles the reply the same way as UploadRecord, but sends no
	/// version field.
	/// </summary>
	public void UploadPlayerData(byte[] data,  bool getrecord, DUploadRecordResult cb)
	{
		WWWForm form = new WWWForm();
		if (getrecord)
		{
			form.AddField ("getRecordMode", 1);
		}
		form.AddBinaryData("data",data);
		StartCoroutine(WWWRequest("/uploadPlayerData",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			if (!reqClass.IsError)
			{
				if (getrecord)
				{
					Upload_Result result = FromJson<Upload_Result>(reqClass.Respond);
					UploadRecord_Result result_out = new UploadRecord_Result ();
					result_out.data = reqClass.data;
					if (result != null)
					{
						result_out.err = result.err;
					}
					if (result_out.data == null)
					{
						result_out.result = false;
						result_out.err = "nullData";
					}
					cb (result_out);
				}
				else 
				{
					Upload_Result result = FromJson<Upload_Result>(reqClass.Respond);
					UploadRecord_Result result_out = new UploadRecord_Result ();
					if (result != null)
						result_out.result = (result.result == "succeed");
					else
						result_out.err = string.Empty;
					cb(result_out);
				}
			}
			else
			{
				UploadRecord_Result result_out = new UploadRecord_Result ();
				result_out.err = reqClass.Error;
				result_out.result = false;
				cb (result_out);
			}
		})));
	}
	
	public void Logout(DLogoutResult cb)
	{
		// Sends no form; only the transport error, or null, reaches the callback.
		StartCoroutine(WWWRequest("/logout",null,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			if (!reqClass.IsError)
			{
				cb(null);
			}
			else
				cb(reqClass.Error);
		})));
	}

	// event
	public void GetUserEventInfo(System.Action<string, string> cb)
	{
		// This method and the event methods below give the callback the error and the raw reply
		// text, and callers parse it themselves.
		StartCoroutine(WWWRequest("/event/userdata",null,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void EnterEvent(CEventManager.ECreditType credittype, string mapid, string eventid, string assist, string avatorid, System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		// The credit type is sent as the enum member's name, not its number.
		form.AddField("credittype", credittype.ToString());
		form.AddField("mapid",mapid);
		form.AddField("eventid",eventid);
		form.AddField("assist",assist);
		form.AddField("avator",avatorid);
		StartCoroutine(WWWRequest("/event/enter",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void SubmitEventResult(string code, bool clear, int score, System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("code",code);
		// The clear flag is sent as the text "T" or "F".
		if (clear)
			form.AddField("clear", "T");
		else
			form.AddField("clear", "F");
		form.AddField("score", score);
		StartCoroutine(WWWRequest("/event/result",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void refillCredit(System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("1",0);
		StartCoroutine(WWWRequest("/event/refillcredit",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void buyAssist(int number, System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("number", number);
		StartCoroutine(WWWRequest("/event/buyAssist",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void buyItem(string itemid, System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("itemid", itemid);
		StartCoroutine(WWWRequest("/event/buyItem",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}

	public void buyTrack(string mapid, System.Action<string, string> cb)
	{
		WWWForm form = new WWWForm();
		form.AddField("mapid", mapid);
		StartCoroutine(WWWRequest("/event/buyTrack",form,new DWWWRequest((WWWRequestClass reqClass) => 
		{
			cb(reqClass.Error, reqClass.Respond);
		})));
	}
}
