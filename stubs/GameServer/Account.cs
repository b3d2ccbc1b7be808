// Stands in for the game server: one player's state, kept in memory. Currency values are kept
// XOR-coded, as the client sends them (src/LoginManager.Requests.cs); the race result comes raw.
using System;
using System.Collections.Generic;

public class Account
{
	public string m_strID;
	public string m_strNick = string.Empty, m_strImage = string.Empty, m_strShow = "1";
	public bool m_bProfile;
	public const int LIMIT_WING = 5;
	public static int g_nWingSeconds = 480;
	public static ushort[][] g_sGifts = new ushort[0][];	// the operator's gifts (type, count) in each new account's mail
	public ushort m_sRuby = Code(10, ProtocolConst.RUBY_KEY);
	ushort m_sWingCode = Code(LIMIT_WING, ProtocolConst.WING_KEY);
	DateTime m_dtNextWing = DateTime.MaxValue;	// when the next wing comes, while below the limit
	public uint m_nGold = Code(1000u, ProtocolConst.GOLD_KEY);
	public ushort m_sBox, m_sDice, m_sStone;
	public uint m_nKill, m_nMaxScore, m_nTotalDistance, m_nTotalGameCount, m_nGameCount;
	//	day: games, wings sent, hangar visits, distance, meteors, enemies, bosses, combo, dice, dungeon games; week: games, wings sent, visits, kills
	public const int GAME = 0, WING_SENT = 1, VISIT = 2, DISTANCE = 3, METEO = 4, ENEMY = 5, BOSS = 6, COMBO = 7, DICE = 8, SHMUP = 9, KILL = 3;
	int[] m_nDay = new int[10], m_nWeek = new int[4];
	string m_strDay, m_strWeek;
	public int m_nShmupTotal, m_nShmupClear;
	public ushort[] m_sTotals = new ushort[7];
	public ushort[] m_nCargo = new ushort[ProtocolConst.DATE_SIZE];
	public short[] m_sInvenSlot = { 10, 10, 10, 10 };
	public string[] m_strCur = { "", "", "", "" }, m_strInven = { "", "", "", "" };
	public ushort m_sCurChar;
	public ushort[] m_sExp = { 1, 0, 0, 0, 0, 0 };
	public ushort[] m_sItems = new ushort[5], m_sCards = new ushort[8];
	public ushort m_sCurMap;
	public ushort[] m_sMaps = new ushort[ProtocolConst.USER_ID_SIZE_FACEBOOK];
	public ushort[] m_sShmup = new ushort[60];
	public byte[] m_Mission = new byte[15];
	public bool m_bReceiveOn = true;
	public ushort m_sAttend;
	public string m_strAttendDate = string.Empty, m_strLoginDate = string.Empty;
	public List<_GIFT_INFO> m_Gifts = new List<_GIFT_INFO>();
	public List<string> m_Friends = new List<string>(), m_GameFriends = new List<string>(), m_Requests = new List<string>(), m_Invites = new List<string>();
	public List<string> m_Coupons = new List<string>();
	public List<string> m_Visited = new List<string>();
	public Dictionary<string, string> m_WingSent = new Dictionary<string, string>();	// friend id -> the day (yyMMdd) a wing last went

	public Account(string _strID)
	{
		m_strID = _strID;
		m_sMaps[0] = 1;
		foreach (ushort[] gift in g_sGifts)
			m_Gifts.Add(new _GIFT_INFO { m_strFriendID = "admin", m_sGiftType = gift[0], m_sGiftNum = gift[1], m_strGiftDate = DateTime.Now.ToString("yyMMddHHmmss") });
	}

	//	the wing count (coded), with the wings regained since the last look
	public ushort m_sWing
	{
		get { Charge(); return m_sWingCode; }
		set { Charge(); m_sWingCode = value; Charge(); }
	}

	public ushort ChargeSeconds
	{
		get { Charge(); return (ushort)(m_dtNextWing == DateTime.MaxValue ? 0 : Math.Ceiling((m_dtNextWing - DateTime.Now).TotalSeconds)); }
	}

	void Charge()
	{
		int wing = Code(m_sWingCode, ProtocolConst.WING_KEY);
		if (wing < LIMIT_WING && m_dtNextWing == DateTime.MaxValue)
			m_dtNextWing = DateTime.Now.AddSeconds(g_nWingSeconds);
		for (; wing < LIMIT_WING && DateTime.Now >= m_dtNextWing; m_dtNextWing = m_dtNextWing.AddSeconds(g_nWingSeconds))
			m_sWingCode = Code((ushort)++wing, ProtocolConst.WING_KEY);
		if (wing >= LIMIT_WING)
			m_dtNextWing = DateTime.MaxValue;
	}

	//	this day's and this week's counters (Monday on), new ones when the day or week has changed
	public int[] Day
	{
		get
		{
			if (m_strDay != DateTime.Now.ToString("yyMMdd")) { m_strDay = DateTime.Now.ToString("yyMMdd"); m_nDay = new int[m_nDay.Length]; }
			return m_nDay;
		}
	}

	public int[] Week
	{
		get
		{
			string week = DateTime.Now.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7)).ToString("yyMMdd");
			if (m_strWeek != week) { m_strWeek = week; m_nWeek = new int[m_nWeek.Length]; }
			return m_nWeek;
		}
	}

	public static ushort Code(ushort _value, ushort _key) { return _value == 0 ? (ushort)0 : (ushort)(_value ^ _key); }
	public static uint Code(uint _value, uint _key) { return _value == 0 ? 0 : _value ^ _key; }
}
