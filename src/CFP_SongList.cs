/*
 * Builds the song rows from the scene manager's song list and fades them all together. setUp must
 * run after the manager's list is filled and rebuilds every row from scratch; setVisible sets a
 * target alpha that Update eases toward and setAlpha writes to each row's sprite and text.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row per song of the scene's list, spacing apart downwards. CFP_SongMove_Float moves this
/// transform so the selected row sits at its origin.
/// </summary>
public class CFP_SongList : MonoBehaviour
{
    public GameObject rowPrefab;
    public float spacing = 100;

    List<GameObject> m_rows = new List<GameObject>();
    bool m_visible = true;
    float m_alpha = 1;
    float m_alphaTo = 1;

    void Update()
    {
        if (m_alpha != m_alphaTo)
        {
            // Closes about a tenth of the gap per frame at 100 fps; the snap below ends the fade,
            // as Lerp alone would not reach the target exactly and the rows would be repainted
            // every frame.
            m_alpha = Mathf.Lerp(m_alpha, m_alphaTo, 10 * Time.deltaTime);
            if (Mathf.Abs(m_alpha - m_alphaTo) < 0.01f)
            {
                m_alpha = m_alphaTo;
            }
            setAlpha();
        }
    }

    public void setUp()
    {
        for (int i = 0; i < m_rows.Count; i++)
        {
            Destroy(m_rows[i]);
        }
        m_rows.Clear();

        List<CSongList.SongData> songs = CSingleton<CFreePlaySceneMgr>.Instance.m_songs;
        for (int i = 0; i < songs.Count; i++)
        {
            GameObject row = (GameObject)Instantiate(rowPrefab);
            row.transform.parent = transform;
            // Row i sits i times spacing below the first: with spacing 100, row 3 is at y -300.
            row.transform.localPosition = new Vector3(0, -i * spacing, 0);
            row.GetComponentInChildren<SpriteRenderer>().sprite = songs[i].Asset.m_songNameSprite;
            row.GetComponentInChildren<TextMesh>().text = songs[i].Asset.m_songNameSprite != null ? "" : songs[i].Name;
            m_rows.Add(row);
        }
        // New rows take the current alpha, so a list hidden before the rebuild stays hidden.
        setAlpha();
    }

    /// <summary>
    /// Without force, asking for the state the list is already in does nothing.
    /// </summary>
    public void setVisible(bool visible, bool anim, bool force)
    {
        if (!force && visible == m_visible)
        {
            return;
        }
        m_visible = visible;
        m_alphaTo = visible ? 1 : 0;
        if (!anim)
        {
            m_alpha = m_alphaTo;
            setAlpha();
        }
    }

    void setAlpha()
    {
        for (int i = 0; i < m_rows.Count; i++)
        {
            SpriteRenderer sp = m_rows[i].GetComponentInChildren<SpriteRenderer>();
            sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, m_alpha);
            TextMesh tm = m_rows[i].GetComponentInChildren<TextMesh>();
            tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, m_alpha);
        }
    }
}
