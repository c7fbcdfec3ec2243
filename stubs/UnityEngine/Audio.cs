// Stand-in for the Unity engine's audio: AudioSource (play position follows game time, no sound is made) and AudioClip.
namespace UnityEngine
{
	public enum FFTWindow { Hanning }

	public class AudioClip : Object
	{
		public float length;
		public int frequency;

		public bool UnloadAudioData() { return true; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool m_Playing, m_Paused;
		float m_Position, m_Since;

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (value != m_Clip) Stop();
				m_Clip = value;
			}
		}

		// The play position runs with Time.time while playing; a clip that is not looped stops at its end and goes back to 0.
		float Position()
		{
			if (!m_Playing || m_Paused) return m_Position;
			float t = m_Position + Time.time - m_Since;
			if (m_Clip != null && m_Clip.length > 0f && t >= m_Clip.length)
			{
				if (loop) return t % m_Clip.length;
				Stop();
				return 0f;
			}
			return t;
		}

		public float time
		{
			get { return Position(); }
			set
			{
				m_Position = value;
				m_Since = Time.time;
			}
		}
		public int timeSamples
		{
			get { return m_Clip == null ? 0 : (int)(time * m_Clip.frequency); }
			set { time = m_Clip == null || m_Clip.frequency == 0 ? 0f : (float)value / m_Clip.frequency; }
		}
		public bool isPlaying { get { Position(); return m_Playing && !m_Paused; } }

		// After Pause, Play goes on from the paused position; while playing it starts again from 0.
		public void Play()
		{
			if (m_Clip == null) return;
			if (m_Playing && !m_Paused) m_Position = 0f;
			m_Playing = true;
			m_Paused = false;
			m_Since = Time.time;
		}
		public void Stop()
		{
			m_Playing = m_Paused = false;
			m_Position = 0f;
		}
		public void Pause()
		{
			if (!m_Playing || m_Paused) return;
			m_Position = Position();
			m_Paused = m_Playing;
		}
		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_Since = Time.time;
		}
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
		public float[] GetOutputData(int numSamples, int channel) { return new float[numSamples]; }
	}
}
