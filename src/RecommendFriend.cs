/*
 * Fills one row of a scrolling list of suggested players and sends a friend request for it.
 * OnEnable registers Init as the row's change callback. Init takes the list, the object popups are
 * placed on and the MakeFriends owner from its arguments, picks the entry at Index, and ChangeInfo
 * writes that entry's nickname, level and character sprite. Request checks the two limits and asks
 * for confirmation; RequestFriend then sends the request, and its completion runs RequestComplete.
 * The static isRequest flag is shared by every row of this class, so while one request is open the
 * other rows ignore Request and VisitHangar.
 */
#region DEBUG_MASK
#define DEBUG_RecommendFriend
#endregion

#region USING
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

/* DESC : 추천 리스트 */
[ExecuteInEditMode]
public class RecommendFriend : MyInfiniteItem
{
    /* DESC : NickName Label */
    public UILabel m_uiNickName;
    /* DESC : CharLevel Label */
    public UILabel m_uiCharLevel;
    /* DESC : CharSprite */
    public UISprite m_uiCharSprite;
    /* DESC : Character Prefix String */
    public string m_strCharPrefix;

    /* DESC : Request Popup Info */
    public MyPopupInfo m_uiRequestPop;
    /* DESC : Result Popup Info */
    public MyPopupInfo m_uiResultPop;

    /* DESC : Error Popup Info*/
    public List<MyErrorPopupInfo> m_uiError;

    /* DESC : Recommend List*/
    List<_GAME_GT_INFO> mList;

    /* DESC : Item Info */
    _GAME_GT_INFO _itemInfo;

    /* DESC : Center Object */
    GameObject _objCenter;
    /* DESC : MakeFriend Object */
    MakeFriends _makeFriend;

    /// <summary>
    /// Set at the end of Request and cleared only by RequestComplete or RequestCancel. It is
    /// static, so it gates all rows at once, and it is separate from the flag of the same name in
    /// RequestedFriend.
    /// </summary>
    public static bool isRequest = false;
    #region MONOBEHAVIOURS
    void OnEnable()
    {
        _changeItem = Init;
    }
    #endregion

    #region CUSTOM_METHODS
    /// <summary>
    /// Arguments are read by position: 0 is the entry list, 1 is the object popups are centred on,
    /// and 2 is the MakeFriends owner. Each is stored only while its field is still empty, and the
    /// list also when it has no entries, so later calls just redraw the entry at the current Index.
    /// An Index past the end leaves the row unchanged.
    /// </summary>
    public void Init(params object[] _object)
    {
        if(_object != null)
        {
            if(mList == null || mList.Count < 1)
            {
                mList = (List<_GAME_GT_INFO>)_object[0];
            }

            if(_objCenter == null)
            {
                _objCenter = (GameObject)_object[1];
            }

            if(_makeFriend == null)
            {
                _makeFriend = (MakeFriends)_object[2];
            }
        }

        if(mList != null)
        {
            if(mList.Count > Index)
            {
                _itemInfo = mList[Index];
                ChangeInfo();
            }
        }
        else
        {
            Debug.LogError("List is empty.");
        }
    }

    void ChangeInfo()
    {
        if(m_uiNickName != null)
        {
            if(!string.IsNullOrEmpty(_itemInfo.strNick))
            {
                m_uiNickName.text = _itemInfo.strNick;
            }
            else
            {
                m_uiNickName.text = "Noname";
            }
        }

        Debug.Log("Exp : " + _itemInfo.sCharLevel);

        int _charIndex = _itemInfo.sCurChar;
        // LevelCheck turns the raw sCharLevel value into a display level, and the label pads it to
        // two digits, so 7 shows as Lv.07.
        int _charLevel = MyCharacterManager.Instance.LevelCheck(_itemInfo.sCharLevel);

        if(m_uiCharLevel != null)
        {
            m_uiCharLevel.text = string.Format("Lv.{0:00}", _charLevel);
        }

        if(m_uiCharSprite != null && _charIndex >= 0)
        {
            // The sprite number is one-based and padded to two digits, so sCurChar 4 with prefix P
            // gives P05. A negative index leaves the sprite unchanged.
            m_uiCharSprite.spriteName = string.Format("{0}{1:00}", m_strCharPrefix, _charIndex + 1);            
        }

        Debug.Log(string.Format("Set Recomment Info\nIndex({0}), NicName({1}), Level({2})", Index, _itemInfo.strNick, _charLevel));
    }
    /* DESC : Visit Hangar */
    public void VisitHangar()
    {
        if (!isRequest && LoginManager.Instance != null)
        {
            LoginManager.Instance.VisitFriendREQ(_itemInfo.strFriendID, (_USER_INFO _info) =>
            {
                Debug.LogWarning("Visit Id : " + _itemInfo.strFriendID);
                if (_info != null)
                {
                    FriendHangarInfo.Instance.Initialize(_info);
                    /* move Friend Hangar */
                    Application.LoadLevelAsync("Scene_Friends");
                }
            });
        }
    }
    /* DESC : Request Friend */
    public void Request()
    {
        if (!isRequest)
        {
            MainMenu.Instance.CheckPopup(true);

            /* DESC : 최대 신청 수 확인 */
            if (FriendManager.Instance.m_sRequestFriendCount < 50)
            {
                /* DESC : 최대 게임 친구 수 확인 */
                if (FriendManager.Instance.m_sGameFriendCount < 50)
                {
                    /* DESC : Popup */
                    if (m_uiRequestPop != null)
                    {
                        MyPopupDialog _popup = m_uiRequestPop.SetInfo(_objCenter, RequestFriend, RequestCancel);
                        _popup.SetPrefixes(new string[] { m_uiNickName.text });
                    }
                    else
                    {
                        RequestFriend();
                    }
                }
                else
                {
                    ShowPopup("MAX_GAME_FRIEND", () => { RequestCancel(); }, () => { RequestCancel(); }, null);
                }
            }
            else
            {
                ShowPopup("MAX_REQUEST", () => { RequestCancel(); }, () => { RequestCancel(); }, null);    
            }

            // This runs on every branch, including the two limit popups, whose buttons run
            // RequestCancel to clear it. When no confirm popup is assigned, RequestFriend has
            // already been called by this point and RequestComplete clears the flag later.
            isRequest = true;
        }
    }
    /* DESC : Verify Request */
    public void RequestFriend()
    {
        if (LoginManager.Instance != null)
        {
            LoginManager.Instance.SendFriendRequest2(_itemInfo.strFriendID, RequestComplete);
        }
    }
    /* DESC : Request Complete */
    public void RequestComplete()
    {
        isRequest = false;
        if(_makeFriend != null)
        {
            _makeFriend.RequestLabel();
        }
        if (m_uiResultPop != null)
        {
            MyPopupDialog _popup = m_uiResultPop.SetInfo(_objCenter, ClosePopup, ClosePopup);
            _popup.SetPrefixes(new string[] { m_uiNickName.text });
        }

        mList.Remove(_itemInfo);
        Remove();
    }
    /* DESC : Request Cancel */
    public void RequestCancel()
    {
        isRequest = false;
        ClosePopup();
    }
    /* DESC : ClosePopup */
    public void ClosePopup()
    {
        MainMenu.Instance.CheckPopup(false);
        MyAndroidBackKey.isInactive = true;        
    }
    #endregion
}
