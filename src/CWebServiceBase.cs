using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class CWebServiceBase : MonoBehaviour
{
	string m_cookie;

	public abstract string URL { get; }

	public void ResetCookie()
	{
		m_cookie = null;
	}

	protected T FromJson<T>(string json)
	{
		try
		{
			return JsonUtility.FromJson<T>(json);
		}
		catch (Exception)
		{
			return default(T);
		}
	}

	/// <summary>
	/// GET when form is null, otherwise POST of the form. The session cookie goes with the request
	/// and a new one from the reply replaces it. cb is called once, errors included.
	/// </summary>
	protected IEnumerator WWWRequest(string path, WWWForm form, DWWWRequest cb)
	{
		Dictionary<string, string> headers = form == null ? new Dictionary<string, string>() : form.headers;
		if (!string.IsNullOrEmpty(m_cookie))
			headers["Cookie"] = m_cookie;
		WWW www = new WWW(URL + path, form == null ? null : form.data, headers);
		yield return www;

		string cookie;
		if (www.responseHeaders.TryGetValue("SET-COOKIE", out cookie))
			m_cookie = cookie.Split(';')[0];

		WWWRequestClass req = new WWWRequestClass();
		req.IsError = !string.IsNullOrEmpty(www.error);
		req.Respond = www.text;
		req.data = www.bytes.Length > 0 ? www.bytes : null;
		if (req.IsError)
		{
			req.Error = string.IsNullOrEmpty(req.Respond) ? www.error : req.Respond;
			Debug.Log("WWWRequest " + path + " error: " + req.Error);
		}
		cb(req);
	}
}
