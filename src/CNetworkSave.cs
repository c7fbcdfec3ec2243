using UnityEngine;
using System.IO;

/// <summary>
/// The cloud copy of the save, kept for the signed-in player. With no signed-in player every call
/// reports FAILED and nothing changes.
/// </summary>
public class CNetworkSave<T> where T : class
{
	// A cloud copy read by Load, waiting for CompleteLoad to replace the local save.
	T m_remote;
	bool m_showConfirm = true;

	public bool ShowConfirm
	{
		set { m_showConfirm = value; }
	}

	string CloudFile
	{
		get { return Path.Combine(Application.persistentDataPath, "cloud_" + Social.localUser.id + ".json"); }
	}

	public void Init()
	{
		m_remote = null;
	}

	public void Save(ENetworkSource source, ENetworkSaveAction action, bool force, DNetworkSaveResult cb = null)
	{
		ENetworkSaveResult res = ENetworkSaveResult.FAILED;
		if (CGooglePlayGameMgr.isAuthenticated())
		{
			// A cloud copy still waiting for CompleteLoad is not overwritten by the local save.
			if (m_remote == null)
				File.WriteAllText(CloudFile, JsonUtility.ToJson(CGlobalMgr.SaveMgr.saveData));
			res = ENetworkSaveResult.SUCCEED;
		}
		Debug.Log("NetworkSave Save : " + res);
		if (cb != null)
			cb(res);
	}

	public void Load(ENetworkSource source, ENetworkSaveAction action, bool force, DNetworkSaveResult cb)
	{
		ENetworkSaveResult res = ENetworkSaveResult.FAILED;
		if (CGooglePlayGameMgr.isAuthenticated())
		{
			if (File.Exists(CloudFile))
				m_remote = JsonUtility.FromJson<T>(File.ReadAllText(CloudFile));
			res = ENetworkSaveResult.SUCCEED;
		}
		Debug.Log("NetworkSave Load : " + res);
		if (cb != null)
			cb(res);
	}

	public void CompleteLoad()
	{
		if (m_remote == null)
			return;
		if (!m_showConfirm)
		{
			Apply();
			return;
		}
		CUILayer.MessageBox(CMultiLangMgr.getString("_mess_setSync_confrim"), CUI_MessageBox.MB_Type.YES_NO, (CUI_MessageBox mb, CUI_MessageBox.MB_ActionType act) => {
			mb.Dismiss();
			if (act == CUI_MessageBox.MB_ActionType.YES)
				Apply();
			else
				m_remote = null;
		});
	}

	void Apply()
	{
		JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(m_remote), CGlobalMgr.SaveMgr.saveData);
		m_remote = null;
		CGlobalMgr.SaveMgr.Save();
	}
}
