/*
 * Tracks mission progress and reward state for every mission group, keeping it in one
 * scene-persistent singleton whose lists are filled in the inspector. Awake joins the fixed groups
 * into m_listTotal, and that order sets each mission's bit in the packed byte form used by
 * GetTotalMissionInfo and SetTotalMissionInfo. Completed but unclaimed missions are gathered into
 * m_listReward. ShowReward then pops one of them per popup, and each popup's close calls
 * RewardComplete to show the next. Daily and weekly missions are judged against the play, visit,
 * wing and kill counters and saved to per-user files named from LoginManager's m_strMyId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 미션 시스템 만들어 봅시다~
/// 먼저 매니저를 생성합니다.
/// </summary>

public class MissionManager : MonoBehaviour
{
    public enum MissionType { ReachCount = 8, EliminateEnemy = 30, EliminateEnemyCount = 35 }
    /// <summary>
    /// The one live manager; Instance and the static save and load methods read it, so they need
    /// Awake to have run first.
    /// </summary>
    private static MissionManager instance;

    
    public DailyMissionManager _DailyManager;

    public List<Mission> m_listDistance;
    public List<Mission> m_listMap;
    public List<Mission> m_listOneTime;
    public List<Mission> m_listAccumulate;
    public List<Mission> m_BossMission;

    /// <summary>
    /// Joined into m_listTotal and the all-missions reward list, but left out of the line-based
    /// save file.
    /// </summary>
    public List<Mission> m_AddedMission;

    /// <summary>
    /// Built once in Awake; a mission's position here is its bit position in the packed byte form
    /// and counts toward GetTotalCount and GetClearCount.
    /// </summary>
    public List<Mission> m_listTotal;
    /// <summary>
    /// Refilled by getRewardList and drained one entry at a time by ShowReward.
    /// </summary>
    public List<Mission> m_listReward;
	//일일,주간 미션 리스트
	public List<Mission> m_listDaily;
	/// <summary>
	/// Daily and weekly missions are kept apart from m_listTotal, so they never enter the packed
	/// bytes or the clear count.
	/// </summary>
	public List<Mission> m_listWeekly;
    
    public GameObject m_objAlertInGame;
    public GameObject m_objPopComplete;
    public GameObject m_objPopDailyComplete;
    public GameObject m_objParentUI;
    /// <summary>
    /// Set true once the reward queue is empty, and reset to false by Mission.MissionComplete when
    /// an in-game alert is shown.
    /// </summary>
    public bool m_bGetReward = false;
    /// <summary>
    /// Set true on the first reward popup and never cleared in this class.
    /// </summary>
    public bool m_bNewClear = false;

	/// <summary>
	/// Counters that DailyMissionCheck and DailyMissionUpdate compare against each mission's
	/// _value; the Day ones serve m_listDaily and the Week ones serve m_listWeekly.
	/// </summary>
	[HideInInspector]
	public int m_nDayPlayCount;
	[HideInInspector]
	public int m_nWeekPlayCount;
	[HideInInspector]
	public int m_nDayVisitFriend;
	[HideInInspector]
	public int m_nWeekVisitFirend;
	[HideInInspector]
	public int m_nDaySendWing;
	[HideInInspector]
	public int m_nWeekSendWing;
	[HideInInspector]
	public int m_nWeekKillEnemy;

	public string m_strSaveData = "MissionInfo.calvotor";
	/// <summary>
	/// Static copy of the file name, so the static save and load methods can build the path; Awake
	/// overwrites it with m_strSaveData.
	/// </summary>
	private static string g_strFileName = "MissionInfo.calvotor";
	

    public static MissionManager Instance
    {
        get
        {
            return instance;
        }
    }

    #region 로컬 저장파일 처리
    /// <summary>
    /// Writes one Base64 line per mission, as "Tag:index:clear,reward", covering the distance, map,
    /// one-time, accumulate and boss groups in that order; m_AddedMission is not written.
    /// </summary>
    public static void SaveMissionInfo()
    {
        string _strFullName = Application.persistentDataPath + "/" + g_strFileName;
        StreamWriter _writer = new StreamWriter(_strFullName);
		
        byte[] data;
        string strResult;
        string sLine = string.Empty;
        int nClear = -1;
        int nGetReward = -1;

		for (int _i = 0; _i < MissionManager.instance.m_listDistance.Count; _i++)
        {
            // In this file true is written as -1 and false as 1, which is the reverse of the daily
            // and weekly files.
            nClear = MissionManager.instance.m_listDistance[_i]._bComplete ? -1 : 1;
            nGetReward = MissionManager.instance.m_listDistance[_i]._bGetReward ? -1 : 1;
			
            // Example: a distance mission at index 2 that is complete but unclaimed becomes
            // "DistanceMission:2:-1,1" before Base64 encoding.
            sLine = "DistanceMission" +":"+ _i + ":" + nClear + "," + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }

        for (int _i = 0; _i < MissionManager.instance.m_listMap.Count; _i++)
        {
            nClear = MissionManager.instance.m_listMap[_i]._bComplete ? -1 : 1;
            nGetReward = MissionManager.instance.m_listMap[_i]._bGetReward ? -1 : 1;

            sLine = "MapMission" + ":" + _i + ":" + nClear + "," +nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }

        for (int _i = 0; _i < MissionManager.instance.m_listOneTime.Count; _i++)
        {
            nClear = MissionManager.instance.m_listOneTime[_i]._bComplete ? -1 : 1;
            nGetReward = MissionManager.instance.m_listOneTime[_i]._bGetReward ? -1 : 1;

            sLine = "OneTimeMission" + ":" + _i + ":" + nClear + "," + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }

        for (int _i = 0; _i < MissionManager.instance.m_listAccumulate.Count; _i++)
        {
            nClear = MissionManager.instance.m_listAccumulate[_i]._bComplete ? -1 : 1;
            nGetReward = MissionManager.instance.m_listAccumulate[_i]._bGetReward ? -1 : 1;

            sLine = "AccumulateMission" + ":" + _i + ":" + nClear + "," + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }

        for (int _i = 0; _i < MissionManager.instance.m_BossMission.Count; _i++)
        {
            nClear = MissionManager.instance.m_BossMission[_i]._bComplete ? -1 : 1;
            nGetReward = MissionManager.instance.m_BossMission[_i]._bGetReward ? -1 : 1;

            sLine = "BossMission" + ":" + _i + ":" + nClear + "," + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);


            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }
        _writer.Flush();
        _writer.Close();
        Debug.Log(_strFullName + " : " + "Saved.");

    }
    /// <summary>
    /// Returns false only when the file is absent; otherwise it decodes each line and applies its
    /// flags by group tag and index. Lines with an unknown tag are skipped.
    /// </summary>
    public static bool LoadMissionInfo()
    {
        string _strFullName = Application.persistentDataPath + "/" + g_strFileName;
        
        if (File.Exists(_strFullName) == false)
        {
            Debug.Log(_strFullName + " : " + "File is not found.");
            return false;
        }
        string sLine = string.Empty;

        StreamReader _reader = new StreamReader(_strFullName);
        try
        {
        while (_reader.EndOfStream == false)
        {
            sLine = _reader.ReadLine();
            byte[] data = System.Convert.FromBase64String(sLine);
            string decodedString = System.Text.Encoding.UTF8.GetString(data);

            // After the split, field 0 is the group tag, field 1 the list index, and field 2 holds
            // the comma-joined clear and reward values.
            string[] sRecords = decodedString.Split(':');

            if (sRecords[0].Equals("DistanceMission") == true)
            {
                string[] records = sRecords[2].Split(',');
                // Only the value 1 reads as false; -1 or any other number reads as true, matching
                // the inverted encoding used by SaveMissionInfo.
                MissionManager.instance.m_listDistance[int.Parse(sRecords[1])]._bComplete = int.Parse(records[0]) == 1 ? false : true;
                MissionManager.instance.m_listDistance[int.Parse(sRecords[1])]._bGetReward = int.Parse(records[1]) == 1 ? false : true;
            }
            else if (sRecords[0].Equals("MapMission") == true)
            {
                string[] records = sRecords[2].Split(',');
                MissionManager.instance.m_listMap[int.Parse(sRecords[1])]._bComplete = int.Parse(records[0]) == 1 ? false : true;
                MissionManager.instance.m_listMap[int.Parse(sRecords[1])]._bGetReward = int.Parse(records[1]) == 1 ? false : true;
            }
            else if (sRecords[0].Equals("OneTimeMission") == true)
            {
                string[] records = sRecords[2].Split(',');
                MissionManager.instance.m_listOneTime[int.Parse(sRecords[1])]._bComplete = int.Parse(records[0]) == 1 ? false : true;
                MissionManager.instance.m_listOneTime[int.Parse(sRecords[1])]._bGetReward = int.Parse(records[1]) == 1 ? false : true;

            }
            else if (sRecords[0].Equals("AccumulateMission") == true)
            {
                string[] records = sRecords[2].Split(',');
                MissionManager.instance.m_listAccumulate[int.Parse(sRecords[1])]._bComplete = int.Parse(records[0]) == 1 ? false : true;
                MissionManager.instance.m_listAccumulate[int.Parse(sRecords[1])]._bGetReward = int.Parse(records[1]) == 1 ? false : true;
            }
            else if (sRecords[0].Equals("BossMission") == true)
            {
                string[] records = sRecords[2].Split(',');
                MissionManager.instance.m_BossMission[int.Parse(sRecords[1])]._bComplete = int.Parse(records[0]) == 1 ? false : true;
                MissionManager.instance.m_BossMission[int.Parse(sRecords[1])]._bGetReward = int.Parse(records[1]) == 1 ? false : true;
            }
        }

        }
        finally
        {
            _reader.Close();
        }
        Debug.Log(_strFullName + " : " + "Loaded.");

        return true;

    }
    #endregion
    /// <summary>
    /// A second manager destroys its own object and returns, so the first instance and its lists
    /// stay authoritative across scene loads.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        else
        {
            instance = this;
            // Lets the inspector choose the file name that the static SaveMissionInfo and
            // LoadMissionInfo use.
            g_strFileName = m_strSaveData;
            // This group order fixes the bit indices; reordering or inserting a group shifts every
            // later mission's bit.
            setTotalList(new List<Mission>[] { m_listDistance, m_listMap, m_listOneTime, m_listAccumulate, m_BossMission, m_AddedMission });
        }
        DontDestroyOnLoad(gameObject);
    }

	#region Total List Set
	/// <summary>
	/// Clears m_listTotal and appends the given lists in argument order, so the result has no
	/// duplicates only if the inputs share no missions.
	/// </summary>
	public void setTotalList(params List<Mission>[] _list)
    {
        m_listTotal.Clear();

        foreach (List<Mission> _mission in _list)
        {
            foreach (Mission _listChild in _mission)
            {
                m_listTotal.Add(_listChild);
            }
        }

    }
    #endregion

    #region Load & Save
    /// <summary>
    /// Packs each mission into one bit, which is set only when it is both complete and rewarded.
    /// Returns null when m_listTotal is null.
    /// </summary>
    public byte[] GetTotalMissionInfo()
    {
        if (m_listTotal != null)
        {
            int _index = -1;
            // Fifteen bytes give 120 bits, one for each index 0 to 119 of m_listTotal.
            byte[] data = new byte[15];
            foreach (Mission _mission in m_listTotal)
            {
                // IndexOf returns the first match, so a mission listed twice reads and writes the
                // bit of its first position.
                _index = m_listTotal.IndexOf(_mission);
                if (_index > -1)
                {
                    if (_mission._bComplete == true && _mission._bGetReward == true)
                    {
                        Debug.Log(_mission._name + " Mission Complete.");
                        // Bit = index % 8 inside byte index / 8. Example: index 10 sets bit 2 of
                        // byte 1, that is, byte 1 gains 0x04.
                        data[_index / 8] |= (byte)(1 << (_index % 8));
                    }
                    else
                    {
                        Debug.Log(_mission._name + " Mission not complete.");
                        data[_index / 8] &= (byte)~(1 << (_index % 8));
                    }
                    _index = -1;

                }
            }
            return data;
        }
        else
        {
            return null;
        }



    }
    /// <summary>
    /// 들어오는 헥사값에 따라서 미션 클리어 여부를 설정합니다.
    /// </summary>
    /// <param name="_info"></param>

    public void SetTotalMissionInfo(byte[] _info)
    {
        // Reverses GetTotalMissionInfo: a set bit marks the mission both complete and rewarded,
        // and a clear bit resets both flags.
        if (m_listTotal != null)
        {
            for (int _index = 0; _index < m_listTotal.Count; _index++)
            {
                // Stops once the byte array has no byte for this index, so missions past the end
                // of the input keep their current flags.
                if (_info.Length - 1 < _index / 8)
                {
                    break;
                }
                if (((int)(_info[_index / 8] & (byte)(1 << (_index % 8)))) != 0)
                {
                    m_listTotal[_index]._bGetReward = true;
                    m_listTotal[_index]._bComplete = true;
                }
                else
                {
                    m_listTotal[_index]._bGetReward = false;
                    m_listTotal[_index]._bComplete = false;
                }
            }
        }
    }

    public List<Mission> getAllRewardList()
    {
        return getRewardList(new List<Mission>[]{  m_listDistance, 
																	m_listMap, 
																	m_listOneTime, 
																	m_listAccumulate,
																	m_BossMission,
                                                                    m_AddedMission});
    }
    /// <summary>
    /// Clears the shared m_listReward and refills it with missions that are complete but not yet
    /// rewarded, keeping list and argument order. It returns that field itself, not a copy.
    /// </summary>
    public List<Mission> getRewardList(params List<Mission>[] _list)
    {
        m_listReward.Clear();
        foreach (List<Mission> _mission in _list)
        {
            foreach (Mission _listChild in _mission)
            {
                if (_listChild._bComplete && !_listChild._bGetReward)
                {
                    m_listReward.Add(_listChild);
                }
            }
        }
        return m_listReward;
    }
    #endregion

    #region Show Reward
    /// <summary>
    /// Shows a popup for the first queued reward and removes it from the queue. The next one
    /// appears only when that popup's ClosePopup calls RewardComplete, and an empty queue ends the
    /// chain by setting m_bGetReward and refreshing ResultManager.
    /// </summary>
    public IEnumerator ShowReward()
    {
        if (m_listReward.Count > 0)
        {
            if (m_bNewClear == false)
            {
                m_bNewClear = true;
            }
            Debug.Log("Show reward popup!!");
            Mission _mission = m_listReward[0];

            // When the prefab or the parent is missing, the entry is still removed below, but no
            // popup exists to call RewardComplete.
            if (m_objPopComplete != null && m_objParentUI != null)
            {
                GameObject _obj = NGUITools.AddChild(m_objParentUI, m_objPopComplete);
                _obj.GetComponent<MissionPopup>().PopupInit(_mission);
            }

            
            m_listReward.Remove(m_listReward[0]);
        }
        else
        {
            m_bGetReward = true;
            if(ResultManager.Instatnce != null)
            {
                ResultManager.Instatnce.UpdateInfo();
            }
        }
        yield return null;
    }
    #endregion
    /// <summary>
    /// Called by a closing MissionPopup; it continues the chain while rewards remain, or else marks
    /// rewards done and refreshes ResultManager.
    /// </summary>
    public void RewardComplete()
    {
        if (m_listReward.Count > 0)
        {

            StartCoroutine(ShowReward());
        }
		else
        {
			m_bGetReward = true;
            if (ResultManager.Instatnce != null)
            {
                ResultManager.Instatnce.UpdateInfo();
            }
        }
    }

	#region DaileMission
	public void CheckMission()
	{
		StartCoroutine("DailyMissionCheck");
	}
	/// <summary>
	/// Checks unfinished daily missions, then weekly ones, against the counters. Each newly met
	/// mission runs MissionComplete and then waits on ShowDailyReward, so reward popups appear one
	/// after another.
	/// </summary>
	public IEnumerator DailyMissionCheck()
	{
		Debug.Log("Daily Mission Check!");
		
		if(m_listDaily != null)
		{

			foreach (Mission _mission in m_listDaily)
			{
				// Types other than PlayCount, VisitFriend and SendWing are never completed here
				// for daily missions; the weekly pass also accepts EnemyKill.
				if(_mission._bComplete == false)
		        {
					bool _isComplete = false;

					if(_mission._type == global::MissionType.PlayCount)
					{
						if(m_nDayPlayCount >= _mission._value)
						{
							_mission.MissionComplete();
	              	  		_isComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.VisitFriend)
					{
						if(m_nDayVisitFriend >= _mission._value)
						{
							_mission.MissionComplete();
							_isComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.SendWing)
					{
						if(m_nDaySendWing >= _mission._value)
					    {
							_mission.MissionComplete();
							_isComplete = true;
							}
					}

					if(_isComplete == true)
					{
						// Unity's string overload passes the mission as the single argument, and
						// yielding the returned coroutine stops the loop until that reward is
						// claimed.
						yield return StartCoroutine("ShowDailyReward", _mission);
					}
				}
			}

		}
		if(m_listWeekly != null)
		{
			foreach (Mission _mission in m_listWeekly)
			{
				if(_mission._bComplete == false)
		        {
					bool _isComplete = false;

					if(_mission._type == global::MissionType.PlayCount)
					{
						if(m_nWeekPlayCount >= _mission._value)
						{
							_mission.MissionComplete();
	              	  		_isComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.VisitFriend)
					{
						if(m_nWeekVisitFirend >= _mission._value)
						{
							_mission.MissionComplete();
							_isComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.SendWing)
					{
						if(m_nWeekSendWing >= _mission._value)
					    {
							_mission.MissionComplete();
							_isComplete = true;
							}
					}						
					else if(_mission._type == global::MissionType.EnemyKill)
					{
						if(m_nWeekKillEnemy >= _mission._value)
					    {
							_mission.MissionComplete();
							_isComplete = true;
							}
					}

					if(_isComplete == true)
					{
						yield return StartCoroutine("ShowDailyReward", _mission);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the daily reward popup, then waits each frame until the mission's _bGetReward becomes
	/// true. If the prefab or the parent is missing, it returns at once.
	/// </summary>
	public IEnumerator ShowDailyReward(Mission _mission)
	{
		if (m_objPopDailyComplete != null && m_objParentUI != null)
		{
			GameObject _obj = NGUITools.AddChild(m_objParentUI, m_objPopDailyComplete);
			_obj.GetComponent<MissionDailyPopup>().PopupInit(_mission);

			while(_mission._bGetReward == false)
			{
				yield return null;
			}
		}
		
		
		
		yield return null;
	}
	
	// 리스트 갱신
	
	public void DailyMissionUpdate()
	{
		// Phase one: when a daily or weekly file is absent, missions whose counter has reached
		// _value are set complete and rewarded. Phase two then recomputes both lists from the
		// counters alone, and for the four handled types this overwrites the flags the load
		// applied.
		Debug.Log("Daily Mission Update!");
		

		if(DailyMissionLoad() == false)
		{
			if(m_listDaily != null)
			{

				foreach (Mission _mission in m_listDaily)
				{
					if(_mission._type == global::MissionType.PlayCount)
					{
						if(m_nDayPlayCount >= _mission._value)
						{
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.VisitFriend)
					{
						if(m_nDayVisitFriend >= _mission._value)
						{
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.SendWing)
					{
						if(m_nDaySendWing >= _mission._value)
					    {
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
							}
					}
				}
			}
		}

		if(WeeklyMissionLoad() == false)
		{
			if(m_listWeekly != null)
			{
				foreach (Mission _mission in m_listWeekly)
				{
					if(_mission._type == global::MissionType.PlayCount)
					{
						if(m_nWeekPlayCount >= _mission._value)
						{
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.VisitFriend)
					{
						if(m_nWeekVisitFirend >= _mission._value)
						{
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
						}
					}
					else if(_mission._type == global::MissionType.SendWing)
					{
						if(m_nWeekSendWing >= _mission._value)
					    {
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
							}
					}						
					else if(_mission._type == global::MissionType.EnemyKill)
					{
						if(m_nWeekKillEnemy >= _mission._value)
					    {
							_mission._bGetReward = true;
	              	  		_mission._bComplete = true;
							}
					}
				}
			}
		}
		// Every handled mission below its target is reset and counted in _nOver; every handled
		// mission that has reached its target is set complete and rewarded.
		if(m_listDaily != null)
		{
			
			int _nOver = 0;
			foreach (Mission _mission in m_listDaily)
			{
				if(_mission._type == global::MissionType.PlayCount)
				{
					if(m_nDayPlayCount < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
				else if(_mission._type == global::MissionType.VisitFriend)
				{
					if(m_nDayVisitFriend < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
				else if(_mission._type == global::MissionType.SendWing)
				{
					if(m_nDaySendWing < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
			}
			// Example: three daily missions all below target give _nOver = 3, which is more than
			// 2, so the saved daily file is deleted.
			if(_nOver > 2)
			{
				DeleteDaily();
			}

		}
		if(m_listWeekly != null)
		{
			
			int _nOver = 0;
			foreach (Mission _mission in m_listWeekly)
			{
				if(_mission._type == global::MissionType.PlayCount)
				{
					if(m_nWeekPlayCount < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
				else if(_mission._type == global::MissionType.VisitFriend)
				{
					if(m_nWeekVisitFirend < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
				else if(_mission._type == global::MissionType.SendWing)
				{
					if(m_nWeekSendWing < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
				else if(_mission._type == global::MissionType.EnemyKill)
				{
					if(m_nWeekKillEnemy < _mission._value)
					{
						_nOver = _nOver + 1;
						_mission._bGetReward = false;
              	  		_mission._bComplete = false;
					}
					else
					{
						_mission._bGetReward = true;
              	  		_mission._bComplete = true;
					}
				}
			}
			// The weekly file is deleted only when more than three weekly missions are below
			// target.
			if(_nOver > 3)
			{
				DeleteWeekly();
			}
		}
	}
	
	public void DeleteDailyNWeekly()
	{
		DeleteDaily();
		DeleteWeekly();
		
	}
	/// <summary>
	/// Deletes the per-user daily file; returns false when there was no file to delete.
	/// </summary>
	public bool DeleteDaily()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "DM." + "liveaone";
	
		if (File.Exists(_strFullName) == false)
		{
			Debug.Log(_strFullName + " : " + "File is not found.");
			return false;
		}
		
		File.Delete(_strFullName);
		
		
		return true;
	}
	public bool DeleteWeekly()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "WM." + "liveaone";
	
		if (File.Exists(_strFullName) == false)
		{
			Debug.Log(_strFullName + " : " + "File is not found.");
			return false;
		}
		
		File.Delete(_strFullName);
		
		
		return true;
	}
	
	/// <summary>
	/// Writes one Base64 line per daily mission, as "DailyList:index:clear:reward", to the per-user
	/// daily file, replacing its contents.
	/// </summary>
	public void DailyMissionSave()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "DM." + "liveaone";
        StreamWriter _writer = new StreamWriter(_strFullName);
		
        byte[] data;
        string strResult;
        string sLine = string.Empty;
        int nClear = -1;
        int nGetReward = -1;

		for (int _i = 0; _i < m_listDaily.Count; _i++)
        {
            // Here true is 1 and false is -1, and the fields are separated by ':' rather than ','
            // as in SaveMissionInfo.
            nClear = m_listDaily[_i]._bComplete ? 1 : -1;
            nGetReward = m_listDaily[_i]._bGetReward ? 1 : -1;
			
            sLine = "DailyList" +":"+ _i + ":" + nClear + ":" + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }
		
        _writer.Flush();
        _writer.Close();
		Debug.Log(_strFullName + " : " + "Saved.");		
	}

	public void WeeklyMissionSave()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "WM." + "liveaone";
        StreamWriter _writer = new StreamWriter(_strFullName);
		
        byte[] data;
        string strResult;
        string sLine = string.Empty;
        int nClear = -1;
        int nGetReward = -1;

		for (int _i = 0; _i < m_listWeekly.Count; _i++)
        {
            nClear = m_listWeekly[_i]._bComplete ? 1 : -1;
            nGetReward = m_listWeekly[_i]._bGetReward ? 1 : -1;
			
            sLine = "WeeklyList" +":"+ _i + ":" + nClear + ":" + nGetReward;

            data = System.Text.Encoding.UTF8.GetBytes(sLine);
            strResult = System.Convert.ToBase64String(data);

            _writer.WriteLine(strResult);

            sLine = null;
            nClear = -1;
            nGetReward = -1;
        }
		
        _writer.Flush();
        _writer.Close();
		Debug.Log(_strFullName + " : " + "Saved.");		
	}

	
	/// <summary>
	/// Returns false only when the file is absent. Lines tagged anything but "DailyList" are
	/// ignored, and each index read from the file must exist in m_listDaily.
	/// </summary>
	public bool DailyMissionLoad()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "DM." + "liveaone";
	
		if (File.Exists(_strFullName) == false)
		{
			Debug.Log(_strFullName + " : " + "File is not found.");
			return false;
		}
		
		string sLine = string.Empty;
		StreamReader _reader = new StreamReader(_strFullName);
		try
		{
		while (_reader.EndOfStream == false)
		{
			sLine = _reader.ReadLine();
			byte[] data = System.Convert.FromBase64String(sLine);
			string decodedString = System.Text.Encoding.UTF8.GetString(data);
	
			string[] sRecords = decodedString.Split(':');
	
			if (sRecords[0].Equals("DailyList") == true)
			{
				int _nIndex = int.Parse(sRecords[1]);
				int _nClear = int.Parse(sRecords[2]);
				int _nGet = int.Parse(sRecords[3]);
				// Only the value 1 reads as true; -1 or any other number reads as false.
				m_listDaily[_nIndex]._bComplete = _nClear == 1 ? true : false;
				m_listDaily[_nIndex]._bGetReward = _nGet == 1 ? true : false;
			}
		}
		}
		finally
		{
			_reader.Close();
		}
		Debug.Log(_strFullName + " : " + "Loaded.");
		
		return true;
	}
	public bool WeeklyMissionLoad()
	{
		string _strFullName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId + "WM." + "liveaone";
	
		if (File.Exists(_strFullName) == false)
		{
			Debug.Log(_strFullName + " : " + "File is not found.");
			return false;
		}
		
		string sLine = string.Empty;
		StreamReader _reader = new StreamReader(_strFullName);
		try
		{
		while (_reader.EndOfStream == false)
		{
			sLine = _reader.ReadLine();
			byte[] data = System.Convert.FromBase64String(sLine);
			string decodedString = System.Text.Encoding.UTF8.GetString(data);
	
			string[] sRecords = decodedString.Split(':');
	
			if (sRecords[0].Equals("WeeklyList") == true)
			{
				int _nIndex = int.Parse(sRecords[1]);
				int _nClear = int.Parse(sRecords[2]);
				int _nGet = int.Parse(sRecords[3]);
				m_listWeekly[_nIndex]._bComplete = _nClear == 1 ? true : false;
				m_listWeekly[_nIndex]._bGetReward = _nGet == 1 ? true : false;
			}
		}
		}
		finally
		{
			_reader.Close();
		}
		Debug.Log(_strFullName + " : " + "Loaded.");
		
		return true;
	}

		
    public int GetTotalCount
    {
        get
        {
            return m_listTotal.Count;
        }
    }
    

    /// <summary>
    /// Counts missions that are both complete and rewarded, the same test that sets a bit in
    /// GetTotalMissionInfo.
    /// </summary>
    public int GetClearCount()
    {
        int _nClear = 0;

        for(int _i= 0; _i < m_listTotal.Count; _i++)
        {
            if (m_listTotal[_i]._bComplete == true && m_listTotal[_i]._bGetReward == true)
            {
                _nClear = _nClear + 1;
            }
        }
        return _nClear;
    }
    #endregion
}
