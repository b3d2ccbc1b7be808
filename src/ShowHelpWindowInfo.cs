/*
 * Help popup with a title and a description label. When isAutoTween is set, every enable plays all
 * child UITweeners forward. Close runs CloseEvent, which plays them in reverse, waits for all of
 * them, then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowHelpWindowInfo : MonoBehaviour
{
    public UILabel uiTitle = null;
    public UILabel uiDescription = null;

    [SerializeField]
    public bool isAutoTween = false;

    /// <summary>
    /// Filled only on the first StartTween while isAutoTween is true. If it stays null, CloseEvent
    /// hides the window after a single frame.
    /// </summary>
    private UITweener[] _tweens = null;

    void OnEnable()
    {
        StartTween();
    }

    void ResetTween()
    {
        // Rewinds every cached tween and disables it. Nothing happens before the cache is filled.
        if( _tweens != null )
        {
            Debug.Log( "Tween is not null" );
            foreach( var tween in _tweens )
            {
                tween.Reset();
                tween.enabled = false;
            }
        }
    }

    void StartTween()
    {
        if(isAutoTween)
        {
            if (_tweens == null)
            {
                _tweens = GetComponentsInChildren<UITweener>();
            }
            if (_tweens != null)
            {
                foreach (var tween in _tweens)
                {
                    tween.enabled = true;
                    tween.Play( true );
                }
            }
        }
    }

    public void Close()
    {
        // Coroutines cannot start on an inactive object, so closing an already hidden window does
        // nothing.
        if (gameObject.activeSelf)
        {
            StartCoroutine("CloseEvent");
        }
    }

    public IEnumerator CloseEvent()
    {
        if (_tweens != null)
        {
            foreach (var tween in _tweens)
            {
                tween.enabled = true;
                tween.Play( false );
            }
            // Each tween is waited for in turn. Because they all run together, the total wait is
            // about as long as the longest one.
            foreach (var tween in _tweens)
            {
                while (tween.enabled)
                {
                    yield return null;
                }
            }
        }

        yield return null;

        gameObject.SetActive(false);
    }
}
