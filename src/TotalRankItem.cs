/*
 * Fills one row of the overall ranking list for the TopRankInfo at Index: rank badge or number,
 * nickname, score, profile picture and a friend mark. OnEnable registers Init, Init keeps the
 * first non-empty list it receives, and ChangeInfo redraws everything from m_RankInfo. The
 * GetPicture coroutine fetches a profile picture and stores it on the TopRankInfo itself, so later
 * redraws of the same entry reuse it. VisitHangar asks the server for the player's data, remembers
 * Index in TotalRankList.nStartIndex and loads the friends scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TotalRankItem : MyInfiniteItem
{
    public TopRankInfo m_RankInfo;

    /* DESC : Rank Label */
    public UILabel m_uiRankLabel;
    /* DESC : Name Label */
    public UILabel m_uiNameLabel;
    /* DESC : Score Label */
    public UILabel m_uiScoreLabel;
    /* DESC : Default Texture */
    public Texture m_texDefault;
    /* DESC : Profile Image */
    public UITexture m_uiTexture;
    /* DESC : Rank Sprite */
    public UISprite m_uiRankSprite;
    /* DESC : Item Back Sprite */
    public UISprite m_uiItemBack;
    /* DESC : Visit Button */
    public GameObject m_uiVisitButton;

    /* DESC : Award Sprite Name */
    public string m_spriteAward;
    /* DESC : Normal Sprite Name */
    public string m_spriteNormal;
    /* DESC : Sprite Names */
    public string[] m_spriteRank;
    /* DESC : Kakao Mark */
    public UISprite m_objKakaoMark;
    public string m_strKakaoMarkName;
    public string m_strBandMarkName;
    public string m_strFaceMarkName;
    List<TopRankInfo> mList;

    public string m_strNoname = "Game Player";

    #region MONOBEHAVIOURS
    void OnEnable()
    {
        _changeItem = Init;
    }
    #endregion

    #region CUSTOM_METHODS
    /// <summary>
    /// Only argument 0, the ranking list, is read, and only while no non-empty list is stored. An
    /// Index past the end leaves the row as it was.
    /// </summary>
    public void Init(params object[] _object)
    {
        if (_object != null)
        {
            if (mList == null || mList.Count < 1)
            {
                mList = (List<TopRankInfo>)_object[0];
            }
        }

        if (mList != null)
        {
            if (mList.Count > Index)
            {
                m_RankInfo = mList[Index];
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
        if (m_uiRankLabel != null)
        {
            Debug.Log("Rank Item Index : " + Index);
            // Rows with Index 0 to 2 get the award background and their own badge from
            // m_spriteRank; the number label is hidden only when a badge sprite exists. Every
            // other row uses m_spriteRank[3] and shows Index + 1, so m_spriteRank needs at least
            // four entries. For example, Index 5 shows rank 6.
            if (Index < 3)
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
                if (m_uiItemBack != null)
                {
                    m_uiItemBack.spriteName = Localization.instance.Get(m_spriteNormal);
                }

                if (m_uiRankSprite != null)
                {
                    m_uiRankSprite.spriteName = m_spriteRank[3];
                }
                m_uiRankLabel.gameObject.SetActive(true);
                m_uiRankLabel.text = (Index + 1).ToString();
            }
        }

        #region Set MyName
        /* DESC : Set Name */
        if (m_uiNameLabel != null)
        {
            // Only an _sShow equal to 1 reveals the nickname and the picture. Any other value
            // shows the localized m_strNoname text and the default texture.
            if (m_RankInfo._sShow == 1)
            {
                m_uiNameLabel.text = m_RankInfo._strNickName;
            }
            else
            {
                m_uiNameLabel.text = Localization.instance.Get(m_strNoname);
            }
        }
        #endregion

        #region Set Score
        /* DESC : Set Score */
        if (m_uiScoreLabel != null)
        {
            // Thousands are grouped with no decimals, so 1234567 shows as 1,234,567 and 0 shows as
            // 0.
            m_uiScoreLabel.text = string.Format("{0:#,##0}", m_RankInfo._nScore);
        }
        #endregion
        #region Set Image
        // Stops a download still running for the entry this row showed before, so it cannot
        // overwrite the new picture. Stopping by name matches the name used in the StartCoroutine
        // call below.
        StopCoroutine("GetPicture");
        if (m_RankInfo != null)
        {
            Debug.Log(string.Format("NickName : {0}, URL : {1}, Show : {2}", m_RankInfo._strNickName, m_RankInfo._strImageURL, m_RankInfo._sShow));
        }
        /*Get Image from server*/
        if (m_uiTexture != null)
        {
            // The default is set first, so the previous entry's picture never stays visible while
            // a new one downloads.
            m_uiTexture.mainTexture = m_texDefault;
            if (m_RankInfo._sShow == 1)
            {
                if (m_RankInfo._texture == null)
                {
                    if (!string.IsNullOrEmpty(m_RankInfo._strImageURL))
                    {
                        StartCoroutine("GetPicture");
                    }
                }
                else
                {
                    m_uiTexture.mainTexture = m_RankInfo._texture;
                }
            }
            else
            {
                m_uiTexture.mainTexture = m_texDefault;
            }
        }
        #endregion
        #region KakaoMark
        /* DESC : Kakao Mark */
        if (m_objKakaoMark != null)
        {
            Debug.Log(m_RankInfo._strID);
            // The mark appears, with the m_strFaceMarkName sprite, only when FriendManager returns
            // friend info for this player's ID.
            if (FriendManager.Instance.GetFriendInfo(m_RankInfo._strID) != null)
            {
                m_objKakaoMark.spriteName = m_strFaceMarkName;
                m_objKakaoMark.gameObject.SetActive(true);
            }
            else
            {
                m_objKakaoMark.gameObject.SetActive(false);
            }
        }
        #endregion
        if(m_uiVisitButton != null)
        {
           // The visit button is hidden on every row.
           m_uiVisitButton.SetActive(false);
        }
    }
    /* DESC : Visit Hangar */
    public void VisitHangar()
    {
        if (LoginManager.Instance != null)
        {
            // Index is saved in the callback whatever the server returns, but the scene loads only
            // when user info came back.
            LoginManager.Instance.VisitFriendREQ(m_RankInfo._strID, (_USER_INFO _info) =>
            {
                /* DESC : 멈췄던 곳으로 */
                TotalRankList.nStartIndex = Index;
                Debug.LogWarning("Visit Id : " + m_RankInfo._strID);
                if (_info != null)
                {
                    FriendHangarInfo.Instance.Initialize(_info);
                    /* move Friend Hangar */
                    Application.LoadLevelAsync("Scene_Friends");
                }
            });
        }
    }
    IEnumerator GetPicture()
    {
        string _urlProfile = LoginManager.Instance.GetProfileURL( m_RankInfo._strImageURL );
        if ( !string.IsNullOrEmpty ( _urlProfile ) )
        {
            /* 프로필 URL이 있고 Prefix가 http:// 혹은 https:// 이면 다운로드 한다. */
            if ( _urlProfile.Contains( "http://" ) == true || _urlProfile.Contains( "https://" ) == true )
            {
                string url = string.Empty;

                url = _urlProfile;

                Debug.Log( "Image URL : " + _urlProfile );
                /* 이미지를 다운로드 합니다. */
                WWW www = new WWW( url );
                yield return www;
                /* 이미지 정보가 없는 경우 */
                if ( !string.IsNullOrEmpty ( www.error ) )
                {
                    Debug.Log("Error attempting to load profile image: " + www.error);
                    www.Dispose();
                }
                /* 이미지 정보가 있는 경우 */
                else
                {
                    // The texture is stored on the list's TopRankInfo, so ChangeInfo uses it
                    // directly next time instead of downloading again. On error, the default
                    // texture set by ChangeInfo stays.
                    m_RankInfo._texture = www.texture;

                    if (m_uiTexture != null && m_RankInfo._texture != null)
                    {
                        m_uiTexture.mainTexture = m_RankInfo._texture;
                    }
                    /* 
                     * 메모리 절약을 위해 Load 하면서 생성된 WWW 오브젝트 삭제
                     * Dispose 하지 않으면 다운로드 받은 이미지 데이터가 메로리에 계속 쌓이므로 필히 호출해야합니다.
                     */
                    www.Dispose();
                }
                // Ends here so that a finished download, failed or not, never reaches the default
                // reset below.
                yield break;
            }
        }
        m_uiTexture.mainTexture = m_texDefault;
        yield return null;
    }
    #endregion
}
