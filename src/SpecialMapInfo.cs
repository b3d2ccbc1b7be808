using UnityEngine;

// 계절별 맵정보
[System.Serializable]  // Editor에서 보이기
public class MapInfo
{
	// for save
	public string MapName;
	public int _nCount = 0;
	public int _nDistanceRecord = 0;
	public int _nScoreRecord = 0;
	public int _nTotalRecord = 0;
	public bool _bOpen = false;
	public bool _bBossClear = false;
	public bool _bRefresh = false;
}

// 특수맵정보
[System.Serializable]  // Editor에서 보이기
public class SpecialMapInfo
{
	public string Name;							// 이름
	public eTanStageType StageType;             // 코스타입
	public int LimitCount;                   // 제한횟수
	public int PlayCount;   					// 플레이 횟수
	public int EnchantCount;    				// 강화 횟수
	public int HighScore;   					// 최고점수
	public int SkipPrice;   					// 건너뛰기 가격
	
	// 현재 레벨
	private int Level = 0;

	/// <summary>
	/// This goes negative if PlayCount exceeds LimitCount.
	/// </summary>
	public int getRemainCount
	{
		get { return LimitCount - PlayCount; }
	}
	// 현재 레벨
	public int getLevel(string loadName = "")
	{
		// A non-empty key reloads Level from PlayerPrefs, replacing the value in memory; a missing
		// key gives 0.
		if (!string.IsNullOrEmpty(loadName))
		{
			Level = PlayerPrefs.GetInt (loadName, 0);
		}
		return Level;
	}
	// 레벨 설정
	public void SetLevel(int _level, string saveName = "")
	{
		// The level only rises: equal or lower values are ignored and never saved.
		if (Level < _level)
		{
			Level = _level;

			if (!string.IsNullOrEmpty(saveName))
			{
				PlayerPrefs.SetInt (saveName, Level);
				PlayerPrefs.Save ();
			}
		}
	}
}
