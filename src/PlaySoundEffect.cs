/*
 * Plays an effect clip, either through SoundManager or through an AudioSource on this object, with
 * an optional delay or loop. Start marks the component ready only when SoundManager.Instance
 * exists, and OnEnable replays only after that. Delayed or looping playback runs in the
 * PlaySoundDelay coroutine. With isTurnDownBGM, source playback drops the background to 80% of
 * m_dwBGVolume, and Stop restores it.
 */
using UnityEngine;
using System.Collections;

public class PlaySoundEffect : MonoBehaviour {
	
	public AudioClip m_auidoClip;
	
	public float m_dwPlayDelay;
	public bool m_bLoop;
	public bool isUsedSource;
	public bool isAutoPlay = true;
	public bool isTurnDownBGM = false;

	private bool isInit = false;

	void OnEnable()
	{
		if(isInit == true && isAutoPlay == true)
		{
			Play();
		}
	}
	void Start () {

		if(SoundManager.Instance == null)
           return;

		isInit = true;

		if(isAutoPlay == true)
		{
			Play();
		}
	}

	public void Play()
	{
		// A zero delay still goes through the coroutine when looping, because looping and the
		// AudioSource path exist only there. With no delay and no loop, PlaySound runs directly
		// and ignores isUsedSource.
		if(m_dwPlayDelay > 0 ||m_bLoop == true)
		{
			StartCoroutine("PlaySoundDelay", m_dwPlayDelay);
		}
		else
		{
			PlaySound();
		}
	}

	public void Stop()
	{
		if(isUsedSource == false)
		{
			// Stopping by name works because Play started the coroutine by the same name.
			StopCoroutine("PlaySoundDelay");
		}
		else
		{
			StopCoroutine("PlaySoundDelay");
			AudioSource audioSource = this.GetComponent<AudioSource>();
			
			if(audioSource == null)
			{
				audioSource = this.gameObject.AddComponent<AudioSource>();
			}
			
			audioSource.Stop();
			
			if(isTurnDownBGM == true)
			{
				AudioSource bgsource = SoundManager.Instance.m_objBGSound.GetComponent<AudioSource>();
				if(bgsource != null)
				{
					bgsource.volume = SoundManager.Instance.m_dwBGVolume;
				}
			}
		}
	}

	public void PlaySound()
	{
		if(m_auidoClip != null)
		{
			SoundManager.Instance.PlayEffectSound(m_auidoClip, isTurnDownBGM);
		}
	}
	
	public IEnumerator PlaySoundDelay(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		if(isUsedSource == false)
		{
			if(m_auidoClip != null)
			{
				SoundManager.Instance.PlayEffectSound(m_auidoClip, isTurnDownBGM);
			}
			
			// The loop restarts this coroutine after the clip's length, and the new run waits
			// m_dwPlayDelay again. For example, a 2 s clip with a 0.5 s delay replays every 2.5 s.
			if(m_bLoop == true)
			{
				yield return new WaitForSeconds(m_auidoClip.length);
				StartCoroutine("PlaySoundDelay", m_dwPlayDelay);
			}		
		}
		else
		{
			PlaySoundSource(m_bLoop);
		}
	}
	
	public void PlaySoundSource(bool _isLoop)
	{
		AudioSource audioSource = this.GetComponent<AudioSource>();
		
		if(audioSource == null)
		{
			audioSource = this.gameObject.AddComponent<AudioSource>();
		}
		
		audioSource.Stop();
		audioSource.loop = _isLoop;
		audioSource.clip = m_auidoClip;
		audioSource.volume = SoundManager.Instance.m_dwEffectVolume;
		audioSource.Play();
		
		if(isTurnDownBGM == true)
		{
			AudioSource bgsource = SoundManager.Instance.m_objBGSound.GetComponent<AudioSource>();
			if(bgsource != null)
			{
				bgsource.volume = SoundManager.Instance.m_dwBGVolume* 0.8f;
			}
		}
	}
}
