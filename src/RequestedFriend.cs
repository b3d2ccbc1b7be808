/*
 * Fills one row of a list of incoming friend requests and lets the player accept or reject it.
 * OnEnable registers Init as the row's change callback; Init stores the list, the popup parent and
 * the MakeFriends owner, and ChangeInfo draws the entry at Index. Accept and Reject each open a
 * confirm popup whose confirm button runs AcceptFriend or RejectFriend. Both send the same
 * LoginManager.AcceptFriend call with a different action argument. In the callback they drop the
 * row on success, refresh the owner's label and close the popup. The static isRequest flag blocks
 * every row of this class while one action is pending.
 */
#region DEBUG_MASK
#define DEBUG_RecommendFriend
#endregion

#region USING
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

/* DESC : 요청된 리스트 */
[ExecuteInEditMode]
public class RequestedFriend : MyInfiniteItem
{
    /* DESC : NickName Label */
    public UILabel m_uiNickName;
    /* DESC : CharLevel Label */
    public UILabel m_uiCharLevel;
    /* DESC : CharSprite */
    public UISprite m_uiCharSprite;
    /* DESC : Character Prefix String */
    public string m_strCharPrefix;

    /* DESC : Accept Popup Info */
    public MyPopupInfo m_uiAcceptPop;
    /* DESC : Reject Popup Info */
    public MyPopupInfo m_uiRejectPop;

    /* DESC : Requested List*/
    List<_FRIENDSHIP_INFO_2> mList;

    /* DESC : Item Info */
    _FRIENDSHIP_INFO_2 _itemInfo;

    /* DESC : Center Object */
    GameObject _objCenter;
    /* DESC : MakeFriend Object */
    MakeFriends _makeFriend;

    /// <summary>
    /// Set by Accept and Reject once the confirm popup or the direct call has started, and cleared
    /// in the server callbacks and in RequestCancel. Because it is static, one pending action
    /// blocks Accept, Reject and VisitHangar on all rows.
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
    /// The popup parent and the owner are read only when the argument array is long enough, so a
    /// call carrying just the list is allowed. Each field is filled once; later calls redraw the
    /// entry at Index, and an Index past the end changes nothing.
    /// </summary>
    public void Init(params object[] _object)
    {
        if (_object != null)
        {
            if (mList == null || mList.Count < 1)
            {
                mList = (List<_FRIENDSHIP_INFO_2>)_object[0];
            }

            if (_objCenter == null && _object.Length > 1)
            {
                _objCenter = (GameObject)_object[1];
            }

            if (_makeFriend == null && _object.Length > 2)
            {
                _makeFriend = (MakeFriends)_object[2];
            }
        }

        if (mList != null)
        {
            if (mList.Count > Index)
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
        if (m_uiNickName != null)
        {
            if (!string.IsNullOrEmpty(_itemInfo.strNick))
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
        int _charLevel = MyCharacterManager.Instance.LevelCheck(_itemInfo.sCharLevel);

        if (m_uiCharLevel != null)
        {
            m_uiCharLevel.text = string.Format("Lv.{0:00}", _charLevel);
        }

        if (m_uiCharSprite != null && _charIndex >= 0)
        {
            // The sprite number is one-based and two digits wide, so sCurChar 0 with prefix P
            // gives P01.
            m_uiCharSprite.spriteName = string.Format("{0}{1:00}", m_strCharPrefix, _charIndex + 1);
        }

        Debug.Log(string.Format("Set Recomment Info\nIndex({0}), NickName({1}), Level({2})", Index, _itemInfo.strNick, _charLevel));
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
    /* DESC : Accept */
    public void Accept()
    {
        if (!isRequest)
        {
            // The limit uses the difference of the two list counts. With 60 and 15 the difference
            // is 45, below 50, so the popup opens. At 50 or more, ErrorPop(-1) shows the limit
            // message and isRequest stays false.
            MainMenu.Instance.CheckPopup(true);

            /* DESC : 최대 게임 친구 수 확인 */
            if ((FriendManager.Instance.m_listGameFriends.Count - FriendManager.Instance.m_listFriends.Count) < 50)
            {
                /* DESC : Popup */
                if (m_uiAcceptPop != null)
                {
                    MyPopupDialog _popup = m_uiAcceptPop.SetInfo(_objCenter, AcceptFriend, RequestCancel);
                    _popup.SetPrefixes(new string[] { m_uiNickName.text });
                }
                else
                {
                    AcceptFriend();
                }
                isRequest = true;
            }
            else
            {
                Debug.Log("Max Friend : " + (FriendManager.Instance.m_listGameFriends.Count - FriendManager.Instance.m_listFriends.Count));
                ErrorPop(-1);                
            }
        }
    }
    /* DESC : Reject */
    public void Reject()
    {
        if (!isRequest)
        {
            MainMenu.Instance.CheckPopup(true);

            if (m_uiRejectPop != null)
            {
                MyPopupDialog _popup = m_uiRejectPop.SetInfo(_objCenter, RejectFriend, RequestCancel);
                _popup.SetPrefixes(new string[] { m_uiNickName.text });
            }
            else
            {
                RejectFriend();
            }
            isRequest = true;
        }
    }
    /* DESC : Verify Accept */
    public void AcceptFriend()
    {
        if (LoginManager.Instance != null)
        {
            // A result above zero, or -3, counts as accepted and the row is removed; any other
            // value goes to ErrorPop. The owner label refresh, the flag reset and the popup close
            // run on both paths.
            LoginManager.Instance.AcceptFriend(_itemInfo.strFriendID, 3, (short _sInfo) =>
            {
                /* DESC : 친구요청 수락 완료 */
                if (_sInfo > 0 || _sInfo == -3)
                {
                    mList.Remove(_itemInfo);
                    Remove();
                }
                else
                {
                    ErrorPop(_sInfo);
                }

                if(_makeFriend != null)
                {
                    _makeFriend.RequestLabel();
                }

                isRequest = false;
                ClosePopup();
            });
        }
    }
    /* DESC : Verify Reject */
    public void RejectFriend()
    {
        if (LoginManager.Instance != null)
        {
            // This is the same call as in AcceptFriend with action 4. Here zero also counts as
            // success, so the row is removed for any result of zero or more, or for -3.
            LoginManager.Instance.AcceptFriend(_itemInfo.strFriendID, 4, (short _sInfo) =>
            {
                /* DESC : 친구요청 거부 완료 */
                if (_sInfo >= 0 || _sInfo == -3)
                {
                    mList.Remove(_itemInfo);
                    Remove();
                }
                else
                {
                    ErrorPop(_sInfo);
                }

                if (_makeFriend != null)
                {
                    _makeFriend.RequestLabel();
                }
                isRequest = false;
                ClosePopup();
            });
        }
    }
    /* DESC : ClosePopup */
    public void ClosePopup()
    {
        MainMenu.Instance.CheckPopup(false);
        MyAndroidBackKey.isInactive = true;
    }

    /* DESC : Error Popup */
    public void ErrorPop(short _sInfo)
    {
        // Only -1 and -50 open a message popup, and its buttons run RequestCancel; other codes
        // show nothing.
        if(_sInfo == -1)
        {
            ShowPopup("MAX_GAME_FRIEND", () => { RequestCancel(); }, () => { RequestCancel(); }, new string[0]);
        }
        else if(_sInfo == -50)
        {
            ShowPopup("MAX_OTHER_FRIEND", () => { RequestCancel(); }, () => { RequestCancel(); }, new string[0]);
        }
    }
    /* DESC : Request Cancel */
    public void RequestCancel()
    {
        isRequest = false;
        ClosePopup();
    }
    #endregion
}
