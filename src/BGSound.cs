using UnityEngine;

/// <summary>
/// The stage's background music: plays at start and again through PlaySound (after the boss music).
/// </summary>
public class BGSound : MonoBehaviour {
	public AudioClip m_audioClip;
	public float m_dwFadeTime = 1.0f;

	void Start()
	{
		PlaySound();
	}

	public void PlaySound()
	{
		if (m_audioClip != null && SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayBGSound(m_audioClip, m_dwFadeTime);
		}
	}
}
