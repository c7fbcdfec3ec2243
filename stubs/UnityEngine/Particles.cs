// Stand-in for the Unity engine's ParticleSystem: play state and emission settings are kept, no particles exist.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct EmissionModule
		{
			internal ParticleSystem m_System;
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
		}

		[SerializeField] bool m_EmissionEnabled = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		bool m_Playing, m_Paused;

		public EmissionModule emission { get { return new EmissionModule { m_System = this }; } }
		internal bool IsPlayingForTest() { return m_Playing && !m_Paused; }

		void Each(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren) action(this);
			else foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
		}
		/// <summary>
		/// Only the play flags change here, and no particles are emitted. Unity's Play starts
		/// emitting particles.
		/// </summary>
		public void Play(bool withChildren = true) { Each(withChildren, p => { p.m_Playing = true; p.m_Paused = false; }); }
		public void Pause(bool withChildren = true) { Each(withChildren, p => p.m_Paused = p.m_Playing); }
		public void Stop(bool withChildren = true) { Each(withChildren, p => p.m_Playing = p.m_Paused = false); }
	}
}
