/*
 * Fills the daily and weekly UI rows from MissionManager's lists by matching index, on Start and
 * each time the object is enabled. Missions beyond the number of UI rows are skipped, and rows
 * without a mission are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 일일, 주간 미션 관리
/// </summary>
public class MissionSpecialList : MonoBehaviour
{
	public List<MissionItem>	m_DailyList = new List<MissionItem>();
	public List<MissionItem>	m_WeeklyList = new List<MissionItem>();
	
	void OnEnable()
	{
		InitList();
	}
	
	void Start()
	{
		InitList();
	}
	
	void InitList()
	{
		if(MissionManager.Instance != null)
		{
			if(MissionManager.Instance.m_listDaily != null)
			{
				for(int _i = 0; _i < MissionManager.Instance.m_listDaily.Count; _i++)
				{
					if(m_DailyList.Count > _i)
					{
						m_DailyList[_i].InitItem(MissionManager.Instance.m_listDaily[_i]);
					}
				}
			}
			if(MissionManager.Instance.m_listWeekly != null)
			{
				for(int _i = 0; _i < MissionManager.Instance.m_listWeekly.Count; _i++)
				{
					if(m_WeeklyList.Count > _i)
					{
						m_WeeklyList[_i].InitItem(MissionManager.Instance.m_listWeekly[_i]);
					}
				}
			}
		}
	}
}
