using UnityEngine;

/// <summary>
/// Plays one-shot sound effects through an AudioSource on an object kept across scenes.
/// </summary>
public static class CSFX_Mgr
{
	static AudioSource g_source;

	public static void Play(AudioClip clip, float volume)
	{
		if (g_source == null)
		{
			GameObject go = new GameObject("CSFX_Mgr");
			Object.DontDestroyOnLoad(go);
			g_source = go.AddComponent<AudioSource>();
		}
		g_source.PlayOneShot(clip, volume);
	}
}
