/*
 * Moves a boss meteor along one randomly chosen pattern of animation curves, offset from where it
 * stood when MoveStart was called. MoveStart records that position and rotation and picks a
 * pattern, and SetCurves loads its curves, rotation settings and delay and arms Update. Update
 * waits out the delay, then each frame sets the local position from the curves at the elapsed
 * time. When isDestroy is set, it destroys the object once all three curves are past their last
 * key. It also spins the object about a fixed axis or sets its rotation from rotation curves.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossMeteo : MeteoInfo
{
	public enum RotationAxis: int 
	{
		X = 0,
		Y,
		Z,
		Curve,
	}
	
	[System.Serializable]
	public class MoveCurve
	{
		public AnimationCurve curveX;
		public AnimationCurve curveY;
		public AnimationCurve curveZ;
	}
	
	[System.Serializable]
	public class RotationInfo
	{
		public bool isRotation = false;
		public RotationAxis Axis = RotationAxis.X;
		public float Value = 0.0f;
		public float Speed = 0.0f;
		public MoveCurve CurveValue = null;
	}
	
	[System.Serializable]
	public class MovePattern
	{
		public MoveCurve Curve;
		public RotationInfo Rotation;
		public float Delay = 0.0f;
	}
	
	public List<MovePattern> m_Patterns;
	
	public bool isReverse = false;
	public bool isDestroy = false;
	
	float m_dwTmp = 0.0f;
	float m_dwPlayTime = 0.0f;
	
	Vector3 m_vOriginPosition = Vector3.zero;
	Vector3 m_vOriginRotation = Vector3.zero;
	
	MoveCurve m_Curve;
	RotationInfo m_Rotation;
	float m_dwDelay = 0.0f;
	bool m_bStart = false;
	
	float m_dwTotalAngle = 0.0f;
	float m_dwAngle = 0.0f;
	Vector3 m_vAxis = Vector3.forward;
	
	/// <summary>
	/// Multiplies the X position curve and the Y rotation curve; isReverse true gives 1 and false
	/// gives -1.
	/// </summary>
	int m_nReverse = 1;	
	
	#region Boss
	
	public void MoveStart()
	{
		m_nReverse = 1;
	
		if (isReverse)
		{
			m_nReverse = 1;
		}
		else 
		{
			m_nReverse = -1;
		}
		
		m_vOriginPosition = this.transform.localPosition;
		m_vOriginRotation = this.transform.rotation.eulerAngles;
		
		if (m_Patterns != null && m_Patterns.Count > 0)
		{
			// The first returned index picks the pattern.
			var _nIndexs = MyUtils.SRandomNumbers(0, m_Patterns.Count, 1);
		
			SetCurves(m_Patterns[_nIndexs[0]]);
		}
	}
	
	public void SetCurves(MovePattern _pattern)
	{
		m_Curve = _pattern.Curve;
		m_Rotation = _pattern.Rotation;
		
		m_dwDelay = _pattern.Delay;
		
		if (m_Rotation != null)
		{		
			switch (m_Rotation.Axis)
			{
			case RotationAxis.X :
				m_vAxis = Vector3.right;
				break;
			case RotationAxis.Y :
				m_vAxis = Vector3.up;
				break;
			case RotationAxis.Z :
				m_vAxis = Vector3.forward;
				break;
			case RotationAxis.Curve :
				// No fixed axis is needed, because Update takes its curve branch for this axis.
				m_vAxis = Vector3.zero;
				break;
				default :
				break;
			}
		}
		
		m_dwTmp = 0.0f;
		m_dwPlayTime = 0.0f;
		
		m_bStart = true;
	}
	
	void Update()
	{
		if (m_bStart)
		{
			// m_dwTmp counts up past the delay first; play time starts afterwards, so the curves
			// are evaluated from zero.
			if (m_dwTmp > m_dwDelay)
			{
				m_dwPlayTime += Time.deltaTime;
				
				this.transform.localPosition = m_vOriginPosition + new Vector3(m_Curve.curveX.Evaluate(m_dwPlayTime) * m_nReverse, 
				                                                               m_Curve.curveY.Evaluate(m_dwPlayTime), 
				                                                               m_Curve.curveZ.Evaluate(m_dwPlayTime));
				
				if (isDestroy)
				{
					// When isDestroy is set, each curve needs at least one key.
					if (m_Curve.curveX.keys[m_Curve.curveX.keys.Length - 1].time < m_dwPlayTime &&
					    m_Curve.curveY.keys[m_Curve.curveY.keys.Length - 1].time < m_dwPlayTime &&
					    m_Curve.curveZ.keys[m_Curve.curveZ.keys.Length - 1].time < m_dwPlayTime)
					{
						Destroy(this.gameObject);
					}
				}
				
				if (m_Rotation.isRotation)
				{
					if (m_Rotation.Axis != RotationAxis.Curve)
					{
						// Speed is in degrees per second, e.g. 90 turns the object a quarter turn
						// each second; the pattern's Rotation must be non-null for Update.
						m_dwAngle = Time.deltaTime * m_Rotation.Speed;
						m_dwTotalAngle += m_dwAngle;

						this.transform.Rotate(m_vAxis, m_dwAngle);
					}
					else 
					{
						this.transform.rotation = Quaternion.Euler(m_vOriginRotation + new Vector3(m_Rotation.CurveValue.curveX.Evaluate(m_dwPlayTime), 
						                                                                           m_Rotation.CurveValue.curveY.Evaluate(m_dwPlayTime) * m_nReverse, 
						                                                                           m_Rotation.CurveValue.curveZ.Evaluate(m_dwPlayTime)));
					}
				}
			}
			else 
			{
				m_dwTmp += Time.deltaTime;
			}
		}
	}
	
	void OnDestroy()
	{
		m_Curve = null;
	}
	
	#endregion
}
