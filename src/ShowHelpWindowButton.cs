/*
 * Fills a shared ShowHelpWindowInfo with localized title and description text and shows it.
 * isPressType picks the mode. In press mode, holding shows the window and releasing closes it
 * through the tweened Close. In click mode, OnClick only opens it. Each handler returns at once in
 * the other mode.
 */
using UnityEngine;

public class ShowHelpWindowButton : MonoBehaviour
{
    public ShowHelpWindowInfo _Window = null;

    /// <summary>
    /// These are Localization keys, not display text. Both are looked up each time the window
    /// opens.
    /// </summary>
    public string strTitle = "";
    public string strDescription = "";

    public bool isPressType = false;

    public void OnPress( bool _press )
    {
        if( !isPressType )
            return;

        if(_Window)
        {
            if(_press)
            {
                if( _Window.uiTitle != null)
                {
                    _Window.uiTitle.text = Localization.instance.Get(strTitle);
                }
                if( _Window.uiDescription != null)
                {
                    _Window.uiDescription.text = Localization.instance.Get(strDescription);
                }

                _Window.gameObject.SetActive( true );
            }
            else
            {
                // Releasing calls Close, which plays the window's tweens in reverse before hiding
                // it.
                _Window.Close();
            }
        }
    }

    public void OnClick()
    {
        if( isPressType )
            return;

        if (_Window)
        {
            if (_Window.uiTitle != null)
            {
                _Window.uiTitle.text = Localization.instance.Get(strTitle);
            }
            if (_Window.uiDescription != null)
            {
                _Window.uiDescription.text = Localization.instance.Get(strDescription);
            }

            _Window.gameObject.SetActive(true);
        }
    }
}
