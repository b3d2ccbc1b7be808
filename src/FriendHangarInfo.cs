/*
 * Holds the friend hangar being viewed, as a lazily created plain-object singleton that UI such as
 * FriendEquipInfo reads. SetUserID must come first: it stores the id and the visit flag.
 * Initialize then uses that id to find a display name, and copies score, distance, cargo,
 * equipment, character and mission bits from a _USER_INFO. VisitPresent writes the visit flag back
 * into FriendManager's entry.
 */
using UnityEngine;
using System;

public class FriendHangarInfo {
	public int	m_nMaxScore;
	public string	m_strID = string.Empty;
	public string	m_strUserName = string.Empty;
	public int	m_nMaxDistance;
	public BaseEquipment	m_BodyInfo;
	public BaseEquipment	m_WingInfo;
	public BaseEquipment	m_OptionInfo;
	public BaseEquipment	m_SpecialInfo;
	public int[]	m_nCargoInfo = new int[12];
	public int	m_nCharacterID;
	public bool	m_bVisit;
	public int m_nCharacterEXP = 1;		// 캐릭터에 경험치 원래는 달라야함.
	public byte[] m_Mission = new byte[15];		// 한 캐릭터 당 8개 (1 비트당 mission 1개).
	/// <summary>
	/// Unpacked mission bits, one flag per bit; the 120 entries hold exactly 15 bytes.
	/// </summary>
	public bool[] m_bMissionState = new bool[120];		// 저장을 위한 용도.

	static FriendHangarInfo instance = null;
	
	/// <summary>
	/// Created on first access and never replaced. It is a static plain object, so it outlives
	/// scene loads.
	/// </summary>
	public static FriendHangarInfo Instance {
		get {
			if (instance == null) {
				instance = new FriendHangarInfo();
			}
			return instance;
		}
	}

	private FriendInfo _info = null;
	public FriendHangar hangar = null;


	/// <summary>
	/// Clears equipment, cargo, character, scores, name and the cached friend info. It keeps
	/// m_strID, m_bVisit and the mission data, so a following Initialize still knows which friend
	/// to load.
	/// </summary>
	public void Reset () {
		m_BodyInfo = null;
		m_WingInfo = null;
		m_OptionInfo = null;
		m_SpecialInfo = null;

		for (int i = 0; i < 12; ++i) {
			m_nCargoInfo[i] = 0;
		}

		m_nCharacterID = 0;
		m_nCharacterEXP = 1;

		m_nMaxScore = 0;

		m_nMaxDistance = 0;
		m_strUserName = string.Empty;

		_info = null;
	}

	public void Initialize (_USER_INFO _userInfo) {
		// Reset sets _info to null, so the lookup below always runs again with the stored m_strID.
		Reset ();

		if (_info == null) {
			_info =FriendManager.Instance.GetTotalFriendInfo (m_strID);
		}

		if (_info != null) {
				m_strUserName = _info._strName;
		} else {
			// Names are looked up in this order: the FriendManager friend entry, a top-rank entry
			// whose id contains m_strID, a recommended entry, and otherwise "Noname". A
			// recommended entry with an empty nickname also gives "Noname". Because matching uses
			// Contains, a shorter id can match a longer one.
			TopRankInfo Toprank = FriendManager.Instance.m_listTopRank.Find(a => a._strID.Contains (m_strID));
			
			if(Toprank != null) {
				m_strUserName = Toprank._strNickName;
			}
			else if(FriendManager.Instance.m_listRecomment != null) {
				_GAME_GT_INFO 	_gameGtInfo = FriendManager.Instance.m_listRecomment.Find (a => a.strFriendID.Contains (m_strID));
				if(_gameGtInfo != null) {
					if(!string.IsNullOrEmpty(_gameGtInfo.strNick)) {
						m_strUserName = _gameGtInfo.strNick;
					}
					else {
						m_strUserName = "Noname";
					}
				}
				else {
					m_strUserName = "Noname";
				}
			}
			else {
				m_strUserName = "Noname";
			}
		}

		m_nMaxScore = (int)_userInfo.m_nMaxScore;

		m_nMaxDistance = (int)_userInfo.m_nMaxDistance;


		// The cargo array is replaced to match the source length, so it is no longer fixed at 12.
		m_nCargoInfo = new int[_userInfo.m_nCargo.Length];

		for (int i = 0; i < m_nCargoInfo.Length; ++i) {
			m_nCargoInfo[i] = _userInfo.m_nCargo[i];
		}

		// Without a DataManager the equipment stays null, so every friend FriendEquipInfo slot
		// hides itself, and the character keeps its Reset defaults.
		if (DataManager.Instance != null) {
			Debug.Log ("Body : " + _userInfo.m_strCurBodyID);
			Debug.Log ("Wing : " + _userInfo.m_strCurWingID);
			Debug.Log ("Option : " + _userInfo.m_strCurOptionID);
			Debug.Log ("Special : " + _userInfo.m_strCurSpecialID);
			m_BodyInfo = DataManager.Instance.GetEquipWithID (_userInfo.m_strCurBodyID);
			m_WingInfo = DataManager.Instance.GetEquipWithID (_userInfo.m_strCurWingID);
			m_OptionInfo = DataManager.Instance.GetEquipWithID (_userInfo.m_strCurOptionID);
			m_SpecialInfo = DataManager.Instance.GetEquipWithID (_userInfo.m_strCurSpecialID);
			m_nCharacterID = _userInfo.m_sCurCharacter;
			m_nCharacterEXP = _userInfo.m_sCharacterEXP[m_nCharacterID];
		}
			
		// Array assignment, so this shares _userInfo's array rather than copying it.
		m_Mission = _userInfo.m_Mission;

		SetTotalMissionInfo(m_Mission);
	}
	
	#region Mission

	// mission info expanding
	public void SetTotalMissionInfo(byte[] _info) {
		// Bit i%8 of byte i/8 becomes flag i, lowest bit first. Byte 0 = 5 (binary 101) sets flags
		// 0 and 2, and flag 10 is bit 2 of byte 1. The input must be at most 15 bytes so the flags
		// stay within the 120 entries.
		for(int i = 0; i < 8 * _info.Length; i++) {

			Debug.LogError(i + " Mission Info (byte[]) -> "+ Convert.ToString (_info[i/ 8],2));
			Debug.Log(_info[i/8] & (byte)(1 << (i%8)));

			if((_info[i/8] & (byte)(1 << (i % 8))) != 0) {
				m_bMissionState[i] = true;
			} else {
				m_bMissionState[i] = false;
			}
		}
	}
	#endregion

	public void SetUserID (string _id) {
		m_strID = _id;

		Debug.LogError ("Friend Hangar Set ID : " + m_strID);
		_info = FriendManager.Instance.GetTotalFriendInfo (_id);

		if (_info != null) {
			// A friend with no FriendManager entry counts as already visited.
			m_bVisit = FriendManager.Instance.GetTotalFriendInfo (_id)._isVisit;
		} else {
			m_bVisit = true;
		}
	}

	#region Visit Present
	public void VisitPresent () {
		// Needs a FriendManager entry for m_strID, because the flag is written back into that
		// entry.
		m_bVisit = true;
		FriendManager.Instance.GetTotalFriendInfo (m_strID)._isVisit = m_bVisit;
	}
	#endregion
}
