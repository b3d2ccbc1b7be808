/*
 * Steers the player's fighter from touch or mouse drags, keeps it inside a symmetric x range, and
 * turns a quick flick into a sideways hop with a full roll. Update runs MovePlayerControl, which
 * turns the pointer into a world-space target (m_vMovePosition) and a per-frame drag delta.
 * FixedUpdate runs MovePlayer, which tilts this object and moves it toward that target. When a
 * release is fast enough, TurnSetting raises _isMoveTurn, input reading stops, and TurnPlayer
 * drives the hop each physics step until iTween calls TurnEnd. Before any of this, Update waits
 * m_dwVeiwDelay seconds, swaps cameras and asks GameManager to start the stage.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
    // Characteristic
    public static float g_dwLimitMoveSize = 55.0f;

    // Single link to avoid duplicates.
    public static Controller instance;

    // Control Type
    public eControlType m_eSubControlType = eControlType.NonFollowInput;

    /// <summary>
    /// Read only on the mouse path in offset mode, where it also drives z from the pointer's world
    /// y.
    /// </summary>
    public bool isAllMove;

    /// <summary>
    /// Largest distance MoveTowards covers per physics step; Start adds ability bonuses to it.
    /// </summary>
    public float m_dwControlSpeed = 1.0f;
    /// <summary>
    /// Half-width of the allowed x range; drag targets and hop positions are both clamped to
    /// [-limit, +limit].
    /// </summary>
    public float m_dwLimitMoveSize = 4.0f;
    public float m_dwCameraMoveRate = 1.0f;
    public float m_dwSuperNitroDelay = 1.0f;

    // Bool Check Variable
    public bool m_bEnable = true;
    public bool m_bTiltFighter = true;

    // Users Fighter
    public GameObject m_objPlayer = null;

    // Main Camera
    public Camera MainCamera = null;
    public Camera SubCamera = null;
    public float m_dwVeiwDelay = 0.0f;

    // Turn Sond
    public AudioClip m_audioTurnSound = null;

    // Method
    // Inner
    private Transform m_trsControlTarget = null;
    /// <summary>
    /// Pointer position in world space, recomputed every input frame.
    /// </summary>
    private Vector3 m_vTempPosition = Vector3.zero;
    private Vector3 m_vMovePosition = Vector3.zero;
    /// <summary>
    /// Anchor taken at a press or at a turn; TurnPlayer offsets from it and TurnEnd restores its y.
    /// </summary>
    private Vector3 m_vStartPosition = Vector3.zero;

    private float m_dwStartTouchX = 0.0f;
    private float m_dwStartTouchZ = 0.0f;
    private float m_dwViewDelayTemp = 0.0f;

    // Move Wait Area
    public float m_dwTouchLimit = 0.5f;
    private bool m_bTurnOnCamera = false;
    private float m_dwHeight = 0;

    /// <summary>
    /// True from an accepted press until release; MovePlayer moves only while it is set.
    /// </summary>
    private bool _isPlayerMove = false;
    /// <summary>
    /// Set by TurnSetting; while true, input is ignored and MovePlayer runs TurnPlayer instead.
    /// </summary>
    private bool _isMoveTurn = false;
    private int _nDirect = 0;
    /// <summary>
    /// Pointer x of the previous moving frame; _dwDeltaPosition holds the last per-frame change,
    /// and its value at release decides a flick.
    /// </summary>
    private float _dwTmpDeltaPosition = 0;
    private float _dwDeltaPosition = 0;
    /// <summary>
    /// Latch so the roll tween and sound start once per turn.
    /// </summary>
    private bool _bTurnStart = false;
    private float _dwTurnTime = 0;

    // Move Rate Value
    private float m_dwMoveRate = 1.0f;
    /// <summary>
    /// Presets chosen by index in ChangeMoveRate, so the index must be 0 to 7.
    /// </summary>
    private float[] m_dwMoveRates = { 1.0f, 1.2f, 1.4f, 1.6f, 1.8f, 2.0f, 2.5f, 3.0f };

    // ==================================================

    // Process Function
    void Awake()
    {
        // Call Control
        instance = this;

        // Init
        if (m_dwTouchLimit > 1.0f)
        {
            m_dwTouchLimit = 1.0f;
        }

        // Control stays off until something sets m_bEnable; in this class only CreatePlayer does,
        // and only after a crash.
        m_bEnable = false;
        GlobalDefine.GameInit();

        // Limit Size Limit
        g_dwLimitMoveSize = m_dwLimitMoveSize;
    }

    void Start()
    {
        // Screen height is read once here for the touch-region test.
        m_dwHeight = Screen.height;
        m_vStartPosition = transform.position;
        m_vMovePosition = transform.position;

        // 데이터 매니저가 있을때의 처리 ( 이하 속도 부분에서 AbilityIndex 3 - > 1 로 변경 )
        if (DataManager.Instance != null)
        {
            // Adds the ControlSpeed ability and the character ability at index 1 to the inspector
            // speed.
            m_dwControlSpeed += (DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.ControlSpeed) + 
                                    MyCharacterManager.getAbilities[1]);
        }

        // MOVE RATE VALUE CHECK
        if (PlayerPrefs.HasKey("MoveRateValue"))
        {
            // A saved rate replaces the default 1.0; any stored float is taken, not just a preset.
            SetMoveRate(PlayerPrefs.GetFloat("MoveRateValue"));
        }

        CreatePlayer();
    }

    void Update()
    {
        // Without a GameManager, neither camera start nor movement runs.
        if (GameManager.Instance == null)
        {
            return;
        }

        if (!GameManager.Instance.GetGameOverState())
        {
            if (!m_bEnable)
            {
                return;
            }


            // 카메라가 켜지지 않은 상태에서 카메라를 짱박는 부분
            if (!m_bTurnOnCamera)
            {
                // The delay only counts while control is enabled and the game is not over, because
                // of the returns above.
                m_dwViewDelayTemp += Time.deltaTime;

                if (m_dwViewDelayTemp > m_dwVeiwDelay)
                {
                    // Turn On
                    m_bTurnOnCamera = true;

                    // Camera On
                    MainCamera.enabled = true;
                    // m_bTurnOnCamera stops this block from repeating, and SubCamera is cleared
                    // after the swap.
                    SubCamera.enabled = false;

                    // Start App ( Stage Start )
                    GameManager.Instance.GameStart();

                    // S Nitro
                    GameManager.Instance.Invoke("SuperNitroCheck", m_dwSuperNitroDelay);

                    // Destroy
                    SubCamera = null;
                }
            }

            if (!GameManager.Instance.Pause)
            {
                // Input is read in Update because press and release events last one frame; the
                // physics step only applies the result.
                MovePlayerControl(this.gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        // Game Over Check
        if (!GameManager.Instance.GetGameOverState())
        {
            // Enable Game Control
            if (!m_bEnable)
            {
                return;
            }

            if (!GameManager.Instance.Pause)
            {
                MovePlayer(this.gameObject);
            }
        }
    }

    // 무브 레이트 값을 바꾼다.
    void ChangeMoveRate(int _index)
    {
        // Change Move Rate Value
        SetMoveRate(m_dwMoveRates[_index]);
    }

    void SetMoveRate(float _rate)
    {
        m_dwMoveRate = _rate;
    }

    #region GAME

    // Create Fighter Handle
    public void CreatePlayer()
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        Debug.Log("Create Fighter!!!!");
        // After a crash, control is switched back on and the flag cleared before the new fighter
        // spawns.
        if (Ani_Player.g_bCrash)
        {
            m_bEnable = true;
            GlobalDefine.g_bGameControl = true;
            Ani_Player.g_bCrash = false;
        }
        if (GameManager.Instance.GetAssassineUsed)
        {
            GameManager.Instance.SpeedRepair();
            GameManager.Instance.AssassineSound();
        }

        // Create Fighter Handling ( Stage Handler )
        GameObject obj = Instantiate(m_objPlayer, this.transform.position, Quaternion.identity) as GameObject;
        // Parenting makes the fighter ride along as this object is moved and tilted.
        obj.transform.parent = this.transform;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }


    // Get Parameter
    public bool CameraState
    {
        get
        {
            return m_bTurnOnCamera;
        }
    }

    #endregion

    #region Move Handler

    // Move Controller
    public void MovePlayerControl(GameObject _target)
    {
        if (_target == null)
        {
            return;
        }

        // MovePlayer returns until this has been cached once.
        m_trsControlTarget = _target.transform;

        // Turn Check
        if (_isMoveTurn)
        {
            return;
        }

        #region Phone Check
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The touch ray's point at a distance of camera height minus target height lands at
            // the target's height when the camera looks straight down.
            if (Input.touchCount > 0)
            {
                // 인풋한곳을 처리하는 부분
                m_vTempPosition = MainCamera.ScreenPointToRay(Input.GetTouch(0).position).GetPoint(MainCamera.transform.position.y - m_trsControlTarget.position.y);

                // Touch Check Limit
                if (Input.GetTouch(0).position.y <= m_dwHeight * m_dwTouchLimit)
                {
                    // Move Start
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // Only a press inside the lower region starts a drag, but a started drag
                        // keeps working anywhere on screen.
                        _isPlayerMove = true;
                        m_vStartPosition = _target.transform.position;

                        // 스타트했을때의 자리를 잡고
                        m_dwStartTouchX = m_vTempPosition.x;
                        m_vMovePosition = m_vStartPosition;

                        _dwTmpDeltaPosition = m_vTempPosition.x;
                        Debug.Log("MoveStart!!");
                    }
                }
                // End
                if (_isPlayerMove)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        if (m_eSubControlType == eControlType.NonFollowInput)
                        {
                            m_vMovePosition = new Vector3(m_vTempPosition.x,
                                                          m_trsControlTarget.position.y,
                                                          m_trsControlTarget.position.z);
                        }
                        else
                        {
                            // Offset mode example: start x 0, press at world x 10, pointer now at
                            // 13, rate 1.4 gives target x 0 + 3 × 1.4 = 4.2.
                            m_vMovePosition = new Vector3(m_vStartPosition.x + (m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate,
                                                          m_trsControlTarget.position.y,
                                                          m_trsControlTarget.position.z);
                        }
                        // Updated only on Moved or Stationary frames, so at release it holds the
                        // last frame's motion.
                        _dwDeltaPosition = m_vTempPosition.x - _dwTmpDeltaPosition;
                        _dwTmpDeltaPosition = m_vTempPosition.x;
                    }
                    if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                    {
                        _isPlayerMove = false;
                        // A finger moving from x 5 to 17 in the last frame gives delta 12 > 10, so
                        // the result is a turn with direction +1; touch uses 10 units, mouse uses
                        // 1.
                        if (_dwDeltaPosition > 10.0f)
                        {
                            TurnSetting(_target, true, 1);
                        }
                        else if (_dwDeltaPosition < -10.0f)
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
                // With no touch at all the drag just ends, without the flick test.
                _isPlayerMove = false;
            }
        }
        #endregion

        #region Computer Check
        else
        {
            // Mouse path converts with ScreenToWorldPoint, using the camera's z as depth.
            m_vTempPosition = MainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, MainCamera.transform.position.z));

            // Touch Check Limit
            if ((Input.mousePosition.y <= m_dwHeight * m_dwTouchLimit) && Input.GetMouseButtonDown(0))
            {
                Debug.LogError("Mouse Down==================================");
                _isPlayerMove = true;
                m_vStartPosition = _target.transform.position;
                m_dwStartTouchX = m_vTempPosition.x;
                // Stores the pointer's world y, which isAllMove maps onto z.
                m_dwStartTouchZ = m_vTempPosition.y;
                if (m_eSubControlType == eControlType.NonFollowInput)
                {
                    m_vMovePosition = m_vStartPosition;
                }
                _dwTmpDeltaPosition = m_vTempPosition.x;
            }
            if (_isPlayerMove)
            {
                // The target and delta change only on frames where the mouse moved, so resting
                // before release keeps the last moving delta.
                if ((Input.GetAxis("Mouse X") < 0.0f) || (Input.GetAxis("Mouse X") > 0.0f))
                {
                    if (m_eSubControlType == eControlType.NonFollowInput)
                    {
                        m_vMovePosition = new Vector3(m_vTempPosition.x,
                                                     m_trsControlTarget.position.y,
                                                     m_trsControlTarget.position.z);
                    }
                    else
                    {
                        if (!isAllMove)
                        {
                            m_vMovePosition = new Vector3(m_vStartPosition.x + (m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate,
                                                          m_trsControlTarget.position.y,
                                                          m_trsControlTarget.position.z);

                        }
                        else
                        {
                            // Same x formula, and the pointer's y offset since the press, times
                            // the rate, is added to the start z.
                            m_vMovePosition = new Vector3(m_vStartPosition.x + (m_vTempPosition.x - m_dwStartTouchX) * m_dwMoveRate,
                                                          m_trsControlTarget.position.y,
                                                          m_vStartPosition.z + (m_vTempPosition.y - m_dwStartTouchZ) * m_dwMoveRate);


                        }
                    }
                    _dwDeltaPosition = m_vTempPosition.x - _dwTmpDeltaPosition;
                    _dwTmpDeltaPosition = m_vTempPosition.x;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    _isPlayerMove = false;
                    if (_dwDeltaPosition > 1.0f)
                    {
                        TurnSetting(_target, true, 1);
                    }
                    else if (_dwDeltaPosition < -1.0f)
                    {
                        TurnSetting(_target, true, -1);
                    }
                    else
                    {
                        TurnSetting(_target, false, 0);
                    }
                    m_vMovePosition = m_trsControlTarget.position;
                }
            }
        }

        // Example: limit 4 and target x 6.3 become 4; -5 becomes -4.
        if (m_vMovePosition.x < -m_dwLimitMoveSize)
        {
            m_vMovePosition.x = -m_dwLimitMoveSize;
        }
        else if (m_vMovePosition.x > m_dwLimitMoveSize)
        {
            m_vMovePosition.x = m_dwLimitMoveSize;
        }

        #endregion
    }


    //Move Fighter
    public void MovePlayer(GameObject _target)
    {
        // m_trsControlTarget stays null until MovePlayerControl has run once.
        if (_target == null || m_trsControlTarget == null)
        {
            return;
        }

        // 현재는 곱셈이 왼쪽 오른쪽에서 처리되서 여기선 곱하지 않음
        if (!_isMoveTurn)
        {
            // Rotation Test ( 좌우 이동 부분의 몸체가 휜다. )
            // 비행기 부드럽게 하는 부분
            if (m_bTiltFighter)
            {
                // Banks 30° around the forward axis when the target is more than one unit away in
                // x and levels otherwise; RotateUpdate eases toward these absolute angles each
                // step.
                if (m_trsControlTarget.position.x - m_vMovePosition.x > 1.0f)
                {
                    iTween.RotateUpdate(_target, Vector3.forward * 30.0f, 1.5f);
                }
                else if (m_trsControlTarget.position.x - m_vMovePosition.x < -1.0f)
                {
                    iTween.RotateUpdate(_target, Vector3.back * 30.0f, 1.5f);
                }
                else
                {
                    if (_target.transform.localRotation.eulerAngles != Vector3.zero)
                    {
                        iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
                    }
                }

                // Without an active drag the object is always eased back to level.
                if (!_isPlayerMove)
                {
                    if (_target.transform.localRotation.eulerAngles != Vector3.zero)
                    {
                        iTween.RotateUpdate(_target, Vector3.zero, 2.0f);
                    }
                }
            }


            // 터치하고 있을 때, 무브한다.
            if (_isPlayerMove)
            {
                // Moves at most m_dwControlSpeed per step toward a clamped target, so drags keep x
                // inside the limit.
                _target.transform.position = Vector3.MoveTowards(_target.transform.position, m_vMovePosition, m_dwControlSpeed);
            }
        }
        else
        {
            Debug.Log("6");
            TurnPlayer(_target, _nDirect);
        }
    }

    /// <summary>
    /// Called on every release: with _bStart false it only clears turn state. In both cases the
    /// anchor and target reset to the current position, so no drift is left over.
    /// </summary>
    void TurnSetting(GameObject _target, bool _bStart, int _nDir)
    {
        _isMoveTurn = _bStart;
        _nDirect = _nDir;
        _dwTurnTime = 0;
        m_vStartPosition = _target.transform.position;
        m_vMovePosition = m_vStartPosition;
    }

    public void TurnPlayer(GameObject _target, int _direct)
    {
        // Turn time advances one physics step per call and is capped at 0.5 s.
        _dwTurnTime += Time.fixedDeltaTime;

        if (_dwTurnTime >= 0.5f)
        {
            _dwTurnTime = 0.5f;
        }

        // PingPong(t × 4, 1) rises from 0 to 1 by t = 0.25 and is back at 0 by 0.5. At t = 0.1
        // this gives a lift of 0.4 × 30 = 12 and a sideways offset of 20 × direction.
        float pingpong = Mathf.PingPong(_dwTurnTime * 4, 1);
        Vector3 vTemp = m_vStartPosition + Vector3.right * _dwTurnTime * 200.0f * _direct + Vector3.up * pingpong * 30.0f;
        Debug.Log("Start Position : " + m_vStartPosition + ", Pinpong Test : " + pingpong + ", Move Position : " + vTemp);

        // LIMIT CHECK
        if (vTemp.x < -m_dwLimitMoveSize)
        {
            vTemp.x = -m_dwLimitMoveSize;
        }
        else if (vTemp.x > m_dwLimitMoveSize)
        {
            vTemp.x = m_dwLimitMoveSize;
        }

        // MoveUpdate eases toward the newly computed hop point each step; the x clamp above keeps
        // it inside the limit.
        iTween.MoveUpdate(_target, vTemp, 0.6f);

        // The first call resets the clock, removes an iTween component already on the target, and
        // starts the roll. iTween's RotateBy amount counts whole turns, so this is one full roll
        // against the turn direction over 0.6 s.
        if (!_bTurnStart)
        {
            _dwTurnTime = 0;
            if (_target.GetComponent<iTween>() != null)
            {
                Destroy(_target.GetComponent<iTween>());
            }

            // On completion iTween sends TurnEnd to this object with the fighter as its argument.
            iTween.RotateBy(_target, iTween.Hash(
                "amount", Vector3.forward * 1.0f * (-_direct),
                "time", 0.6f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "TurnEnd",
                "oncompletetarget", gameObject,
                "oncompleteparams", _target
                ));
            if (m_audioTurnSound != null)
            {
                SoundManager.Instance.PlayEffectSound(m_audioTurnSound, false);
            }
            _bTurnStart = true;
        }
    }
    /// <summary>
    /// Called by iTween when the roll rotation completes; input is taken again from the next press,
    /// and y snaps to the height saved before the roll, undoing any leftover lift.
    /// </summary>
    void TurnEnd(GameObject _target)
    {
        _isMoveTurn = false;
        // Clearing _isPlayerMove keeps MovePlayer from moving until a new press; the post-roll
        // position is stored just below.
        _isPlayerMove = false;
        // Clearing the latch and direction lets the next release start a new turn.
        _bTurnStart = false;
        _nDirect = 0;

        Vector3 vTemp = _target.transform.position;
        vTemp.y = m_vStartPosition.y;
        _target.transform.position = vTemp;
        // The levelled position becomes the new anchor and target.
        m_vStartPosition = vTemp;
        m_vMovePosition = m_vStartPosition;
    }
    #endregion

    /// <summary>
    /// The static reference is cleared when this object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        // destroy instance
        instance = null;
    }
}
