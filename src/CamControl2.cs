/*
 * Orbits the parent pivot from drags and zooms the camera's local z from pinch or scroll, each
 * frame. Input sets orbitSpeedX, orbitSpeedY and zoomSpeed, and Update then applies and decays
 * them. A drag starts on any press while UICamera.lastHit has a collider. m_bTargetRotation is
 * never set in this class, so orbiting and zoom always run. The preset, launch and backup fields
 * are never read here.
 */
using UnityEngine;

public class CamControl2 : MonoBehaviour {
	
	public float rotXSpeedModifier = 0.25f;
	public float rotYSpeedModifier = 0.25f;
	public float zoomSpeedModifier = 5.0f;
	public float minRotX = -20;
	public float maxRotX = 70;
	public float panSpeedModifier = 1.0f;
	private float dist;

	public Vector3[] m_vMovePositions = null;										// Zoom movement when Button click..
	public Vector3[] m_vRotateDegrees = null;										// Zoom rotation when Button click..
	public float[] m_dwZoomSizes = null;											// Zoom size when Button click..
	/// <summary>
	/// Static, so all instances share this value.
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
	
	private Vector3 rot;
	private Vector3 pos;
	private float originDist;
	private float orbitSpeedX = 0f;
	private float orbitSpeedY = 0f;
	private float zoomSpeed = 0f;

	private bool m_bTargetRotation = false;
	private UI_InputEvent m_InputInfo = new UI_InputEvent();
	private bool m_bTouch = false;
	/// <summary>
	/// Cleared only when no finger is down, so a half-released pinch does not turn into a drag.
	/// </summary>
	private bool m_bPinch = false;

	private Vector3 _StartPosition = Vector3.zero;
	private Vector3 _EndPosition = Vector3.zero;
	private Vector2 curDist = Vector2.zero;
	private Vector2 prevDist = Vector2.zero;
	
	private CameraAction m_cameraBackup = null;
	
	// Use this for initialization
	void Start () 
	{
		dist = transform.localPosition.z;
		originDist = dist;
		
		pos = transform.parent.transform.position;
		rot = transform.parent.transform.rotation.eulerAngles;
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
					// Example: touches now 200 px apart that were 180 apart give -(180-200)/500 =
					// 0.04, a zoom toward -15.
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
					// Any collider hit qualifies; no tag is checked.
					if(m_InputInfo.checkState().Equals(eInputState.DOWN))
					{
						m_bTouch = true;
						_StartPosition = m_InputInfo.InputPosition();
					}
					
					if(m_InputInfo.checkState().Equals(eInputState.MOVE) && m_bTouch)
					{
						_EndPosition = m_InputInfo.InputPosition();
						// 10 px right with panSpeedModifier 1 adds 10 degrees of yaw. Advancing
						// _StartPosition keeps each delta incremental.
						orbitSpeedY = (_EndPosition.x - _StartPosition.x) * panSpeedModifier;
						orbitSpeedX = (_EndPosition.y - _StartPosition.y) * -1.0f * panSpeedModifier;
						_StartPosition = _EndPosition;
					}
				}
			}
			// A negative last yaw speed reverses ObjectRotator, a positive one sets it forward,
			// and zero leaves it.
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
			
			// eulerAngles lies in 0..360, so 350 becomes -10 before the pitch clamp.
			if(rotX > 180) rotX -= 360;
			
			Quaternion qHorizontal = Quaternion.Euler(0, rotY, 0) * Quaternion.Euler(0, orbitSpeedY , 0);				
			Quaternion qVertical = Quaternion.Euler(Mathf.Clamp(rotX + orbitSpeedX, minRotX, maxRotX), 0 , 0);
			
			transform.parent.rotation = qHorizontal * qVertical;
			
			// Zoom
			dist += Time.deltaTime * zoomSpeed * 0.01F;
			// Example: zoomSpeed 100 at 0.02 s moves dist 0.02, kept within -32..-15.
			dist = Mathf.Clamp(dist, -32F, -15F);
			transform.localPosition = new Vector3(0, 0, dist);
		}
		// Deterioration
		orbitSpeedX *= 1 - Time.deltaTime * 12;
		orbitSpeedY *= 1 - Time.deltaTime * 3;
		
		if(!m_bTargetRotation)
		{
			zoomSpeed *= 1 - Time.deltaTime * 4;
			zoomSpeed += inputZoom * 500 * zoomSpeedModifier;
		}
	}
}
