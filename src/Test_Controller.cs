/*
 * Moves this object, which parents the spawned player, sideways from touch or mouse drags, and
 * turns a fast flick into a hop-and-roll turn. Update reads input in MovePlayerControl and writes
 * the target point m_vMovePosition. FixedUpdate's MovePlayer then steps the transform toward that
 * point and tilts the model. While _isMoveTurn is set, input is ignored and TurnPlayer drives the
 * motion until iTween's RotateBy calls TurnEnd, which returns control to the drag.
 */
using UnityEngine;
using System.Collections;

public class Test_Controller : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the most recently awoken controller
	/// while one exists.
	/// </summary>
	public static Test_Controller instance;

	/// <summary>
	/// FollowInput puts the target x at the pointer's x; any other value adds the drag offset,
	/// scaled by m_dwMoveRate, to the position at press time.
	/// </summary>
	public eControlType m_eSubControlType = eControlType.NonFollowInput;
	/// <summary>
	/// Largest distance covered per FixedUpdate step; Start adds ability bonuses to the inspector
	/// value.
	/// </summary>
	public float m_dwControlSpeed = 1.0f;
	/// <summary>
	/// Half-width of the allowed x range; both the drag target and the turn target are clamped to
	/// plus or minus this.
	/// </summary>
	public float m_dwLimitMoveSize = 4.0f;
	public float m_dwCameraMoveRate = 1.0f;
	/// <summary>
	/// Read only in the mouse branch when not following input; it also maps vertical pointer drag
	/// onto world z.
	/// </summary>
	public bool isAllMove = false;


	public bool m_bEnable = true;
	public float m_dwSuperNitroDelay = 1.0f;

	public GameObject m_objPlayer;
	public bool m_bTiltFighter = true;

	public Camera MainCamera;
	/// <summary>
	/// A press must start at or below this fraction of the screen height, counted from the bottom;
	/// Awake caps it at 1.
	/// </summary>
	public float m_dwTouchLimit = 0.5f; 				// 머리와 비행기의 비율 . 화면 밑에서 부터
	public float m_dwVeiwDelay = 0.0f;

	UnityEngine.Vector3 m_vTempPosition = UnityEngine.Vector3.zero;
	UnityEngine.Vector3 m_vMovePosition = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_vStartPosition = UnityEngine.Vector3.zero;
	UnityEngine.Transform m_trsControlTarget;

	float m_dwStartTouchX = 0.0f;
	float m_dwStartTouchZ = 0.0f;
	float m_dwViewDelayTemp;
	bool m_bTurnOnCamera;
	float m_dwHeight = 0.0f;

	/// <summary>
	/// Selectable drag multipliers; the stored "MoveRate" preference is an index into this array.
	/// </summary>
	float[] m_dwMoveRates = new float[]{1.0f, 1.2f, 1.4f, 1.6f, 1.8f, 2.0f, 2.5f, 3.0f};
	float m_dwMoveRate = 1.0f;


	public AudioClip m_audioTurnSound;

	void Awake() {
		instance = this;

		if(m_dwTouchLimit > 1.0f) {
			m_dwTouchLimit = 1.0f;
		}

		// Forced off at startup whatever the inspector says; CreatePlayer turns it back on only
		// after a crash.
		m_bEnable = false;
		
		GlobalDefine.GameInit();

		// Copies the inspector limit into the static field, replacing its default of 55.
		g_dwLimitMoveSize = m_dwLimitMoveSize;
	}

	// Use this for initialization
	void Start () {
		// 화면 쿼드의 사이즈 측정
		m_dwHeight = Screen.height;
		// 처음 위치 설정.
		m_vStartPosition = transform.position;
		m_vMovePosition = transform.position;

		if(DataManager.Instance != null) {
			// Adds the ControlSpeed ability and element 1 of the character abilities to the base
			// speed, e.g. 1 + 0.5 + 0.2 = 1.7.
			m_dwControlSpeed += DataManager.Instance.getAbility(global::BaseAbility.eBaseAbilityType.ControlSpeed) + global::MyCharacterManager.getAbilities[1];
		}

		if(PlayerPrefs.HasKey("MoveRate")) {
			// The saved index must be 0 to 7; any other value makes ChangeMoveRate throw.
			ChangeMoveRate(PlayerPrefs.GetInt("MoveRate"));
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Input is read every rendered frame, but movement is applied on the physics step below.
		MovePlayerControl(this.gameObject);
	}

	void FixedUpdate() {
		MovePlayer(this.gameObject);
	}
	
	private void ChangeMoveRate(int _index) {
		// Index 3 gives a multiplier of 1.6, so a 2-unit drag moves the target 3.2 units.
		m_dwMoveRate = m_dwMoveRates[_index];
	}
	
	public void CreatePlayer() {
		if(GameManager.Instance == null) {
			return;
		}
		Debug.Log ("Create Fighter!!!!");

		// 혹시 추락 이벤트를 했을 경우 다시 일정시간 뒤 재시작.
		if(Ani_Player.g_bCrash == true) {
			// Only after a crash does this re-enable control and clear the crash flag before
			// spawning.
			m_bEnable = true;
			GlobalDefine.g_bGameControl = true;
			Ani_Player.g_bCrash = false;
		}

		if(GameManager.Instance.GetAssassineUsed == true) {
			GameManager.Instance.SpeedRepair();
			GameManager.Instance.AssassineSound();
		}

		// Spawned at this object's position and parented with zero local rotation, so it inherits
		// every move and tilt applied to this object.
		GameObject _objPlayer = Instantiate (m_objPlayer, transform.position, Quaternion.identity) as GameObject;
		_objPlayer.transform.parent = this.transform;
		_objPlayer.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	/// <summary>
	/// Shared state between input, movement and turn code: drag active, turn active, turn direction
	/// (-1, 0 or 1), per-frame x deltas, and turn start and elapsed time.
	/// </summary>
	bool _isPlayerMove = false;
	bool _isMoveTurn = false;
	int _nDirect;
	float _dwTmpDeltaPosition = 0.0f;
	float _dwDeltaPosition = 0.0f;
	bool _bTurnStart = false;
	float _dwTurnTime = 0.0f;


	public bool CameraState {
		get { return m_bTurnOnCamera; }
	}

	// Player Touch Move Control
	public void MovePlayerControl(GameObject _target) {
		if(_target == null)
			return;
		
		// Caches the transform; MovePlayer does nothing until this has been set once.
		m_trsControlTarget = _target.transform;

		// 좌우 회전시 터치 움직임 정지.
		if(_isMoveTurn == true)
			return;


		// On devices, the touch point is taken along the camera ray at a distance of camera y plus
		// target y.
		if( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// Player Move Touch Control
			if(Input.touchCount > 0) {
				// 카메라 안에서 라이에 부딪치게 되는 위치를 구합니다
				m_vTempPosition = MainCamera.ScreenPointToRay(Input.GetTouch(0).position).GetPoint(MainCamera.transform.position.y + m_trsControlTarget.position.y);
				// Only a touch beginning in the bottom band starts a drag; later Moved or Ended
				// phases count from anywhere on screen.
				if(Input.GetTouch(0).position.y <= m_dwHeight * m_dwTouchLimit) {
					if(Input.GetTouch(0).phase == TouchPhase.Began) {
						_isPlayerMove = true;
						m_vStartPosition = _target.transform.position;
						m_dwStartTouchX = m_vTempPosition.x;
						m_vMovePosition = m_vStartPosition;
						_dwTmpDeltaPosition = m_vTempPosition.x;

						UnityEngine.Debug.Log("MoveStart!!");
					}
				}

				if(_isPlayerMove == true) {
					if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary) {
						if(m_eSubControlType == eControlType.FollowInput) {
							m_vMovePosition = new Vector3(m_vTempPosition.x, m_trsControlTarget.position.y, m_trsControlTarget.position.z);
						} else {
							// Example: start x 0, touch began at 2 and is now at 5, rate 1.4, so
							// the target is 0 + 3 × 1.4 = 4.2, which the clamp below cuts to 4.
							m_vMovePosition = new Vector3(m_vStartPosition.x + ((m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate), m_trsControlTarget.position.y, m_trsControlTarget.position.z);
						}
						// Keeps only the most recent frame's x change; its value at release
						// decides whether a turn fires.
						_dwDeltaPosition = m_vTempPosition.x - _dwTmpDeltaPosition;
						_dwTmpDeltaPosition = m_vTempPosition.x;
					}
					
					if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
						_isPlayerMove = false;

						// Touch needs a last-frame swing beyond 10 units to start a turn, while
						// the mouse branch needs only 1.
						if(_dwDeltaPosition > 10.0f) {
							TurnSetting(_target, true, 1);
						} else if(_dwDeltaPosition < -10.0f) {
							TurnSetting(_target, true, -1);
						} else {
							TurnSetting(_target, false, 0);
						}

						// Resetting the target to the current position stops any further drift
						// toward the old point.
						m_vMovePosition = m_trsControlTarget.position;

						UnityEngine.Debug.Log("MoveEnd!!");
					}
				}
			} else {
				// Lifting all fingers without an Ended phase just drops the drag, with no turn.
				_isPlayerMove = false;
			}
		} else {
			// 카메라 안에서 라이에 부딪치게 되는 위치를 구합니다
			m_vTempPosition = MainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, MainCamera.transform.position.z));

			// The mouse point is converted with camera z as depth before the same bottom-band
			// test.
			if(Input.mousePosition.y <= m_dwHeight * m_dwTouchLimit) {
				if(Input.GetMouseButtonDown (0) == true) {
					_isPlayerMove = true;
					m_vStartPosition = _target.transform.position;
					m_dwStartTouchX = m_vTempPosition.x;
					m_dwStartTouchZ = m_vTempPosition.y;

					// In the non-follow mode the target is not reset at press, so the previous
					// target stays until the first held frame.
					if(m_eSubControlType == eControlType.FollowInput) {
						m_vMovePosition = m_vStartPosition;
					}

					_dwTmpDeltaPosition = m_vTempPosition.x;
				}
			}

			if(_isPlayerMove == true) {
				if(Input.GetMouseButton(0) == true) {
					if(m_eSubControlType == eControlType.FollowInput) {
						m_vMovePosition = new Vector3(m_vTempPosition.x, m_trsControlTarget.position.y, m_trsControlTarget.position.z);
					} else {
						if(isAllMove == false) {
							m_vMovePosition = new Vector3(m_vStartPosition.x + ((m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate), m_trsControlTarget.position.y, m_trsControlTarget.position.z);
						} else {
							// Screen-up drag maps to world z, e.g. start z 0, pointer y moved 2,
							// rate 1 gives z 2.
							m_vMovePosition = new Vector3(m_vStartPosition.x + ((m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate), m_trsControlTarget.position.y, m_vStartPosition.z + ((m_vTempPosition.y - m_dwStartTouchZ) * m_dwMoveRate));
						}
					}
					_dwDeltaPosition = m_vTempPosition.x - _dwTmpDeltaPosition;
					_dwTmpDeltaPosition = m_vTempPosition.x;
				}

				if(Input.GetMouseButtonUp(0) == true) {
					_isPlayerMove = false;
					UnityEngine.Debug.Log("Input Delta Position : " + _dwDeltaPosition);

					if(_dwDeltaPosition > 1.0f) {
						TurnSetting(_target, true, 1);
					} else if(_dwDeltaPosition < -1.0f) {
						TurnSetting(_target, true, -1);
					} else {
						TurnSetting(_target, false, 0);
					}

					m_vMovePosition = m_trsControlTarget.position;
				}
			}
		}


		
		// 게임의 힘을 위한 임시 리미트
		if(m_vMovePosition.x < -m_dwLimitMoveSize) {
			// Clamps x to plus or minus the limit: with limit 4, a target of -6 becomes -4.
			m_vMovePosition.x = -m_dwLimitMoveSize;
		} else if(m_vMovePosition.x > m_dwLimitMoveSize) {
			m_vMovePosition.x = m_dwLimitMoveSize;
		}
	}

	public void MovePlayer(GameObject _target) {
		if(_target == null || m_trsControlTarget == null) {
			return;
		}

		if(_isMoveTurn == false) {
			if(m_bTiltFighter == true) {
				// Tilts toward the side being moved to once the target is more than 1 unit away in
				// x.
				if(m_trsControlTarget.position.x - m_vMovePosition.x > 1.0f) {
					iTween.RotateUpdate(_target, Vector3.forward * 30.0f, 1.5f);
				} else if(m_trsControlTarget.position.x - m_vMovePosition.x < -1.0f) {
					iTween.RotateUpdate(_target, Vector3.back * 30.0f, 1.5f);
				} else {
					if(_target.transform.localRotation.eulerAngles != Vector3.zero) {
						// Standard Rotation
						iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
					}
				}

				if(_isPlayerMove == true) {

				} else {
					// Whenever no drag is active, the model eases back to level.
					if(_target.transform.localRotation.eulerAngles != Vector3.zero) {
						// Standard Rotation
						iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
					}
				}
			}
			
			if(_isPlayerMove == true) {
				// Step size is not scaled by time; speed 1 at 50 fixed steps per second covers up
				// to 50 units a second.
				_target.transform.position = Vector3.MoveTowards(_target.transform.position, m_vMovePosition, m_dwControlSpeed);
			}
		} else {
			Debug.Log("6");
			// During a turn, TurnPlayer replaces all drag movement.
			TurnPlayer(_target, _nDirect);
		}
	}
	
	private void TurnSetting(GameObject _target, bool _bStart, int _nDir) {
		// Called with false, this only resets the start and target to the current position.
		_isMoveTurn = _bStart;
		_nDirect = _nDir;
		_dwTurnTime = 0.0f;

		m_vStartPosition = _target.transform.position;
		m_vMovePosition = m_vStartPosition;
	}

	public void TurnPlayer(GameObject _target, int _direct) {
		// Elapsed time is capped at 0.5, so the sideways offset stops growing after half a second.
		_dwTurnTime += Time.fixedDeltaTime;

		if(_dwTurnTime >= 0.5f) {
			_dwTurnTime = 0.5f;
		}

		// Hop height: at t = 0.125 PingPong gives 0.5 (15 up), at 0.25 it gives 1 (30 up), and at
		// 0.5 it gives 0 (back down). Sideways offset at 0.5 is 100 × direction before clamping.
		float _dwPointPongTest = Mathf.PingPong(_dwTurnTime * 4, 1.0f);
		Vector3 _vMovePosition = m_vStartPosition + (Vector3.right * _dwTurnTime * 200 * _direct) + (Vector3.up * _dwPointPongTest * 30.0f);

		UnityEngine.Debug.Log("Start Position : " + m_vStartPosition + ", Pinpong Test : " + _dwPointPongTest + ", Move Position : " + _vMovePosition);
		
		// 게임의 힘을 위한 임시 리미트
		if(_vMovePosition.x < -m_dwLimitMoveSize) {
			_vMovePosition.x = -m_dwLimitMoveSize;
		} else if(_vMovePosition.x > m_dwLimitMoveSize) {
			_vMovePosition.x = m_dwLimitMoveSize;
		}
		// Re-issued each physics step, easing toward the newly clamped target over 0.6 seconds.
		iTween.MoveUpdate(_target, _vMovePosition, 0.6f);

		// Runs once per turn: it resets the timer after the first increment, removes any running
		// iTween, starts the roll and plays the sound.
		if(_bTurnStart == false) {
			_dwTurnTime = 0.0f;
			if(_target.GetComponent<iTween>() != null) {
				Destroy(_target.GetComponent<iTween>());
			}
			Hashtable _hsTemp = new Hashtable();
			// iTween's RotateBy amount is in full revolutions, so this is one roll about z against
			// the turn direction.
			_hsTemp.Add("amount", Vector3.forward * 1.0f * -_direct);
			_hsTemp.Add("time", 0.6f);
			_hsTemp.Add("easetype", iTween.EaseType.easeInBounce);
			// Called on this object with the target as its argument once the 0.6 second roll
			// finishes; this ends the turn.
			_hsTemp.Add("oncomplete", "TurnEnd");
			_hsTemp.Add("oncompletetarget", this.gameObject);
			_hsTemp.Add("oncompleteparams", _target);
			iTween.RotateBy(_target, _hsTemp);

			// 効果音
			if(SoundManager.Instance != null && m_audioTurnSound != null) {
				SoundManager.Instance.PlayEffectSound(m_audioTurnSound, false);
			}
			
			_bTurnStart = true;
		}
	}

	private void TurnEnd(GameObject _target) {
		_isMoveTurn = false;
		// Leaves drag mode on with the target equal to the current position, so movement resumes
		// without a jump.
		_isPlayerMove = true;
		_bTurnStart = false;
		_nDirect = 0;

		Vector3 _vPointPosition = _target.transform.position;
		// Drops the object back to the start height, discarding any hop left over.
		_vPointPosition.y = m_vStartPosition.y;
		_target.transform.position = _vPointPosition;

		m_vStartPosition = _vPointPosition;
		m_vMovePosition = m_vStartPosition;
	}

	static public float g_dwLimitMoveSize = 55.0f;

	void OnDestroy () {
		instance = null;
	}
}
