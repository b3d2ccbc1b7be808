/*
 * Hides an agreement panel once both agreements are accepted. The two static flags are shared by
 * every instance and set by the toggle callbacks or by a saved PlayerPrefs key. When a
 * LoginManager exists and the system language isn't Korean, the panel destroys itself.
 */
using UnityEngine;

public class MyAgreements : MonoBehaviour {
    public MyToggleButton[] buttons;
    public static bool _isFirst = false;
    public static bool _isSecond = false;
    /// <summary>
    /// Stays false until CheckAllAgreement has run once; the Agreement handlers ignore calls made
    /// before then.
    /// </summary>
    bool ChekState = false;

    void OnEnable()
    {
        CheckAllAgreement();
        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Reset();
        }
    }

    void Start() {
        UICamera mynowCamera = UICamera.current;
        if (mynowCamera != null)
        {
            mynowCamera.allowMultiTouch = false;
        }
		if( LoginManager.Instance != null && Application.systemLanguage != SystemLanguage.Korean  )
		{
			// Destroy takes effect at the end of the frame, so the rest of Start still runs.
			Destroy( this.gameObject );
		}

        if (PlayerPrefs.HasKey("MyAgree"))
        {
            _isFirst = true;
            _isSecond = true;            
        }
        CheckAllAgreement();
	}
	
	private void AgreementFirst(bool _isActivate)
    {
        if (ChekState)
        {
            Debug.Log("AgreementFirst Activate : "+_isActivate);
            _isFirst = _isActivate;
            CheckAllAgreement();
        }
    }

    private void AgreementSecond(bool _isActivate)
    {
        if (ChekState)
        {
            Debug.Log("AgreementSecond Activate : " + _isActivate);
            _isSecond = _isActivate;
            CheckAllAgreement();
        }
    }

    private void CheckAllAgreement()
    {
        if(_isFirst && _isSecond)
            gameObject.SetActive(false);
        ChekState = true;
    }
}
