/*
 * Holds one mission's goal type, its target value and reward list, plus flags for completion,
 * claimed reward, new and trophy. MissionManager judges progress against _value and reads the two
 * state flags, and MissionPopup grants the rewards and marks the mission claimed.
 */
using UnityEngine;

/// <summary>
/// 미션 데이터 리스트와 보상처리 클래스
/// </summary>

[System.Serializable]
public class Mission
{
   
    public string _name;	// 미션 이름
    public string _descript;   // 미션 설명
    public MissionClearType _clearType;
    public MissionType _type;
    public int _index;
    public int _value = 0;
    public MissionReward[] _reward;
    public bool _bComplete = false; // 완료 여부
    public bool _bGetReward = false; //보상을 받았는지 여부
    bool _bNew = false;

    bool _bTropy = false;
    public bool isNew
    {
        get
        {
            return _bNew;
        }
        set
        {
            _bNew = value;
        }
    }

    public bool isTropy
    {
        get
        {
            return _bTropy;
        }
        set
        {
            _bTropy = value;
        }
    }


    #region 미션 완료 처리
    /// <summary>
    /// 미션 완료되면 아이콘 표시 및 보상 처리를 한다.
    /// </summary>
    public void MissionComplete()
    {
        // Acts only on the first completion. When both the alert prefab and its parent exist (in a
        // race), it clears the manager's m_bGetReward and spawns the in-game alert.
        if (_bComplete == false)
        {
            _bComplete = true;
            Debug.LogError("jdoe:Mission Complete : " + _name);
           
            if (MissionManager.Instance.m_objAlertInGame != null && GameManager.Instance != null && GameManager.Instance.m_objMissionAlertParent != null)
            {
                MissionManager.Instance.m_bGetReward = false;
                NGUITools.AddChild(GameManager.Instance.m_objMissionAlertParent, MissionManager.Instance.m_objAlertInGame);
            }

        }
    }
    #endregion


}
[System.Serializable]
public class MissionReward
{
    public RewardType _type;
    public int _value;
}
