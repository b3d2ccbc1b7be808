/*
 * Spins this GameObject every frame about one local axis, chosen from m_eAxis in Start. The speed
 * is rotationSpeed degrees per second, scaled by Time.deltaTime, or by RealTime.deltaTime when
 * time scale is ignored. ChangeState pauses the rotation, and ReverseRotation flips it relative to
 * the saved speed.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{ 
	public enum eRotateAxis
	{
		X,
		Y,
		Z,
	}
	
    public eRotateAxis m_eAxis;
    public float rotationSpeed = 10;
	public bool m_bIgnoreTimeScalse;
	
	private bool m_bActive = true;

	private bool m_bSaveSpeed;
	private float SpeedOrigin;

	private Vector3 m_vDirection = Vector3.forward;

	void Start() 
	{ 
		SaveOrigin();
		switch(m_eAxis)
		{
			case eRotateAxis.X: m_vDirection = Vector3.right; break;
			case eRotateAxis.Y: m_vDirection = Vector3.up; break;
			case eRotateAxis.Z: m_vDirection = Vector3.forward; break;
		}
	}

    public void SaveOrigin()
    {
        // Only the first call saves a speed, so a later ChangeSpeed doesn't change the value that
        // ReverseRotation restores.
        if(m_bSaveSpeed == false)
        {
            m_bSaveSpeed = true;
            SpeedOrigin = rotationSpeed;
        }
    }

	public void ChangeState(bool _bActive)
	{
		m_bActive = _bActive;
	}
	
	void Update() 
	{ 
		if(m_bActive == true)
		{
			if(m_bIgnoreTimeScalse == false)
				transform.Rotate( m_vDirection * rotationSpeed * Time.deltaTime ); 
			else
				transform.Rotate( m_vDirection * rotationSpeed * RealTime.deltaTime ); 
		}
	}

	public void ChangeSpeed(float _value)
	{
		rotationSpeed = _value;
	}

	public void ReverseRotation(bool _bChange)
	{
		Debug.Log("aaaa");
		// If this runs before Start, SpeedOrigin is still 0 and the rotation stops.
		if(_bChange)
			rotationSpeed = -SpeedOrigin;
		else
			rotationSpeed = SpeedOrigin;
	}
} 
