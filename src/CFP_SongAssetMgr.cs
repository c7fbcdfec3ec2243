using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Full-size covers, loaded one at a time by priority and kept in a cache of at most cacheLimit
/// covers; the least recently used one is dropped first.
/// </summary>
public class CFP_SongAssetMgr : MonoBehaviour
{
    public int cacheLimit = 20;

    Dictionary<string, Sprite> m_covers = new Dictionary<string, Sprite>();
    List<string> m_used = new List<string>();
    List<coverRequest> m_toLoad = new List<coverRequest>();
    bool m_loading;

    // use marks the cover as just used, so it is the last to be dropped.
    public Sprite getCoverFromCache(CSongList.SongData sd, bool use)
    {
        Sprite sp;
        if (!m_covers.TryGetValue(sd.Cover.id, out sp))
        {
            return null;
        }
        if (use)
        {
            m_used.Remove(sd.Cover.id);
            m_used.Add(sd.Cover.id);
        }
        return sp;
    }

    /// <summary>
    /// Calls back cover.coverLoaded at once when cached. Otherwise the request is queued; a cover
    /// asking again for the same id replaces the earlier request.
    /// </summary>
    public void loadCover(CSongList.SongData sd, CFP_Cover cover, int priority)
    {
        Sprite sp = getCoverFromCache(sd, true);
        if (sp != null)
        {
            cover.coverLoaded(sp, sd);
            return;
        }
        m_toLoad.RemoveAll(r => r.cover == cover || r.sd.Cover.id == sd.Cover.id);
        coverRequest req = new coverRequest();
        req.sd = sd;
        req.cover = cover;
        req.priority = priority;
        m_toLoad.Add(req);

        if (!m_loading)
        {
            StartCoroutine(load());
        }
    }

    IEnumerator load()
    {
        m_loading = true;
        while (m_toLoad.Count > 0)
        {
            // The lowest priority number loads first.
            coverRequest req = m_toLoad[0];
            for (int i = 1; i < m_toLoad.Count; i++)
            {
                if (m_toLoad[i].priority < req.priority)
                {
                    req = m_toLoad[i];
                }
            }
            m_toLoad.Remove(req);

            CLoadPkgMgr.CLoadPkgAsynOp<Sprite> coverLC = new CLoadPkgMgr.CLoadPkgAsynOp<Sprite>();
            yield return StartCoroutine(coverLC.getAsyn(req.sd.Cover.id, true));
            if (coverLC.obj != null)
            {
                m_covers[req.sd.Cover.id] = coverLC.obj;
                m_used.Remove(req.sd.Cover.id);
                m_used.Add(req.sd.Cover.id);
                if (m_used.Count > cacheLimit)
                {
                    m_covers.Remove(m_used[0]);
                    m_used.RemoveAt(0);
                }
                req.cover.coverLoaded(coverLC.obj, req.sd);
            }
        }
        m_loading = false;
    }

    private class coverRequest
    {
        public CSongList.SongData sd;
        public CFP_Cover cover;
        public int priority;
    }
}
