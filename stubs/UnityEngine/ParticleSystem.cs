// Stand-in for the Unity engine: ParticleSystem and the legacy ParticleEmitter (no particles; play state kept).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_Playing, m_Paused;
		public float startDelay { get; set; }
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		ParticleSystem[] Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.m_Paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = false; p.m_Paused = false; } }
		public void Pause() { foreach (ParticleSystem p in Tree(true)) if (p.m_Playing) p.m_Paused = true; }
		/// <summary>
		/// Clear has an empty body in this stub, which keeps no particles; in Unity it removes the
		/// particles of the system and its children.
		/// </summary>
		public void Clear() { }
	}

	public class ParticleEmitter : Component
	{
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
	}
}
