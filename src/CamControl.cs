/*
 * Drives an orbit camera whose parent is the pivot. Update turns drags into yaw and pitch of the
 * parent, and pinch or scroll into the camera's local z, with every speed decaying each frame.
 * RotationTarget, RotationChange and RotationAtHangarItem hand the pose to iTween by setting
 * m_bTargetRotation, which stops Update from writing the transforms. RotationCamera tweens back to
 * the pose saved at that point and clears the flag in RotateOn. StartRotation runs a launch chain
 * through iTween and NGUI completion callbacks (CameraShake, then GoGameScene, then MoveScene),
 * and MoveScene invokes the caller's action once.
 */
using UnityEngine;
using System;

/// <summary>
/// Snapshot of a pose: the pivot parent's _Position and _Rotation in Euler degrees, and _Zoom as
/// the camera's local z.
/// </summary>
[System.Serializable]
public class CameraAction
{
	public float _Zoom = 0.0f;
	public Vector3 _Position = Vector3.zero;
	public Vector3 _Rotation = Vector3.zero;
}


public class CamControl : MonoBehaviour {
	
	public float rotXSpeedModifier = 0.25f;
	public float rotYSpeedModifier = 0.25f;
	public float zoomSpeedModifier = 5.0f;
	public float minRotX = -20;
	public float maxRotX = 70;
	public float panSpeedModifier = 1.0f;
	private float dist;

	/// <summary>
	/// The three preset arrays are read at the same index g_nViewNum, but the wrap uses only
	/// m_vMovePositions.Length, so the other two must be at least that long.
	/// </summary>
	public Vector3[] m_vMovePositions = null;										// Zoom movement when Button click..
	public Vector3[] m_vRotateDegrees = null;										// Zoom rotation when Button click..
	public float[] m_dwZoomSizes = null;											// Zoom size when Button click..
	/// <summary>
	/// Static, so every instance shares the chosen view index.
	/// </summary>
	public static int g_nViewNum = 0;												// View Count when Button click..

	public Vector3 m_vStartRotate;													// Start Zoom Rotation..
	public float m_dwStartRotateSpeed = 1.0f;										// Zoom Rotation Speed..
	public ObjectMove[] m_objStartMoveObject = null;								// Object Move..(Dood, or other.. etc)
	public float m_dwStartZoomSize;													// Start Zoom Size..

	public Vector3 m_vShakeSize = Vector3.one;										// Flying Shake Size..
	public float m_dwShakeDuration = 1.0f;											// Flying Shake Duration..

	public Vector3[] m_vFightMoveAt = null;											// Last Fight position move at..
	public float m_dwFighterMoveSpeed = 1.0f;										// Last Fight move speed..
	public iTween.EaseType m_eFighterMoveType;										// Fighter Move Ease Type..
	public float m_dwFighterMoveDelay = 0.0f;											// Flighter Move Delay..
	
	/// <summary>
	/// Pivot position, rotation and zoom saved when target mode begins, and restored by
	/// RotationCamera.
	/// </summary>
	private Vector3 rot;
	private Vector3 pos;
	private float originDist;
	private float orbitSpeedX = 0f;
	private float orbitSpeedY = 0f;
	private float zoomSpeed = 0f;

	/// <summary>
	/// True while iTween owns the pose; Update then leaves the transforms and zoomSpeed untouched.
	/// </summary>
	private bool m_bTargetRotation = false;
	private UI_InputEvent m_InputInfo = new UI_InputEvent();
	private bool m_bTouch = false;
	/// <summary>
	/// Set when a second finger lands and cleared only when no finger is down, so lifting one
	/// finger of a pinch does not start a drag.
	/// </summary>
	private bool m_bPinch = false;

	private Vector3 _StartPosition = Vector3.zero;
	private Vector3 _EndPosition = Vector3.zero;
	private Vector2 curDist = Vector2.zero;
	private Vector2 prevDist = Vector2.zero;
	
	/// <summary>
	/// Holds the pose from before the first item close-up; it is null when none is pending.
	/// </summary>
	private CameraAction m_cameraBackup = null;

	public CameraAction GetBackup
	{
		get
		{
			return m_cameraBackup;
		}
	}


