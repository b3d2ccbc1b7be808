/*
 * Shows one completed mission's name, description and reward icons, and grants the rewards when
 * the player confirms with the button or Escape. It then shrinks the popup in two tween stages,
 * marks the mission claimed, tells MissionManager to show the next queued reward, and destroys
 * itself.
 */
using UnityEngine;

/// <summary>
/// 미션완료 팝업창 처리
/// </summary>
public class MissionPopup : MonoBehaviour
{
    public UILabel m_uiName;
    public UILabel m_uiDescription;
    public Vector3 m_vHideScale_00;
    public Vector3 m_vHideScale_01;
    public UITweener.Method eHideType_00 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_00 = 0.2f;
    public UITweener.Method eHideType_01 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_01 = 0.2f;
    

    public GameObject m_objPopParent;
    public GameObject m_objRewardParent;
    public GameObject m_objCompleteMark;
    public GameObject m_objNoneMark;

    public GameObject[] m_objRewardPrefabs;
    public float m_dwRewardGap = 30f;

    Mission m_Mission;
    MissionReward[] m_rewards;
    bool m_bClose = false;
    void Update()
    {
        if ( Input.GetKeyDown(KeyCode.Escape))
        {
            SubmitButton();
        }
    }
    public void PopupInit(Mission _mission)
    {
        m_Mission = _mission;

        m_rewards = m_Mission._reward;

        // When the label has a UILocalize, the mission name is used as a localisation key instead
        // of as display text.
        if(m_uiName.GetComponent<UILocalize>() != null)
        {
            m_uiName.GetComponent<UILocalize>().key = m_Mission._name;
        }
        else
        {
            m_uiName.text = m_Mission._name;
        }

        if(m_uiDescription.GetComponent<UILocalize>() != null)
        {
            m_uiDescription.GetComponent<UILocalize>().key = m_Mission._descript;
        }
        else
        {
            m_uiDescription.text = m_Mission._descript;
        }


        if (m_objCompleteMark != null)
        {
            m_objCompleteMark.SetActive(true);
        }

        if (m_rewards != null && m_rewards.Length > 0)
        {
            GameObject _rewardObj = null;
            int _nCount = 0;
            for (int _i = 0; _i < m_rewards.Length; _i++)
            {
                // The reward type's enum value indexes m_objRewardPrefabs, so the array order must
                // follow RewardType. MapOpen rewards get no icon.
                if (m_rewards[_i]._type != RewardType.MapOpen && m_objRewardPrefabs[(int)m_rewards[_i]._type] != null)
                {
                    _rewardObj = (GameObject)NGUITools.AddChild(m_objRewardParent, m_objRewardPrefabs[(int)m_rewards[_i]._type]);
                    // Icons stack downward from the parent. Example: the third shown icon has
                    // _nCount 2 and, with a gap of 30, sits at y = -60.
                    _rewardObj.transform.localPosition = ((float)_nCount) * Vector3.down * m_dwRewardGap;
                    _rewardObj.GetComponentInChildren<UILabel>().text = "x" + m_rewards[_i]._value.ToString();
                    _nCount = _nCount + 1;
                }
            }

        }
    }

    /// <summary>
    /// 미션 클리어 했을 때 디폴트 화면에 뜨는 마크를 없앤다.
    /// </summary>
    public void HideMark()
    {
        if (m_objNoneMark != null)
        {
            m_objNoneMark.SetActive(false);
        }
    }

    /// <summary>
    /// 도전하기 버튼
    /// </summary>

    public void SubmitButton()
    {
        // Escape and the button can both call this, and the flag keeps the rewards from being
        // granted twice.
        if( m_bClose == true )
        {
            return;
        }
        m_bClose = true;

        for(int _nRewardCount = 0; m_Mission._reward != null && _nRewardCount < m_Mission._reward.Length; _nRewardCount++)
        {
            if (m_Mission._reward[_nRewardCount]._type == RewardType.Coin)
            {
                if (CashManager.Instance != null)
                {
                    CashManager.Instance.EarnCoin(m_Mission._reward[_nRewardCount]._value);
                }
                
            }
            else if (m_Mission._reward[_nRewardCount]._type == RewardType.Diamond)
            {
                if (CashManager.Instance != null)
                {
                    CashManager.Instance.EarnDiamond(m_Mission._reward[_nRewardCount]._value);
                }
            }
            else if (m_Mission._reward[_nRewardCount]._type == RewardType.MapOpen)
            {
                // A MapOpen reward only logs its number here.
                if (MapManager.Instance != null)
                {
                    Debug.Log("Reward MapNumber : " + m_Mission._reward[_nRewardCount]._value);
                }
            }
            else if (m_Mission._reward[_nRewardCount]._type == RewardType.Enchant)
            {
                if (CashManager.Instance != null)
                {
                    CashManager.Instance.EarnEnchant(m_Mission._reward[_nRewardCount]._value);
                }
            }
        }

        m_Mission.isTropy = true;
        m_Mission.isNew = true;
        // Setting _bGetReward is what getRewardList uses to stop offering this mission again.
        m_Mission._bGetReward = true;
        
        // First shrink stage; when it ends, the tween calls HidePopup, which runs the second stage
        // and then calls ClosePopup.
        TweenScale _tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_00, m_vHideScale_00);
        _tween.method = eHideType_00;
        _tween.eventReceiver = this.gameObject;
        _tween.callWhenFinished = "HidePopup";

    }
    /// <summary>
    /// 미션 팝업이 사라지는 시퀀스
    /// </summary>
    void HidePopup()
    {
        TweenScale _tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_01, m_vHideScale_01);
        _tween.method = eHideType_01;
        _tween.eventReceiver = this.gameObject;
        _tween.callWhenFinished = "ClosePopup";
    }
    public void ClosePopup()
    {
        Debug.Log("Mission Submit");
        // Must come before Destroy so the manager can spawn the next reward popup or finish the
        // chain.
        MissionManager.Instance.RewardComplete();
        Destroy(gameObject);
    }
}
