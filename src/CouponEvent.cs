/*
 * Runs a coupon entry panel. On start it loads a language-specific event image in two web
 * requests. On submit it checks the typed code locally and sends it through LoginManager. It then
 * either grants the returned items and shows a success dialog, or shows an error popup matched by
 * code name. Submit and Close stay disabled while a request is outstanding, and SuccessAction,
 * used as both callbacks of every dialog opened here, re-enables them.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

public class CouponEvent : MonoBehaviour
{	
	#region Enum

	/// <summary>
	/// Numeric values are compared with the result code passed to the SendCoupon callback, and the
	/// member names serve as error-popup keys in ShowErrorMessage.
	/// </summary>
	public enum ResultCode
    {
        UNKNOWN = 0,
        SUCCESS = 1,
        USED = 2,
        INVALID = 3,
        NO_TARGET_OS = 4,
        ALREADY = 5
    }

	#endregion

	/// <summary>
	/// Tracks visibility so Show and Hide only toggle the GameObject when the state actually
	/// changes.
	/// </summary>
	bool isEnabled = false;
    
	public UITexture eventTexture;
	public UIInput couponInput;
    public UIButton SubmitButton;
    public UIButton CloseButton;
    public UIToggle DontShowToggle;

	public GameObject objPopupParent;
	public MyPopupInfo SuccessPopup;
	/// <summary>
	/// Searched by ErrorCode string, and the first entry equal to an enum name or "SINGLE" is
	/// shown.
	/// </summary>
	public List<MyErrorPopupInfo> ErrorPopup;
	public string PartsDescript = string.Empty;
	/// <summary>
	/// Format template whose {0} receives the language code chosen in GetEventTexture.
	/// </summary>
	string URL = "http://www.gamestudio.example/img/loh/coupon_{0}";

	Texture webTexture;
	string coupon = string.Empty;

    public bool IsEnabled {
		get {
			return isEnabled;
		}
	}

    public void Show()
	{
        if (isEnabled == false)
        {
            gameObject.SetActive(true);
            isEnabled = true;
        }

        // Restores the toggle from the PlayerPrefs key that DontShowPopup writes, where 1 means
        // checked and anything else means unchecked.
        if(DontShowToggle != null)
            DontShowToggle.value = PlayerPrefs.GetInt("CouponPopup", 0) == 1;
	}
	public void Hide()
	{
        if (isEnabled == true)
        {
            this.gameObject.SetActive(false);

            isEnabled = false;
            // 입력창 내용도 닫기
            if(couponInput != null)
                couponInput.value = string.Empty;
        }
	}

    IEnumerator Start ()
    {
        // Marks the panel as shown, so the first Hide call actually deactivates it.
        isEnabled = true;

        yield return StartCoroutine("GetEventTexture");
	}

	IEnumerator GetEventTexture()
	{
		Debug.Log("Get Event Texture");
		// Korean, English, Japanese and Simplified Chinese each get their own code, and every
		// other language falls back to the English code.
		string lang = string.Empty;
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			lang = "kr";
		}
		else if(Application.systemLanguage == SystemLanguage.English)
		{
			lang = "us";
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			lang = "jp";
		}
		else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
            lang = "cn";
        }
		else
		{
			lang = "us";
		}
        string changeURL = string.Format(URL, lang);
		WWW www = new WWW(changeURL);
        yield return www;

		// The first response is plain text holding the image address, and a request error leaves
		// it empty, which skips the image step below.
		string textureURL = string.Empty;
		if(www.error == null)
		{
			textureURL = www.text;
		}
		www.Dispose();

		if(!string.IsNullOrEmpty(textureURL) && eventTexture != null)
		{
			if(!string.IsNullOrEmpty(URL) && !string.IsNullOrEmpty(textureURL))
			{
				www = new WWW(textureURL);
				yield return www;
				if(www.error == null)
				{
					webTexture = www.texture;
				}
				www.Dispose();
                if(webTexture != null)
                    Debug.Log(webTexture.ToString());
			}

			if(webTexture != null)
			{
				eventTexture.mainTexture = webTexture;
			}
			else
			{
				// Clears any previous image when the second download fails instead of leaving an
				// old texture in place.
				eventTexture.mainTexture = null;
			}
		}

		yield return null;
	}

	public void Submit()
	{
		if(couponInput != null)
		{
			coupon = couponInput.value;
		}

		// When not logged in, shows the popup whose ErrorCode is "SINGLE", bypassing the enum
		// mapping.
		if(!LoginManager.isLogin)
        {
            ShowErrorMessage("SINGLE");
			return;
		}

		// Spaces are stripped only for this emptiness check, so a code containing spaces still
		// reaches the pattern below and fails it as INVALID.
		if(string.IsNullOrEmpty(coupon.Replace(" ", string.Empty)))
		{
			return;
		}

		if(!CheckEnglishNumber(coupon))
		{
			ShowErrorMessage((short)CouponEvent.ResultCode.INVALID);
			return;
		}

        if (LoginManager.Instance != null)
        {
			// Both buttons stay disabled until a dialog callback runs SuccessAction, which blocks
			// repeated submissions in the meantime.
			if(SubmitButton != null)
				SubmitButton.isEnabled = false;
			if(CloseButton != null)
				CloseButton.isEnabled = false;
			LoginManager.Instance.SendCoupon(coupon, (resultCode, items) => {
				if(resultCode == (short)CouponEvent.ResultCode.SUCCESS)
				{
					CouponSuccess(items);
				}
				else
				{
					ShowErrorMessage(resultCode);
				}
                // Input is cleared whatever the result, so a retry needs the code typed again.
                if (couponInput != null)
                {
                    couponInput.value = string.Empty;
                }
			});
        }
	}

	/// <summary>
	/// Items whose ItemCode is below 1014 are added through LoginManager.AddItem. Items at or above
	/// 1014 are not added here and only set checkPopup, which sends the success dialog through
	/// CheckGiftBox. For example, codes {5, 1020, 1030} add item 5 and set the flag once.
	/// </summary>
	public void CouponSuccess(_COUPON_ITEM[] items)
    {
        bool checkPopup = false;
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if(items[i].ItemCode >= 1014)
                {
                    if (checkPopup == true)
                    {
                        continue;
                    }
                    else
                    {
                        checkPopup = true;
                    }                    
                }
                else
                {
                    LoginManager.AddItem(items[i].ItemCode, items[i].ItemCount);
                }                
            }

            if(SuccessPopup != null && SuccessPopup.Popup != null)
            {
                MyPopupDialog successDialog = null;
                if (checkPopup == true)
                {
                    // The localized template receives the localized PartsDescript text as its {0}
                    // argument.
                    string description = string.Format(Localization.instance.Get(SuccessPopup.Decription), Localization.instance.Get(PartsDescript));

                    // The dialog is created only when CheckGiftBox invokes this callback.
                    LoginManager.Instance.CheckGiftBox(() => {
                        MainMenu.Instance.CheckPopup(true);
                        Debug.LogError("[dev]14");
                        successDialog = NGUITools.AddChild(objPopupParent, SuccessPopup.Popup.gameObject).GetComponent<MyPopupDialog>();
		                successDialog.InitDialog(SuccessPopup.WindowSize, SuccessPopup.Title, description, SuccessAction, SuccessAction);
                    });
                }
                else
                {
                    MainMenu.Instance.CheckPopup(true);
                    Debug.LogError("[dev]15");
                    successDialog = NGUITools.AddChild(objPopupParent, SuccessPopup.Popup.gameObject).GetComponent<MyPopupDialog>();
                    successDialog.InitDialog(SuccessPopup.WindowSize, SuccessPopup.Title, string.Format(SuccessPopup.Decription, (string.Empty)), SuccessAction, SuccessAction);
                }
            }
        }
    }

    private void SuccessAction()
    {
        if (SubmitButton != null)
            SubmitButton.isEnabled = true;
        if (CloseButton != null)
            CloseButton.isEnabled = true;

        // Sets MyAndroidBackKey.isInactive and releases the CheckPopup(true) made when each dialog
        // opened.
        MyAndroidBackKey.isInactive = true;
        MainMenu.Instance.CheckPopup(false);
    }

	public void ShowErrorMessage(short resultCode)
    {
        // Converts the code to its enum name, so 3 becomes "INVALID". A value with no member, such
        // as 7, becomes "7" and matches no popup unless one uses that text.
        ShowErrorMessage(((ResultCode)resultCode).ToString());
    }

    public void ShowErrorMessage(string errorCode)
    {
        if (ErrorPopup != null && ErrorPopup.Count > 0)
        {
			MyErrorPopupInfo popup = ErrorPopup.Find((pop) => {
				return pop.ErrorCode.Equals(errorCode);
			});
			// When no entry matches, nothing is shown.
			if(popup != null)
			{
                MainMenu.Instance.CheckPopup(true);
                Debug.LogError("[dev]16");
				popup.SetInfo(objPopupParent, SuccessAction, SuccessAction);
			}
		}
    }

    public static bool CheckEnglishNumber(string letter)
	{
        Debug.Log(letter);
        // Accepts only 1 to 19 ASCII letters or digits, so "AB12" passes while "AB-12" or any
        // 20-character code fails.
        Regex reg = new Regex(@"^[0-9a-zA-Z]{1,19}$");
        bool isEENumber = reg.IsMatch(letter);

        return isEENumber;
	}

    public void DontShowPopup()
    {
        if (DontShowToggle != null) {
			// Stored as 1 or 0 under the key Show reads, and Save writes PlayerPrefs to storage
			// immediately.
			PlayerPrefs.SetInt("CouponPopup", DontShowToggle.value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
