using UnityEngine;

/// <summary>
/// System region of the play field; its pause button pauses and resumes the map player.
/// </summary>
public class CMP_RegionSystem : MonoBehaviour {

	public CUI_Button m_pause;

	void Start() {
		m_pause.onPressedEvent += delegate {
			CMapPlayer player = CSingleton<CMapPlayer>.Instance;
			if (!player.isEnded) {
				player.m_isPlaying = !player.m_isPlaying;
			}
		};
	}
}
