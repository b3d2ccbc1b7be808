/*
 * Keeps one persistent sound player across scenes: the first instance survives scene loads, and
 * any later copy destroys itself. Music loops on a separate source. It can fade in when the clip
 * changes, and it drops to 80% while a flagged effect plays before returning to the stored music
 * volume. Effects play as one-shots at the effect volume. Awake finds or creates both sources and
 * loads the saved settings, so it must run before any play call.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Background music on m_objBGSound's AudioSource and effect sounds on this object's own source.
/// Mute flags and volumes are kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;
	public static SoundManager Instance { get { return instance; } }

	public GameObject m_objBGSound;

	public float m_dwBGVolume = 1f;
	public float m_dwEffectVolume = 1f;

	[HideInInspector]
	public bool m_bBGSoundMute = false;
	[HideInInspector]
	public bool m_bEffectSoundMute = false;

	AudioSource m_BGSource;
	AudioSource m_EffectSource;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);

		// A missing music holder or AudioSource gets a new child object, so m_BGSource is never
		// null after Awake.
		if (m_objBGSound == null || m_objBGSound.GetComponent<AudioSource>() == null)
		{
			m_objBGSound = new GameObject("BGSound");
			m_objBGSound.transform.parent = transform;
			m_objBGSound.AddComponent<AudioSource>();
		}
		m_BGSource = m_objBGSound.GetComponent<AudioSource>();
		m_BGSource.loop = true;

		m_EffectSource = gameObject.GetComponent<AudioSource>();
		if (m_EffectSource == null)
			m_EffectSource = gameObject.AddComponent<AudioSource>();

		// Inspector values act as defaults until a saved preference exists.
		m_dwBGVolume = PlayerPrefs.GetFloat("BGSoundVolume", m_dwBGVolume);
		m_dwEffectVolume = PlayerPrefs.GetFloat("EffectSoundVolume", m_dwEffectVolume);
		m_bBGSoundMute = PlayerPrefs.GetInt("BGSoundMute", 0) == 1;
		m_bEffectSoundMute = PlayerPrefs.GetInt("EffectSoundMute", 0) == 1;

		m_BGSource.volume = m_dwBGVolume;
		m_BGSource.mute = m_bBGSoundMute;
	}

	/// <summary>
	/// Changes the music; the new clip fades in over _dwFadeTime seconds.
	/// </summary>
	public void PlayBGSound(AudioClip _clip, float _dwFadeTime)
	{
		// StopCoroutine with a name stops only coroutines started with that name, which is why
		// both StartCoroutine calls use strings.
		StopCoroutine("FadeInBGSound");

		m_BGSource.Stop();
		m_BGSource.clip = _clip;
		m_BGSource.mute = m_bBGSoundMute;
		m_BGSource.Play();

		if (_dwFadeTime > 0f)
			StartCoroutine("FadeInBGSound", _dwFadeTime);
		else
			m_BGSource.volume = m_dwBGVolume;
	}

	IEnumerator FadeInBGSound(float _dwFadeTime)
	{
		float _dwTime = 0f;
		while (_dwTime < _dwFadeTime)
		{
			// Volume rises linearly. With a 2-second fade and a music volume of 1, it reaches 0.5
			// after one second, and the first frame plays at 0.
			m_BGSource.volume = m_dwBGVolume * (_dwTime / _dwFadeTime);
			yield return null;
			_dwTime += Time.deltaTime;
		}
		m_BGSource.volume = m_dwBGVolume;
	}

	/// <summary>
	/// With _bTurnDownBGM the music drops to 80% while the effect plays.
	/// </summary>
	public void PlayEffectSound(AudioClip _clip, bool _bTurnDownBGM)
	{
		if (_clip == null || m_bEffectSoundMute)
			return;

		m_EffectSource.PlayOneShot(_clip, m_dwEffectVolume);

		if (_bTurnDownBGM)
		{
			// Restarting keeps the music lowered for the full length of the newest clip, not the
			// earliest one.
			StopCoroutine("TurnDownBGSound");
			StartCoroutine("TurnDownBGSound", _clip.length);
		}
	}

	IEnumerator TurnDownBGSound(float _dwLength)
	{
		m_BGSource.volume = m_dwBGVolume * 0.8f;
		yield return new WaitForSeconds(_dwLength);
		m_BGSource.volume = m_dwBGVolume;
	}

	public void MuteBGSound(bool _bMute)
	{
		m_bBGSoundMute = _bMute;
		m_BGSource.mute = _bMute;
		PlayerPrefs.SetInt("BGSoundMute", _bMute ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void MuteEffectSound(bool _bMute)
	{
		m_bEffectSoundMute = _bMute;
		// Muting also cuts any one-shots already playing.
		if (_bMute)
			m_EffectSource.Stop();
		PlayerPrefs.SetInt("EffectSoundMute", _bMute ? 1 : 0);
		PlayerPrefs.Save();
	}
}
