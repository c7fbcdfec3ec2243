using UnityEngine;

/// <summary>
/// Scrolls the song list by a float position in songs. A drag moves it with the pointer, a tap on
/// the cover above or below moves it by one, and on release it eases to the nearest song. The song
/// under the cursor is selected through CFreePlaySceneMgr.setSong.
/// </summary>
public class CFP_SongMove_Float : MonoBehaviour
{
    public CFP_SongList songList;
    public Transform coverRoot;
    public float coverSpacing = 400;
    public CFP_Cover_IconBtn upBtn;
    public CFP_Cover_IconBtn lowBtn;

    // While true the song list shows only while the list moves.
    public bool m_songListDisappearWhenStationary = true;

    float m_pos;
    int m_target;
    int m_selected = -1;
    bool m_hold;
    Vector3 mousePos;

    void Start()
    {
        upBtn.onPressed = delegate() { GoTo(m_target - 1); };
        lowBtn.onPressed = delegate() { GoTo(m_target + 1); };
    }

    void Update()
    {
        CFreePlaySceneMgr mgr = CSingleton<CFreePlaySceneMgr>.Instance;
        if (!mgr.m_setupEnd || mgr.m_songs.Count == 0)
        {
            return;
        }

        // The selection was changed elsewhere (a sort or a reset): jump there.
        if (mgr.m_songCounter != m_selected)
        {
            m_selected = mgr.m_songCounter;
            m_target = m_selected;
            m_pos = m_selected;
        }

        bool moving = m_hold || m_pos != m_target;
        if (!m_hold && m_pos != m_target)
        {
            m_pos = Mathf.Lerp(m_pos, m_target, 10 * Time.deltaTime);
            if (Mathf.Abs(m_pos - m_target) < 0.01f)
            {
                m_pos = m_target;
            }
        }

        int current = Mathf.Clamp(Mathf.FloorToInt(m_pos + 0.5f), 0, mgr.m_songs.Count - 1);
        if (current != m_selected)
        {
            mgr.setSong(current);
            m_selected = mgr.m_songCounter;
        }

        // Once the list rests, the selected song's preview plays as soon as it has loaded.
        if (!moving && mgr.m_currentAudio != null && mgr.GetComponent<AudioSource>().clip != mgr.m_currentAudio)
        {
            mgr.GetComponent<AudioSource>().clip = mgr.m_currentAudio;
            mgr.GetComponent<AudioSource>().Play();
        }

        songList.transform.localPosition = new Vector3(songList.transform.localPosition.x, m_pos * songList.spacing, songList.transform.localPosition.z);
        coverRoot.localPosition = new Vector3(coverRoot.localPosition.x, (m_pos - current) * coverSpacing, coverRoot.localPosition.z);

        if (m_songListDisappearWhenStationary)
        {
            songList.setVisible(moving, true, false);
        }
    }

    public void OnMouseDown()
    {
        if (!CSingleton<CFreePlaySceneMgr>.Instance.m_setupEnd)
        {
            return;
        }
        m_hold = true;
        mousePos = CSingleton<CFreePlaySceneMgr>.Instance._ref.cam.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// Dragging down brings the songs above into the middle.
    /// </summary>
    public void OnMouseDrag()
    {
        if (!m_hold)
        {
            return;
        }
        Vector3 pos = CSingleton<CFreePlaySceneMgr>.Instance._ref.cam.ScreenToWorldPoint(Input.mousePosition);
        m_pos = Mathf.Clamp(m_pos + (pos.y - mousePos.y) / coverSpacing, 0, CSingleton<CFreePlaySceneMgr>.Instance.m_songs.Count - 1);
        mousePos = pos;
    }

    public void OnMouseUp()
    {
        if (!m_hold)
        {
            return;
        }
        m_hold = false;
        m_target = Mathf.FloorToInt(m_pos + 0.5f);
    }

    public void GoTo(int index)
    {
        m_hold = false;
        m_target = Mathf.Clamp(index, 0, CSingleton<CFreePlaySceneMgr>.Instance.m_songs.Count - 1);
    }
}
