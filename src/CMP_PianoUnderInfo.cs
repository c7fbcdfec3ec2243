using UnityEngine;

/// <summary>
/// Song name and level shown under the piano lane.
/// </summary>
public class CMP_PianoUnderInfo : MonoBehaviour {

	public SpriteRenderer m_songName;
	public TextMesh m_level;

	public void setUp() {
		CMapAsset map = CSingleton<CMapPlayer>.Instance.m_mapAsset;
		CSongList.SongData sd = map.songData;
		if (sd == null) {
			return;
		}
		m_songName.sprite = sd.Asset.m_songNameSprite;
		CSongList.MapData md = sd[map.m_mapID];
		if (md != null) {
			m_level.text = md.LevelNameString + " " + md.level;
		}
	}
}
