/*
 * Keeps the player's event list and event wallet in step with the game server, and runs each
 * server call as a coroutine. Public coroutines such as EnterEvent, SubmitResult and the buy and
 * refill calls wrap a private one that waits for a zenmelin callback. On an error they call
 * LoginDynamix, repeat the request once, and can then ask the player whether to retry. Every
 * successful response body passes through UpdateCahce, which copies credits, assists, frags, the
 * event code and track times into the save data and replaces the raw event list. getEvent filters
 * that list through ReCalEvent into eventsCached, which the lookup methods read, and results reach
 * callers through result objects the callers own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CEventManager : MonoBehaviour {
	/// <summary>
	/// Compared for exact equality against the err text of server calls; EnterEvent checks the
	/// assist and credit strings to skip the retry prompt.
	/// </summary>
	public const string ERROR_CREDIT_NOT_ENOUNGH = "Credit Not Enough";
	public const string ERROR_EVENT_EXPIRED = "Event Expired";
	public const string ERROR_UNKOWN = "Unknown Error";
	public const string ERROR_ASSIST_NOT_ENOUGH = "Assist Not Enough";
	public const string ERROR_MAP_NOT_FOUND = "Map Not Found";

	/// <summary>
	/// Keys passed to CMultiLangMgr.getString for dialog text; RefillGoldCredit and BuyAssistWithUI
	/// also return MESS_BIT_NOT_ENOUGH itself as the err value.
	/// </summary>
	const string MESS_RETRY = "_error_network_error";
	const string MESS_BIT_NOT_ENOUGH = "_error_not_enough_bits";
	const string MESS_FRAG_NOT_ENOUGH = "_error_not_enough_frags";

	/// <summary>
	/// Server err text that BuyTrack treats as final, showing an OK-only message instead of a retry
	/// offer.
	/// </summary>
	const string SERVER_ERROR_FRAG_NOT_ENOUGH = "Frag Not Enough";
	[SerializeField]
	List<EventItem> events = new List<EventItem>();

	[SerializeField]
	List<EventItem> eventsCached;

	#region internal
	[Serializable]
	public class UserEventDataClass{
		public List<EventItem> events;
		public UserData userdata;
		public EventCreditRecord eventcreditrecord;
		public EventResult eventresult;
		public TracksInfo tracks;
	}
	[System.Serializable]
	public class TracksInfo{
		public List<CTrackList.TrackSongInfo> tracks;

	}
	[System.Serializable]
	public class EventResult{
		/// <summary>
		/// Reward section of a submit response, handed to the caller through
		/// SubmitResultClass.eventResult.
		/// </summary>
		public int frag;
		public string[] fragBonus;
		public int[] fragBonusPc;
		public string[] itemid;
		public int itemRarity;
	}
	[System.Serializable]
	public class EventCreditRecord{
		/// <summary>
		/// Stored by UpdateCahce as LocalData.eventcode and sent back by SubmitResultInternal.
		/// </summary>
		public string code;
	}
	#endregion

	#region enum
	public enum ECreditType {
		FREE = 0,
		PAID
	}
	public enum EEventType
	{
		NONE = 0,
		REGULAR
	}
	public enum EGIFTType{
		NONE = 0,
		ITEM,
		FRAG,
		BIT,
		EXP,
		CREDIT
	}
	#endregion
	#region
	[System.Serializable]
	public class UserData
	{
		public int freecredit;
		public int paidcredit;
		/// <summary>
		/// Milliseconds since the Unix epoch as text; UpdateCahce converts it into local-time
		/// ticks.
		/// </summary>
		public string freecredittime;
		public int assist;
		public int frag;
		public float frtime = 12;
	}
	[System.Serializable]
	public class EventItem
	{
		public int eventid;
		/// <summary>
		/// timestart and timeend use the same millisecond text; JsonUtility does not fill DateTime
		/// fields, so UpdateCahce converts the strings, and the initializers remain when a string
		/// is missing or not a number.
		/// </summary>
		public string timestart;
		public string timeend;
		public DateTime timestarttime = new DateTime( 2016, 1, 20 );
		public DateTime timeendtime = new DateTime( 2016, 1, 20 );
		public EventInfo info = new EventInfo();

	}
	[System.Serializable]
	public class EventInfo
	{
		public string songid;
		/// <summary>
		/// ReCalEvent and isSongAvailableNow compare this to the literal "REGULAR", so only events
		/// with exactly that text are ever listed.
		/// </summary>
		public string eventType = EEventType.REGULAR.ToString();
		public List<EventMapsInfo> maps = new List<EventMapsInfo>();
	}
	[System.Serializable]
	public class EventMapsInfo
	{
		/// <summary>
		/// Each id must resolve through CSongList.songList.getMapData, otherwise ReCalEvent drops
		/// the whole event.
		/// </summary>
		public string mapid;
	}
	#endregion

	#region event
	#region cache event
	/// <summary>
	/// rc ends holding the error of whichever step ran last; when askRetryIfFailed is false the
	/// first unrecovered failure is copied to out_result and the loop ends.
	/// </summary>
	public IEnumerator CacheUserEventInfo(bool askRetryIfFailed, CServer.Result out_result) {
		while (true) {
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(CacheUserEventInfoInternal(rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				// Any error triggers a fresh login, and only a successful login repeats the
				// request, once.
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(CacheUserEventInfoInternal(rc));
				}
			}
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			// Yes restarts the whole pass, login included; any other answer ends the loop.
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	/// <summary>
	/// Starts the request and polls once per frame until the callback sets ended; only the error
	/// path writes into the caller's result.
	/// </summary>
	IEnumerator CacheUserEventInfoInternal(CServer.Result result) {
		bool ended = false;
		CGlobalMgr.Server.zenmelin.GetUserEventInfo(delegate(string err, string json) {
			if (!string.IsNullOrEmpty(err)) {
				result.err = err;
				ended = true;
				return;
			}
			// The response updates the save data and event list before ended lets the coroutine
			// finish.
			UpdateCahce(json);
			result = new CServer.Result{
				err = err
			};
			ended = true;
			return;
		} );
		while (!ended) {
			yield return 0;
		}
	}
	/// <summary>
	/// Searches only eventsCached and then checks the window again, so the one upcoming event
	/// ReCalEvent adds reports false until it starts; both bounds are strict, so the exact start or
	/// end instant is unavailable.
	/// </summary>
	public bool isSongAvailableNow(string songid) {
		EventItem eventItem = getEventInfoBySongId( songid );
		if (eventItem == null) {
			return false;
		}
		DateTime a = DateTime.Now;
		if (eventItem.timeendtime > a && eventItem.timestarttime < a && eventItem.info.eventType == "REGULAR") {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Keeps every REGULAR event running now plus only the earliest upcoming one; for example at
	/// 10:00 with A 09:00–11:00, B 12:00–13:00 and C 10:30–12:00, eventsCached becomes A then C.
	/// </summary>
	public void ReCalEvent() {
		List<EventItem> l = new List<EventItem>();
		eventsCached = new List<EventItem>();
		DateTime now = DateTime.Now;
		for (int i = 0; i < events.Count; i++) {
			EventItem e = events[i];
			if (e == null) {
				continue;
			}
			bool contentGood = true;
			// One map missing from the song list disqualifies the event, whether running or
			// upcoming.
			for (int j = 0; j < e.info.maps.Count; j++) {
				if (CSongList.songList.getMapData(e.info.maps[j].mapid) == null) {
					contentGood = false;
					break;
				}
			}
			if (!contentGood) {
				continue;
			}
			if (e.timeendtime > now && e.timestarttime < now &&  e.info.eventType == "REGULAR") {
				eventsCached.Add( e );
				continue;
			}
			// Reached only when not running; a start equal to now also falls here because the
			// check above uses strict comparisons.
			if (now < e.timeendtime &&  e.info.eventType == "REGULAR") {
				l.Add( e );
				continue;
			}
		}
		// Sorted by start time so l[0] is the soonest upcoming event; the rest are discarded.
		l.Sort(
			delegate(EventItem a, EventItem b) {
				return a.timestarttime.CompareTo( b.timestarttime );
			}
		);
		if (l.Count > 0) {
			eventsCached.Add( l[0] );
		}
	}
	/// <summary>
	/// Returns the shared list itself, so a caller that edits it changes the cache for every
	/// lookup.
	/// </summary>
	public List<EventItem> getEvent() {
		if (eventsCached == null || eventsCached.Count == 0) {
			ReCalEvent();
		}
		return eventsCached;
	}
	/// <summary>
	/// Returns the first cached event listing the map, in cache order, or null when none does.
	/// </summary>
	public EventItem getEventInfoByMapId(string mapid) {
		List<EventItem> el = getEvent();
		for (int i = 0; i < el.Count; i++) {
			for (int j = 0; j < el[i].info.maps.Count; j++) {
				if (el[i].info.maps[j].mapid == mapid) {
					return el[i];
				}
			}
		}
		return null;
	}
	public EventItem getEventInfoBySongId(string songid) {
		List<EventItem> el = getEvent();
		for (int i = 0; i < el.Count; i++) {
			if (el[i].info.songid == songid) {
				return el[i];
			}
		}
		return null;
	}
	#endregion

	#region enter event
	/// <summary>
	/// Same login-and-retry loop as CacheUserEventInfo, with a button-less networking box shown on
	/// each pass and dismissed before any dialog appears.
	/// </summary>
	public IEnumerator EnterEvent(bool askRetryIfFailed, ECreditType creditType, string mapid, string eventid, int hpAssist, int healAssist, string avatorid, CServer.Result out_result) {
		while (true) {
			CUI_MessageBox mb = CUILayer.MessageBoxNoBtn( CMultiLangMgr.getString("_mess_networking"));
			yield return new WaitForSeconds( 0.2f );
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(EnterEventInternal(creditType, mapid, eventid, hpAssist, healAssist, avatorid, rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(EnterEventInternal(creditType, mapid, eventid, hpAssist, healAssist, avatorid, rc));
				}
			}
			if (mb != null) {
				mb.Dismiss();
			}
			mb = null;
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				// Shortages of assists or credits show an OK box and end with that error, with no
				// retry offer.
				if (rc.err == CEventManager.ERROR_ASSIST_NOT_ENOUGH) {
					CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_not_enough_chips"));
					out_result.err = rc.err;
					yield break;
				}
				if (rc.err == CEventManager.ERROR_CREDIT_NOT_ENOUNGH) {
					CUILayer.MessageBoxOK(CMultiLangMgr.getString("_error_not_enough_credit"));
					out_result.err = rc.err;
					yield break;
				}
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	/// <summary>
	/// Builds the assist text from values 1 or 2 only: hp 2 and heal 1 give "HP:2,Heal:1", hp 0 and
	/// heal 2 give "Heal:2", and neither in range gives an empty string.
	/// </summary>
	IEnumerator EnterEventInternal(ECreditType creditType, string mapid, string eventid, int hpAssist, int healAssist, string avatorid, CServer.Result rc) {
		bool finish = false;
		string error = string.Empty;
		string assist = string.Empty;
		if (hpAssist == 1 || hpAssist == 2) {
			assist = "HP:" + hpAssist;
		}
		if (healAssist == 1 || healAssist == 2) {
			if (!string.IsNullOrEmpty(assist)) {
				assist += ",";
			}
			assist = assist + "Heal:" + healAssist;
		}
		CGlobalMgr.Server.zenmelin.EnterEvent(creditType, mapid, eventid, assist, avatorid, delegate(string err, string respond) {
			error = err;
			if ( string.IsNullOrEmpty( error ) ) {
				UpdateCahce(respond);
			}
			finish = true;
			return;
		});
		while (!finish) {
			yield return 0;
		}
		// Copied only after the callback has run; a success leaves err null or empty.
		rc.err = error;
	}
	#endregion

	#region submit result
	/// <summary>
	/// out_result is written after every step, so it holds eventResult from the latest submit and
	/// err from the latest step, including a failed login.
	/// </summary>
	public IEnumerator SubmitResult(bool askRetryIfFailed, bool clear, int score, SubmitResultClass out_result) {
		while (true) {
			out_result.err = null;
			SubmitResultClass rc = new SubmitResultClass();
			yield return StartCoroutine(SubmitResultInternal(clear, score, rc));
			out_result.err = rc.err;
			out_result.eventResult = rc.eventResult;
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			CServer.Result rc1 = new CServer.Result();
			yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc1));
			out_result.err = rc1.err;
			if (string.IsNullOrEmpty(rc1.err)) {
				rc = new SubmitResultClass();
				yield return StartCoroutine(SubmitResultInternal(clear, score, rc));
				out_result.err = rc.err;
				out_result.eventResult = rc.eventResult;
				if (string.IsNullOrEmpty(rc.err)) {
					yield break;
				}
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	IEnumerator SubmitResultInternal(bool clear, int score, SubmitResultClass result) {
		SubmitResultClass src = new SubmitResultClass();
		bool ended = false;
		// Sends the eventcode stored from the most recent response that carried an
		// eventcreditrecord.
		CGlobalMgr.Server.zenmelin.SubmitEventResult(CGlobalMgr.SaveMgr.saveData.LocalData.eventcode, clear, score, delegate(string err, string json) {
			src.err = err;
			if (string.IsNullOrEmpty(src.err)) {
				// Guarded like the parse in UpdateCahce, so a malformed or empty body leaves
				// eventResult null and ended is still set.
				UserEventDataClass r = null;
				try {
					r = JsonUtility.FromJson<UserEventDataClass>( json );
				} catch (Exception) {
				}
				if (r != null) {
					src.eventResult = r.eventresult;
				}
				UpdateCahce(json);
			}
			result.err = src.err;
			result.eventResult = src.eventResult;
			ended = true;
			return;
		} );
		while (!ended) {
			yield return 0;
		}
	}
	#endregion

	#region refill credit
	/// <summary>
	/// Runs UploadPlayerInfo, checks Bits, refills with retry prompts, then runs UploadPlayerInfo
	/// again; every exit path dismisses the networking box, and out_res.err stays null on success.
	/// </summary>
	public IEnumerator RefillGoldCredit(CServer.Result out_res) {
		out_res.err = null;
		CUI_MessageBox mb = CUILayer.MessageBoxNoBtn( CMultiLangMgr.getString("_mess_networking"));
		yield return new WaitForSeconds(0.2f);
		CServer.Result result = new CServer.Result();
		yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		// Below 100 Bits the refill request is never sent, and the message key becomes the
		// returned error.
		if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits < 100)
		{
			CUILayer.MessageBoxOK(CMultiLangMgr.getString( MESS_BIT_NOT_ENOUGH ));
			mb.Dismiss();
			out_res.err = MESS_BIT_NOT_ENOUGH;
			yield break;
		}
		result = new CServer.Result();
		// Passes true, so this step may prompt the player to retry while the networking box is
		// still up.
		yield return StartCoroutine(RefillGoldCreditInternal(true, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		result = new CServer.Result();
		yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		mb.Dismiss();
	}
	/// <summary>
	/// Same login-and-retry loop as CacheUserEventInfo around the refill request.
	/// </summary>
	IEnumerator RefillGoldCreditInternal(bool askRetryIfFailed, CServer.Result out_result) {
		while (true) {
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(RefillGoldCreditInternalInternal(rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(RefillGoldCreditInternalInternal(rc));
				}
			}
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	/// <summary>
	/// Waits with WaitUntil for the callback; out_res is left untouched on success.
	/// </summary>
	IEnumerator RefillGoldCreditInternalInternal(CServer.Result out_res) {
		bool done = false;
		string error = null;
		CGlobalMgr.Server.zenmelin.refillCredit(delegate(string err, string json) {
			error = err;
			if (string.IsNullOrEmpty(err)) {
				UpdateCahce(json);
			}
			done = true;
			return;
		} );
		yield return new WaitUntil(delegate {
			return done;
		} );
		if (!string.IsNullOrEmpty(error)) {
			out_res.err = error;
			yield break;
		}
	}
	#endregion

	#region buy assist
	/// <summary>
	/// Same sequence as RefillGoldCredit with a threshold of 250 Bits and BuyAssist, which may
	/// prompt the player to retry.
	/// </summary>
	public IEnumerator BuyAssistWithUI(int number, CServer.Result out_res) {
		out_res.err = null;
		CUI_MessageBox mb = CUILayer.MessageBoxNoBtn( CMultiLangMgr.getString("_mess_networking"));
		yield return new WaitForSeconds(0.2f);
		CServer.Result result = new CServer.Result();
		yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.Bits < 250)
		{
			CUILayer.MessageBoxOK(CMultiLangMgr.getString( MESS_BIT_NOT_ENOUGH ));
			mb.Dismiss();
			out_res.err = MESS_BIT_NOT_ENOUGH;
			yield break;
		}
		result = new CServer.Result();
		yield return StartCoroutine(BuyAssist(true, number, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		result = new CServer.Result();
		yield return StartCoroutine(CGlobalMgr.Server.UploadPlayerInfo(true, true, result));
		if (result.IsError())
		{
			mb.Dismiss();
			out_res.err = result.err;
			yield break;
		}
		mb.Dismiss();
	}
	/// <summary>
	/// Runs BuyAssist and passes its err to cb, null or empty on success.
	/// </summary>
	public IEnumerator BuyAssistWithCB(bool askRetryIfFailed, int number, Action<string> cb) { // null if successful
		CServer.Result res = new CServer.Result();
		yield return StartCoroutine(BuyAssist(askRetryIfFailed, number, res));
		cb(res.err);
	}
	/// <summary>
	/// Same login-and-retry loop as CacheUserEventInfo around the assist purchase.
	/// </summary>
	public IEnumerator BuyAssist(bool askRetryIfFailed, int number, CServer.Result out_result) {
		while (true) {
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(BuyAssistInternalInternal(number, rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(BuyAssistInternalInternal(number, rc));
				}
			}
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	IEnumerator BuyAssistInternalInternal(int number, CServer.Result out_res) {
		bool done = false;
		string error = null;
		CGlobalMgr.Server.zenmelin.buyAssist(number, delegate(string err, string json) {
			error = err;
			if (string.IsNullOrEmpty(err)) {
				UpdateCahce(json);
			}
			done = true;
			return;
		} );
		yield return new WaitUntil(delegate {
			return done;
		} );
		if (!string.IsNullOrEmpty(error)) {
			out_res.err = error;
			yield break;
		}
	}
	#endregion

	#region buy item
	/// <summary>
	/// Runs BuyItem and passes its err to cb, null or empty on success.
	/// </summary>
	public IEnumerator BuyItemWithCB(bool askRetryIfFailed, string itemid, Action<string> cb) { // null if successful
		CServer.Result r = new CServer.Result();
		yield return StartCoroutine(BuyItem(askRetryIfFailed, itemid, r));
		cb(r.err);
	}
	/// <summary>
	/// Same login-and-retry loop as CacheUserEventInfo around the item purchase.
	/// </summary>
	public IEnumerator BuyItem(bool askRetryIfFailed, string itemid, CServer.Result out_result) {
		while (true) {
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(BuyItemInternal(itemid, rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(BuyItemInternal(itemid, rc));
				}
			}
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				yield return StartCoroutine(showError(true, MESS_RETRY, sher));
				if (sher.yes == true) {
					continue;
				}
				if (sher.yes == false) {
					out_result.err = rc.err;
				}
				yield break;
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	IEnumerator BuyItemInternal(string itemid, CServer.Result out_res) {
		bool done = false;
		string error = null;
		CGlobalMgr.Server.zenmelin.buyItem(itemid, delegate(string err, string json) {
			error = err;
			if (string.IsNullOrEmpty(err)) {
				UpdateCahce(json);
			}
			done = true;
			return;
		} );
		yield return new WaitUntil(delegate {
			return done;
		} );
		if (!string.IsNullOrEmpty(error)) {
			out_res.err = error;
			yield break;
		}
	}
	#endregion

	#region buy track
	/// <summary>
	/// Runs BuyTrack and passes its err to cb, null or empty on success.
	/// </summary>
	public IEnumerator BuyTrackWithCB(bool askRetryIfFailed, string mapid, Action<string> cb) { // null if successful
		CServer.Result r = new CServer.Result();
		yield return StartCoroutine(BuyTrack(askRetryIfFailed, mapid, r));
		cb(r.err);
	}
	/// <summary>
	/// Same login-and-retry loop, except that a frag shortage ends at once with an OK-only message.
	/// </summary>
	public IEnumerator BuyTrack(bool askRetryIfFailed, string mapid, CServer.Result out_result) {
		while (true) {
			out_result.err = null;
			CServer.Result rc = new CServer.Result();
			yield return StartCoroutine(BuyTrackInternal(mapid, rc));
			if (!string.IsNullOrEmpty(rc.err)) {
				rc = new CServer.Result();
				yield return StartCoroutine(CGlobalMgr.Server.LoginDynamix(askRetryIfFailed, rc));
				if (string.IsNullOrEmpty(rc.err)) {
					rc = new CServer.Result();
					yield return StartCoroutine(BuyTrackInternal(mapid, rc));
				}
			}
			if (string.IsNullOrEmpty(rc.err)) {
				yield break;
			}
			if (askRetryIfFailed) {
				CShowErrorResult sher = new CShowErrorResult();
				Debug.Log(rc.err);
				if (rc.err == SERVER_ERROR_FRAG_NOT_ENOUGH ) {
					Debug.Log ("hui");
					yield return StartCoroutine (showError (false, MESS_FRAG_NOT_ENOUGH, sher));
					out_result.err = rc.err;
					yield break;
				} else {
					yield return StartCoroutine (showError (true, MESS_RETRY, sher));
					if (sher.yes == true) {
						continue;
					}
					if (sher.yes == false) {
						out_result.err = rc.err;
					}
					yield break;
				}
			} else {
				out_result.err = rc.err;
				yield break;
			}
		}
	}
	IEnumerator BuyTrackInternal(string mapid, CServer.Result out_res) {
		bool done = false;
		string error = null;
		CGlobalMgr.Server.zenmelin.buyTrack(mapid, delegate(string err, string json) {
			error = err;
			if (string.IsNullOrEmpty(err)) {
				UpdateCahce(json);
			}
			done = true;
			return;
		} );
		yield return new WaitUntil(delegate {
			return done;
		} );
		if (!string.IsNullOrEmpty(error)) {
			out_res.err = error;
			yield break;
		}
	}
	#endregion

	/// <summary>
	/// Applies one response body to the save data, events and track cache, then saves; a body that
	/// fails to parse changes nothing but still triggers Save.
	/// </summary>
	void UpdateCahce(string json) {
		UserEventDataClass sl = null;
		try {
			sl = JsonUtility.FromJson<UserEventDataClass>(json);
		} catch (Exception) {
			
		}
		if (sl != null && sl.userdata != null) {
			CGlobalMgr.SaveMgr.saveData.LocalData.FreeCredit = sl.userdata.freecredit;
			CGlobalMgr.SaveMgr.saveData.LocalData.PaidCredit = sl.userdata.paidcredit;
			CGlobalMgr.SaveMgr.saveData.LocalData.eventAssist = sl.userdata.assist;
			CGlobalMgr.SaveMgr.saveData.LocalData.Frags = sl.userdata.frag;
			CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditRecoverTime = sl.userdata.frtime;
			// A failed parse keeps the saved time, and the conversion below is skipped.
			long addedLastTime;
			if (long.TryParse(sl.userdata.freecredittime, out addedLastTime)) {
				// Milliseconds times 10000 gives ticks, plus the tick count of the Unix epoch;
				// 1000 ms becomes 10,000,000 ticks, one second past 1970.
				CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime = addedLastTime * 10000 + 621355968000000000;
				// FromBinary yields an unspecified kind, which ToLocalTime treats as UTC, so the
				// stored ticks are local time.
				CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime = DateTime.FromBinary(CGlobalMgr.SaveMgr.saveData.LocalData.FreeCreditAddedLastTime).ToLocalTime().Ticks;
			}
		}
		if (sl != null && sl.eventcreditrecord != null) {
			CGlobalMgr.SaveMgr.saveData.LocalData.eventcode = sl.eventcreditrecord.code;
		}
		// An absent or empty list keeps the previous events, so responses without events do not
		// clear them.
		if (sl != null && sl.events != null && sl.events.Count != 0) {
			events = sl.events;
			for (int i = 0; i < events.Count; i++) {
				long ticks = 0;
				if (!string.IsNullOrEmpty(events[i].timestart) && long.TryParse( events[i].timestart, out ticks ) ) {
					ticks = ticks * 10000 + 621355968000000000;
					events[i].timestarttime = DateTime.FromBinary(ticks).ToLocalTime();
				}
				if (!string.IsNullOrEmpty(events[i].timeend) && long.TryParse( events[i].timeend, out ticks ) ) {
					ticks = ticks * 10000 + 621355968000000000;
					events[i].timeendtime = DateTime.FromBinary(ticks).ToLocalTime();
				}
			}
		}

		// Track times are converted the same way before the list is handed to CTrackList.setCache.
		if (sl != null && sl.tracks != null && sl.tracks.tracks != null ) {
			for (int i = 0; i < sl.tracks.tracks.Count; i++) {
				long ticks = 0;
				if (!string.IsNullOrEmpty(sl.tracks.tracks[i].timestart) && long.TryParse( sl.tracks.tracks[i].timestart, out ticks ) ) {
					ticks = ticks * 10000 + 621355968000000000;
					sl.tracks.tracks[i].timestarttime = DateTime.FromBinary(ticks).ToLocalTime();
				}
				if (!string.IsNullOrEmpty(sl.tracks.tracks[i].timeend) && long.TryParse( sl.tracks.tracks[i].timeend, out ticks ) ) {
					ticks = ticks * 10000 + 621355968000000000;
					sl.tracks.tracks[i].timeendtime = DateTime.FromBinary(ticks).ToLocalTime();
				}
			}
			CTrackList.setCache( sl.tracks.tracks );
		}
		CGlobalMgr.SaveMgr.Save();
	}

	#endregion event

	#region show message

	/// <summary>
	/// yes stays null unless the player picks YES or NO, so callers test true and false separately.
	/// </summary>
	class CShowErrorResult {
	    public bool? yes;
	}

	/// <summary>
	/// userInput chooses a YesNo box over an OK box; the coroutine polls each frame until any
	/// button closes it.
	/// </summary>
	IEnumerator showError(bool userInput, string errCode, CShowErrorResult res) {
		bool finished = false;
		CUILayer.MessageBox(CMultiLangMgr.getString(errCode), userInput? CUI_MessageBox.MB_Type.YesNo: CUI_MessageBox.MB_Type.OK, delegate (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType yes){
			if (yes == CUI_MessageBox.MB_ActionType.YES) {
				res.yes = true;
			} else if (yes == CUI_MessageBox.MB_ActionType.NO) {
				res.yes = false;
			}
			mb.Dismiss();
			finished = true;
			return;
		});
		while (!finished) {
			yield return 0;
		}
	}
	#endregion

	public class SubmitResultClass {
		public string err;
		public EventResult eventResult;
	}
}
