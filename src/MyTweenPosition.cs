/*
 * Moves this object with an NGUI TweenPosition and returns it to the local position it had in
 * Awake. Every enable snaps it back to that origin, and Move tweens it to a target. When the tween
 * finishes, its callback sets isAction and, if m_bHide is set, deactivates the object.
 */
using UnityEngine;

public class MyTweenPosition : MonoBehaviour
{
    public Vector3 m_vPosition;

    public float m_dwDuration;

    public bool m_bHide;

    private Vector3 m_vOriginPosition;

    private TweenPosition _tween;

    private bool m_bActionEnd = false;
    public bool isAction
    {
        get { return m_bActionEnd; }
    }



    void Awake()
    {
        m_vOriginPosition = transform.localPosition;
    }

    public void Move()
    {
        Move(m_vPosition);
    }

    public void Move(Vector3 _vPosition)
    {
        gameObject.SetActive(true);

        m_bActionEnd = false;

        _tween = TweenPosition.Begin(gameObject, m_dwDuration, _vPosition);
        _tween.eventReceiver = gameObject;
        _tween.callWhenFinished = "PositionActionEnd";
    }

    public void PositionActionEnd()
    {
        m_bActionEnd = true;

        // After a hide here, the next enable snaps the object back to its origin.
        if (m_bHide)
        {
            gameObject.SetActive(false);
        }
    }

    public void Reset(bool bTween)
    {
        if (bTween == false)
        {
            transform.localPosition = m_vOriginPosition;
        }
        else
        {
            Move(m_vOriginPosition);
        }
    }

    void OnEnable()
    {
        Reset(false);
    }
}
