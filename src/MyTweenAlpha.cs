/*
 * Wraps an NGUI TweenAlpha on this object and tracks whether the latest fade has finished: on
 * completion the tween calls AlphaActionEnd by name, which makes isAction true.
 */
using UnityEngine;

public class MyTweenAlpha : MonoBehaviour
{
    public float m_dwToAlpha;
    public float m_dwFromAlpha;

    public float m_dwDuration;

    private TweenAlpha _tween;

    private bool m_bActionEnd = false;
    public bool isAction
    {
        get { return m_bActionEnd; }
    }



    void Awake()
    {
    }

    public void Fade()
    {
        Fade(m_dwFromAlpha);
    }

    public void Fade(float _dwAlpha)
    {
        gameObject.SetActive(true);        

        m_bActionEnd = false;

        _tween = TweenAlpha.Begin(gameObject, m_dwDuration, _dwAlpha);
        _tween.eventReceiver = gameObject;
        _tween.callWhenFinished = "AlphaActionEnd";
    }

    public void AlphaActionEnd()
    {
        m_bActionEnd = true;
    }

    public void Reset()
    {
        Fade(m_dwToAlpha);
    }

    /// <summary>
    /// Each enable starts a fade toward m_dwToAlpha.
    /// </summary>
    void OnEnable()
    {
        Reset();
    }
}
