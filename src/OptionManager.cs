/*
 * Drives the options panel: each time the object is enabled it lays out the option buttons for the
 * current login state, shows the main option page, and refreshes the toggle labels from state held
 * by the LoginManager, SoundManager and FacebookManager singletons. Each toggle handler changes
 * its setting and then calls CheckSoundLabel again, either directly or from a callback or
 * coroutine, so the labels redraw only once the change has landed. Many handlers call
 * MainMenu.Instance.CheckPopup(true) before showing a popup, and ClosePopup passes false. Logout,
 * account linking and unregistering are handed to LoginManager. LogoutComplete destroys the
 * LoginManager object and reloads scene 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionManager : MonoBehaviour
{
	/******************* Start Inspector Variable *******************/
	#region System
	public string m_strTutorName = "titleTutor";
	#endregion

	#region UI Control
	public GameObject m_objCoupon;
	public GameObject m_objOption;
	public GameObject m_objCredit;
	public GameObject m_objHowToPlay;
	public UILabel m_uiUserID;
	public UILabel m_uiVersion;
	public UILabel m_uiSFXLabel;
	public UILabel m_uiBGSoundLabel;
	public UILabel m_uiPushLabel;
	public UILabel m_uiKaTalkLabel;
	public UILabel m_uiKaPhotoLabel;
	public UILabel m_uiMemeberLabel;
	/// <summary>
	/// Localization key for the member label; CheckSoundLabel strips the "[SNS]" placeholder from
	/// the localized text.
	/// </summary>
	public string m_strMemberLabel;
	public UISprite m_LogoutSprite;
	/// <summary>
	/// Sprite names chosen by OptionSetting; an empty name leaves the current sprite unchanged.
	/// </summary>
	public string m_strNormalLogout;
	public string m_strKakaoLogout;
	public string m_strBandLogout;
	public string m_strFacebookLogout;
	public string m_strFacebookLogin;
	public GameObject m_objLogoutLabel;
	public UIButton m_uiUnregister;
	#endregion

	#region Popup
	public MyPopupInfo m_LogoutPop;
	public MyPopupInfo m_UnregisterPop;
	public MyPopupInfo m_BugReportPop;
	#endregion

	public string m_strNotice_iOS = "http://www.notice-host.example/game/notice/aw6h/apple/index.html";
	public string m_strNotice_AOS = "http://www.notice-host.example/game/notice/aw6h/google/index.html";

	public string m_strNotice_iOS_FB = "http://www.notice-host.example/game/notice/hero/apple/index.html";
	public string m_strNotice_AOS_FB = "http://www.notice-host.example/game/notice/hero/google/index.html";

	public string m_strNotice_iOS_FB_EN = "http://www.notice-host.example/game/notice/hero/apple/global.html";
	public string m_strNotice_AOS_FB_EN = "http://www.notice-host.example/game/notice/hero/google/global.html";

	public string m_strNotice_iOS_FB_JP = "http://www.notice-host.example/game/notice/hero/apple/japan.html";
	public string m_strNotice_AOS_FB_JP = "http://www.notice-host.example/game/notice/hero/google/japan.html";

	public string m_strNotice_iOS_FB_CN = "http://www.notice-host.example/game/notice/hero/apple/china.html";
	public string m_strNotice_AOS_FB_CN = "http://www.notice-host.example/game/notice/hero/google/china.html";

	public string m_strNotice_iOS_BD = "http://www.notice-host.example/game/notice/band/apple/index.html";
	public string m_strNotice_AOS_BD = "http://www.notice-host.example/game/notice/band/google/index.html";

	public string m_strNotice_iOS_BD_EN = "http://www.notice-host.example/game/notice/band/apple/global.html";
	public string m_strNotice_AOS_BD_EN = "http://www.notice-host.example/game/notice/band/google/global.html";

	public string m_strNotice_iOS_BD_JP = "http://www.notice-host.example/game/notice/band/apple/japan.html";
	public string m_strNotice_AOS_BD_JP = "http://www.notice-host.example/game/notice/band/google/japan.html";

	public string m_strNotice_iOS_BD_CN = "http://www.notice-host.example/game/notice/band/apple/china.html";
	public string m_strNotice_AOS_BD_CN = "http://www.notice-host.example/game/notice/band/google/china.html";
	
	public MyTutorial m_myTutorial;

	/// <summary>
	/// Grid origin for the visible option buttons; OptionSetting places slot j at column j % 2 and
	/// row j / 2.
	/// </summary>
	public Vector2 ButtonPosition = new Vector2(-224f, 150f);
	/// <summary>
	/// Step per column (x) and per row (y); the negative y moves each row down. For example, slot 3
	/// lands at (-224 + 284, 150 - 65) = (60, 85).
	/// </summary>
	public Vector2 ButtonAmount = new Vector2(284f, -65);
	/// <summary>
	/// List order decides grid order, because slots are handed out in index order.
	/// </summary>
	public List<OptionButton> optionButtons;
	/***************** End Inspector Variable *******************/

	/******************* Start Private Variable *******************/
	string m_strLangauge = string.Empty;
	private MyWebView m_myWebView;
	/// <summary>
	/// Keeps a second SetMyReceiveState coroutine from starting while one is still running; it is
	/// cleared when the coroutine ends.
	/// </summary>
	private bool isReceiveResult = false;
	/// <summary>
	/// Set before the log request in BugReport and cleared in its callback, so repeated presses are
	/// ignored while the request is pending.
	/// </summary>
	private bool isSendMail = false;
	/// <summary>
	/// Filled only by CheckSoundLabel, and only when m_uiKaPhotoLabel is assigned; PhotoButton
	/// toggles from this cached copy.
	/// </summary>
	private ProfileData _loadProfile;
	/// <summary>
	/// Reused buffer for the profile that PhotoButton sends and then saves.
	/// </summary>
	private ProfileData _profileInfo;
	/// <summary>
	/// Keeps Logout from starting an overlapping Facebook login.
	/// </summary>
	private bool isLoginFacebook;
	/***************** End Private Variable *******************/


	#region Field Setting
	void OnEnable()
	{
		// OptionSetting runs first so that the buttons match the login state, which can change
		// between openings of the panel.
		OptionSetting();
		ShowOption();
		CheckSoundLabel();
	}

	void Start()
	{
		// Start runs after the first OnEnable, so m_myWebView is still null during that first
		// enable.
		m_myWebView = LoginManager.Instance.m_MyNoticeWebview;
	}

	/// <summary>
	/// Refreshes every option label, not only the sound labels, and skips any label that is not
	/// assigned. In each case the first color tag marks OFF and the second marks ON.
	/// </summary>
	void CheckSoundLabel()
	{
		if (m_uiSFXLabel != null)
		{
			if (SoundManager.Instance.m_bEffectSoundMute)
				m_uiSFXLabel.text = "[8e8e8e]OFF[-]";
			else
				m_uiSFXLabel.text = "[b3fbff]ON[-]";
		}

		if (m_uiBGSoundLabel != null)
		{
			if (SoundManager.Instance.m_bBGSoundMute)
				m_uiBGSoundLabel.text = "[8e8e8e]OFF[-]";
			else
				m_uiBGSoundLabel.text = "[b3fbff]ON[-]";
		}

		if (m_uiPushLabel != null && LoginManager.Instance != null)
		{
			if (LoginManager.Instance.GetNotificationState())
				m_uiPushLabel.text = "[b3fbff]ON[-]";
			else
				m_uiPushLabel.text = "[8e8e8e]OFF[-]";
		}

		if (m_uiKaTalkLabel != null)
		{
			// The message label shows ON only when messages are not blocked and the receive state
			// is on.
			if (FacebookManager.Instance.messageBlocked)
				m_uiKaTalkLabel.text = "[8e8e8e]OFF[-]";
			else if (!LoginManager.Instance.GetMyReceiveState)
				m_uiKaTalkLabel.text = "[8e8e8e]OFF[-]";
			else
				m_uiKaTalkLabel.text = "[b3fbff]ON[-]";
		}

		if (m_uiKaPhotoLabel != null)
		{
			// Reloads the profile on every refresh, which also updates the copy PhotoButton works
			// from. A null profile leaves the label text as it is.
			_loadProfile = LoginManager.Instance.LoadProfile();
			if (_loadProfile != null)
			{
				if (!_loadProfile._bShow)
					m_uiKaPhotoLabel.text = "[8e8e8e]OFF[-]";
				else
					m_uiKaPhotoLabel.text = "[b3fbff]ON[-]";
			}
		}

		if (m_uiMemeberLabel != null)
			m_uiMemeberLabel.text = Localization.instance.Get(m_strMemberLabel).Replace("[SNS]", string.Empty);
	}

	void SFXButton()
	{
		// Passes the negation of the current mute flag, so each press flips the state.
		SoundManager.Instance.MuteEffectSound(!SoundManager.Instance.m_bEffectSoundMute);
		CheckSoundLabel();
	}

	void BGSoundButton()
	{
		SoundManager.Instance.MuteBGSound(!SoundManager.Instance.m_bBGSoundMute);
		CheckSoundLabel();
	}

	/// <summary>
	/// While messages are blocked the setting cannot be toggled and an error popup appears instead.
	/// Otherwise isReceiveResult drops taps until the coroutine finishes.
	/// </summary>
	void MessageButton()
	{
		// 메신저 수신은 차단일때는 껐다 켰다 못하도록 처리한다.
		if (!FacebookManager.Instance.messageBlocked)
		{
			if (!isReceiveResult)
			{
				isReceiveResult = true;
				// Started by name, which resolves to this class's wrapper coroutine rather than to
				// LoginManager's.
				StartCoroutine("SetMyReceiveState");
			}
		}
		else if (LoginManager.Instance != null)
		{
			LoginManager.Instance.ShowErrorMessage("KAKAO_BLOCKED", ClosePopup, ClosePopup);
		}
	}

	/// <summary>
	/// Inverts the show-photo flag. With a cached profile it sends only what GetChangeData returns.
	/// Without one it builds a profile from the Facebook name and picture with the photo hidden and
	/// sends it whole. The label refreshes only in the success callback, after SaveProfile.
	/// </summary>
	void PhotoButton()
	{
		// 프로필사진을 사용할지 여부를 선택한다.
		if (_loadProfile != null)
		{
			if (_profileInfo == null)
				_profileInfo = new ProfileData();

			_profileInfo._strThumbnail = _loadProfile._strThumbnail;
			_profileInfo._strNickName = _loadProfile._strNickName;
			_profileInfo._bShow = !_loadProfile._bShow;

			string strSendProfile = _profileInfo.GetChangeData(_loadProfile);
			// An empty change string means nothing to send, so no request goes out and the label
			// stays as it is.
			if (!string.IsNullOrEmpty(strSendProfile))
			{
				LoginManager.Instance.setProfile(strSendProfile, () => {
					LoginManager.Instance.SaveProfile(_profileInfo);
					CheckSoundLabel();
				});
			}
		}
		else
		{
			if (_profileInfo == null)
				_profileInfo = new ProfileData();

			_profileInfo._strThumbnail = LoginManager.Instance.SetProfileURL(FacebookManager.Instance._profileImageUrl);
			_profileInfo._strNickName = FacebookManager.Instance._userName;
			_profileInfo._bShow = false;
		
			LoginManager.Instance.setProfile(_profileInfo.GetStringALL(), () => {
				LoginManager.Instance.SaveProfile(_profileInfo);
				CheckSoundLabel();
			});
		}
	}

	public void QAButton()
	{
		// "X" marks a plain inquiry, as opposed to a bug report.
		SendQA("X");
	}

	/// <summary>
	///  QA 발송
	/// </summary>
	/// <param name="isBugReport">X=QA, O=BugReport</param>
	public void SendQA(string isBugReport = "X")
	{
		string device = SystemInfo.deviceModel;

		// Starts the coroutine with one argument; ClosePopup then runs at once, before the URL
		// fetch has finished.
		StartCoroutine("SendQAwithURL", isBugReport);
		ClosePopup();
	}

	/// <summary>
	/// Fetches a URL template whose address gets a language suffix (_kr, _jp or _cn, and none for
	/// other languages). It fills the template with the user id, server version, build version,
	/// device model and report flag as format arguments 0 to 4, then opens the result. If the fetch
	/// fails, a fixed fallback page opens instead.
	/// </summary>
	public IEnumerator SendQAwithURL(string isBugReport)
	{
		string QAurl = "http://www.notice-host.example/game/cs/qa";
		if (Application.systemLanguage == SystemLanguage.Korean)
		{
			QAurl += "_kr";
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese)
		{
			QAurl += "_jp";
		}
		else if (Application.systemLanguage == SystemLanguage.Chinese)
		{
			QAurl += "_cn";
		}

		WWW getURL = new WWW(QAurl);
		
		yield return getURL;

		if (string.IsNullOrEmpty(getURL.error))
		{
			string url = getURL.text;
			string device = SystemInfo.deviceModel;

			Application.OpenURL(string.Format(url, LoginManager.Instance.m_strMyId, LoginManager.Instance.getServerVersion, LoginManager.Instance.m_strBuildVersion, device, isBugReport));
		}
		else
		{
			Application.OpenURL("http://www.notice-host.example/game/cs/loh/index.php");
		}
		// Disposed on both the success and the error path, after OpenURL.
		getURL.Dispose();
	}

	/// <summary>
	/// On iPhone it goes straight to a plain inquiry and sends no log. On other platforms it
	/// uploads a log first, and marks the inquiry as a bug report ("O") only when the first result
	/// value is 1.
	/// </summary>
	public void BugReport()
	{
		if (isSendMail)
			return;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SendQA("X");
		}
		else
		{
			isSendMail = true;

			if (LoginManager.Instance != null)
			{
				LoginManager.Instance.Question_QA_Log((_flag) =>
				{
					Debug.Log("Send Mail Result : " + _flag[0]);
					MainMenu.Instance.CheckPopup(true);
                    Debug.LogError("[devlog]2");
					if (_flag[0] == 1)
						SendQA("O");
					else
						SendQA("X");

					isSendMail = false;
				});
			}
			else
				ClosePopup();
		}
	}

	/// <summary>
	/// Waits for LoginManager's own coroutine to finish, then relabels and releases the
	/// isReceiveResult guard.
	/// </summary>
	public IEnumerator SetMyReceiveState()
	{
		yield return StartCoroutine(LoginManager.Instance.SetMyReceiveState());
		CheckSoundLabel();
		isReceiveResult = false;
	}

	void OptionSetting()
	{
		if (Application.systemLanguage == SystemLanguage.Korean)
			m_strLangauge = string.Empty;
		else
			m_strLangauge = "_en";

		if (optionButtons != null)
		{
			// j counts only the buttons that were placed, so hidden buttons leave no gaps. Entries
			// with a null target are skipped without taking a slot.
			int j = 0;
			for (int i = 0; i < optionButtons.Count; i++)
			{
				if (optionButtons[i].target != null)
				{
					// Logged-in users see every button; offline users see only those marked
					// isSinglePlay.
					if (LoginManager.isLogin)
					{
						optionButtons[i].target.SetActive(true);
						optionButtons[i].target.transform.localPosition = new Vector3(ButtonPosition.x + (j % 2) * ButtonAmount.x, ButtonPosition.y + (j / 2) * ButtonAmount.y, optionButtons[i].target.transform.localPosition.z);
						++j;
					}
					else
					{
						if (optionButtons[i].isSinglePlay)
						{
							optionButtons[i].target.SetActive(true);
							optionButtons[i].target.transform.localPosition = new Vector3(ButtonPosition.x + (j % 2) * ButtonAmount.x, ButtonPosition.y + (j / 2) * ButtonAmount.y, optionButtons[i].target.transform.localPosition.z);
							++j;
						}
						else
						{
							optionButtons[i].target.SetActive(false);
						}
					}
				}
			}
		}

		if (m_uiUnregister != null)
		{
            // Unregistering is possible only while logged in.
            if (!LoginManager.isLogin)
                m_uiUnregister.isEnabled = false;
            else
				m_uiUnregister.isEnabled = true;
		}

		if (m_LogoutSprite != null)
		{
			// A logged-in user without an account hides the text label and gets the Facebook
			// logout or login sprite, depending on FB.IsLoggedIn. Account users and offline play
			// get the normal logout sprite with its label.
			if (LoginManager.isLogin)
			{
				if (!LoginManager.isAccount)
				{
					if (m_objLogoutLabel != null)
						m_objLogoutLabel.SetActive(false);

					if (FB.IsLoggedIn)
					{
						if (!string.IsNullOrEmpty(m_strFacebookLogout))
							m_LogoutSprite.spriteName = m_strFacebookLogout;
					}
					else
					{
						if (!string.IsNullOrEmpty(m_strFacebookLogin))
							m_LogoutSprite.spriteName = m_strFacebookLogin;
					}
				}
				else
				{
					if (m_objLogoutLabel != null)
						m_objLogoutLabel.SetActive(true);

					if (!string.IsNullOrEmpty(m_strNormalLogout))
						m_LogoutSprite.spriteName = m_strNormalLogout;
				}
			}
			else
			{
				if (m_objLogoutLabel != null)
					m_objLogoutLabel.SetActive(true);

				if (!string.IsNullOrEmpty(m_strNormalLogout))
					m_LogoutSprite.spriteName = m_strNormalLogout;
			}
		}

		if (m_uiUserID != null)
		{
			if (LoginManager.isLogin)
			{
				if (LoginManager.Instance != null)
					m_uiUserID.text = LoginManager.Instance.m_strMyId;
			}
			else
			{
				// Offline play shows a fixed text in place of an id.
				m_uiUserID.text = "SINGLE_PLAY_MODE";
			}
		}

		if(m_uiVersion != null)
			m_uiVersion.text = LoginManager.Instance.m_strBuildVersion;
	}

	public void CopyID()
	{
		// NUL characters are trimmed from both ends of the id before it is copied.
		ClipboardHelper.clipBoard = LoginManager.Instance.m_strMyId.Trim('\0');

		// Off Android, the confirmation appears only if the clipboard ended up non-empty. On
		// Android it always appears, after CheckPopup(true).
		if (Application.platform != RuntimePlatform.Android)
		{
			if(!string.IsNullOrEmpty(ClipboardHelper.clipBoard))
			LoginManager.Instance.ShowErrorMessage(new Vector3(500f, 500 - 235, 1f) , string.Empty, "ID has been copied to clipboard.", ClosePopup, ClosePopup);
		}
		else
		{
            MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[devlog]3");
            LoginManager.Instance.ShowErrorMessage(new Vector3(500f, 500 - 235, 1f), string.Empty, "ID has been copied to clipboard.", ClosePopup, ClosePopup);
		}
	}
	#endregion

	/// <summary>
	/// The option, credit and how-to-play pages are mutually exclusive: this method and the two
	/// below each activate one page and deactivate the other two.
	/// </summary>
	private void ShowOption()
	{
		if (null != m_objOption)
		{
			m_objOption.SetActive(true);

			// The coupon entry is hidden on iPhone and shown on every other platform.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_objCoupon.SetActive(false);
				Debug.LogError("쿠폰을 안보여준다.");
			}
			else
			{
				m_objCoupon.SetActive(true);
				Debug.LogError("쿠폰을 보여준다.");
			}
		}

		if (null != m_objCredit)
		{
			m_objCredit.SetActive(false);
		}

		if (null != m_objHowToPlay)
		{
			m_objHowToPlay.SetActive(false);
		}
	}

	private void ShowCredit()
	{
		if (null != m_objOption)
		{
			m_objOption.SetActive(false);
		}

		if (null != m_objCredit)
		{
			m_objCredit.SetActive(true);
		}

		if (null != m_objHowToPlay)
		{
			m_objHowToPlay.SetActive(false);
		}
	}

	private void ShowHowToPlay()
	{
		if (null != m_objOption)
		{
			m_objOption.SetActive(false);
		}

		if (null != m_objCredit)
		{
			m_objCredit.SetActive(false);
		}

		if (null != m_objHowToPlay)
		{
			m_objHowToPlay.SetActive(true);
		}
	}

	private void ShowNotice()
	{
		// Opens one of two fixed Facebook pages, chosen by LoginManager's isIndoVersion flag.
		if (LoginManager.Instance.isIndoVersion)
			Application.OpenURL("https://www.facebook.com/examplepublisherpage");
		else
			Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	private void ShowReview()
	{
		LoginManager.Instance.ShowReview();
	}

	private void ShowCrossBanner(int nType)
	{
		LoginManager.Instance.ShowCrossBanner(nType);
		Debug.LogError("CrossBanner Click: " + nType);
	}

	/// <summary>
	/// Turning push off asks for confirmation first; only the OK callback disables it, relabels and
	/// releases the popup. Turning it on happens at once, with no popup.
	/// </summary>
	public void SetNotification()
	{
		if (LoginManager.Instance != null)
		{
			if (LoginManager.Instance.GetNotificationState())
			{
				MainMenu.Instance.CheckPopup(true);
                Debug.LogError("[devlog]4");
                LoginManager.Instance.ShowErrorMessage("SET_PUSH_OFF", () =>
                {
					LoginManager.Instance.SetNotification(false);
					CheckSoundLabel();
					MainMenu.Instance.CheckPopup(false);
				},
				ClosePopup);
			}
			else
			{
				LoginManager.Instance.SetNotification(true);
				CheckSoundLabel();
			}
		}
	}

	public void ReviewTutorial()
	{
		if (m_myTutorial != null)
			m_myTutorial.ResetTutorial();
	}

	void Logout()
	{
		// Account users get a confirmation popup with LogoutOK and no cancel callback.
		if (LoginManager.isAccount)
		{
			m_LogoutPop.SetInfo(LoginManager.Instance.m_objCenter, LogoutOK, null);
		}
		else
		{
			// When Facebook is not ready or not logged in, this button links a Facebook login to
			// the current id instead of logging out.
			if (FB.IsInitialized == false || FB.IsLoggedIn == false)
			{
				if (!isLoginFacebook)
				{
					isLoginFacebook = true;
					
					// facebook 로그인
					FacebookManager.Instance.CallFBLogin((_isSuccess) => {
						if (_isSuccess)
						{
							LoginManager.Instance.FindUID(FB.UserId, (_strInfo) => {
								Debug.Log(LoginManager.Instance.m_strMyId);
								Debug.Log(FB.UserId);
								// An empty lookup result means this Facebook id is not linked yet,
								// so it is registered against the current id; result codes 1 and 2
								// count as success.
								if (string.IsNullOrEmpty(_strInfo))
								{
									LoginManager.Instance.RegisterFacebook(LoginManager.Instance.m_strMyId, FB.UserId, (_sInfo) => {
										if (_sInfo == 1 || _sInfo == 2)
										{
											MainMenu.Instance.CheckPopup(true);
                                            Debug.LogError("[devlog]5");
                                            LoginManager.Instance.ShowErrorMessage("LINK_SNS_COMPLETE", LogoutComplete, LogoutComplete);
                                        }
										else
										{
                                            MainMenu.Instance.CheckPopup(true);
                                            Debug.LogError("[devlog]6");
                                            LoginManager.Instance.ShowErrorMessage("LINK_SNS_ERR", LogoutCompleteSimple, LogoutCompleteSimple);
                                        }
									});
								}
								else if (_strInfo.Equals(LoginManager.Instance.m_strMyId))
								{
									MainMenu.Instance.CheckPopup(true);
                                    Debug.LogError("[devlog]7");
                                    LoginManager.Instance.ShowErrorMessage("LINK_SNS_COMPLETE", LogoutComplete, LogoutComplete);
								}
								else
								{
                                    MainMenu.Instance.CheckPopup(true);
                                    Debug.LogError("[devlog]8");
                                    LoginManager.Instance.ShowErrorMessage("LINK_SNS_ERR", LogoutCompleteSimple, LogoutCompleteSimple);
                                }
							});
						}
						else
						{
                            MainMenu.Instance.CheckPopup(true);
                            Debug.LogError("[devlog]9");
                            LoginManager.Instance.ShowErrorMessage("LOGIN_SNS_ERR", ClosePopup, ClosePopup);
						}

						isLoginFacebook = false;
					});
				}
			}
			else
			{
				// Facebook is already logged in, so the user confirms an SNS logout; OK runs
				// LogoutCompleteSimple and cancel just closes the popup.
				MainMenu.Instance.CheckPopup(true);

				LoginManager.Instance.ShowErrorMessage("LINK_SNS_LOGOUT", LogoutCompleteSimple, ClosePopup);
			}
		}
	}

	public void ClosePopup()
	{
		// Sets MyAndroidBackKey.isInactive and releases the popup flag set by CheckPopup(true).
		MyAndroidBackKey.isInactive = true;
		MainMenu.Instance.CheckPopup(false);
	}

	public void LogoutCompleteSimple()
	{
		// Save is called so that removing the stored UID reaches disk before the scene reload.
		PlayerPrefs.DeleteKey("MyUID");
		PlayerPrefs.Save();

		FB.Logout();
		// Application.LoadLevel inside LogoutComplete does not stop this method, so the lines
		// below still run.
		LogoutComplete();

		MyAndroidBackKey.isInactive = true;
		MainMenu.Instance.CheckPopup(false);
	}

	public void LogoutComplete()
	{
		// Must run while LoginManager.Instance is still set, because the steps below clear and
		// destroy it.
		LoginManager.Instance.LogoutComplete(false);

		// 로그아웃을 시켜주기
		LoginManager temp = LoginManager.Instance;
		// Instance is nulled before the object is destroyed, so later lookups see null rather than
		// a destroyed object.
		LoginManager.Instance = null;
		Destroy(temp.gameObject);
		temp = null;
		// Collects garbage and unloads unused assets before reloading scene 0.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(0);

		MyAndroidBackKey.isInactive = true;
		MainMenu.Instance.CheckPopup(false);
	}

	public void LogoutOK()
	{
		Debug.Log("Logout Ok");
		// A logged-in user without an account goes through LoginManager's SNS logout call; account
		// users and offline play go to onLogoutComplete.
		if (LoginManager.isAccount == false && LoginManager.isLogin)
		{
			if (LoginManager.Instance != null)
			{
				LoginManager.Instance.KakaoLogout();
			}	
		}
		else
		{
			LoginManager.Instance.onLogoutComplete();
		}
	}

	void Unregister()
	{
		// Nothing happens unless the unregister popup is assigned. OK runs UnregisterOK and cancel
		// runs ClosePopup.
		if (m_UnregisterPop != null)
		{
			MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[devlog]10");
            m_UnregisterPop.SetInfo(LoginManager.Instance.m_objCenter, UnregisterOK, ClosePopup);
		}
	}

	public void UnregisterOK()
	{
		Debug.Log("Unregister Ok");
		if (LoginManager.Instance != null)
		{
			LoginManager.Instance.Unregister();
		}

		// The popup flag is released even when LoginManager.Instance is null.
		MainMenu.Instance.CheckPopup(false);
	}

	public void SingleLogout()
	{

	}

	/// <summary>
	/// One entry of optionButtons: target is the object OptionSetting shows, hides and positions,
	/// and isSinglePlay keeps it visible when not logged in.
	/// </summary>
	[System.Serializable]
	public class OptionButton
	{
		public GameObject target;
		public bool isSinglePlay;
	}
}
