/*
 * Moves a boss or summoned enemy along one of its serialized movement patterns. MoveStart stores
 * the starting local position and rotation and picks a pattern; SetCurves loads that pattern's
 * curves, rotation and delay and arms Update. After the delay, each frame adds the three position
 * curves, evaluated at elapsed play time, to the start position. It also rotates either at a fixed
 * speed about one axis or to curve-driven Euler offsets. isReverse sets the sign on X movement and
 * the Y rotation curve: true keeps it, false negates it.
 */
using UnityEngine;
using System.Collections.Generic;


public class BossEnemy : EnemyInfo
{
    #region Class Struct
    [System.Serializable]
    public class MovePattern
    {
        public MoveCurve Curve;
        public RotationInfo Rotation;
        public float Delay;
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
        public bool isRotation;
        public RotationAxis Axis;
        public float Value;
        public float Speed;
        public MoveCurve CurveValue;
    }
    #endregion

    private float m_dwTmp = 0;
    private float m_dwPlayTime = 0;

    private Vector3 m_vOriginPosition;
    private Vector3 m_vOriginRotation;
    private MoveCurve m_Curve;
    private RotationInfo m_Rotation;
    private float m_dwDelay;

    private bool m_bStart = false;
    private float m_dwTotalAngle = 0;
    private float m_dwAngle = 0;

    private Vector3 m_vAxis = Vector3.forward;
    private int m_nReverse = 1;

    public bool isReverse = false;

    public bool isDestroy = false;

    public List<MovePattern> m_Patterns;
    public enum RotationAxis
    {
        X,
        Y,
        Z,
        Curve
    }

    public void MoveStart()
    {
        Debug.Log("Boss Enemy Move Start()");
        m_nReverse = (isReverse) ? 1 : -1;
        m_vOriginPosition = transform.localPosition;
        m_vOriginRotation = transform.rotation.eulerAngles;

        if (m_Patterns != null && m_Patterns.Count > 0)
        {
            // Takes the first value returned by MyUtils.SRandomNumbers over 0 and the pattern
            // count as the pattern index.
            var PatternNum = MyUtils.SRandomNumbers(0, m_Patterns.Count, 1)[0];
            SetCurves(m_Patterns[PatternNum]);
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
                case RotationAxis.X:
                    m_vAxis = Vector3.right;
                    break;
                case RotationAxis.Y:
                    m_vAxis = Vector3.up;
                    break;
                case RotationAxis.Z:
                    m_vAxis = Vector3.forward;
                    break;
                case RotationAxis.Curve:
                    // The Curve axis leaves m_vAxis unused; Update sets the rotation from
                    // CurveValue instead.
                    m_vAxis = Vector3.zero;
                    break;
            }
        }
        m_dwTmp = 0;
        m_dwPlayTime = 0;
        // Resets both timers so a newly set pattern starts with its full delay.
        m_bStart = true;
    }
    
    void Update()
    {
        if (m_bStart)
        {
            
            // m_dwTmp gathers frame time until it passes Delay, and the frame that crosses it
            // still doesn't move: with Delay 1 and 0.4 s frames, motion starts on the fourth
            // frame.
            if (m_dwTmp > m_dwDelay)
            {
                m_dwPlayTime += Time.deltaTime;
                // Update Position
                this.transform.localPosition = m_vOriginPosition + new Vector3(
                            m_Curve.curveX.Evaluate(m_dwPlayTime) * m_nReverse,
                            m_Curve.curveY.Evaluate(m_dwPlayTime),
                            m_Curve.curveZ.Evaluate(m_dwPlayTime));

                // With isDestroy set, the object removes itself once play time is past the last
                // key of all three curves; each curve needs at least one key here.
                if(isDestroy &&
                    m_Curve.curveX.keys[m_Curve.curveX.keys.Length -1].time < m_dwPlayTime &&
                    m_Curve.curveY.keys[m_Curve.curveY.keys.Length - 1].time < m_dwPlayTime &&
                    m_Curve.curveZ.keys[m_Curve.curveZ.keys.Length - 1].time < m_dwPlayTime)
                {
                    Destroy(gameObject);
                }

                // Update Rotation
                if (m_Rotation.isRotation)
                {
                    if (m_Rotation.Axis != RotationAxis.Curve)
                    {
                        // Speed is in degrees per second: Speed 90 with a 0.02 s frame turns 1.8
                        // degrees, and m_dwTotalAngle keeps the running sum.
                        m_dwAngle = (Time.deltaTime * m_Rotation.Speed);
                        m_dwTotalAngle += m_dwAngle;
                        transform.Rotate(m_vAxis, m_dwAngle);
                    }
                    else
                    {
						// The curve's Euler values are added to the starting rotation each frame
						// rather than accumulated, with the Y value signed by m_nReverse.
						transform.rotation = Quaternion.Euler(m_vOriginRotation + new Vector3(m_Rotation.CurveValue.curveX.Evaluate(m_dwPlayTime),
                                        m_Rotation.CurveValue.curveY.Evaluate(m_dwPlayTime) * m_nReverse,
                                        m_Rotation.CurveValue.curveZ.Evaluate(m_dwPlayTime)));	
                    }
                }
            }
            else
                m_dwTmp += Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        m_Curve = null;
    }
}
