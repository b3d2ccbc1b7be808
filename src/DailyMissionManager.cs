/// <summary>
/// Today's counters for the daily missions. A race collects boss and meteor kills in the Tmp
/// counters; SaveTempCount adds them to the day's totals at the result screen.
/// </summary>
[System.Serializable]
public class DailyMissionManager
{
	public static int TmpBoss = 0;
	public static int TmpMeteo = 0;

	public int PlayCount;
	public int SendWing;
	public int GiftBox;
	public int Distance;
	public int Meteo;
	public int Enemy;
	public int Boss;
	public int Enchant;
	public int Combo;
	public int Dice;

	/// <summary>
	/// The server's daily mission status: bit i (low byte first) is set when daily mission i is
	/// done and rewarded.
	/// </summary>
	public void MissionUpdate(byte[] _status)
	{
		if (MissionManager.Instance == null || MissionManager.Instance.m_listDaily == null || _status == null)
			return;

		for (int i = 0; i < MissionManager.Instance.m_listDaily.Count && i < _status.Length * 8; i++)
		{
			bool _bDone = (_status[i / 8] & (1 << (i % 8))) != 0;
			MissionManager.Instance.m_listDaily[i]._bComplete = _bDone;
			MissionManager.Instance.m_listDaily[i]._bGetReward = _bDone;
		}
	}

	public void SaveTempCount()
	{
		Boss += TmpBoss;
		Meteo += TmpMeteo;
		TmpBoss = 0;
		TmpMeteo = 0;
	}
}
