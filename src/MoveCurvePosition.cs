/*
 * Moves its object by adding three curve values, evaluated at elapsed play time, to the local
 * position it had at Start, and can also spin it about one axis. Motion begins only after
 * SetCurves is called or m_bAuto is set, and only once the start delay has passed. With isDestroy
 * on, once play time passes the last key of all three curves, it destroys the object or sends
 * DestroyEventName.
 */
using UnityEngine;

[AddComponentMenu("MyScripts/Tween/MoveCurve")]
public class MoveCurvePosition : MoveBase
{
    public MoveBase.MoveCurve m_Curve;
    public MoveBase.RotationInfo m_Rotation;

    public float m_dwDelay = 0.0f;
    public bool m_bAuto = false;

    /// <summary>
    /// Accumulates waiting time until it exceeds m_dwDelay.
    /// </summary>
    private float m_dwTmp;
    private float m_dwPlayTime = 0.0f;
    private Vector3 m_vOriginPosition;
    private bool m_bStart = false;

    private float m_dwTotalAngle = 0.0f;
    private float m_dwAngle;
    private Vector3 m_vAxis = Vector3.forward;

    // Use this for initialization
    void Start()
    {
        // Curves are offsets from this point; for an origin (1,0,0) and curve values (0,2,0), the
        // object sits at (1,2,0).
        m_vOriginPosition = transform.localPosition;

        if (m_bAuto)
        {
            m_bStart = true;
        }
    }

    public void SetCurves(MoveBase.MoveCurve _curve, MoveBase.RotationInfo _rotation, float _delay)
    {
        m_Curve = _curve;
        m_Rotation = _rotation;
        m_dwDelay = _delay;

        if (m_Rotation != null)
        {
            switch (m_Rotation.Axis)
            {
                case MoveBase.RotationAxis.X:
                    m_vAxis = Vector3.right;
                    break;
                case MoveBase.RotationAxis.Y:
                    m_vAxis = Vector3.up;
                    break;
                case MoveBase.RotationAxis.Z:
                    m_vAxis = Vector3.forward;
                    break;
                // Any other value keeps the previous axis, forward by default.
                default:
                    break;
            }
        }

        m_bStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bStart)
        {
            // The comparison is strict: with delay 0, the first frame only adds deltaTime to
            // m_dwTmp, and movement starts on the next frame.
            if (m_dwTmp > m_dwDelay)
            {
                m_dwPlayTime += Time.deltaTime;
                transform.localPosition = m_vOriginPosition + new Vector3(
                    m_Curve.curveX.Evaluate(m_dwPlayTime),
                    m_Curve.curveY.Evaluate(m_dwPlayTime),
                    m_Curve.curveZ.Evaluate(m_dwPlayTime));

                if(isDestroy)
                {
                    // Each of the three curves needs at least one key, and play time must strictly
                    // exceed every curve's last key time.
                    if ((m_Curve.curveX.keys[m_Curve.curveX.keys.Length - 1].time < m_dwPlayTime) &&
                        (m_Curve.curveY.keys[m_Curve.curveY.keys.Length - 1].time < m_dwPlayTime) &&
                        (m_Curve.curveZ.keys[m_Curve.curveZ.keys.Length - 1].time < m_dwPlayTime))
                    {
                        if (string.IsNullOrEmpty(DestroyEventName))
                        {
                            Destroy(gameObject);
                        }
                        else
                        {
                            gameObject.SendMessage(DestroyEventName);
                        }
                    }
                }
                //회전 적용
                if (m_Rotation.isRotation)
                {
                    // Transform.Rotate takes degrees, so Speed is degrees per second; Speed 90
                    // over a 0.5 second frame turns 45 degrees.
                    m_dwAngle = Time.deltaTime * m_Rotation.Speed;
                    m_dwTotalAngle += m_dwAngle;
                    transform.Rotate(m_vAxis, m_dwAngle);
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
}
