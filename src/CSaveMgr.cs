using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the save data in memory and in a JSON file under SAVE_DIR. saveData is a fresh save from
/// construction on, so it can be changed and saved before any file exists.
/// </summary>
[Serializable]
public class CSaveMgr<T> where T : CSaveDataBase
{
    public static string SAVE_DIR
    {
        get { return Application.persistentDataPath; }
    }

    private CSaveFactory2 m_factory;
    private T m_saveData;

    public CSaveMgr(CSaveFactory2 factory)
    {
        m_factory = factory;
        Renew();
    }

    public T saveData
    {
        get { return m_saveData; }
    }

    private string path
    {
        get { return Path.Combine(SAVE_DIR, typeof(T).Name + ".json"); }
    }

    public bool exist()
    {
        return File.Exists(path);
    }

    /// <summary>
    /// False when the file cannot be read or parsed; saveData then keeps what it held.
    /// </summary>
    public bool Load()
    {
        try
        {
            T data = JsonUtility.FromJson<T>(File.ReadAllText(path));
            if (data == null)
            {
                return false;
            }
            m_saveData = data;
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Save load failed: " + e.Message);
            return false;
        }
    }

    public void Save()
    {
        File.WriteAllText(path, JsonUtility.ToJson(m_saveData));
    }

    /// <summary>
    /// Replaces saveData with a new default save; the file changes only on the next Save.
    /// </summary>
    public void Renew()
    {
        m_saveData = (T)m_factory.Create();
    }

    public bool saveObjExist()
    {
        return m_saveData != null;
    }
}
