/*
 * Drives the player object through a run, handling its start sequence, nitro boosts,
 * distance-based super nitro boosts, per-character special skills and wall crashes. StartA keeps
 * the player invulnerable for m_dwStartNeverDie seconds, and may turn the controls off. Each boost
 * and the special skill sets its own flag and calls NeverDieModeOn. NeverDieModeOff returns early
 * while any of those flags is set, so the shield stays until the last effect ends. The static
 * g_bCrash blocks new boosts after a crash, and a second crash triggers the explosion that
 * destroys the player.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Serializable so each character's skill settings can be edited in the inspector as an element of
/// Ani_Player.m_SpecialSkill.
/// </summary>
[System.Serializable]
public class SpecialSkillInfo
{
	public GameObject _objSkill;
	
	public bool m_bFollow;
	
	public bool m_bMove;
	/// <summary>
	/// Local-space positions: with more than one entry the player follows them as an iTween path,
	/// otherwise only the first entry is used as the target position.
	/// </summary>
	public Vector3[] m_vMovePath;
	public iTween.EaseType m_eMoveEase;
	/// <summary>
	/// Seconds; when m_bMove is false this same value becomes the wait before the special skill
	/// ends.
	/// </summary>
	public float m_dwMoveDuration = 1;
	public float m_dwMoveDelay;
	
	public bool m_bRotation;
	/// <summary>
	/// Passed to iTween.RotateBy, so it is added to the current rotation rather than used as an
	/// absolute target.
	/// </summary>
	public Vector3 m_vRotate = Vector3.zero;
	public iTween.EaseType m_eRotateEase;
	public float m_dwRotateDuration = 1;
	public float m_dwRotateDelay;

	/// <summary>
	/// Instance from the last StartSkill call; DestroySkill removes only this one.
	/// </summary>
	GameObject m_objSkillTemp;
	
	/// <summary>
	/// Spawns the effect, then starts the move and rotation tweens on _target. The skill's end is
	/// always scheduled through Ani_Player.StopSpecialSkillDelay, either when the move tween
	/// completes or after m_dwMoveDuration seconds, so _target needs an Ani_Player component.
	/// </summary>
	public void StartSkill(GameObject _target)
	{
		if(_objSkill != null)
		{
			m_objSkillTemp = Object.Instantiate(_objSkill) as GameObject;
		}
		
		if(m_bFollow)
		{
			// Parenting with a zero local position keeps the effect centred on the player while it
			// moves.
			m_objSkillTemp.transform.parent = _target.transform;
			m_objSkillTemp.transform.localPosition = Vector3.zero;
		}
		
		if(m_bMove)
		{			
			if(m_vMovePath.Length > 1)
			{
				// The "oncomplete" message StopSpecialSkillDelay goes to _target with a zero delay,
				// matching the delay parameter it takes.
				iTween.MoveTo(_target, iTween.Hash("path", m_vMovePath, "movetopath", false, "islocal", true, "time", m_dwMoveDuration, "delay", m_dwMoveDelay, "easetype", m_eMoveEase, "oncomplete", "StopSpecialSkillDelay", "oncompleteparams", 0f, "oncompletetarget", _target));
			}
			else
			{
				iTween.MoveTo(_target, iTween.Hash("position", m_vMovePath[0], "movetopath", false, "islocal", true, "time", m_dwMoveDuration, "delay", m_dwMoveDelay, "easetype", m_eMoveEase, "oncomplete", "StopSpecialSkillDelay", "oncompleteparams", 0f, "oncompletetarget", _target));
			}
		}
		else
		{
			// Without a move tween there is no completion message, so the end is scheduled here;
			// with m_dwMoveDuration 1 the skill ends one second later.
			_target.GetComponent<Ani_Player>().StopSpecialSkillDelay(m_dwMoveDuration);
		}
		
		if(m_bRotation)
		{
			iTween.RotateBy(_target, iTween.Hash("amount", m_vRotate, "space", "world", "islocal", true, "time", m_dwRotateDuration, "delay", m_dwRotateDelay, "easetype", m_eRotateEase));
		}
	}
	
	public void DestroySkill()
	{
		if(m_objSkillTemp != null)
		{
			Object.Destroy(m_objSkillTemp);
		}	
	}
}

public class Ani_Player : MonoBehaviour
{
	/// <summary>
	/// Static, so every instance shares the crash state; Reset clears both flags for a new run.
	/// </summary>
	public static bool g_bCrash = false;
	public static bool g_bExplosion = false;
	
	public GameObject m_objMainShooter;
	public GameObject m_objExplosion = null;
	public GameObject m_objCrash = null;
	public GameObject m_objSmoke = null;
	
	public SpecialSkillInfo[] m_SpecialSkill;
	/// <summary>
	/// Seconds of invulnerability in StartA before Begin turns it off.
	/// </summary>
	public float m_dwStartNeverDie = 3.0f;
	public float m_dwDieMinSpeed = 0.1f;
	public float m_dwDieSpeedUP = 1.0f;
	
	public GameObject m_objRevivalSkill;
	public GameObject m_objNeverDieMode;
	public GameObject m_objFinalShoot;
	public GameObject m_objNitroEffect;
	public GameObject m_objNitroEffect_2;
	
	public GameObject[] m_objSuperNitroE_1;
	public GameObject[] m_objSuperNitroE_2;
    public GameObject[] m_objSuperNitroPanel;
	public float[] m_dwSuperNitroDuration;
	
	public AnimationClip m_clipCrashWall;

	public float m_dwNitroSpeed = 1.0f;
	public float m_dwSuperNitroSpeed = 1.0f;
	private float m_dwNitroShakeTime = 1.0f;
	public Vector3 m_vNitroShakeSize = Vector3.zero;
	/// <summary>
	/// Given to the distance gauge; UsedSuperNitro fires the final shot once
	/// GameManager.GetDistance passes this minus 100, e.g. 2900.
	/// </summary>
	private float m_dwSuperNitroDistance = 3000f;
	
	/// <summary>
	/// True during the opening invulnerable phase; PlayCrashWall ignores every crash while it is
	/// set.
	/// </summary>
	bool m_bBegin = false;
	bool m_bNeverDie = false;
	bool m_bSpecialSkill = false;

	
	bool m_bNitroJet = false;
	bool m_bSuperNitroJet = false;
	
	GameObject m_objNeverDieTemp;	
	GameObject m_objHyperFlightTemp;	
	GameObject m_objNitroEffectTemp;	
	GameObject m_objNitroEffectTemp2;	
	GameObject m_objFinalShootTemp;
	GameObject m_objRevivalSkillTemp;
	
	/// <summary>
	/// Index of the super nitro in use, kept so UsedSuperNitro and CancelSuperNitro address the
	/// same array elements as PlaySuperNitroJet.
	/// </summary>
	int _NitroIndex;
	
	private static Ani_Player instance = null;
	public static Ani_Player Instance
	{
		get { return instance; }
	}
	
	/// <summary>
	/// The first instance becomes Instance; any later one destroys its own object.
	/// </summary>
	void Awake () 
	{
		if (instance != null && instance != this) 
		{
			Destroy(this.gameObject);
		} 
		else
		{
			Debug.Log("New Player");
			instance = this;
		}
	}
	
	/// <summary>
	/// Stopping StartA by name first ends any copy started by name on this component, so only one
	/// start sequence runs.
	/// </summary>
	IEnumerator Start ()
	{
 		if (GameManager.Instance != null)
		{
			GameManager.Instance.HideCrashEffect();
		}
		StopCoroutine("StartA");
		yield return StartCoroutine("StartA");
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Keeps the rigidbody awake every frame so physics keeps simulating it even when it is at
		// rest.
		if(rigidbody.IsSleeping())
		{
			gameObject.rigidbody.WakeUp();
		}

	}
	
	/// <summary>
	/// Clears the static crash flags so a new run starts uncrashed, and looks up the MainShooter
	/// only when none is assigned.
	/// </summary>
	public void Reset()
	{
		g_bCrash = false;
		g_bExplosion = false;
		
		
		m_bBegin = false;
		
		if(m_objMainShooter == null)
		{	
			m_objMainShooter = GameObject.FindGameObjectWithTag("MainShooter");
		}			

	}
	
	/// <summary>
	/// Start sequence: reset, drop the controls unless GetAssassineUsed is true, reset the skill
	/// cool time, turn on the shield, wait, then let Begin remove the shield.
	/// </summary>
	public IEnumerator StartA()
	{
		Debug.LogError("StartA**************");
		if(GameManager.Instance == null )
		{
			yield break;
		}
		
		Reset();

		m_bBegin = true;
		
		if( GameManager.Instance.GetAssassineUsed == false)
		{
			ControllerOff();
		}	
		
		if(GameManager.Instance.m_objSpecialSkillButton != null)
		{
			SpecialSkillButton _skillButton = GameManager.Instance.m_objSpecialSkillButton.GetComponent<SpecialSkillButton>();
			
			if(_skillButton != null)
			{
				_skillButton.ResetCoolTime();
			}
		}
		
		NeverDieModeOn();
		
		// m_bBegin stays true during this wait, so crashes are ignored even with _bMustDie set.
		yield return new WaitForSeconds(m_dwStartNeverDie);
		Begin();
		yield return null;
	}
	
	/// <summary>
	/// Does nothing unless GetAssassineUsed is true; the spawned object is set moving through its
	/// child BulletInfo.
	/// </summary>
	public void UseRevivalSkill()
	{
		Debug.LogError("UseRevivalSkill**************");
		if(GameManager.Instance.GetAssassineUsed == false)
		{
			return;
		}
		
		if(m_objRevivalSkill != null)
		{
			m_objRevivalSkillTemp = Instantiate(m_objRevivalSkill, transform.position, m_objRevivalSkill.transform.rotation) as GameObject;
			
			BulletInfo _info = m_objRevivalSkillTemp.GetComponentInChildren<BulletInfo>();
			
			if(_info != null)
			{
				_info.CallbakcMoveStart();	
			}
		}
	}
	
	void Begin()
	{
		m_bBegin = false;
		NeverDieModeOff();
	}
	
	/// <summary>
	/// PlayNitroAction runs on every call made before a crash, but UsedNitro starts only when no
	/// nitro loop is active.
	/// </summary>
	public void PlayNitroJet(float _duration)
	{
		if(g_bCrash == false)
		{
			GameManager.Instance.PlayNitroAction(_duration);
			
			if(m_bNitroJet == false)
			{
				StartCoroutine("UsedNitro", _duration);
			}
		}
	}
	
	/// <summary>
	/// Runs one boost per remaining nitro count. Each pass turns on the shield, shakes the camera,
	/// raises speed and respawns both effects, then waits frame by frame until GameManager's nitro
	/// duration reaches zero. m_bNitroJet is cleared before NeverDieModeOff because that call
	/// returns early while the flag is set.
	/// </summary>
	public IEnumerator UsedNitro(float _duration)
	{
		if(g_bCrash == true || m_bNitroJet == true)
		{
			yield break;
		}
		
		while(GameManager.Instance.GetNitroCount() > 0)
		{
			Debug.LogWarning("Used Nitro -> Remain Count : " + GameManager.Instance.GetNitroCount());
			
			NeverDieModeOn();
			
			// e.g. _duration 5 gives a four-second shake.
			m_dwNitroShakeTime = _duration;
			GameManager.Instance.MainCameraShake(m_vNitroShakeSize, (m_dwNitroShakeTime - 1));
			GameManager.Instance.SpeedChange(m_dwNitroSpeed, true);
			
			if(m_objNitroEffect != null)
			{
				// Destroying the previous instance first keeps at most one effect alive across
				// passes.
				if(m_objNitroEffectTemp != null)
				{
					Destroy(m_objNitroEffectTemp);
				}
				m_objNitroEffectTemp = Instantiate(m_objNitroEffect) as GameObject;
			}
			
			if(m_objNitroEffect_2 != null)
			{
				if(m_objNitroEffectTemp2 != null)
				{
					Destroy(m_objNitroEffectTemp2);
				}
				m_objNitroEffectTemp2 = Instantiate(m_objNitroEffect_2, transform.position, transform.rotation) as GameObject;
				m_objNitroEffectTemp2.transform.parent = transform;
			}
			
			// Set after the first pass begins, so later PlayNitroJet calls no longer start a
			// second loop.
			m_bNitroJet = true;
			bool _isFinalAttack = false;
			
			while(GameManager.Instance.GetNitroDuration() > 0)
			{
				// Fires the final shot at most once per pass, when one second or less remains and
				// no earlier final shot object still exists.
				if (GameManager.Instance.GetNitroDuration()<=1 && m_objFinalShoot != null && _isFinalAttack == false && m_objFinalShootTemp == null)
				{
					// Instantiate FinalShoot
					
					m_objFinalShootTemp = Instantiate(m_objFinalShoot, transform.position, m_objFinalShoot.transform.rotation) as GameObject;
					m_objFinalShootTemp.GetComponentInChildren<BulletInfo>().CallbakcMoveStart();
					_isFinalAttack = true;
				}
				
				yield return null;
			}

			GameManager.Instance.SpeedRepair();
			GameManager.Instance.GetUsedNitroCount();
			yield return null;
		}
		
		m_bNitroJet = false;
		NeverDieModeOff();
		
		if(m_objNitroEffectTemp != null)
		{
			Destroy(m_objNitroEffectTemp);
		}
		
		if(m_objNitroEffectTemp2 != null)
		{
			Destroy(m_objNitroEffectTemp2);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Stopping the coroutine skips its own cleanup, so this repeats it, resets the nitro item
	/// count and clears m_bNitroJet before NeverDieModeOff.
	/// </summary>
	public void CancelNitro()
	{
		StopCoroutine("UsedNitro");
		
		if(m_objNitroEffectTemp != null)
		{
			Destroy(m_objNitroEffectTemp);
		}
		
		if(m_objNitroEffectTemp2 != null)
		{
			Destroy(m_objNitroEffectTemp2);
		}
		
		GameManager.Instance.SpeedRepair();
		GameManager.Instance.GetNitroItemInfo().ResetCount();
		m_bNitroJet = false;
		NeverDieModeOff();
	}
	
	/// <summary>
	/// _NitroNum indexes m_objSuperNitroItemInfo, both effect arrays, m_objSuperNitroPanel and
	/// later m_dwSuperNitroDuration, so each needs an element there. The effects and panel are
	/// spawned on every call made before a crash, while the coroutine starts only when none is
	/// active.
	/// </summary>
	public void PlaySuperNitroJet(float _distance, int _NitroNum)
	{
		if(g_bCrash == false)
		{
			_NitroIndex = _NitroNum;
			
			if(GameManager.Instance.m_objSuperNitroItemInfo[_NitroNum] != null)
			{
				GameManager.Instance.m_objSuperNitroItemInfo[_NitroNum].GetComponent<GetDistanceItemInfo>().StartGage(m_dwSuperNitroDistance);
			}
			
			if(m_objSuperNitroE_1[_NitroNum] != null)
			{
				m_objNitroEffectTemp = Instantiate(m_objSuperNitroE_1[_NitroNum]) as GameObject;
			}
			
			if(m_objSuperNitroE_2[_NitroNum] != null)
			{
				m_objNitroEffectTemp2 = Instantiate(m_objSuperNitroE_2[_NitroNum], transform.position, transform.rotation) as GameObject;
				m_objNitroEffectTemp2.transform.parent = transform;
			}
			
            if (GameManager.Instance.m_objCenterPanel != null && m_objSuperNitroPanel[_NitroNum] != null)
            {
                NGUITools.AddChild(GameManager.Instance.m_objCenterPanel, m_objSuperNitroPanel[_NitroNum]);
            }

			if(m_bSuperNitroJet == false)
			{
				StartCoroutine("UsedSuperNitro", _distance);
			}
		}
	}
	
	public bool GetSuperNitroState
	{
		get{ return m_bSuperNitroJet; }
	}
	
	/// <summary>
	/// Boosts until GameManager.GetDistance reaches _distance, shaking for
	/// m_dwSuperNitroDuration[_NitroIndex]. Its cleanup hides the item gauge, clears the flag
	/// before dropping the shield, and restores speed.
	/// </summary>
	public IEnumerator UsedSuperNitro(float _distance)
	{
		if(g_bCrash == true || m_bSuperNitroJet == true)
		{
			yield break;
		}
		
		m_bSuperNitroJet = true;
		NeverDieModeOn();

		GameManager.Instance.MainCameraShake(m_vNitroShakeSize, m_dwSuperNitroDuration[_NitroIndex]);
		GameManager.Instance.SpeedChange(m_dwSuperNitroSpeed, true);
		bool _isFinalAttack = false;
		
		while(GameManager.GetDistance < _distance)
		{
			if(_isFinalAttack == false && GameManager.GetDistance > (m_dwSuperNitroDistance - 100f) && m_objFinalShoot != null && m_objFinalShootTemp == null)
			{
				_isFinalAttack = true;
				m_objFinalShootTemp = Instantiate(m_objFinalShoot, transform.position, m_objFinalShoot.transform.rotation) as GameObject;
				m_objFinalShootTemp.GetComponentInChildren<BulletInfo>().CallbakcMoveStart();
			}
			yield return null;
		}
		
		if(m_objNitroEffectTemp2 != null)
		{
			Destroy(m_objNitroEffectTemp2);
		}
		
		if(GameManager.Instance.m_objSuperNitroItemInfo[_NitroIndex] != null)
		{
			GameManager.Instance.m_objSuperNitroItemInfo[_NitroIndex].SetActive(false);
		}
		
		m_bSuperNitroJet = false;
		NeverDieModeOff();
		
		if(m_objNitroEffectTemp != null)
		{
			Destroy(m_objNitroEffectTemp);
		}
		
		GameManager.Instance.SpeedRepair();
	}
	
	/// <summary>
	/// Repeats the ending of UsedSuperNitro by hand, because the stopped coroutine skips it.
	/// </summary>
	public void CancelSuperNitro()
	{
		StopCoroutine("UsedSuperNitro");
		
		if(m_objNitroEffectTemp != null)
		{
			Destroy(m_objNitroEffectTemp);
		}
		
		if(m_objNitroEffectTemp2 != null)
		{
			Destroy(m_objNitroEffectTemp2);
		}
		
		GameManager.Instance.m_objSuperNitroItemInfo[_NitroIndex].SetActive(false);
		GameManager.Instance.SpeedRepair();
		m_bSuperNitroJet = false;
		NeverDieModeOff();
	}
	
	void ControllerOn()
	{
		Controller.instance.m_bEnable = true;
		GlobalDefine.g_bGameControl = true;
		
		GameManager.Instance.SpecialSkillButton(true);
	}
	
	void ControllerOff()
	{
		Controller.instance.m_bEnable = false;
		GlobalDefine.g_bGameControl = false;
	}
	
	void ShowSmoke()
	{
		if(m_objSmoke != null)
		{
			GameObject _smoke = Instantiate(m_objSmoke, gameObject.transform.position, Quaternion.identity) as GameObject;
			_smoke.transform.parent = transform;
		}
	}
	
	void ShowCrashEffect()
	{
		if(m_objCrash != null)
		{
			Instantiate(m_objCrash, gameObject.transform.position, Quaternion.identity);
		}
	}
	
	void PlaySoundEffect(AudioClip clip)
	{
		if(clip != null)
		{
			SoundManager.Instance.PlayEffectSound(clip, false);
		}
	}
	
	void DestroySelf()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The shield effect is spawned only when none exists, so overlapping boosts and skills share
	/// one.
	/// </summary>
	public void NeverDieModeOn()
	{
		m_bNeverDie = true;
		
		if(m_objNeverDieMode != null && m_objNeverDieTemp == null)
		{
			m_objNeverDieTemp = Instantiate(m_objNeverDieMode, transform.position, m_objNeverDieMode.transform.rotation) as GameObject;
			m_objNeverDieTemp.transform.parent = transform;
		}
	}
	
	/// <summary>
	/// For example, a nitro ending during a special skill leaves the shield on until
	/// StopSpecialSkill calls this again.
	/// </summary>
	public void NeverDieModeOff()
	{
		if(m_bNitroJet == true || m_bSpecialSkill == true || m_bSuperNitroJet == true)
		{
			return;
		}
		m_bNeverDie = false;
		
		if(m_objNeverDieTemp != null)
		{
			Destroy(m_objNeverDieTemp);
		}
	}
	
	/// <summary>
	/// g_bExplosion limits this to once per run; the explosion is parented to the current map, not
	/// the player, so it outlives DestroySelf.
	/// </summary>
	void ShowExplosion()
	{
		if(g_bExplosion == false)
		{
			g_bExplosion = true;
		
			if(m_objExplosion != null)
			{
				GameObject _expl = Instantiate(m_objExplosion, gameObject.transform.position, Quaternion.identity) as GameObject;
				_expl.transform.parent = GameManager.Instance.m_objThisMap.transform;
			}
			MyCharacterManager.Instance.m_recordInfo.UpdateCrashCount(1);
			DestroySelf();
		}
	}
	
	/// <summary>
	/// Ignored during the start phase. Otherwise a crash counts when the shield is off or _bMustDie
	/// is true. The first one sets g_bCrash, plays the clip, cancels active boosts, clears the
	/// skill flag and ends the game. A later one explodes the player.
	/// </summary>
	public void PlayCrashWall(bool _bMustDie)
	{		
		if(m_bBegin == false)
		{
			if(m_bNeverDie == false || _bMustDie == true)
			{
				if(g_bCrash == false)
				{ 
					g_bCrash = true;
					
					GameManager.Instance.SpecialSkillButton(false);
					
					if(m_clipCrashWall != null)
					{
						Debug.Log ("Start m_clipCrashWall");
						GlobalDefine.PlayAnimation(gameObject.animation ,m_clipCrashWall);
					}
					
					if(m_bNitroJet == true)
					{
						CancelNitro();
					}
					
					if(m_bSuperNitroJet == true)
					{
						CancelSuperNitro();
					}
					
					if(m_bSpecialSkill == true)
					{
						m_bSpecialSkill = false;
					}
					
					GameManager.Instance.GameOver();
					
					if(GameManager.Instance != null)
					{
						GameManager.Instance.ShowCrashEffect();
					}
				}
				else
				{
					ShowExplosion();
				}
			}
		}
	}
	
	public bool getCrashState()
	{
		return g_bCrash;	
	}
	
	/// <summary>
	/// MyCharacterManager.Instance.m_nID selects the skill, so m_SpecialSkill needs an element for
	/// each character ID used; m_bSpecialSkill keeps the shield on until StopSpecialSkill.
	/// </summary>
	public void PlaySpecialSkill()
	{
		Debug.Log("Special Skill!!!!");
		
		m_bSpecialSkill = true;
		NeverDieModeOn();
		
		if(m_SpecialSkill.Length > 0)
		{
			m_SpecialSkill[MyCharacterManager.Instance.m_nID].StartSkill(gameObject);
		}
		
		if(GameManager.Instance.m_objSpecialSkillSprite != null)
		{
			GameManager.Instance.m_objSpecialSkillSprite.GetComponent<SpecialSkillUI>().ShowSprite(MyCharacterManager.Instance.m_nID);
		}
		MyCharacterManager.Instance.m_recordInfo.UpdateUsedSpecialSkill(1);
		GameManager.Instance.MissionCheck(MissionType.UseSpecialSkill, 1, true);
	}
	
	public bool GetSpecialSkillState()
	{
		return m_bSpecialSkill;
	}
	/// <summary>
	/// Receives the iTween completion message and the direct call from SpecialSkillInfo.StartSkill,
	/// and turns either into a delayed coroutine.
	/// </summary>
	public void StopSpecialSkillDelay(float _delay)
	{
		StartCoroutine("StopSpecialSkill", _delay);
	}
	
	/// <summary>
	/// Clears the skill flag before NeverDieModeOff so the shield can drop, unless a nitro or super
	/// nitro is still active.
	/// </summary>
	public IEnumerator StopSpecialSkill(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		
		m_bSpecialSkill = false;

		if (GameManager.Instance.m_objSpecialSkillSprite != null)
		{
			GameManager.Instance.m_objSpecialSkillSprite.GetComponent<SpecialSkillUI>().HideSprite();
		}

		if(m_bNeverDie == true)
		{
			NeverDieModeOff();
		}
	}
	void OnDestroy()
	{
	}
}