	void Awake()
	{
	}


	// Use this for initialization
	void Start () 
	{		
		dist = transform.localPosition.z;
		originDist = dist;
		
		pos = transform.parent.position;
		rot = transform.parent.rotation.eulerAngles;
		Debug.Log("dist : " + dist + ", Parent rot : " + rot);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float inputZoom = Input.GetAxis("Mouse ScrollWheel");
		
		if( Input.touchCount >= 2 /*Multi Touch 모바일*/)
		{
			if(Input.GetTouch(1).phase == TouchPhase.Began)
				m_bPinch = true;
			
			if(m_bPinch)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					curDist = (Input.GetTouch(0).position - Input.GetTouch(1).position);
					// The distance one frame ago is rebuilt from each touch's deltaPosition.
					// Example: touches now 200 px apart that were 180 apart give -(180-200)/500 =
					// 0.04, so spreading the fingers zooms like scrolling up.
					prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					inputZoom = (((prevDist.magnitude - curDist.magnitude) * -1)/500.0F);
				}
			}
			Debug.Log("Pinch : " + inputZoom);
		}
		else
		{
			if(Input.touchCount == 0)
				m_bPinch = false;

			if(!m_bPinch)
			{
				if(UICamera.lastHit.collider != null)
				{
					// A drag only starts on a press over a collider tagged ControlPanel.
					if(m_InputInfo.checkState().Equals(eInputState.DOWN) && UICamera.lastHit.collider.tag.Equals("ControlPanel"))
					{
						m_bTouch = true;
						_StartPosition = m_InputInfo.InputPosition();
					}
					
					if(m_InputInfo.checkState().Equals(eInputState.MOVE) && UICamera.lastHit.collider.tag.Equals("ControlPanel") && m_bTouch)
					{
						_EndPosition = m_InputInfo.InputPosition();
						// Each move event turns the pixel delta since the last event into degrees.
						// For example, 10 px right with panSpeedModifier 1 adds 10 degrees of yaw,
						// and upward motion lowers pitch.
						orbitSpeedY = (_EndPosition.x - _StartPosition.x) * panSpeedModifier;
						orbitSpeedX = (_EndPosition.y - _StartPosition.y) * -1.0f * panSpeedModifier;
						_StartPosition = _EndPosition;
					}
				}
			}
			// The release check runs even during a pinch; the sign of the last yaw speed picks the
			// ObjectRotator direction, and zero leaves it unchanged.
			if(m_InputInfo.checkState().Equals(eInputState.UP))
			{
				Debug.Log("X : " + orbitSpeedX + ", Y : " + orbitSpeedY);
				
				if(orbitSpeedY < 0)
				{
					transform.parent.GetComponent<ObjectRotator>().ReverseRotation(true);
				}
				else if(orbitSpeedY > 0)
				{
					transform.parent.GetComponent<ObjectRotator>().ReverseRotation(false);
				}
				m_bTouch = false;
			}
		}
		
		// Orbit parent
		if (!m_bTargetRotation)
		{
			   float rotX = transform.rotation.eulerAngles.x;
				float rotY = transform.rotation.eulerAngles.y;
				
				// eulerAngles lies in 0..360; mapping 350 to -10 lets the clamp to
				// minRotX..maxRotX handle negative pitch.
				if(rotX > 180) rotX -= 360;
				
				Quaternion qHorizontal = Quaternion.Euler(0, rotY, 0) * Quaternion.Euler(0, orbitSpeedY , 0);				
				Quaternion qVertical = Quaternion.Euler(Mathf.Clamp(rotX + orbitSpeedX, minRotX, maxRotX), 0 , 0);
				
				transform.parent.rotation = qHorizontal * qVertical;
				
				// Zoom
				dist += Time.deltaTime * zoomSpeed * 0.01F;
				// Example: zoomSpeed 100 at 0.02 s per frame moves dist 0.02 toward -15, and dist
				// never leaves -32..-15.
				dist = Mathf.Clamp(dist, -32F, -15F);
				transform.localPosition = new Vector3(0, 0, dist);
		}
		// Deterioration
		orbitSpeedX *= 1 - Time.deltaTime * 12;
		orbitSpeedY *= 1 - Time.deltaTime * 3;
		
		if(!m_bTargetRotation)
		{
			// Example: inputZoom 0.04 with modifier 5 adds 100.
			zoomSpeed *= 1 - Time.deltaTime * 4;
			zoomSpeed += inputZoom * 500 * zoomSpeedModifier;
		}
	}

	public bool GetRotateState()
	{
		return m_bTargetRotation;
	}

	// Rotation Target
	public void RotationTarget()
	{
		// The free pose is saved only on leaving free mode, so stepping through several views
		// still returns to where orbiting stopped.
		if(!m_bTargetRotation)
		{
			originDist = dist;
			
			pos = transform.parent.transform.position;
			rot = transform.parent.transform.rotation.eulerAngles;
			transform.parent.GetComponent<ObjectRotator>().enabled = false;
		}
		
		zoomSpeed = 0f;
		
		// All three tweens take 2 s, and the camera ends at local (0,0,zoom), which drops any x or
		// y offset.
		iTween.RotateTo(transform.parent.gameObject, iTween.Hash("rotation", m_vRotateDegrees[g_nViewNum], "isLocal", true, "time", 2.0f));
		iTween.MoveTo(transform.parent.gameObject, iTween.Hash("position", m_vMovePositions[g_nViewNum], "isLocal", true, "time", 2.0f));
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.forward * m_dwZoomSizes[g_nViewNum], "isLocal", true, "time", 2.0f));
		
		m_bTargetRotation = true;
	}
	
	public void RotationAtHangarItem(Vector3 _vMove, Vector3 _vRot, float _dwZoom)
	{
		if(!m_bTargetRotation)
		{
			originDist = dist;
			
			pos = transform.parent.transform.position;
			rot = transform.parent.transform.rotation.eulerAngles;
			transform.parent.GetComponent<ObjectRotator>().enabled = false;
		}
	
		// The backup is taken only once, so a second close-up before restoring keeps the first
		// pose.
		if(m_cameraBackup == null)
		{
			m_cameraBackup = new CameraAction();
			Debug.Log("sagasgfasdf : " + transform.parent );
			m_cameraBackup._Position = transform.parent.transform.position;
			m_cameraBackup._Rotation = transform.parent.transform.rotation.eulerAngles;
			m_cameraBackup._Zoom = transform.localPosition.z;
		}
		
		zoomSpeed = 0f;
		
		iTween.RotateTo(transform.parent.gameObject, iTween.Hash("rotation", _vRot, "isLocal", true, "time", 2.0f));
		iTween.MoveTo(transform.parent.gameObject, iTween.Hash("position", _vMove, "isLocal", true, "time", 2.0f));
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.forward * _dwZoom, "isLocal", true, "time", 2.0f));
		
		m_bTargetRotation = true;
	}
	
	public void RestoreAtHangarItem()
	{
		// m_bTargetRotation stays set here, so free orbit resumes only after RotationCamera
		// reaches RotateOn.
		if(m_cameraBackup != null)
		{
			iTween.RotateTo(transform.parent.gameObject, iTween.Hash("rotation", m_cameraBackup._Rotation, "isLocal", false, "time", 2.0f));
			iTween.MoveTo(transform.parent.gameObject, iTween.Hash("position", m_cameraBackup._Position, "isLocal", false, "time", 2.0f));
			iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.forward * m_cameraBackup._Zoom, "isLocal", true, "time", 2.0f));

			m_cameraBackup = null;
		}
	}

	// Rotation Camera
	public void RotationCamera()
	{
		iTween.Stop(gameObject);
		zoomSpeed = 0f;
	
		// These overloads take no isLocal flag. Only the zoom tween's completion calls RotateOn.
		iTween.RotateTo(transform.parent.gameObject, rot, 2.0f);
		iTween.MoveTo(transform.parent.gameObject, pos, 2.0f);
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.forward * originDist, "isLocal", true, "time", 2.0f, "oncomplete", "RotateOn", "oncompletetarget", gameObject));
	}
	
	private void RotateOn()
	{		
		zoomSpeed = 0f;
		// Setting dist to the restored z makes the next Update write the same local z, so the
		// camera does not jump.
		dist = originDist;
		
		m_bTargetRotation = false;
		transform.parent.GetComponent<ObjectRotator>().enabled = true;
	}
	
	public void RotationChange(int n)
	{
		// With 3 views, 2+1 wraps to 0 and 0-1 wraps to 2; any value past the end becomes 0.
		int nMax = m_vMovePositions.Length;
		g_nViewNum += n;
		
		if(g_nViewNum < 0)
		{
			g_nViewNum = nMax - 1;
		}
		else if(g_nViewNum > nMax - 1)
		{
			g_nViewNum = 0;
		}
		
		Debug.Log("View Number : " + g_nViewNum + ", Max Count : " + nMax);
		
		RotationTarget();
	}
	
	private System.Action GoSceneCallback = null;
	public void StartRotation(System.Action complete = null)
	{
		GoSceneCallback = complete;
		transform.parent.GetComponent<ObjectRotator>().enabled = false;
		
		if(m_objStartMoveObject != null && m_objStartMoveObject.Length > 0)
		{
			for(int i=0; i< m_objStartMoveObject.Length; i++)
			{
				m_objStartMoveObject[i].MoveObject();
			}
		}
		
		iTween.RotateTo(transform.parent.gameObject, m_vStartRotate, m_dwStartRotateSpeed);
		// The rotation and the zoom both last m_dwStartRotateSpeed seconds, and only the zoom's
		// completion starts CameraShake.
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.forward * m_dwStartZoomSize, "isLocal", true, "time", m_dwStartRotateSpeed, "oncomplete", "CameraShake", "oncompletetarget", gameObject));
		
		m_bTargetRotation = true;
	}
	
	private void CameraShake()
	{
		GameObject _objFighter = GameObject.FindWithTag("Player");
		_objFighter.GetComponent<StartEngine>().EngineStart();
									
		// One point is a plain move, and more points are followed as a path. When the array is
		// null or empty, GoGameScene is never called, so the StartRotation callback never runs.
		if(m_vFightMoveAt != null)
		{
			if(m_vFightMoveAt.Length > 1)
			{
				iTween.MoveTo(_objFighter, iTween.Hash("path", m_vFightMoveAt, "isLocal", true, "time", m_dwFighterMoveSpeed,  "delay", m_dwFighterMoveDelay, "easetype", m_eFighterMoveType, "oncomplete", "GoGameScene", "oncompletetarget", gameObject));
			}
			else if(m_vFightMoveAt.Length == 1)
			{				
				iTween.MoveTo(_objFighter, iTween.Hash("position", m_vFightMoveAt[0], "isLocal", true, "time", m_dwFighterMoveSpeed,  "delay", m_dwFighterMoveDelay, "easetype", m_eFighterMoveType, "oncomplete", "GoGameScene", "oncompletetarget", gameObject));
			}
		}

		iTween.ShakePosition(gameObject.transform.parent.gameObject, iTween.Hash("amount", m_vShakeSize, "time", m_dwShakeDuration, "easetype", iTween.EaseType.linear));
	}
	
	private void GoGameScene()
	{
		Debug.LogError("GoGameScene");

		// Without m_objUICover, MoveScene is never reached; the loading object is optional and
		// only fades in alongside the cover.
		if(StartManager.Instance.m_objUICover != null)
		{
			if(StartManager.Instance.m_objUILoading != null)
			{
				StartManager.Instance.m_objUILoading.SetActive(true);
				TweenAlpha.Begin(StartManager.Instance.m_objUILoading, 0.5f, 1);
			}
			StartManager.Instance.m_objUICover.SetActive(true);
			// The cover fades to alpha 1 over 0.5 s, and when it finishes NGUI calls MoveScene on
			// this object by name.
			TweenAlpha aa = TweenAlpha.Begin(StartManager.Instance.m_objUICover, 0.5f, 1);
			aa.eventReceiver = this.gameObject;
			aa.callWhenFinished = "MoveScene";
		}
	}

	private void MoveScene()
	{
		Debug.LogError("MoveScene");
		// Clearing after the call keeps a repeated finish event from running the action twice.
		if(GoSceneCallback != null)
		{
			GoSceneCallback();
			GoSceneCallback = null;
		}
	}
}
