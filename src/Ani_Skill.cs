/*
 * Provides helper actions for an effect object. These are a time-scale boost shared by all
 * instances through static fields, forwarding shield on and off to the player's Ani_Player, camera
 * shake, sound, spawning the final skill, and destroying objects by reference, name, tag or
 * hierarchy position.
 */
using UnityEngine;

public class Ani_Skill : MonoBehaviour 
{
	public GameObject m_objPlayer;
	public GameObject m_objFinalSkill;
	
	/// <summary>
	/// Static, so only one instance at a time raises Time.timeScale; later SpeedChange calls do
	/// nothing until SpeedRepair clears the flag.
	/// </summary>
	private static bool m_bChangTimeSclae = false;
	private static Ani_Skill m_TimeScaleOwner = null;
	private float m_dwOriginTimeScale = 1.0f;
	
	public Vector3 m_vCameraShakeSize;
	public float m_dwCameraShakeTime;
	
	/// <summary>
	/// Adds to the current scale, e.g. 1.0 plus 0.5 gives 1.5, and stores 1.0 to restore later.
	/// </summary>
	void SpeedChange(float _value)
	{
		if(m_bChangTimeSclae == false)
		{
			m_bChangTimeSclae = true;
			m_TimeScaleOwner = this;
			m_dwOriginTimeScale = Time.timeScale;
			
			Time.timeScale += _value;
		}
	}
	
	void SpeedRepair()
	{
		if(m_bChangTimeSclae  == true)
		{
			m_bChangTimeSclae = false;
			Time.timeScale = m_dwOriginTimeScale;
		}
	}
	
	/// <summary>
	/// Only the instance that raised the scale restores it when destroyed, so destroying any other
	/// instance leaves the boost in place.
	/// </summary>
	void OnDestroy()
	{
		if(m_bChangTimeSclae == true && m_TimeScaleOwner == this)
		{
			SpeedRepair();
		}
	}
	
	void CreateFinalSkill()
	{
		if(m_objFinalSkill != null)
		{
			Instantiate(m_objFinalSkill);
		}
	}
	
	/// <summary>
	/// Finds the Player-tagged object on first use and caches it in m_objPlayer.
	/// </summary>
	void PlayerNeverDieOn()
	{			
		if(m_objPlayer == null)
		{	
			m_objPlayer = GameObject.FindWithTag("Player");
		}
		
		if(m_objPlayer != null)
		{			
			Ani_Player _player = m_objPlayer.GetComponent(typeof(Ani_Player)) as Ani_Player;
			
			if(_player != null)
			{
				_player.NeverDieModeOn();
			}
		}
	}
	
	void PlayerNeverDieOff()
	{
		if(m_objPlayer == null)
		{	
			m_objPlayer = GameObject.FindWithTag("Player");
		}
		
		if(m_objPlayer != null)
		{			
			Ani_Player _player = m_objPlayer.GetComponent(typeof(Ani_Player)) as Ani_Player;
			
			if(_player != null)
			{
				_player.NeverDieModeOff();
			}
		}
	}
	
	void MainCameraShake()
	{
		MainCameraShake(m_vCameraShakeSize, m_dwCameraShakeTime);
	}
	
	void MainCameraShake(Vector3 _vShake, float _time)
	{
		// Stopping the camera's existing tweens first keeps shakes from stacking.
		iTween.Stop(Camera.mainCamera.gameObject);
		
		iTween.ShakePosition(Camera.mainCamera.gameObject, _vShake, _time);
	}

	
	void PlaySound_Effect(AudioClip clip)
	{
		if(clip != null)
		{
			SoundManager.Instance.PlayEffectSound(clip, false);
		}
	}
	
	void DestroyTargetObject(GameObject target)
	{
		Destroy(target);
	}
	
	void DestroyTargetName(string target)
	{
		Destroy(GameObject.Find(target));
	}
	
	void DestroyTargetTag(string tag)
	{
		Destroy(GameObject.FindGameObjectWithTag(tag));	
	}
	
	void DestroyChildrenAll()
	{
		// Destroy takes effect at the end of the frame, so children keep their indices during the
		// loop.
		int j = transform.GetChildCount();
		
		if(j > 0)
		{
			for(int i=0; i<j; i++)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
	}
	
	void DestroyChildrenName(string name)
	{
		Destroy(transform.FindChild(name).gameObject);
	}
	
	void DestroyRoot()
	{
		Destroy(transform.root.gameObject);
	}
	
	void DestroyParent()
	{
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	void DestroySelf()
	{
		Destroy(gameObject);
	}
}
