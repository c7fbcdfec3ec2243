/*
 * Shows the player's chosen avatar and fades the GUI sprites around it. Choosing an avatar stores
 * its id in the save data and loads its prefab asynchronously, and that stored id is what lets a
 * finished load tell whether it is still wanted.
 */
using UnityEngine;
using System.Collections;

public class CFP_Avator : CSingleton<CFP_Avator>
{
    public Transform avatorTrs;
    public SpriteRenderer[] gui;

    GameObject m_avator;
    float m_guiAlpha = 1;
    float m_guiTo = 1;
    float m_guiSpeed;

    void Start()
    {
        setAvator(CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID);
    }

    void Update()
    {
        if (m_guiAlpha != m_guiTo)
        {
            // Steps at most m_guiSpeed per second toward the target, so at speed 2 a full fade
            // takes half a second.
            m_guiAlpha = Mathf.Clamp01(m_guiAlpha + Mathf.Clamp(m_guiTo - m_guiAlpha, -m_guiSpeed * Time.deltaTime, m_guiSpeed * Time.deltaTime));
            for (int i = 0; i < gui.Length; i++)
            {
                Color c = gui[i].color;
                c.a = m_guiAlpha;
                gui[i].color = c;
            }
        }
    }

    public void setAvator(string id)
    {
        CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID = id;
        StartCoroutine(loadAvator(id));
    }

    IEnumerator loadAvator(string id)
    {
        CAvatorList.AvatorInfo info = CAvatorList.g_avatorList[id];
        if (info == null)
        {
            // An unknown id falls back to the first catalogue entry, while the save keeps the id
            // that was asked for.
            info = CAvatorList.g_avatorList.avators[0];
        }
        CLoadPkgMgr.CLoadPkgAsynOp<GameObject> loadObj = new CLoadPkgMgr.CLoadPkgAsynOp<GameObject>();
        yield return StartCoroutine(loadObj.getAsyn(info.prefabId, true));
        // A later choice may have finished first.
        if (CGlobalMgr.SaveMgr.saveData.PlayerInfo.AvatorID != id)
        {
            yield break;
        }
        if (m_avator != null)
        {
            Destroy(m_avator);
        }
        m_avator = (GameObject)Instantiate(loadObj.obj);
        // Setting parent keeps the world scale and changes the local one, so the prefab's own
        // local scale is put back afterwards.
        Vector3 sc = m_avator.transform.localScale;
        m_avator.transform.parent = avatorTrs;
        m_avator.transform.localScale = sc;
        m_avator.transform.localPosition = Vector3.zero;
    }

    public void showAvator(bool show)
    {
        avatorTrs.gameObject.SetActive(show);
    }

    public void setGUIVisible(bool visible, bool anim, float speed)
    {
        m_guiTo = visible ? 1 : 0;
        m_guiSpeed = anim ? speed : 1000f;
    }
}
