/*
 * Drives the main menu screen: it tracks which panel or popup is open, gates navigation buttons
 * behind a start latch and the online state, and hands the race start to LoginManager. Each
 * navigation button stores the outgoing panel in m_eHidePanel and the incoming one in
 * m_eShowPanel. ChangePanel then runs the exit action for the first and the entry action for the
 * second. m_bStartButton is set when a start is requested and cleared only by GameStartFailed. A
 * promotion picked at Start drives a button and a window, and MapManager's refresh flags decide
 * the new-map prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using System.Security.Cryptography;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Panel identities used by both m_eHidePanel and m_eShowPanel; Hangar has no case in
    /// ChangePanel, so switching to it only runs the exit action of the previous panel.
    /// </summary>
    public enum ePanel { Main, Shop, Profile, Map, Facebook, Hangar, Option, Mission, Mail, Invite,Package }
    public string m_strGameScene = "Scene_game";

	public GoogleAnalyticsV4 googleAnalytics;
	private AdManager adManager;
		
    public GameObject m_objLoading;
    public GameObject m_objZero;
    public ProfilePanel m_ProfilePanel;
    public GameObject m_objReadyButton;				//Race 모드
    public GameObject m_objStartButton;				//Start Button
    public GameObject m_objSettingButton;			//Option Button
    public GameObject m_objPackageButton;			//패키지 버튼
    public Vector3[] m_vReadyPosition;
    public Vector3[] m_vStartPosition;
    public GameObject m_objMainPanel;
    public GameObject m_objProfilePanel;
    public GameObject m_objFighterCamera;
    public GameObject m_objViewArrow;
    public GameObject m_objItemShop;
    public GameObject m_objMapPopup;
    public GameObject m_objFacebookPopup;
    public GameObject m_objOptionPopup;
    public GameObject m_objExtendMenu;
    public GameObject m_objMissionPopup;
    public GameObject m_objMailPopup;
    public GameObject m_objMapNewPop;
    public GameObject m_objPackagePop;		//패키지 팝업
    public GameObject m_objInviteButton;
    //Promotion
	public UIButton m_uiPromotionButton;
	public GameObject m_objPromotionWindow;
    public GameObject m_objAnchorBottom;
    public GameObject m_objScreenLock;
    
    /// <summary>
    /// Static handle set in Awake so other scripts can reach the menu; a later instance replaces
    /// it.
    /// </summary>
    public static MainMenu Instance = null;
    public RankList rankList;

    /// <summary>
    /// Panel being left; only the first switch in ChangePanel reads it.
    /// </summary>
    private ePanel m_eHidePanel;
    /// <summary>
    /// Panel currently open; starts as Main because Main is the enum's first value.
    /// </summary>
    private ePanel m_eShowPanel;
    public ePanel getShowPanel { get { return m_eShowPanel; } }
    private GameObject m_objTempViewArrow;
    /// <summary>
    /// Flipped by ProfileButton; ChangePanel opens the profile when it is true and closes it
    /// through BackButton when it is false.
    /// </summary>
    private bool m_bProfileToggle;
    /// <summary>
    /// Start latch: set by StartButton and cleared only by GameStartFailed; while it is true, most
    /// buttons ignore presses, so no second start request or panel change can happen during the
    /// transition.
    /// </summary>
    private bool m_bStartButton;
	/// <summary>
	/// Set through CheckPopup; while true, Escape only logs instead of going back.
	/// </summary>
	private bool isPopup;

	/// <summary>
	/// Promotion picked in PromotionSetting; it stays null offline or when none is returned, and
	/// the promotion button is then left untouched.
	/// </summary>
	private PromotionInfo _PromotionInfo;
	
	void Awake() 
    {
		
        Instance = this;
		
    }
    void Update()
    {
		// Unity reports the Android back key as Escape; it acts as BackButton only when no popup
		// has claimed input through CheckPopup.
		if(!isPopup && Input.GetKeyDown(KeyCode.Escape)) //device back button(android)
		{
			Debug.LogError("isPopup:" + isPopup + "ESC:Backbutton");
			BackButton();
		}
		else if(Input.GetKeyDown(KeyCode.Escape))//device back button(android)
		{
			Debug.LogError("isPopup:" + isPopup + "ESC:Backbutton disable");
		}
    }

    // Use this for initialization
    void Start()
    {
        // Shows the current character on the profile panel before anything else.
        m_ProfilePanel.ChangeCharacter(MyCharacterManager.Instance.m_nID, true);
        if (MapManager.Instance != null)
        {
            MapManager.Instance.ChangeButtonMesh();

            // Any map flagged for refresh brings up the new-map prompt; one flag is enough even
            // though the loop checks them all.
            for(int i = 0;i < MapManager.Instance.m_Maps.Count;i++)
            {
                if (MapManager.Instance.m_Maps[i]._bRefresh && m_objMapNewPop != null)
                {
                    m_objMapNewPop.SetActive(true);
                }
            }
        }

        if(m_objMapPopup != null)
        {
            m_objMapPopup.GetComponent<MapButtons>().ButtonUpdate();
        }

		// Online, promotions are set up and the invite button is shown only when
		// LoginManager.isAccount and isSingle are both false; offline, the invite and package
		// buttons are hidden.
		if(LoginManager.isLogin)
		{
			PromotionSetting();

			if (m_objInviteButton != null) { m_objInviteButton.SetActive(!LoginManager.isAccount && !LoginManager.isSingle); }
		}
		else 
		{
			if (m_objInviteButton != null) { m_objInviteButton.SetActive(false); }
			if (m_objPackageButton != null) { m_objPackageButton.SetActive(false); } //오프라인 시 패키지 버튼 삭제
		}
    }

    public void CheckPopup(bool doPopup)
    {
        // Called by popups to claim or release the back key; Update reads this flag every frame.
        isPopup = doPopup;
        if (isPopup)
        {
            Debug.LogError("[devuser]ispopup:" + isPopup);
        }
        else
        {
            Debug.LogError("[devuser]ispopup:" + isPopup);
        }
    }

	//fanpage open
	public void MoveFanpage()
	{
		if(LoginManager.Instance.isIndoVersion)
		{
			Application.OpenURL("https://fanpage.example/publisher");
		}
		else 
		{
			Application.OpenURL("https://fanpage.example/game/");
		}
	}

	//1. Promotion init(Main Scene)
	public void PromotionSetting()
	{
		// May return null, and the button state is then left as it is.
		_PromotionInfo = LoginManager.Instance.RandomPromotion();

		if(m_uiPromotionButton != null)
		{
		}

		if(m_objPromotionWindow != null)
		{
		}

		if(_PromotionInfo != null)
		{
			CheckPromotionButton();
		}
	}

	//2. Promotion on main scene button(Main,promotion button active)
	public void CheckPromotionButton()
	{
		if(m_uiPromotionButton != null && _PromotionInfo != null && LoginManager.Instance != null)
		{
			// The button is hidden when CheckCrossPromotion returns true for the stored promotion
			// and shown when it returns false; if any of the three references is missing, nothing
			// changes.
			m_uiPromotionButton.gameObject.SetActive(!LoginManager.Instance.CheckCrossPromotion(_PromotionInfo));
		}
	}

	//3. Promotion button touch event(show) (onClick - maincontrol)
	public void ShowPromotion()
	{
		if(m_objPromotionWindow != null)
		{
			// Opening and closing the window both re-check the button visibility afterwards.
			m_objPromotionWindow.SetActive(true);
		}

		CheckPromotionButton();
	}

	//4. Promotion window Cancel(hide)
	public void ClosePromotion()
	{
		if(m_objPromotionWindow != null)
		{
			m_objPromotionWindow.SetActive(false);
		}

		CheckPromotionButton();
	}
	
	//5. Promotion window website move(set)
	public void SetPromotion()
	{
		if(LoginManager.Instance != null)
		{
			// StartPromotion receives the stored promotion, which is null if none was picked; the
			// window closes either way.
			LoginManager.Instance.StartPromotion(_PromotionInfo);
		}
		ClosePromotion();
	}

    private void BonusSpriteInvoke()
    {
        // Timer callback scheduled by ZeroDice; CancelInvoke with no argument also cancels every
        // other pending Invoke on this component.
        m_objZero.SetActive(false);
        CancelInvoke();
    }

    public void ZeroDice()
    {
        if(m_objZero != null)
        {
            // With no bonus boxes left, the zero indicator shows for two seconds and
            // BonusSpriteInvoke then hides it; otherwise it is hidden at once.
            if(BonusManager.g_nBonusBox <= 0)
            {
                m_objZero.SetActive(true);
                Invoke("BonusSpriteInvoke", 2f);
            }
            else
            {
                m_objZero.SetActive(false);
            }
            
        }
    }
    public void NewOpenMapOK()
    {
        if (m_objMapNewPop != null)
        {
            // Accepting the prompt opens the map panel; its refresh flags are cleared and saved
            // when that panel is later left, or at once if it was already open.
            m_objMapNewPop.SetActive(false);
        }

        ShowMapPopup();
    }
    public void NewOpenMapCancel()
    {
        
        // Declining clears every refresh flag in MapManager, so Start does not raise the prompt
        // again for these maps.
        for (int i = 0; i < MapManager.Instance.m_Maps.Count; i++)
        {
            MapManager.Instance.m_Maps[i]._bRefresh = false;
        }

        if (m_objMapNewPop != null)
        {
            m_objMapNewPop.SetActive(false);
        }
    }


	public bool GetStartButtonState { get{return m_bStartButton; } }
	public void StartButton()
	{
        // Needs a clear latch and a passing TicketCheck.CheckWingCount(0); the latch is set before
        // GameStart, so a double tap cannot send two start requests, and GameStartFailed is what
        // clears it again.
        if (!m_bStartButton && TicketCheck.CheckWingCount(0))
		{
			m_bStartButton = true;
			if(LoginManager.Instance != null) LoginManager.Instance.GameStart();			
		}
	}

	public void GameStartComplete()
	{
		Debug.LogError("Move to Game Scene (Race Mode) - Play enjoy.");
		// The screen is locked and the main panel hidden before the camera turn begins.
		GameStartUpdateUI();

		// The scene load waits until the camera rotation finishes. In the callback, garbage
		// collection and asset unloading run first, then the async load starts, and the back key
		// is re-enabled after leaving Main disabled it in ChangePanel.
		Camera.mainCamera.GetComponent<CamControl>().StartRotation(delegate(){			
			System.GC.Collect();
		Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync(m_strGameScene);
			MyAndroidBackKey.isInactive = false;	//enable android backkey function
		});
	}

	IEnumerator Load()
	{
       

        // Cover and loading overlays fade to full alpha over 0.5 seconds; the loading overlay is
        // only touched when the cover exists, and the cover tween reports to this object.
        if (StartManager.Instance.m_objUICover != null)
        {
            if (StartManager.Instance.m_objUILoading != null)
            {
                StartManager.Instance.m_objUILoading.SetActive(true);
                TweenAlpha.Begin(StartManager.Instance.m_objUILoading, 0.5f, 1f);
            }

            StartManager.Instance.m_objUICover.SetActive(true);
            TweenAlpha _tween = TweenAlpha.Begin(StartManager.Instance.m_objUICover, 0.5f, 1f);
            _tween.eventReceiver = this.gameObject;
        }
       
        AsyncOperation async = Application.LoadLevelAsync(m_strGameScene);

        // Yields once per frame until the scene load completes, then hides both overlays.
        while (!async.isDone)
			yield return true;
		
        if (StartManager.Instance.m_objUICover != null)
        {
            StartManager.Instance.m_objUICover.SetActive(false);
        }
        if (StartManager.Instance.m_objUILoading != null)
        {
            StartManager.Instance.m_objUILoading.SetActive(false);
        }
	}

    public void GameStartUpdateUI()
    {
        // The lock blocks further touches; the day and week play counters each rise by one per
        // started game.
        if (m_objScreenLock != null) m_objScreenLock.SetActive(true);
        if(MissionManager.Instance != null)
        {
            MissionManager.Instance.m_nDayPlayCount++;
            MissionManager.Instance.m_nWeekPlayCount++;
        }
        if(m_objMapPopup != null)
        {
            m_objMapPopup.SetActive(false);
        }
        m_objMainPanel.GetComponent<PanelAction>().HidePanel();
    }
	
	public void GameStartFailed()
	{
		// Clears the latch so buttons respond again, then lets TicketCheck show its popup.
		m_bStartButton = false;
		TicketCheck.instance.ShowPopup();
	}

    public void MissionButton()
    {
        // The same pattern is used for every panel button: record the open panel as the one to
        // hide, set the target, then run ChangePanel; pressing the button of the panel already
        // open does nothing.
        if (!m_bStartButton && m_eShowPanel != ePanel.Mission)
        {
            m_eHidePanel = m_eShowPanel;
            m_eShowPanel = ePanel.Mission;

            ChangePanel(true);
        }
    }
    public void MailButton()
    {
        if (!m_bStartButton)
        {
			// Mail requires an online login; offline, it shows the OFFLINE_LIMIT message instead.
			if(LoginManager.isLogin)
			{
	            if (m_eShowPanel != ePanel.Mail)
	            {
	                m_eHidePanel = m_eShowPanel;
	                m_eShowPanel = ePanel.Mail;
	
	                ChangePanel(true);
	            }
			}
			else 
			{
            	LoginManager.Instance.ShowErrorMessage("OFFLINE_LIMIT");
			}
        }
    }
	
	public void PackageButton() 
    {
        if (!m_bStartButton && m_eShowPanel != ePanel.Package)
        {
            m_eHidePanel = m_eShowPanel;
			m_eShowPanel = ePanel.Package;

            ChangePanel(true);
        }
    }

    public void InvenButton()
    {   
        // Raises MyEquipList.g_bStartInven before loading the shop scene; unlike ShopButton, this
        // runs even while the start latch is set.
        MyEquipList.g_bStartInven = true;
        Application.LoadLevel("Scene_Shop");
    }

    public void ShopButton()
    {
        if (!m_bStartButton)
        {
            Application.LoadLevel("Scene_Shop");
        }     
    }

    public void BackButton()
    {
        // Returns to Main from any panel, Main included, where ChangePanel hides and then reshows
        // the main panel; the profile toggle is reset only after ChangePanel has run.
        if (!m_bStartButton)
        {
                Debug.Log("[MainMenu]Backbutton");
                m_eHidePanel = m_eShowPanel;
                m_eShowPanel = ePanel.Main;
                Debug.LogError("m_eHidePanel:" + m_eHidePanel +" m_eShowPanel:" + m_eShowPanel);
                ChangePanel(true);
                m_bProfileToggle = false;
        }
    }

    public void ProfileButton()
    {
        if (!m_bStartButton)
        {
            // Each press flips the toggle and calls ChangePanel even when Profile is already open.
            // Trace from Main: the first press sets the toggle true, hides Main and opens the
            // profile. A second press sets it false, so both Profile cases run, and the entry case
            // calls BackButton, which shows Main and closes the profile.
            m_bProfileToggle = !m_bProfileToggle;
            m_eHidePanel = m_eShowPanel;
            m_eShowPanel = ePanel.Profile;
            ChangePanel(false);
        }
    }
	
	

    public void FacebookButton()
    {
        if (!m_bStartButton)
        {
			if(LoginManager.isLogin)
			{
	            if (m_eShowPanel != ePanel.Facebook)
	            {
	                m_eHidePanel = m_eShowPanel;
	                m_eShowPanel = ePanel.Facebook;
	
	                ChangePanel(true);
	            }
			}
			else
			{
				LoginManager.Instance.ShowErrorMessage("OFFLINE_LIMIT");
			}
        }
    }

    public void AdbollButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.brickbreaker");
    }

    public void InviteButton()
    {
        if (!m_bStartButton)
        {
            // Inviting needs an online login that is not single; with no rankList, nothing
            // happens.
            if(LoginManager.isLogin && !LoginManager.isSingle)
            {
                if (rankList != null) { rankList.InviteFriend(); }
            }
			else
			{
				LoginManager.Instance.ShowErrorMessage("OFFLINE_LIMIT");
			}
        }
    }

    public void HangarButton()
    {
        if (!m_bStartButton)
        {
            if (m_eShowPanel != ePanel.Hangar)
            {
                m_eHidePanel = m_eShowPanel;
                m_eShowPanel = ePanel.Hangar;

                ChangePanel(true);
            }
        }
    }

    public void ShowMapPopup()
    {
        if (!m_bStartButton)
        {
            // Reopening while the map panel is up clears and saves the refresh flags and refreshes
            // the buttons instead of changing panels.
            if (m_eShowPanel != ePanel.Map)
            {
                m_eHidePanel = m_eShowPanel;
                m_eShowPanel = ePanel.Map;

                ChangePanel(true);
            }
            else
            {
                for(int i = 0; i < MapManager.Instance.m_Maps.Count;i++)
                {
                    MapManager.Instance.m_Maps[i]._bRefresh = false;
                }
                MapManager.SaveMapInfo();
                m_objMapPopup.GetComponent<MapButtons>().ButtonUpdate();
            }

			// A nonzero ShowAdMob preference requests one ad. The loading overlay shows, and the
			// callback hides it and writes the preference back to 0, so later openings show no ad
			// until something sets it again.
			int _ShowAdMob = PlayerPrefs.GetInt("ShowAdMob",0);

			if(_ShowAdMob == 0)
			{
				Debug.LogError("애드몹 광고출력 안한다.");
			}
			else
			{
			    if (LoginManager.Instance.m_objLoading != null)
				{
					LoginManager.Instance.m_objLoading.SetActive(true);
				}
				LoginManager.Instance.ShowAD(0, () =>
				{
					Debug.LogError("애드몹 광고출력");
					if(LoginManager.Instance.m_objLoading != null)
					{
						LoginManager.Instance.m_objLoading.SetActive(false);
					}

					PlayerPrefs.SetInt("ShowAdMob",0);
					PlayerPrefs.Save();
				});
			}

			// Runs on every map opening whatever the preference holds, as long as the start latch
			// is clear.
			AdManager.GetInstance().IsReadyShowAD_Download(2);
        }
    }
	
    public void OptionButton()
    {
        if (!m_bStartButton)
        {
            if (m_eShowPanel != ePanel.Option)
            {
                m_eHidePanel = m_eShowPanel;
                m_eShowPanel = ePanel.Option;

                ChangePanel(true);
            }
        }
    }

    /// <summary>
    /// Runs the exit action for m_eHidePanel, then the entry action for m_eShowPanel; a panel
    /// without a case gets no action on that side.
    /// </summary>
    private void ChangePanel(bool _bBackButton)
    {
        // 나가는 화면에 따라서 Action
        switch (m_eHidePanel)
        {
            case ePanel.Main:
                // Leaving Main turns the back key handler off; entering Main turns it back on.
                MyAndroidBackKey.isInactive = true;	//disable android backkey function

                if (m_objExtendMenu != null)
                {
                    m_objExtendMenu.GetComponent<PanelAction>().HidePanel();
                }
                if (m_objSettingButton != null)
                {
                    m_objSettingButton.gameObject.SetActive(false);
                }

                m_objMainPanel.GetComponent<PanelAction>().HidePanel();
                break;

            case ePanel.Profile:

                // With the toggle still true, leaving the profile for another panel calls
                // BackButton. BackButton hides the requested panel and rewrites both fields to go
                // to Main, so the second switch below sees Main rather than the requested panel.
                if (m_bProfileToggle)
                {
                    BackButton();
                    m_objProfilePanel.GetComponent<ProfilePanel>().CloseThisMenu(false,false,false,false);
                    m_objProfilePanel.SetActive(false);
                }
                else
                {
                    // With the toggle false, the panel ends active whether or not m_objExtendMenu
                    // is set; if it is set, the panel is first switched off and then on.
                    if (m_objExtendMenu != null)
                    {
                        m_objProfilePanel.SetActive(false);
                    }
                    m_objProfilePanel.SetActive(true);
                }

                break;

            case ePanel.Map:
                if (m_objMapPopup != null)
                {
                    m_objMapPopup.SetActive(false);
                }

                // Leaving the map clears and saves every refresh flag, so the new-map prompt is
                // not raised again for those maps.
                for (int i = 0; i < MapManager.Instance.m_Maps.Count; i++)
                {
                    MapManager.Instance.m_Maps[i]._bRefresh = false;
                }
                MapManager.SaveMapInfo();

                Debug.Log("[m_eHidePanel]Hide ePanel.Map");
                break;
            case ePanel.Facebook:
                // g_bOpenFacebook records whether the shared friends popup is open; Facebook and
                // Invite both use m_objFacebookPopup.
                if (m_objFacebookPopup != null)
                {
                    StartManager.g_bOpenFacebook = false;
                    m_objFacebookPopup.SetActive(false);
                }
                break;
            case ePanel.Invite:
                if (m_objFacebookPopup != null)
                {
                    StartManager.g_bOpenFacebook = false;
                    m_objFacebookPopup.SetActive(false);
                }
                break;
            case ePanel.Option:
                if (m_objOptionPopup != null)
                {
                    m_objOptionPopup.SetActive(false);
                }
                break;

            case ePanel.Mission:
                if (m_objMissionPopup != null)
                {
                    m_objMissionPopup.SetActive(false);
                }
                break;
            case ePanel.Mail:
                if (m_objMailPopup != null)
                {
                    m_objMailPopup.SetActive(false);
                }
                break;
			case ePanel.Package:
				if(m_objPackagePop != null)
				{
					m_objPackagePop.SetActive(false);
                    Debug.Log("Hide m_objPackagePop");
                }
                else
                {
                    Debug.Log("Hide m_objPackagePop is null error");
                }
				break;
        }

        // 들어가는 화면에 따라서 Action
        switch (m_eShowPanel)
        {
            case ePanel.Main:
                MyAndroidBackKey.isInactive = false;	//enable android backkey function

                if (m_objExtendMenu != null)
                {
                    m_objExtendMenu.GetComponent<PanelAction>().ShowPanel();
                }
                if (m_objSettingButton != null)
                {
                    m_objSettingButton.gameObject.SetActive(true);
                }


                m_objMainPanel.GetComponent<PanelAction>().ShowPanel();
                Debug.Log("[m_eShowPanel]Show ePanel.Main");
                break;

            case ePanel.Profile:
                if (m_bProfileToggle)
                {
                    if (m_objExtendMenu != null)
                    {
                        m_objExtendMenu.GetComponent<PanelAction>().HidePanel();
                    }
                    m_objProfilePanel.GetComponent<ProfilePanel>().UpdateProfileLabel();

                    m_objProfilePanel.SetActive(true);
                }
                else
                {
                    BackButton();
                    m_objProfilePanel.GetComponent<ProfilePanel>().CloseThisMenu(false, false, false, false);
                    m_objProfilePanel.SetActive(false);
                }

                break;

            case ePanel.Map:
                if (m_objMapPopup != null)
                {
                    m_objMapPopup.SetActive(true);
                    m_objMapPopup.GetComponent<MapButtons>().ButtonUpdate();
                }

                Debug.Log("[m_eShowPanel]Show ePanel.Map");
                break;
            case ePanel.Facebook:
                if (m_objFacebookPopup != null)
                {

                    // The first opening resets the group to index 0 and selects the app-friend
                    // list; if the flag is already set, only the list is switched.
                    if (!StartManager.g_bOpenFacebook)
                    {
                        StartManager.g_bOpenFacebook = true;
                        m_objFacebookPopup.SetActive(true);
                        if (m_objFacebookPopup != null)
						{
							MyGroupControl _group = m_objFacebookPopup.GetComponentInChildren<MyGroupControl>();
							if(_group != null)
							{
								_group.ShowGroup(0);
							}
                                RankList _list = m_objFacebookPopup.GetComponentInChildren<RankList>();
                                if (_list != null)
                                {
                                    _list.ChangeList(RankList.eFriendState.AppFriend);
                                }
						}
					}
					else
					{
                        StartManager.g_bOpenFacebook = true;
						m_objFacebookPopup.SetActive(true);
						if (m_objFacebookPopup != null)
						{
                                RankList _list = m_objFacebookPopup.GetComponentInChildren<RankList>();
                                if (_list != null)
                                {
                                    _list.ChangeList(RankList.eFriendState.AppFriend);
                                }
						}
					}
                }
                break;

            case ePanel.Invite:
                if (m_objFacebookPopup != null)
                {
                        // Invite uses the same popup but always resets the group to index 0 and
                        // selects the Firend list.
                        StartManager.g_bOpenFacebook = true;
                        m_objFacebookPopup.SetActive(true);
                        if (m_objFacebookPopup != null)
                        {
                            MyGroupControl _group = m_objFacebookPopup.GetComponentInChildren<MyGroupControl>();
                            if (_group != null)
                            {
                                _group.ShowGroup(0);
                            }
                            RankList _list = m_objFacebookPopup.GetComponentInChildren<RankList>();
                            if (_list != null)
                            {
                                _list.ChangeList(RankList.eFriendState.Firend);
                            }
                        }
                }
                break;

            case ePanel.Option:
                if (m_objOptionPopup != null)
                {
                    m_objOptionPopup.SetActive(true);
                }
                break;

            case ePanel.Mission:
                if (m_objMissionPopup != null)
                {
                    m_objMissionPopup.SetActive(true);
                }
                break;
            case ePanel.Mail:
                if (m_objMailPopup != null)
                {
                    m_objMailPopup.SetActive(true);
                }
                break;
			case ePanel.Package:
				if(m_objPackagePop != null)
				{
					m_objPackagePop.SetActive(true);
				}
				break;
        }
    }
}
