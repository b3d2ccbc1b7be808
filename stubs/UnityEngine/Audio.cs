// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener (no sound; play state kept on game time).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_Start;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !m_Paused && !loop && (clip == null || Time.time - m_Start >= clip.length)) m_Playing = false;
				return m_Playing && !m_Paused;
			}
		}

		public void Play() { m_Playing = clip != null; m_Paused = false; m_Start = Time.time; }
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { if (m_Playing) m_Paused = true; }
		/// <summary>
		/// Both overloads do nothing here, while Unity plays the clip once on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
