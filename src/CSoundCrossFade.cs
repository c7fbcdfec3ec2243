using UnityEngine;

/// <summary>
/// Sound cross-fade; audioMain is the channel that is heard.
/// </summary>
public class CSoundCrossFade : MonoBehaviour
{
	[System.Serializable]
	public class AudioChannel
	{
		public AudioSource m_audioSource;
	}

	public AudioChannel audioMain;
}
