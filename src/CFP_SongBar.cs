using UnityEngine;

/// <summary>
/// Name, level and best result of the selected song.
/// </summary>
public class CFP_SongBar : MonoBehaviour
{
    public SpriteRenderer songName;
    public TextMesh songNameText;
    public CFP_LevelName levelName;
    public CFP_LevelNumber levelNumber;
    public CFP_Grade grade;
    public CNumberView score;
    public CNumberView P;
    public CNumberView G;
    public CNumberView M;

    // 1 when the name is in place; setSongInfo with anim slides it in from the right.
    float m_nameT = 1;

    void Update()
    {
        if (m_nameT < 1)
        {
            m_nameT = Mathf.Min(1, m_nameT + 4 * Time.deltaTime);
            songName.transform.localPosition = new Vector3(Mathf.Lerp(200, 0, CMath.smLerp(m_nameT)), songName.transform.localPosition.y, songName.transform.localPosition.z);
        }
    }

    /// <summary>
    /// The name sprite is shown when the song has one, otherwise its name as text.
    /// </summary>
    public void setSongInfo(CSongList.SongData sd, bool anim)
    {
        songName.sprite = sd.Asset.m_songNameSprite;
        songNameText.text = sd.Asset.m_songNameSprite != null ? "" : sd.Name;
        m_nameT = anim ? 0 : 1;
        songName.transform.localPosition = new Vector3(anim ? 200 : 0, songName.transform.localPosition.y, songName.transform.localPosition.z);
    }

    /// <summary>
    /// A map never cleared (high score 0) shows no grade.
    /// </summary>
    public void setLevel(CSongList.MapData md)
    {
        levelName.setLevelName(md.LevelName);
        levelNumber.setNumber(md.level);
        CSaveFactory2.MapData save = CGlobalMgr.SaveMgr.saveData.Maps[md.id];
        if (save.HighScore > 0)
        {
            grade.setGrade(CGameSetting.getGrade(save.HighScore));
        }
        else
        {
            grade.setGradeNo();
        }
        score.number = save.HighScore.ToString();
        P.number = save.Prefect.ToString();
        G.number = save.Good.ToString();
        M.number = save.Miss.ToString();
    }
}
