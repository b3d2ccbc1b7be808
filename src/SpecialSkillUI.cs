/*
 * Shows a localized skill banner for a set time. ShowSprite activates it and tweens it in, a
 * delayed HideSprite tweens it out, and EventEnd deactivates the object only when no show is
 * pending.
 */
using UnityEngine;

public class SpecialSkillUI : MonoBehaviour {

    public string[] m_strSpriteNames;
    public bool m_bEvent = false;
    public float m_dwHideDelay = 2.0f;

    public void ShowSprite( int _id )
    {
        gameObject.SetActive(true);

        // An id at or beyond the array length keeps the current sprite but still shows the banner.
        if( m_strSpriteNames != null && m_strSpriteNames.Length > _id ) 
        {
            GetComponent<UISprite>().spriteName =
                Localization.instance.Get(m_strSpriteNames[_id]);
        }

        if (GetComponent<TweenPosition>() != null)
        {
            GetComponent<TweenPosition>().Play(true);
        }

        m_bEvent = true;

        Invoke("HideSprite", m_dwHideDelay);
    
    }
    public void HideSprite()
    {
        if (GetComponent<TweenPosition>() != null)
        {
            GetComponent<TweenPosition>().Play(false);
        }

        m_bEvent = false;
    }

    public void EventEnd()
    {
        gameObject.SetActive(m_bEvent);

        if (!m_bEvent && GetComponent<TweenPosition>() != null)
        {
            GetComponent<TweenPosition>().Reset();
        }
    }
}
