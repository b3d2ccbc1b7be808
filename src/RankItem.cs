/*
 * Fills one reused row of a scrolling friend list from a shared List<FriendInfo> and handles that
 * row's buttons. OnEnable registers Init as the base class's change callback. Init caches the
 * list, the mode flag and a popup anchor, then takes the entry at Index, and ChangeInfo redraws
 * every widget for it. The button handlers open confirmation popups, then call LoginManager or
 * FacebookManager for the friend shown. InviteComplete, GiftSendComplete and SendFailed are public
 * entry points for finishing those requests. Every MainMenu.CheckPopup(true) made on opening a
 * popup is paired with ClosePopup, which calls CheckPopup(false).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Template;

/// <summary>
/// Index comes from the MyInfiniteItem base and picks which entry of the shared list this row
/// shows.
/// </summary>
public class RankItem : MyInfiniteItem
{
    /// <summary>
    /// The entry currently drawn. Every handler acts on it, so a handler acts on whichever entry
    /// the row showed last.
    /// </summary>
    public FriendInfo m_FriendInfo;

	public GameObject m_objMoveGroup;
	/// <summary>
	/// Used for the moving group in app mode; m_vInvitePosition is used otherwise.
	/// </summary>
	public Vector3 m_vDefaultPosition;
	public Vector3 m_vInvitePosition;

    public UILabel m_uiRankLabel;
    public UILabel m_uiNameLabel;
    public UILabel m_uiScoreLabel;
    public Color m_colorMyName = Color.cyan;
    public Color m_colorOtherName = Color.white;

    public UISprite m_uiRankSprite;

    public UIButton m_uiVisitButton;
    public UIButton m_uiOilButton;

    public UIButton m_uiInviteButton;
    public UIButton m_uiDeleteButton;

    public UITexture m_uiPhoto;

    public UISprite m_uiItemBack;

    public string m_spriteAward;
    public string m_spriteNormal;
    /// <summary>
    /// Entries 0 to 2 are the sprites for the top three ranks, and entry 3 is used for every other
    /// rank, so at least four entries are needed.
    /// </summary>
    public string[] m_spriteRank;

    public string m_strMyOilSprite;
    public string m_strFriendOilSprite;
    public string m_strBlockOilSprite;

    public string m_strVisitGiftName;
    public string m_strNonVisitGiftName;

    public string m_strKakao;
    public string m_strBand;

    public MyPopupInfo m_GiftPopup = new MyPopupInfo();
    public MyPopupInfo m_InvitePopup = new MyPopupInfo();
	public MyPopupInfo m_DeletePopup = new MyPopupInfo();

	public string m_strNoname = "Game Player";

	public string m_strInviteTitle = "Astrowings2: Legend of Heroes";
	public string m_strInviteMessage;
	
	public string m_strGiftTitle = "Astrowings2: Legend of Heroes";
	/// <summary>
	/// One key is picked at random for each gift outside the editor, so the array needs at least
	/// one entry.
	/// </summary>
	public string[] m_strGiftMessage;

	public Texture m_textureDefault;

	private bool m_isApp = false;

	/// <summary>
	/// Set while SetMyReceiveState runs, so repeated taps on the player's own oil button start it
	/// only once.
	/// </summary>
	private bool isReceiveResult = false;

	public UISprite m_objKakaoMark;

	public string m_strFacebookMarkName;

	/// <summary>
	/// True when FriendManager knows this entry's id. It decides the oil button, the delete button
	/// and the mark in app mode.
	/// </summary>
	bool isKakao = false;

	/// <summary>
	/// Anchor for the delete popup, taken from the optional third Init argument.
	/// </summary>
	private GameObject _objCenter;

	/// <summary>
	/// Holds the caller's list reference, so DeleteFriend removes the entry from that same list.
	/// </summary>
	private List<FriendInfo> mList;

	void OnEnable()
	{
		_changeItem = Init;
	}
    
#region "Init"
    /// <summary>
    /// Expects [0] a List&lt;FriendInfo&gt;, [1] a bool for app mode and an optional [2] GameObject
    /// anchor. The list and mode are read only while no non-empty list is cached, so later calls
    /// keep the first list. The anchor is kept once it is non-null.
    /// </summary>
    public void Init(params object[] _object)
    {
		if(_object != null && _object.Length > 0)
		{
			if(mList == null || mList.Count < 1)
			{
				mList = _object[0] as List<FriendInfo>;
				m_isApp = (bool)_object[1];
			}

			if(_objCenter == null)
			{
				if(_object.Length > 2)
				{
					_objCenter = _object[2] as GameObject;
				}
			}
		}


	    // Leaves the widgets untouched when Index is past the end. For example, with 5 entries,
	    // Index 5 returns without a redraw.
	    if(mList != null && mList.Count > Index)
	    {
	        m_FriendInfo = mList[Index];

	        ChangeInfo();
	    }
	    else
	    {
	        return;
	    }		
    }

    //Change Item
    void ChangeInfo()
    {
		if(FriendManager.Instance.GetFriendInfo(m_FriendInfo._strID) != null)
		{
			isKakao = true;
		}
		else
		{
			isKakao = false;
		}

		if(m_objMoveGroup != null)
		{
			if(m_isApp)
			{
				m_objMoveGroup.transform.localPosition = m_vDefaultPosition;
			}
			else
			{
				m_objMoveGroup.transform.localPosition = m_vInvitePosition;
			}
		}

		//VisitButton
		if(m_uiVisitButton != null && LoginManager.Instance != null)
		{
            // The visit button appears only on other players' rows and only in app mode. Its
            // sprite key depends on whether _isVisit is set.
            if(!m_FriendInfo._isPlayer)
            {
				m_uiVisitButton.gameObject.SetActive(m_isApp);

				UISprite visitSprite = m_uiVisitButton.tweenTarget.GetComponent<UISprite>();
				if(visitSprite != null)
				{
					if(!m_FriendInfo._isVisit)
					{
						if(!string.IsNullOrEmpty(m_strNonVisitGiftName))
						{
							visitSprite.spriteName = Localization.instance.Get(m_strNonVisitGiftName);
						}
					}
					else
					{
						if(!string.IsNullOrEmpty(m_strVisitGiftName))
						{
							visitSprite.spriteName = Localization.instance.Get(m_strVisitGiftName);
						}
					}
				}

				
			}
			else
			{
				m_uiVisitButton.gameObject.SetActive(false);
			}


			// my id
			if(LoginManager.Instance.m_strMyId == m_FriendInfo._strID)
			{
				// The row whose id matches the logged-in id keeps a disabled visit button. Other
				// rows re-enable it, because rows are reused.
				m_uiVisitButton.isEnabled = false;
			}
			else
			{
				m_uiVisitButton.isEnabled = true;
			}
		}

		//PlayerImage
		StopCoroutine("GetPicture");
		
		// The GetPicture coroutine stopped just above belongs to the previous entry, so a reused
		// row never finishes an old download. The photo shows only when _isShow is 1; otherwise
		// the placeholder is used.
		if(m_uiPhoto != null)
		{
			if(m_FriendInfo._isShow == 1)
			{
				if(m_uiPhoto.mainTexture != null)
				{
					Texture deleteAsset = m_uiPhoto.mainTexture;
					Resources.UnloadAsset(deleteAsset);
				}

				// With no cached texture, the placeholder shows while GetPicture downloads.
				// GetPicture stores the result in _texProfile, so later redraws skip the download.
				if(m_FriendInfo._texProfile == null)
				{
					if(m_textureDefault != null)
					{
						m_uiPhoto.mainTexture = m_textureDefault;
					}
					else
					{
						m_uiPhoto.mainTexture = null;
					}
					
					StartCoroutine("GetPicture");
				}
				else
				{
					m_uiPhoto.mainTexture = m_FriendInfo._texProfile;
				}
			}
			else
			{
				m_uiPhoto.mainTexture = m_textureDefault;
			}
		}

        //RankItem
        if(m_uiRankLabel != null)
        {
			m_uiRankLabel.gameObject.SetActive(m_isApp);

			if(m_isApp)
			{
				Debug.Log("Rank Item Index : " + Index);

	            // The top three rows get the award background and the medal sprite
	            // m_spriteRank[Index], with the number label hidden. Later rows show Index + 1, so
	            // Index 7 displays "8", beside m_spriteRank[3].
	            if(Index < 3)
	            {
	                if(m_uiItemBack != null)
	                {
	                    m_uiItemBack.spriteName = m_spriteAward;
	                }

	                if(m_uiRankSprite != null)
	                {
	                    m_uiRankSprite.spriteName = m_spriteRank[Index];
	                    
	                    m_uiRankLabel.gameObject.SetActive(false);
	                }
	            }
	            else
	            {
	                if(m_uiItemBack != null)
	                {
	                    m_uiItemBack.spriteName = Localization.instance.Get(m_spriteNormal);
	                }

	                if(m_uiRankSprite != null)
	                {
	                    m_uiRankSprite.spriteName = m_spriteRank[3];
	                }

	                m_uiRankLabel.gameObject.SetActive(true);
	                m_uiRankLabel.text = (Index + 1).ToString();
	            }
			}
			else
			{
				// In invite mode the rank sprite is hidden and the normal background is used.
				if(m_uiItemBack != null)
				{
					m_uiItemBack.spriteName = m_spriteNormal;
				}
				if(m_uiRankSprite != null)
				{
					m_uiRankSprite.gameObject.SetActive(false);
				}
			}

            
        }


		// In app mode the oil button shows only when isKakao is true, and the delete button shows
		// only when it is false. In invite mode both are hidden.
		if(m_isApp)
		{
			CheckOilButton(isKakao);

			if(m_uiDeleteButton != null)
			{
				m_uiDeleteButton.gameObject.SetActive(!isKakao);
			}
		}
		else
		{
			CheckOilButton(false);
			
			if(m_uiDeleteButton != null)
			{
				m_uiDeleteButton.gameObject.SetActive(false);
			}
		}

		if(m_uiInviteButton != null)
		{
			m_uiInviteButton.gameObject.SetActive(!m_isApp);

			// The invite button stays enabled until _isSentWing is set for this entry.
			if(!m_isApp)
			{
				if(!m_FriendInfo._isSentWing)
				{
					m_uiInviteButton.isEnabled = true;
					m_uiInviteButton.UpdateColor(true, false);
				}
				else
				{
					m_uiInviteButton.isEnabled = false;
					m_uiInviteButton.UpdateColor(false, true);
				}
			}
		}

        //Name
        if(m_uiNameLabel != null)
        {
			// Hidden profiles show m_strNoname in place of the real name.
			if(m_FriendInfo._isShow == 1)
            {
                m_uiNameLabel.text = m_FriendInfo._strName;
            }            
            else
            {
                m_uiNameLabel.text = m_strNoname;
            }

            if(m_FriendInfo._isPlayer)
            {
                m_uiNameLabel.color = m_colorMyName;
            }
            else
            {
                m_uiNameLabel.color = m_colorOtherName;
            }
        }

        //GetScore
        if(m_uiScoreLabel != null)
        {
			m_uiScoreLabel.gameObject.SetActive(m_isApp);
			// The "#,##0" format groups digits, so 1234567 becomes "1,234,567" and 0 stays "0".
			m_uiScoreLabel.text = m_FriendInfo.score.ToString("#,##0");
        }

		if(m_objKakaoMark != null)
		{
			// In app mode the mark shows only for isKakao entries, and only when neither isSingle
			// nor isAccount is set. In invite mode it always shows.
			if(m_isApp)
			{
				if(isKakao)
				{
					if(!LoginManager.isSingle && !LoginManager.isAccount)
					{
						m_objKakaoMark.spriteName = m_strFacebookMarkName;
						m_objKakaoMark.gameObject.SetActive(true);
					}
					else
					{
						m_objKakaoMark.gameObject.SetActive(false);
					}
				}
				else
				{
					m_objKakaoMark.gameObject.SetActive(false);
				}
			}
			else
			{
				m_objKakaoMark.spriteName = m_strFacebookMarkName;
				m_objKakaoMark.gameObject.SetActive(true);
			}

		}
    }

	/// <summary>
	/// The argument only controls whether the button is visible. Its sprite and enabled state
	/// depend on whether this is the player's own row and on the blocking flags.
	/// </summary>
	public void CheckOilButton(bool _isApp)
	{
		if(m_uiOilButton != null)
		{
			m_uiOilButton.gameObject.SetActive(_isApp);

			UISprite oilSprite = m_uiOilButton.tweenTarget.GetComponent<UISprite>();
			if(oilSprite != null)
			{
				if(m_FriendInfo._isPlayer)
				{
					// On the player's own row, a global messageBlocked disables the button.
					// Otherwise the button stays enabled, and its sprite shows the player's
					// receive state, which SendGift toggles.
					if(FacebookManager.Instance.messageBlocked)
					{
						if(!string.IsNullOrEmpty(m_strBlockOilSprite))
						{
							oilSprite.spriteName = Localization.instance.Get(m_strBlockOilSprite);
						}

						m_uiOilButton.isEnabled = false;
					}
					else
					{
						if(!LoginManager.Instance.GetMyReceiveState)
						{
							if(!string.IsNullOrEmpty(m_strBlockOilSprite))
							{
								oilSprite.spriteName = Localization.instance.Get(m_strBlockOilSprite);
							}
						}
						else
						{
							if(!string.IsNullOrEmpty(m_strMyOilSprite))
							{
								oilSprite.spriteName = Localization.instance.Get(m_strMyOilSprite);
							}
						}

						m_uiOilButton.isEnabled = true;
					}
					
				}
				else
				{
					// On a friend's row, a blocked friend disables the button. Otherwise the
					// button is enabled until a gift has been sent (_isSentWing).
					if(m_FriendInfo._bBlockedMessage)
					{
						if(!string.IsNullOrEmpty(m_strBlockOilSprite))
						{
							oilSprite.spriteName = Localization.instance.Get(m_strBlockOilSprite);
						}

						m_uiOilButton.isEnabled = false;
					}
					else
					{
						if(!string.IsNullOrEmpty(m_strFriendOilSprite))
						{
							oilSprite.spriteName = Localization.instance.Get(m_strFriendOilSprite);
						}

						if(!m_FriendInfo._isSentWing)
						{
							m_uiOilButton.isEnabled = true;
							m_uiOilButton.UpdateColor(true, false);
						}
						else
						{
							m_uiOilButton.isEnabled = false;
							m_uiOilButton.UpdateColor(false, true);
						}
					}
				}
			}
		}
	}

    public void VisitHangar()
    {
		// Stores this row's Index so the next RankList.InitList reopens the list at this row.
		// InitList then resets the value to 0.
		RankList.nStartIndex = Index;

		if(LoginManager.Instance != null)
		{
			LoginManager.Instance.VisitFriendREQ(m_FriendInfo._strID, null);
		}
    }

	public void Delete()
	{
		// Needs both the popup template and the anchor from Init. Confirming runs DeleteFriend,
		// cancelling runs ClosePopup, and the friend's name is passed as a prefix.
		if(m_DeletePopup != null && m_DeletePopup.Popup != null && _objCenter != null)
		{
			MainMenu.Instance.CheckPopup(true);
			MyPopupDialog popup = m_DeletePopup.SetInfo(_objCenter, DeleteFriend, ClosePopup);

			if(popup != null)
			{
				popup.SetPrefixes(new string[] {m_FriendInfo._strName});
			}
		}
	}

	public void DeleteFriend()
	{
		if(LoginManager.Instance != null)
		{
			// The id is sent along with its length cast to ushort. A status of -1 shows the
			// "MAX_DELETE" message. Any other status removes the entry from the shared list and
			// calls the base Remove, which shifts the indices of later entries.
			LoginManager.Instance.DeleteGameFriend((ushort)m_FriendInfo._strID.Length, m_FriendInfo._strID, (_status)=>
			{
				if(_status != -1)
				{
					mList.Remove(m_FriendInfo);
					Remove();
				}
				else
				{
					ShowPopup("MAX_DELETE");
				}
			});
		}
	}

	public void Invite()
	{
		// Uses LoginManager's anchor rather than _objCenter. The dialog text is the friend's name
		// followed by the template's own description text.
		if(m_InvitePopup != null && m_InvitePopup.Popup != null && LoginManager.Instance.m_objCenter != null)
		{
			MainMenu.Instance.CheckPopup(true);
            MyPopupDialog popup = m_InvitePopup.SetInfo(LoginManager.Instance.m_objCenter, InvitePopupOK, ClosePopup);
			popup.m_uiDescription.text = string.Format("{0}{1}", m_FriendInfo._strName, m_InvitePopup.Popup.m_uiDescription.text);
		}
	}

	//Popup 버튼 결과

    public void InvitePopupOK()
    {
		if(LoginManager.Instance != null)
		{
			// The invite is addressed to _strSubID, not _strID.
			FacebookManager.Instance.sendInvite(m_FriendInfo._strSubID, this, Localization.instance.Get(m_strInviteMessage));
		}
    }
    
    public void InviteComplete()
    {
        // Marks the entry as invited and disables the button before telling the server. The server
        // call then runs AddInviteCount.
        m_FriendInfo._isSentWing = true;

        if(m_uiInviteButton != null)
        {
            m_uiInviteButton.isEnabled = false;
			m_uiInviteButton.UpdateColor(false, true);
        }
        
        if(LoginManager.Instance != null)
        {
            LoginManager.Instance.SetInviteFriend(m_FriendInfo._strID, AddInviteCount);
        }
    }

    public void AddInviteCount()
    {
        // Looks up the "MESSAGE_SUCCESS" entry. Both of its buttons run InviteCompleted, so the
        // invite is counted and recorded however the popup closes.
        MyErrorPopupInfo error = LoginManager.Instance.m_Errors.Find(a => a.ErrorCode.Equals("MESSAGE_SUCCESS"));

        if(error != null)
        {
            MyPopupDialog popup = error.SetInfo(LoginManager.Instance.m_objCenter, InviteCompleted, InviteCompleted);
            popup.SetPrefixes(new string[]
            {
                m_FriendInfo._strName,
            });
        }
    }

	
    void InviteCompleted()
    {
		if(InviteManager.Instance != null)
        {
            InviteManager.Instance.AddCount();
        }

        if(LoginManager.Instance != null)
        {
            LoginManager.Instance.AddInviteID(m_FriendInfo._strID);
			LoginManager.Instance.SaveInviteList();
        }

        ClosePopup();
    }

    public void SendFailed(string status, string message)
    {
		if(LoginManager.Instance != null)
		{
			LoginManager.Instance.ShowErrorMessage(status);
		}
    }

    public void SendGift()
    {
        // On another player's row, a locally known block skips the server and shows error "-17".
        // Otherwise the server is asked first.
        if(!m_FriendInfo._isPlayer)
        {
            if(!m_FriendInfo._bBlockedMessage)
            {
				LoginManager.Instance.CheckUserReceiveState(m_FriendInfo._strID, (_sInfo)=>
				{
					//Check
					if(_sInfo == 0)
					{
						m_FriendInfo._bBlockedMessage = true;
						
						CheckOilButton(isKakao);

						MainMenu.Instance.CheckPopup(true);
						LoginManager.Instance.ShowErrorMessage("-17", ClosePopup, ClosePopup);
					}
					//NonCheck
					else if(_sInfo == 1)
					{
						if(!m_FriendInfo._isSentWing)
						{
							if(m_GiftPopup != null && m_GiftPopup.Popup != null && LoginManager.Instance.m_objCenter != null)
							{
								MainMenu.Instance.CheckPopup(true);
	                            MyPopupDialog popup = m_GiftPopup.SetInfo(LoginManager.Instance.m_objCenter, GiftPopupOK, ClosePopup);
								popup.m_uiDescription.text = string.Format("{0}{1}", m_FriendInfo._strName, Localization.instance.Get(m_GiftPopup.Decription));
							}
						}
					}
				});
            }
            else
            {
				m_FriendInfo._bBlockedMessage = true;
				
				CheckOilButton(isKakao);

				MainMenu.Instance.CheckPopup(true);
				LoginManager.Instance.ShowErrorMessage("-17", ClosePopup, ClosePopup);
            }
        }
        else
        {
			// On the player's own row, the oil button toggles the player's receive state instead
			// of sending a gift.
			if(!isReceiveResult)
			{
				isReceiveResult = true;
				StartCoroutine("SetMyReceiveState");
			}

        }
    }

	public IEnumerator SetMyReceiveState()
	{
		// Waits for LoginManager's coroutine to finish before redrawing. It passes true because
		// the player's own button is always visible here, then clears the guard.
		yield return StartCoroutine(LoginManager.Instance.SetMyReceiveState());

		CheckOilButton(true);

		isReceiveResult = false;
	}

    public void GiftPopupOK()
    {
        Debug.Log("Gift Ok");

		if(LoginManager.Instance != null)
		{
			// In the editor the Facebook send is skipped and GiftSendComplete runs directly.
			if(!Application.isEditor)
			{
				string gift = m_strGiftMessage[Random.Range(0, m_strGiftMessage.Length)];
                FacebookManager.Instance.sendWing(m_FriendInfo._strSubID, this, Localization.instance.Get(gift));
			}
			else
			{
				GiftSendComplete();
			}
		}
    }

    public void GiftSendComplete()
    {
		// Marks the gift as sent and disables the button, then reports the gift to the server. The
		// success popup runs Complete on either button, which bumps the daily SendWing counter.
		m_FriendInfo._isSentWing = true; 

        if(m_uiOilButton != null)
        {
            m_uiOilButton.isEnabled = false;
        }

        if(LoginManager.Instance != null)
        {
            LoginManager.Instance.SendGift(m_FriendInfo._strID, 1, 1);
        }

        MyErrorPopupInfo error = LoginManager.Instance.m_Errors.Find(a => a.ErrorCode.Equals("MESSAGE_SUCCESS"));

        if(error != null)
        {
            MyPopupDialog popup = error.SetInfo(LoginManager.Instance.m_objCenter, Complete, Complete);
            popup.SetPrefixes(new string[]
            {
                m_FriendInfo._strName,
            });
        }
    }

    void Complete()
    {
        if(MissionManager.Instance != null)
        {
            if(MissionManager.Instance._DailyManager != null)
            {
                MissionManager.Instance._DailyManager.SendWing ++;
            }
        }

        ClosePopup();
    }

    void ClosePopup()
    {
		// Undoes the CheckPopup(true) made when a popup opened, and sets
		// MyAndroidBackKey.isInactive.
		MainMenu.Instance.CheckPopup(false);

        MyAndroidBackKey.isInactive = true;
    }

	IEnumerator GetPicture()
	{
		// An empty URL yields once and leaves the placeholder in place. A failed download is
		// disposed of with no other change.
		if(!string.IsNullOrEmpty(m_FriendInfo._strImageURL))
		{
			string url = string.Empty;

			url = m_FriendInfo._strImageURL;

			Debug.Log("Image URL : " + m_FriendInfo._strImageURL);

			WWW www = new WWW(url);
			yield return www;
	        
			if (!string.IsNullOrEmpty(www.error))
	        {
				Debug.Log("Error attempting to load profile image: " + www.error);
				www.Dispose();
	        }
	        else
	        {
				if(m_uiPhoto != null)
				{
	                // The texture is cached on the FriendInfo, so it outlives this row and is
	                // reused on later redraws.
	                m_FriendInfo._texProfile = www.texture;

					if(m_FriendInfo._texProfile != null)
	                {
					    m_uiPhoto.mainTexture = m_FriendInfo._texProfile;
					}
					else if(m_textureDefault != null)
					{
						m_uiPhoto.mainTexture = m_textureDefault;
					}
				}
	            www.Dispose();
	            www = null;
			}
		}
		else
		{
			yield return null;
		}		
	}
#endregion
}
