using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Race maps and dungeon (Tan) stages: open and boss-clear state, the selected map, the records
/// per map, and the local save file (one Base64 line per entry).
/// </summary>
public class MapManager : MonoBehaviour
{
	private static MapManager instance;
	public static MapManager Instance { get { return instance; } }

	public List<MapInfo> m_Maps = new List<MapInfo>();
	public List<SpecialMapInfo> m_SpecialMaps = new List<SpecialMapInfo>();

	// Bosses beaten in the current race, one flag per map; the result screen opens the next map.
	[HideInInspector]
	public bool[] m_bBossState = new bool[0];

	public int m_nSelectedMapId = 0;
	public int m_nLastMapId = 0;
	public int m_nSelectTanMap = 0;
	// The map whose boss must be cleared before the dungeon opens; -1 means no limit.
	public int m_nLimitTanMap = -1;

	public string m_strSaveData = "MapInfo.calvotor";
	private static string g_strFileName = "MapInfo.calvotor";

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		g_strFileName = m_strSaveData;
		CheckBossState();
		DontDestroyOnLoad(gameObject);
	}

	void CheckBossState()
	{
		if (m_bBossState == null || m_bBossState.Length != m_Maps.Count)
			m_bBossState = new bool[m_Maps.Count];
	}

	public static void SaveMapInfo()
	{
		if (instance == null)
			return;

		string strPath = Application.persistentDataPath + "/" + g_strFileName;
		System.IO.StreamWriter sw = new System.IO.StreamWriter(strPath);

		sw.WriteLine(Encode("SelectedMap:" + instance.m_nSelectedMapId));
		for (int i = 0; i < instance.m_Maps.Count; i++)
		{
			MapInfo _map = instance.m_Maps[i];
			sw.WriteLine(Encode("Map:" + i + ":" + _map._nCount + ":" + _map._nDistanceRecord + ":" + _map._nScoreRecord + ":" + _map._nTotalRecord
				+ ":" + _map._bOpen + ":" + _map._bBossClear + ":" + _map._bRefresh));
		}
		for (int i = 0; i < instance.m_SpecialMaps.Count; i++)
		{
			sw.WriteLine(Encode("SpecialMap:" + i + ":" + instance.m_SpecialMaps[i].HighScore));
		}

		sw.Flush();
		sw.Close();
		Debug.Log(strPath + " : Saved.");
	}

	/// <summary>
	/// Returns false when there is no save file; the caller then takes the selected map from the
	/// server.
	/// </summary>
	public static bool LoadMapInfo()
	{
		if (instance == null)
			return false;

		instance.CheckBossState();

		string strPath = Application.persistentDataPath + "/" + g_strFileName;
		if (!System.IO.File.Exists(strPath))
		{
			Debug.Log(strPath + " : File is not found.");
			return false;
		}

		System.IO.StreamReader sr = new System.IO.StreamReader(strPath);
		try
		{
		while (!sr.EndOfStream)
		{
			string[] result = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(sr.ReadLine())).Split(':');

			if (result[0].Equals("SelectedMap"))
			{
				instance.m_nSelectedMapId = Mathf.Clamp(int.Parse(result[1]), 0, instance.m_Maps.Count - 1);
			}
			else if (result[0].Equals("Map"))
			{
				int _index = int.Parse(result[1]);
				if (_index < instance.m_Maps.Count)
				{
					MapInfo _map = instance.m_Maps[_index];
					_map._nCount = int.Parse(result[2]);
					_map._nDistanceRecord = int.Parse(result[3]);
					_map._nScoreRecord = int.Parse(result[4]);
					_map._nTotalRecord = int.Parse(result[5]);
					_map._bOpen = bool.Parse(result[6]);
					_map._bBossClear = bool.Parse(result[7]);
					_map._bRefresh = bool.Parse(result[8]);
				}
			}
			else if (result[0].Equals("SpecialMap"))
			{
				int _index = int.Parse(result[1]);
				if (_index < instance.m_SpecialMaps.Count)
					instance.m_SpecialMaps[_index].HighScore = int.Parse(result[2]);
			}
		}
		}
		finally
		{
			sr.Close();
		}
		Debug.Log(strPath + " : Loaded.");

		return true;
	}

	static string Encode(string _strText)
	{
		return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_strText));
	}

	/// <summary>
	/// Returns the map id when the map is open (and selects it), or -1 when it is locked.
	/// </summary>
	public int SelectMap(int _id)
	{
		if (_id < 0 || _id >= m_Maps.Count || !m_Maps[_id]._bOpen)
			return -1;

		if (m_nSelectedMapId != _id)
		{
			m_nSelectedMapId = _id;
			m_nLastMapId = _id;
			SaveMapInfo();
		}

		return _id;
	}

	/// <summary>
	/// Opens a map (after its previous boss is beaten); a newly opened map is marked new.
	/// </summary>
	public void MapOpen(int _id)
	{
		if (_id < 0 || _id >= m_Maps.Count || m_Maps[_id]._bOpen)
			return;

		m_Maps[_id]._bOpen = true;
		m_Maps[_id]._bRefresh = true;
		SaveMapInfo();
	}

	public void AddCount(int _id)
	{
		if (_id >= 0 && _id < m_Maps.Count)
			m_Maps[_id]._nCount++;
	}

	/// <summary>
	/// Called at each map's checkpoint: the map becomes the last one reached and keeps its best
	/// distance, score and total (distance + score of one pass).
	/// </summary>
	public void UpdateRecord(int _id, int _distance, int _score)
	{
		if (_id < 0 || _id >= m_Maps.Count)
			return;

		m_nLastMapId = _id;

		MapInfo _map = m_Maps[_id];
		_map._nDistanceRecord = Mathf.Max(_map._nDistanceRecord, _distance);
		_map._nScoreRecord = Mathf.Max(_map._nScoreRecord, _score);
		_map._nTotalRecord = Mathf.Max(_map._nTotalRecord, _distance + _score);
	}

	public SpecialMapInfo GetSpecialMap(int _index)
	{
		if (_index < 0 || _index >= m_SpecialMaps.Count)
			return null;

		return m_SpecialMaps[_index];
	}

	/// <summary>
	/// True when there is no dungeon limit or the boss of the limit map is cleared.
	/// </summary>
	public bool CheckLimitTan()
	{
		if (m_nLimitTanMap < 0)
			return true;

		return m_nLimitTanMap < m_Maps.Count && m_Maps[m_nLimitTanMap]._bBossClear;
	}

	/// <summary>
	/// Refreshes the map buttons of the loaded scene (boss, lock, new and record marks).
	/// </summary>
	public void ChangeButtonMesh()
	{
		foreach (MapSelectButton _button in FindObjectsOfType(typeof(MapSelectButton)))
		{
			if (_button.m_nMapId < m_Maps.Count)
				_button.CheckState();
		}
	}
}
