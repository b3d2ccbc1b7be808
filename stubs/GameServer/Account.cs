// Stands in for the game server: one player's state, kept in memory. Currency values are kept
// XOR-coded, as the client sends them (src/LoginManager.4.cs); the race result comes raw.
using System.Collections.Generic;

public class Account
{
	public string m_strID;
	public string m_strNick = string.Empty, m_strImage = string.Empty, m_strShow = "1";
	public bool m_bProfile;
	public ushort m_sRuby = Code(10, ProtocolConst.RUBY_KEY), m_sWing = Code(5, ProtocolConst.WING_KEY);
	public uint m_nGold = Code(1000u, ProtocolConst.GOLD_KEY);
	public ushort m_sBox, m_sDice, m_sStone;
	public uint m_nKill, m_nMaxScore, m_nTotalDistance, m_nTotalGameCount, m_nGameCount, m_nWeekKill;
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

	public Account(string _strID)
	{
		m_strID = _strID;
		m_sMaps[0] = 1;
	}

	public static ushort Code(ushort _value, ushort _key) { return _value == 0 ? (ushort)0 : (ushort)(_value ^ _key); }
	public static uint Code(uint _value, uint _key) { return _value == 0 ? 0 : _value ^ _key; }
}
