/*
 * Shows the friend ranking panel in one of two states: app friends or non-friends to invite. It
 * hands the chosen list to a MyInfiniteList. ChangeList records the state and restarts the
 * InitList coroutine. InitList waits for the scroll panel and grid, fetches game friends from the
 * server when needed, updates labels, and initialises the list at nStartIndex. The statics
 * refreshFriend, isInit and nStartIndex carry state between runs; RankItem.VisitHangar writes
 * nStartIndex.
 */
using UnityEngine;
using Template;
using System.Collections;
using System.Xml.Serialization;

using System.Collections.Generic;

public class RankList : MonoBehaviour 
{
    /// <summary>
    /// Forces the next app-friend InitList to fetch from the server. It is cleared once that fetch
    /// returns.
    /// </summary>
    public static bool refreshFriend = false;

	public enum eFriendState
	{
		AppFriend = 0,
		Firend = 1,
	}

	public string m_strRank;
	public string m_strFriend;

	public MyUITab m_uiTab;

    //Update Label
    public UILabel m_uiLabel;

    public MyInfiniteList m_InfiniteItem;

    public UISprite m_uiFriendButtonSprite;
    public UILabel m_uiFriendButtonLabel;

    public string m_strDefaultSprite;
    public string m_strDefaultText;

    public string m_strInviteSprite;
    public string m_strInviteText;

	public string m_strFacebookInvite;

    //PopupCenter
    public GameObject m_objCenter;

	public GameObject m_objInviteBase;
	public GameObject m_objInviteFacebook;

    //State
    eFriendState eState = eFriendState.AppFriend;

	//GameFriend
	private bool _isApp = true;

	private List<FriendInfo> _FriendInfo;

	//max count
	private int m_nMaxCount = 10;

	/// <summary>
	/// Static, so shared by every instance. OnEnable rebuilds only after an InitList has passed its
	/// wait and set it.
	/// </summary>
	public static bool isInit = false;

	private bool isRefresh = false;

	public static int nStartIndex = 0;

	void OnEnable()
	{

        Debug.Log("Friend List Enabled");

		// Re-enabling reloads the list for the last chosen state.
		if(isInit)
		{
			Debug.Log("Friend List change");
			ChangeList(eState);
		}

	}

	void Start()
	{
		ChangeUI();
	}

	public void ChangeUI()
	{
		if(m_objInviteBase != null)
		{
			m_objInviteBase.SetActive(false);
		}

		if(m_objInviteFacebook != null)
		{
			m_objInviteFacebook.SetActive(true);
		}
	}

	public void InviteFriend()
	{
		// In single mode an "OFFLINE_LIMIT" message is shown instead of a Facebook invite request.
		if(LoginManager.isSingle)
		{
			MainMenu.Instance.CheckPopup(true);
			LoginManager.Instance.ShowErrorMessage("OFFLINE_LIMIT", PopupFinish, PopupFinish);
		}
		else
		{
			FacebookManager.Instance.InviteRequest(Localization.instance.Get(m_strFacebookInvite), ()=>{});
		}
	}

	void PopupFinish()
	{
		MainMenu.Instance.CheckPopup(false);
		MyAndroidBackKey.isInactive = true;
	}

	public void ChangeList(eFriendState _state)
    {
		if(m_uiTab != null)
		{
			// A refresh is needed when the tab reports a change or the state differs. Without a
			// tab the previous value is kept.
			isRefresh = (m_uiTab.isChange || _state != eState) ? true : false;
		}

		eState = _state;
		// Cleared before restarting, so the new InitList does not stop at its first check.
		isInit = false;

		StopCoroutine("InitList");
        StartCoroutine("InitList");
    }

    //init list (running coroutine)
    public IEnumerator InitList()
	{
        if(isInit)
            yield break;
        
        // Polls each frame until the drag panel and grid exist.
        while(m_InfiniteItem.m_DragPanel.panel == null || m_InfiniteItem.m_Grid == null)
        {
            yield return null;
        }

		isInit = true;

		Debug.Log("Init Friend List");

		if(eState == eFriendState.AppFriend)
		{
			_isApp = true;

            bool _getGameFriend = false;
            if(isRefresh || refreshFriend || FriendManager.Instance.m_listGameFriends == null || FriendManager.Instance.m_listGameFriends.Count < 1)
            {
				// GetGameFriends answers through a callback, so the flag is polled each frame
				// until the merged list arrives.
				LoginManager.Instance.GetGameFriends((_info)=>
				{
					_FriendInfo = FriendManager.Instance.GetTotalFriend(_info);
                    _getGameFriend = true;
				});

                while(!_getGameFriend)
                {
                    yield return null;
                }

                refreshFriend = false;
				isRefresh = false;
            }
            else
            {
                // Reuses the cached game friends when no refresh is needed.
                _FriendInfo = FriendManager.Instance.m_listGameFriends;
            }

            Debug.Log("App Friend List!!!");
		}
		else
		{
			_isApp = false;
			

            _FriendInfo = FriendManager.Instance.m_listNonFriends;

            Debug.Log("Normal Friend List!!!");
		}

        LabelUpdate();

        //Button
        if(m_uiFriendButtonSprite != null)
        {
            if(_isApp)
            {
                m_uiFriendButtonSprite.spriteName = Localization.instance.Get(m_strDefaultSprite);
            }
            else
            {
                m_uiFriendButtonSprite.spriteName = Localization.instance.Get(m_strInviteSprite);
            }
        }

        if(m_uiFriendButtonLabel != null)
        {
            if(_isApp)
            {
                m_uiFriendButtonLabel.text = Localization.instance.Get(m_strDefaultText);
            }
            else
            {
                m_uiFriendButtonLabel.text = Localization.instance.Get(m_strInviteText);
            }
        }

        m_nMaxCount = _FriendInfo.Count;

        if(m_InfiniteItem != null)
        {
            Debug.LogWarning("Rank Start Index : " + nStartIndex);
			m_InfiniteItem.Init(m_nMaxCount, nStartIndex, _FriendInfo, _isApp, m_objCenter);
			// Reset after use, so a start index stored by a visit applies to one rebuild only.
			nStartIndex = 0;
        }

		yield return null;
    }

    public void LabelUpdate()
    {
        if(m_uiLabel != null)
        {
            if(_isApp)
            {
				string sns = LoginManager.Instance.GetSNS;

                // Fills the rank text with the localised SNS name, the friends count, and the game
                // friend count, which shows "0" when negative.
                m_uiLabel.text = string.Format(Localization.instance.Get(m_strRank), 
                        Localization.instance.Get(sns), 
                        FriendManager.Instance.m_listFriends.Count,
                        FriendManager.Instance.m_sGameFriendCount > -1 ? FriendManager.Instance.m_sGameFriendCount.ToString() : "0"
                    );
            }
            else
            {
                m_uiLabel.text = Localization.instance.Get(m_strFriend);
            }
        }
    }
}
namespace Template { }
