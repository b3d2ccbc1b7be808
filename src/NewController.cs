/*
 * Spawns a player under this controller, steers it from the first touch each frame, and runs the
 * revival, skill and clear sequences as coroutines. Update turns touch input into a clamped goal
 * in m_vMovePosition through MovePlayerControl. FixedUpdate then either moves toward that goal
 * with a tilt in MovePlayer, or runs a sideways hop in TurnPlayer after a fast swipe ends. The
 * start and goal positions and the _isPlayerMove and _isMoveTurn flags are shared between these
 * paths and the turn callbacks. Nothing moves until the CreatePlayer coroutine has set
 * _clonePlayer, since both update methods skip while it is null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
						
public class NewController : MonoBehaviour 
{
	/// <summary>
	/// Current Generate Player Object
	/// </summary>
	private NewPlayer _clonePlayer;

	/// <summary>
	/// IsTest
	/// </summary>
	public bool isTest;
	
	/// <summary>
	/// Copied onto the spawned player's _playerManager in CreatePlayer, together with isTest and
	/// isTestPlayerRandom.
	/// </summary>
	public int nTestPlayerBodyIndex;
	
	public int nTestPlayerWingIndex;
	
	public int nTestPlayerGradeIndex;

	/// <summary>
	/// IsTest Random Gen(default true)
	/// </summary>
	public bool isTestPlayerRandom = true;

	/// <summary>
	/// player Object
	/// </summary>
	public GameObject PlayerPrefab;
	/// <summary>
	/// effect Object
	/// </summary>
	public GameObject RevivalEffect;
	/// <summary>
	/// effect Object
	/// </summary>
	public GameObject ClearEffect;
	/// <summary>
	/// skill Object
	/// </summary>
	public SpecialSkillUI SkillUI;
	/// <summary>
	/// prefab information
	/// </summary>
	public SkillInfo[] SkillInfos;
	/// <summary>
	/// MainCamera
	/// </summary>
	public Camera MainCamera;


	#region Animation values
	public string m_strStartAnimation;
	public string m_strClearAnimation;
	#endregion
						
	#region Control values	
	/// <summary>
	/// Half-width of the allowed X range: goal and hop positions are clamped to
	/// [-m_dwLimitMoveSize, m_dwLimitMoveSize].
	/// </summary>
	public float m_dwLimitMoveSize = 4.0f;
	/// <summary>
	/// With both Z limits at their default of 4, the goal's Z is pinned to 4 until the limits are
	/// changed.
	/// </summary>
	public float m_dwLimitMoveMinZ = 4.0f;
	public float m_dwLimitMoveMaxZ = 4.0f;
	/// <summary>
	/// Maximum distance per FixedUpdate step passed to Vector3.MoveTowards; it is not scaled by
	/// time.
	/// </summary>
	public float m_dwControlSpeed = 10.0f;
	public bool m_bTiltFighter = true;
	/// <summary>
	/// Fraction of screen height above which touch Y values are clamped down to that height.
	/// </summary>
	public float m_dwTouchLimit = 0.5f;
	#endregion
	
	#region Private Control values
	private Transform m_trsControlTarget;
	
	private Vector3 m_vTempPosition = Vector3.zero;
	private Vector3 m_vMovePosition = Vector3.zero;
	private Vector3 m_vStartPosition = Vector3.zero;
	
	private float m_dwStartTouchX;
	private float m_dwStartTouchZ;
	private float m_dwHeight;

	private bool isCreate;

	private bool _isPlayerMove;
	
	/// <summary>
	/// Multiplier on finger displacement, loaded from PlayerPrefs by CheckMoveRate.
	/// </summary>
	private float m_dwMoveRate = 1.0f;

	/// <summary>
	/// Local Z the controller is reset to each time a player is created.
	/// </summary>
	private float _defaultZ = 77.0f;
	#endregion


	#region TurnValues
	public AudioClip m_audioTurnSound;
	/// <summary>
	/// True while a swipe-triggered hop runs; touch input is ignored and FixedUpdate calls
	/// TurnPlayer instead of normal movement.
	/// </summary>
	bool _isMoveTurn;
	int _nDirect;

	/// <summary>
	/// Previous touch X and the last per-frame X change, in world units; the change measured on
	/// release decides whether a hop starts.
	/// </summary>
	float _dwTmpDeltaPosition;
	float _dwDeltaPosition;
	#endregion

	#region Effect Values
	public AudioClip m_audioRevival;
	GameObject _skillObject;
	#endregion

	#region Singleton
	/// <summary>
	/// Set in Awake, so the last NewController to wake becomes Instance.
	/// </summary>
	static NewController instance = null;
	
	/// <summary>
	/// 싱글톤 적용을 위한 NewController 프로퍼티
	/// </summary>
	/// <value>The instance.</value>
	public static NewController Instance
	{
		get 
		{
			return instance;
		}
	}
	#endregion
	
	#region Unity Methods
	/// <summary>
	/// 싱글톤 인스턴스 생성과 초기화
	/// </summary>
	void Awake()
	{
		//싱글톤을 위한 인스턴스 생성실시
		instance = this;
	}
	
	/// <summary>
	/// 초기화
	/// </summary>
	void Start()
	{
		if (MainCamera == null)
		{
			MainCamera = Camera.main;
		}

		m_dwHeight = Screen.height;
		CheckMoveRate();
		
		if (isTest && MyCharacterManager.Instance != null)
		{
			MyCharacterManager.Instance.CheckLevel();	
		}
	}

	/// <summary>
	/// 갱신
	/// </summary>
	void Update()
	{	
		if (_clonePlayer != null)
		{
			// Input is read every rendered frame, while the resulting goal is applied at the fixed
			// physics rate.
			MovePlayerControl(this.gameObject);
		}
	}


	void FixedUpdate()
	{
		if (_clonePlayer != null)
		{
			MovePlayer(this.gameObject);
		}
	}	
	#endregion

	#region Check Game
	/// <summary>
	/// Only overrides the default rate of 1.0 when the key has been saved.
	/// </summary>
	public void CheckMoveRate()
	{
		if (PlayerPrefs.HasKey("MoveRateValue"))
		{
			SetMoveRate(PlayerPrefs.GetFloat("MoveRateValue"));
		}
	}

	void SetMoveRate(float _rate)
	{
		m_dwMoveRate =_rate;
	}
	#endregion
						
						
	/// <summary>
	/// generate Player
	/// </summary>
	public IEnumerator CreatePlayer(bool isRevival)
	{
		Debug.LogError("NewController:CreatePlayer : " + isRevival);
		
		// rollback player position
		Vector3 defaultPosition = transform.localPosition;
		defaultPosition.z = _defaultZ;
		transform.localPosition = defaultPosition;
		
		// generate playerObj
		if (PlayerPrefab != null)
		{
			// Spawned at the controller's world position, then parented to it so it follows the
			// controller's movement.
			_clonePlayer = ((GameObject)Instantiate(PlayerPrefab.gameObject, transform.position, Quaternion.identity)).GetComponent<NewPlayer>();
 			
			if (_clonePlayer != null)
			{
				isCreate = true;
				
				if (_clonePlayer._playerManager != null)
				{
					_clonePlayer._playerManager.isTest = isTest;
					_clonePlayer._playerManager.isTestPlayerRandom = isTestPlayerRandom;
					_clonePlayer._playerManager.nTestPlayerBodyIndex = nTestPlayerBodyIndex;
					_clonePlayer._playerManager.nTestPlayerWingIndex = nTestPlayerWingIndex;
					_clonePlayer._playerManager.nTestPlayerGradeIndex = nTestPlayerGradeIndex;
				}
				
				// Shooting is left stopped here and stays stopped until ShootState(false) is
				// called.
				ShootState(true);
				// isNeverDie stays set through the start animation and revival effect, and for one
				// more second when reviving.
				_clonePlayer.isNeverDie = true;

				_clonePlayer.transform.parent = transform;
				_clonePlayer.transform.localRotation = Quaternion.Euler(Vector3.zero);
				_clonePlayer.transform.localScale = Vector3.one;
				
				if (isRevival && m_audioRevival != null && SoundManager.Instance != null)
				{
					SoundManager.Instance.PlayEffectSound(m_audioRevival, false);						
				}
				
				// RePlayer Effect
				if (_clonePlayer.animation != null && _clonePlayer.animation.enabled && !string.IsNullOrEmpty(m_strStartAnimation))
				{
					_clonePlayer.animation.Play(m_strStartAnimation);					
					while(_clonePlayer.animation.isPlaying)
					{
						yield return null;
					}
				}
				
				if (isRevival && RevivalEffect != null)
				{
					GameObject _objRevival = (GameObject)Instantiate(RevivalEffect, _clonePlayer.transform.position, Quaternion.identity);					
					// Waits until the effect instance is destroyed; Unity's overloaded null check
					// becomes true once the object is gone.
					while (_objRevival != null)
					{
						yield return null;
					}
				}
				
				if (isRevival)
				{
					yield return new WaitForSeconds(1.0f);
					_clonePlayer.isNeverDie = false;
				}
				else
				{
					_clonePlayer.isNeverDie = false;
				}
			}
		}
		
		yield return null;
	}
	
	
	/// <summary>
	/// player Fire
	/// </summary>
	public void ShootState(bool isStop)
	{
		if (_clonePlayer != null)
		{
			_clonePlayer.isShootStop = isStop;
		}
	}
	
	/// <summary>
	/// player Exist?	
	/// </summary>	
	public bool CheckLivePlayer(bool isAnimation)
	{
		if (_clonePlayer != null)
		{
			// is play Animation
			// result is false ==> animation playing
			if (isAnimation && _clonePlayer.animation != null && _clonePlayer.animation.isPlaying)
			{
				return false;
			}
			// result is true ==> animation stop
			return true;
		}		
		
		return false;
	}
	
	#region Special Skill
	/// <summary>
	/// Use Skill
	/// </summary>
	public void UseSkill()
	{
		// StartCoroutine runs PlayerSkill up to its first yield right away, so _skillObject is
		// already set when this returns and a second call is blocked.
		if (_skillObject == null && SkillInfos != null && MyCharacterManager.Instance != null)
		{
			// The character ID selects the skill entry, and out-of-range IDs fall back to the last
			// one: with 3 entries, ID 5 uses index 2. The sprite still receives the raw ID.
			int nTypeIndex = MyCharacterManager.Instance.m_nID;
			if (SkillUI != null)
			{
				SkillUI.ShowSprite(nTypeIndex);
			}
			if (SkillInfos.Length > nTypeIndex)
			{
				// Started by name so RemoveSkill can stop it with StopCoroutine("PlayerSkill").
				StartCoroutine("PlayerSkill" , nTypeIndex);
			}
			else if (SkillInfos.Length > 0)
			{
				StartCoroutine("PlayerSkill", SkillInfos.Length -1);
			}
		}
	}

	/// <summary>
	/// check Skill
	/// </summary>
	public bool CheckSkill()
	{
		if (_skillObject != null)
		{
			return true;
		}		
		return false;
	}
	
	/// <summary>
	/// Remove skill
	/// </summary>
	public void RemoveSkill()
	{
		if (CheckSkill())
		{
			// Stopping the coroutine skips the line that clears isNeverDie, so it is cleared here.
			StopCoroutine("PlayerSkill");
			Destroy(_skillObject);
			if (_clonePlayer != null)
			{
				_clonePlayer.isNeverDie = false;
			}
		}
	}
	
	/// <summary>
	/// player Skill setting
	/// </summary>
	public IEnumerator PlayerSkill(int _index)
	{
		// Sets isNeverDie, spawns the skill prefab and holds until that object is destroyed. With
		// a null prefab the wait loop ends at once and the flag is cleared.
		if (_clonePlayer != null)
		{	
			// notting Damage
			_clonePlayer.isNeverDie = true;
			
			//create Skill
			if (SkillInfos[_index].SkillPrefab != null)
			{
				_skillObject = Instantiate(SkillInfos[_index].SkillPrefab, transform.position, _clonePlayer.transform.rotation) as GameObject;
				// Parenting to the controller makes the skill follow the player's movement.
				if (SkillInfos[_index].isChild)
				{
					_skillObject.transform.parent = transform;
				}
			}
			
			// remove skill
			while(_skillObject != null)
			{
				yield return null;
			}
			
			_clonePlayer.isNeverDie = false;
		}		
		yield return null;
	}
	#endregion
	
	/// <summary>
	/// remove player 
	/// </summary>
	public void RemovePlayer()
	{
		if (isCreate)
		{
			StartCoroutine("DelayRemovePlayer");
		}
	}
	/// <summary>
	/// remove player 
	/// </summary>
	public IEnumerator DelayRemovePlayer()
	{
		// Cleared before the first yield, so further RemovePlayer calls during the wait do not
		// start a second wait.
		isCreate = false;
		// Uses UnityEngine.Object's bool conversion, so it loops until the player object is
		// destroyed; only then is the revival check triggered.
		while(_clonePlayer)
		{
			
			yield return null;
		}
		
		if (NewGameManager.Instance != null)
		{	
			NewGameManager.Instance.CheckRevival();
		}
	}
	
	/// <summary>
	/// player Clear Animation
	/// </summary>
	public IEnumerator ClearAnimation(float _delay)
	{
		// After the delay, attaches the clear effect to the player, sets isNeverDie, plays the
		// clear animation and waits for it to finish, then deactivates the player. _clonePlayer
		// stays non-null after deactivation, so the update methods keep running.
		if (_clonePlayer != null)
		{
			yield return new WaitForSeconds(_delay);
			
			if (ClearEffect != null)
			{
				GameObject _objClear = (GameObject)Instantiate(ClearEffect, _clonePlayer.transform.position, _clonePlayer.transform.rotation);
				_objClear.transform.parent = _clonePlayer.transform;
			}
			
			_clonePlayer.isNeverDie = true;
			if (_clonePlayer.animation != null && _clonePlayer.animation.enabled && !string.IsNullOrEmpty(m_strClearAnimation))
			{
				_clonePlayer.animation.Play(m_strClearAnimation);
				
				while(_clonePlayer.animation.isPlaying)
				{									
					yield return null;
				}
			}
			
			_clonePlayer.gameObject.SetActive(false);
		}
		yield return null;
	}
	
	#region Touch Control
	public void MovePlayerControl(GameObject _target)
	{
		if (_target == null)
		{
			return;
		}
				
		// The target is this controller's own GameObject; the player moves with it as a child.
		m_trsControlTarget = _target.transform;
		if (_isMoveTurn)
		{
			return;
		}
		
		if (Input.touchCount > 0)
		{
			//move range
			float __dwTouchY = Input.GetTouch(0).position.y;
			// The touch Y is clamped: with a height of 1920 and a limit of 0.5, a touch at Y 1500
			// becomes 960. The Began check below therefore passes for touches anywhere on screen.
			if (__dwTouchY >= m_dwHeight * m_dwTouchLimit)
			{
				Debug.Log("devuser MoveStart1: " + __dwTouchY);
				__dwTouchY = m_dwHeight * m_dwTouchLimit;
				Debug.Log("devuser MoveStart2: " + __dwTouchY);
			}
			
			// Screen Y is flipped against the camera's pixel height before conversion, and the
			// world Y of the result is later used as the movement Z axis.
			m_vTempPosition = MainCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, MainCamera.pixelHeight - __dwTouchY, MainCamera.transform.position.z));	
			//move			
			if (__dwTouchY <= m_dwHeight * m_dwTouchLimit)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					// moveStart
					_isPlayerMove = true;
					
					m_vStartPosition = _target.transform.position;
					
					m_dwStartTouchX = m_vTempPosition.x;
					m_dwStartTouchZ = m_vTempPosition.y;
					
					m_vMovePosition = m_vStartPosition;
					
					_dwTmpDeltaPosition = m_vTempPosition.x;
					
					Debug.Log("MoveStart!!");
				}
			}
						
			if (_isPlayerMove)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
				{
					// move
					m_vMovePosition =  new Vector3(m_vStartPosition.x + (m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate, 
						m_trsControlTarget.position.y, 
						m_vStartPosition.z + (m_vTempPosition.y - m_dwStartTouchZ) * m_dwMoveRate);
				
					// Check Delta Position
					_dwDeltaPosition = m_vTempPosition.x - _dwTmpDeltaPosition;
					_dwTmpDeltaPosition = m_vTempPosition.x;			
				}
				
				if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
				{
					// moveEnd
					_isPlayerMove = false;					
					
					// Move Turn
					if (_dwDeltaPosition > 10)
					{
						TurnSetting(_target, true, 1);
					}
					else if (_dwDeltaPosition < -10)
					{					
						TurnSetting(_target, true, -1);
					}
					else
					{
						TurnSetting(_target, false, 0);
					}
					
					m_vMovePosition = m_trsControlTarget.position;
					
					Debug.Log("MoveEnd!!");
				}
			}			
		}
		else
		{
			_isPlayerMove = false;	
		}
		
		// Clamping runs every Update, even when there is no touch.
		if (m_vMovePosition.z > m_dwLimitMoveMaxZ)
		{
			m_vMovePosition.z = m_dwLimitMoveMaxZ;
		}
		else if (m_vMovePosition.z < m_dwLimitMoveMinZ)
		{
			m_vMovePosition.z = m_dwLimitMoveMinZ;
		}
		
		if (m_vMovePosition.x < -m_dwLimitMoveSize)
		{	
			m_vMovePosition.x = -m_dwLimitMoveSize;
		}
		else if (m_vMovePosition.x > m_dwLimitMoveSize)
		{
			m_vMovePosition.x = m_dwLimitMoveSize;
		}
	}
	
	public void MovePlayer(GameObject _target)
	{
		if (_target == null || m_trsControlTarget == null)
		{
			return;
		}
							
		if (!_isMoveTurn)
		{
			if (m_bTiltFighter)
			{	//Tilt
				// When the target is more than 1 unit from the goal on X, it eases toward a ±30
				// degree roll about Z; within 1 unit, or with no active touch, it eases back to
				// zero.
				if (m_trsControlTarget.position.x - m_vMovePosition.x > 1.0f)
				{
					iTween.RotateUpdate(_target, Vector3.forward * 30.0f, 1.5f);
				}	
				else if (m_trsControlTarget.position.x - m_vMovePosition.x < - 1.0f)
				{
					iTween.RotateUpdate(_target, Vector3.back * 30.0f, 1.5f);				
				}
				else 
				{	//not tilt
					if (_target.transform.localRotation.eulerAngles != Vector3.zero)
					{
						iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
					}
				}
				
				if (!_isPlayerMove)
				{	//not Move Touch
					if (_target.transform.localRotation.eulerAngles != Vector3.zero)
					{
						iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
					}
				}
			}
			
			if (_isPlayerMove)
			{	// Move Touch?
				// With the default speed of 10 units per step, this reaches nearby goals in a
				// single FixedUpdate.
				_target.transform.position = Vector3.MoveTowards(_target.transform.position, m_vMovePosition, m_dwControlSpeed);
			}
		}
		else
		{
			TurnPlayer(_target, _nDirect);
		}
		
		
	}
	
	/// <summary>
	/// Resets the hop clock and anchors both start and goal at the current position, so the next
	/// move starts from where the finger was released.
	/// </summary>
	void TurnSetting(GameObject _target, bool _bStart, int _nDir)
	{
		
		_isMoveTurn = _bStart;
		_nDirect = _nDir;
		_dwTurnTime = 0.0f;
		
		m_vStartPosition =  _target.transform.position;
		m_vMovePosition = m_vStartPosition;	
	}
	
	float _dwTurnTime;
	public void TurnPlayer(GameObject _target, int _direct)
	{
		// Uses fixedDeltaTime because this runs from FixedUpdate.
		_dwTurnTime += Time.fixedDeltaTime;
		
		if (_dwTurnTime >= 0.5f)
		{
			_dwTurnTime = 0.5f;
		}
		// t is capped at 0.5 s. PingPong(t*4, 1) rises 0→1 by 0.25 s and falls back to 0 at 0.5 s,
		// giving up to 30 units of lift. The X offset t×200×direction is clamped, so at t 0.1 it
		// would be 20 but is cut to 4.
		float _dwTimePingpong = Mathf.PingPong(_dwTurnTime * 4, 1);
		Vector3 _vPosition = m_vStartPosition + Vector3.right * _dwTurnTime * 200 * _direct + Vector3.up * _dwTimePingpong * 30;
		
		Debug.Log("Start Position : " + m_vStartPosition + ", Pinpong Test : " + _dwTimePingpong + ", Move Position : " + _vPosition);
		
		if (_vPosition.x < -m_dwLimitMoveSize)
		{
			_vPosition.x = -m_dwLimitMoveSize;
		}
		else if (_vPosition.x > m_dwLimitMoveSize)
		{
			_vPosition.x = m_dwLimitMoveSize;
		}
		
		iTween.MoveUpdate(_target, _vPosition, 0.6f);				
				
		// On the first call of a hop, clears any iTween on the target and starts one full roll
		// opposite to the direction; iTween's RotateBy amount counts whole turns. TurnEnd is
		// called on this object when the roll finishes, and _bTurnStart blocks repeats.
		if (!_bTurnStart)
		{			
			_dwTurnTime = 0.0f;
			
			if (_target.GetComponent<iTween>() != null)
			{
				Destroy(_target.GetComponent<iTween>());			
			}
			
			Hashtable args = new Hashtable();
			args.Add("amount", Vector3.forward * 1.0f *(-_direct));
			args.Add("time", 0.6f);
			args.Add("easetype", iTween.EaseType.linear);
			args.Add("oncomplete", "TurnEnd");
			args.Add("oncompletetarget", this.gameObject);
			args.Add("oncompleteparams", _target);			
			iTween.RotateBy(_target, args);	
			
			
			if (m_audioTurnSound != null && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlayEffectSound(m_audioTurnSound, false);
			}
			
			_bTurnStart = true;
		}
	}
	
	/// <summary>
	/// The iTween completion callback: clears the hop flags, restores the starting height and
	/// re-anchors start and goal at the landing point. _isPlayerMove is set so MovePlayer resumes
	/// moving toward the goal.
	/// </summary>
	void TurnEnd(GameObject _target)
	{
		_isMoveTurn = false;
		_isPlayerMove = true;
		_bTurnStart = false;
		_nDirect = 0;
		
		Vector3 _position = _target.transform.position;
		_position.y = m_vStartPosition.y;
		
		_target.transform.position = _position;
		
		m_vStartPosition =  _position;
		m_vMovePosition = m_vStartPosition;		
	}
	bool _bTurnStart;
	#endregion

	/// <summary>
	/// Serializable so the SkillInfos array can be edited in the Inspector; isChild decides whether
	/// the spawned skill is parented to the controller.
	/// </summary>
	[System.Serializable]
	public class SkillInfo
	{
		public string Name;
		public bool isChild;
		public GameObject SkillPrefab;
	}
}
