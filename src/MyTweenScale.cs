/*
 * Scales this object with an NGUI TweenScale and returns it to the local scale it had in Awake.
 * Every enable snaps it back to that scale, and Scale tweens it to a target. When the tween
 * finishes, its callback sets isAction and, if m_bHide is set, deactivates the object.
 */
using UnityEngine;

public class MyTweenScale : MonoBehaviour
{
    public Vector3 m_vScale;

    public float m_dwDuration;

    public bool m_bHide;

    private Vector3 m_vOriginScale;

    private TweenScale _tween;

    private bool m_bActionEnd = false;
    public bool isAction
    {
        get { return m_bActionEnd; }
    }



    void Awake()
    {
        m_vOriginScale = transform.localScale;
    }

    public void Scale()
    {
        Scale(m_vScale);
    }

    public void Scale(Vector3 _vScale)
    {
        gameObject.SetActive(true);

        m_bActionEnd = false;

        _tween = TweenScale.Begin(gameObject, m_dwDuration, _vScale);
        _tween.eventReceiver = gameObject;
        _tween.callWhenFinished = "ScaleActionEnd";
    }

    public void ScaleActionEnd()
    {
        m_bActionEnd = true;

        // After a hide here, the next enable restores the original scale.
        if (m_bHide)
        {
            gameObject.SetActive(false);
        }
    }

    public void Reset(bool bTween)
    {
        if (bTween == false)
        {
            transform.localScale = m_vOriginScale;
        }
        else
        {
            Scale(m_vOriginScale);
        }
    }

    void OnEnable()
    {
        Reset(false);
    }
}
