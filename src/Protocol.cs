////////////////////////////////////////////////////////////////////////
// Protocol.cs
//	Description	: 게임 서버 프로토콜 정의 (클라이언트와 서버가 함께 씀)
//	Framing		: every packet, both ways, is a 6-byte header (u32 size = body bytes after the
//				  header, u16 protocol id), then the body; little-endian (BinaryWriter/BinaryReader).
////////////////////////////////////////////////////////////////////////
using System;

/// <summary>
/// Sizes of fixed header and field widths, plus the four keys that Account.Code applies to stored
/// currency and score values.
/// </summary>
public static class ProtocolConst
{
	/// <summary>
	/// A packet on the wire is IO_HEADER_SIZE + PROTOCOL_HEADER = 6 header bytes plus the size
	/// value. For example, a 10-byte body gives size 10 and 16 bytes in all.
	/// </summary>
	public const int IO_HEADER_SIZE = 4;			// u32 size
	public const int PROTOCOL_HEADER = 2;			// u16 protocol
	public const int USER_ID_SIZE = 40;
	/// <summary>
	/// Account sizes its m_sMaps array with this constant and opens entry 0 for every new account.
	/// </summary>
	public const int USER_ID_SIZE_FACEBOOK = 20;	// also the number of map entries in the login reply
	/// <summary>
	/// Account sizes m_nCargo with this constant, so 12 entries. Account also writes gift dates as
	/// yyMMddHHmmss, which is twelve characters, the same count.
	/// </summary>
	public const int DATE_SIZE = 12;				// also the number of hangar slots
	public const int ERROR_MSG_SIZE = 20;
	/// <summary>
	/// Account.Code XORs a value with one of these keys: u32 keys for gold and score, u16 keys for
	/// ruby and wing. Zero passes through uncoded. Because XOR undoes itself, coding a nonzero
	/// coded value again gives the plain value back.
	/// </summary>
	public const uint GOLD_KEY = 0x0005A3C7;
	public const uint SCORE_KEY = 0x00C3B2A1;
	public const ushort RUBY_KEY = 0x1881;
	public const ushort WING_KEY = 0x227D;
}

//	응답 (서버 -> 클라이언트)
public enum eProtocol
{
	/// <summary>
	/// Reply ids count up by one from 1 in declaration order, reaching 133 at the last member.
	/// Adding, removing or moving a member renumbers every member after it, and both sides share
	/// this file. A header's Id turns into this enum through its explicit cast.
	/// </summary>
	PID_ERR = 1,
	PID_CONNECT_MULTIV_ACK, PID_CONNECT_MULTIV2_ACK,
	PID_SHMUP_GAMESTART_ACK, PID_SHMUP_GAMESTART2_ACK, PID_SHMUP_GAMESTART3_ACK,
	PID_SHMUP_GAMEGIVEUP_ACK, PID_SHMUP_GAMEEND_ACK, PID_SHMUP_GAMEEND2_ACK,
	PID_GAMESTARTA2_ACK, PID_GAMESTARTA_ACK2, PID_GAMESTARTA3_ACK,
	PID_GAMEENDA_ACK, PID_GAMEENDBC_ACK, PID_GAMEENDD_ACK, PID_GAMEENDE_ACK, PID_GAMEENDF_ACK, PID_GAMEENDG_ACK, PID_GAMEENDA2_ACK, PID_GIVEUPG_ACK, PID_GAMEEND3_ACK,
	PID_UNREG_ACK, PID_SENDGIFT_WINGHELICOPTERB_ACK, PID_RCVONEWINGHELICOPTERB_ACK, PID_RCVONEWH_ACK, PID_RCVALLWH_ACK, PID_RCVLISTWH_ACK,
	PID_SETWINGHELICOPTER_ACK, PID_SETWINGHELICOPTERC_ACK, PID_UPDATEDAILY_ACK, PID_SETGOLD_ACK, PID_SETGGOLD_ACK, PID_SETWINGHELICOPTERW_ACK,
	PID_SETENCHANTBOX_ACK, PID_SETRUBY_ACK, PID_SETBOTHR_ACK, PID_SETBOTF_ACK, PID_G_MODE_REVIVE_ACK, PID_SETBILLH_ACK,
	PID_S_ENCHANT_ACK, PID_BUY_CARD_ACK, PID_BUY_CARD2_ACK, PID_BREAK_EQUIP_ACK,
	PID_SETSEL_W_ACK1, PID_SETSEL_W_ACK2, PID_SETSELA_W_ACK, PID_SETSEL_ALLW_ACK, PID_SETBUYS_W_B_ACK, PID_BUYS_W_A_ACK, PID_BUYS2_W_ACK, PID_SETSELA2_W_ACK, PID_SETBUYALLS_W_B_ACK,
	PID_RCVON_ACK, PID_RCVOFF_ACK, PID_RECORDVISIT_ACK, PID_SETSAVEDICE_ACK, PID_SETGETDICECARD_ACK, PID_SETGETDAILYDICE_ACK, PID_SETMISSIONREWARD_ACK,
	PID_SETGETUSERINFO_ACK, PID_SETGETUSERINFO2_ACK, PID_SETDAILYCHECK_ACK, PID_SETDAILYCHECK2_ACK, PID_SETATTENDCOUNT_ACK, PID_SETRECENTATTENDCOUNT_ACK,
	PID_GETFRINFO_ACK, PID_SETINVEN_ACK, PID_GETSAVECARGO_ACK,
	PID_PRODUCT1_REQ, PID_PRODUCT1_ACK, PID_PRODUCT1_ACKERR, PID_PRODUCT3_ACK, PID_PRODUCT3_ACK3,
	PID_SAVE_TOTAL_MISSION_ACK, PID_GET_TOTAL_MISSION_ACK, PID_USE_CARD_ACK, PID_USE_CARD_ACK2, PID_USE_CARD_ACK3, PID_USE_CARD_ACK4,
	PID_BUY_COLOR_ACK, PID_BUY_CHARACTER_ACK, PID_SET_CHARACTER_ACK, PID_BUY_ITEM_ACK, PID_UPDATE_INVITE_LIST_ACK, PID_UPDATE_INVITE_LIST_ACK2,
	PID_GET_INVITE_LIST_ACK, PID_BUY_CARGO_ACK,
	PID_RECONNECT_ACK, PID_RECONNECT_ACK2, PID_RECONNECT2_ACK, PID_RECONNECT3_ACK, PID_SHMUP_RECONNECT2_ACK, PID_SHMUP_RECONNECT3_ACK,
	PID_CROSS_PROMOTION_ON_ACK, PID_SET_PROFILE_ACK, PID_SET_PROFILE2_ACK, PID_GET_TOP5_RANK_ACK, PID_GET_TOP5_RANK2_ACK,
	PID_GET_ALL_RANK_ACK, PID_GET_ALL_RANK2_ACK, PID_GET_MY_RANK_ACK, PID_REQFRIENDLIST_OLD_ACK, PID_REQFRIENDLIST_ACK, PID_REQFRIENDLIST2_ACK,
	PID_SENDFR_OLD_ACK, PID_SENDFR_ACK, PID_ACCEPTFR_ACK, PID_DELETE_FRIEND_ACK,
	PID_RECOMMEND_EN_ACK, PID_RECOMMEND_EN2_ACK, PID_RECOMMEND_EN_ACK2, PID_RECOMMEND_EN2_ACK2,
	PID_CHECKRSTATE_ACK, PID_REQGIFTC_ACK, PID_EXPAND_INVEN_ACK, PID_FACEBOOKUID2GUID_ACK, PID_FACEBOOKFINDGUID_ACK,
	PID_REQ_CHANNEL_ACK, PID_REQ_CHANNEL_ACK3, PID_FIND_CHANNEL_ID_ACK3, PID_REGISTER_CID_ACK3, PID_REGISTER_CID2_ACK3,
	PID_GET_BANNER_ACK, PID_GET_BANNER_ERROR_ACK, PID_GET_COUPONST_ACK, PID_REQ_COUPON_ACK, PID_REG_RECEIPT_ACK, PID_CHECK_ROOTING_ACK,
	PID_GET_TOTAL_OPTION_ACK, PID_GET_TOTAL_OPTION_ACK2, PID_GET_TOTAL_OPTION_ACK3, PID_GET_TOTAL_OPTION2_ACK3, PID_REWARDAD_ACK,
}

//	접속 요청
public enum Protocol
{
	/// <summary>
	/// Connect ids take 100 to 104 by position. Those numbers also name members of eProtocol, so an
	/// id alone does not tell the two enums apart.
	/// </summary>
	CONNECT_MULTIV = 100,
	CONNECT_MULTIV_ADD,
	CONNECT_MULTIV_REMOVE,
	CONNECT_MULTIV_ADD_REMOVE,
	CONNECT_MULTIV_NO_UPDATE,
}

//	요청 (클라이언트 -> 서버)
public enum PROTOCOL
{
	/// <summary>
	/// This first request group takes 1000 to 1029 by position. The next group restarts at 1100, so
	/// up to 100 members fit here before ids would run into it.
	/// </summary>
	REG_DAILY_CHECK = 1000, REQ_CARD_VISIT_GET, REQ_CARD_VISIT_OFF_SET, REQ_CARD_VISIT_SET, REQ_CHAR_BUY, REQ_CUR_CHAR, REQ_CUR_EQUIP, REQ_DAILY_DAYS,
	REQ_EQUIP_BREAK, REQ_EQUIP_CARD, REQ_EQUIP_COLOR, REQ_EQUIP_ENCHANT, REQ_EQUIP_ITEM_BUY, REQ_FREE_DIAMOND, REQ_FRIENDS_INFO, REQ_FRIEND_RECEIVE_STATE,
	REQ_GIFT_GET, REQ_ITEM_SHOP_BUY_ALL, REQ_NO_CODE_GIFT, REQ_RECEIPT, REQ_RECEIPT_2, REQ_RECEIVE_ALL, REQ_RECEIVE_GIFT, REQ_RECEIVE_OFF,
	REQ_RECEIVE_ON, REQ_SEND_GIFT, REQ_TOKEN_BUY, REQ_TOKEN_GACHA, REQ_TYPE_PAYMENT, REQ_TYPE_PAYMENT2,

	/// <summary>
	/// Restarting at 1100 keeps these ids fixed however the group above grows within its range.
	/// </summary>
	REQ_GAME_START = 1100, REQ_GAME_END, REQ_GAME_END_SINGLE, REQ_GIVEUP_GAME,
	REQ_SHMUP_START, REQ_SHMUP_SKIP, REQ_SHMUP_END, REQ_SHMUP_GIVEUP, REQ_RECONNECT, REQ_UNREGISTER,
	REQ_SET_RGWC, REQ_SET_RGWB, REQ_SET_RW, REQ_SET_GOLD, REQ_SAVE_DICE, REQ_SAVE_DICE_CARD, REQ_DAILY_DICE,
	REQ_BUY_CARD, REQ_BUY_CARGO, REQ_SET_CARGO, REQ_EXPAND_INVEN,
	REQ_CUR_PARTS, REQ_CUR_PARTS_ONE, REQ_PARTS_INVEN, REQ_PARTS_INVEN2, REQ_PARTS_INFO1, REQ_PARTS_INFO2,
	REQ_ACCEPT_FRIEND, REQ_DELETE_FRIEND, REQ_GAME_FRIENDS, REQ_RECOMMEND_FRIENDS, REQ_FRIENDSHIP_LIST, REQ_SEND_FRIEND_REQ,
	REQ_INVITE_FRIEND, REQ_INVITE_LIST, REQ_RANK_ALL, REQ_RANK_PART, REQ_MY_RANK, REQ_SET_PROFILE, REQ_PROMOTION,
	REQ_REGISTER_FACEBOOK, REQ_FIND_UID, REQ_FIND_CHINA_ID, REQ_REGISTER_CHINA_ID,
	REQ_BANNER, REQ_COUPON_EVENT, REQ_COUPON, REQ_CHECK_ROOT, REQ_OPTION, REQ_GET_MISSION, REQ_REWARD_AD, REQ_QA_LOG,
}

/// <summary>
/// Members take 1 to 3 by position.
/// </summary>
public enum CheckRootError
{
	ROOT = 1,
	HACKTOOL,
	ALL,
}

/// <summary>
/// The two nested wrappers let senders assign whatever integer type they computed, while the wire
/// widths stay u32 and u16.
/// </summary>
public class _PROTOCOL_HEADER
{
	/// <summary>
	/// Assignable from int, uint or ushort through Size's implicit conversions, and read back as
	/// uint.
	/// </summary>
	public Size size;
	public Id protocol;

	//	u32 on the wire; takes the int, uint and ushort sizes the senders compute
	public struct Size
	{
		uint m_nValue;
		public static implicit operator Size(uint _value) { Size s; s.m_nValue = _value; return s; }
		/// <summary>
		/// An int goes through a plain cast, so a negative size wraps around: -1 becomes
		/// 4294967295.
		/// </summary>
		public static implicit operator Size(int _value) { return (uint)_value; }
		public static implicit operator Size(ushort _value) { return (uint)_value; }
		public static implicit operator uint(Size _size) { return _size.m_nValue; }
		public override string ToString() { return m_nValue.ToString(); }
	}

	//	u16 on the wire; takes the ushort reply/request ids and the short connect ids
	public struct Id
	{
		ushort m_sValue;
		public static implicit operator Id(ushort _value) { Id p; p.m_sValue = _value; return p; }
		/// <summary>
		/// A negative short wraps the same way, so -1 becomes 65535.
		/// </summary>
		public static implicit operator Id(short _value) { return (ushort)_value; }
		public static implicit operator ushort(Id _id) { return _id.m_sValue; }
		/// <summary>
		/// The conversion is explicit because every u16 converts, including numbers with no
		/// eProtocol member. For example, 1000 comes out as an unnamed enum value.
		/// </summary>
		public static explicit operator eProtocol(Id _id) { return (eProtocol)_id.m_sValue; }
		public override string ToString() { return m_sValue.ToString(); }
	}
}

public class _ERROR_ACK
{
	public ushort ErrorSize;
	public string ErrorMessage;
}

/// <summary>
/// Login request carrying its own header. Each ushort size field is declared just before the string
/// it sits next to.
/// </summary>
public class _CONNECT_MULTIV_REQ
{
	public _PROTOCOL_HEADER _header;
	public short m_sOS;
	public short m_sVersion;
	public short m_sCurLogNum;
	public short m_sCurEventNum;
	public string m_strMyID;
	public ushort m_sFriendContentSize;
	public string m_strFriendList;
	public ushort m_sFriendContentSize2;
	/// <summary>
	/// Starts empty, so a request built without a second friend list still holds a string rather
	/// than null.
	/// </summary>
	public string m_strFriendList2 = string.Empty;
}

public class _EVENT_INFO
{
	public ushort m_sEventNum;
	public ushort m_sEventSize;
	public string m_strEventContents;
}

public class _FRIEND_INFO
{
	public string m_strFriendID;
	public uint m_nScore;
	public bool recvGiftOn;
	public bool sentWingGift;
	public ushort m_sMapNumber;
	public bool bVisit;
}

public class _GIFT_INFO
{
	public string m_strFriendID;
	public ushort m_sGiftType;
	public ushort m_sGiftNum;
	/// <summary>
	/// Account fills this field with DateTime.Now formatted as yyMMddHHmmss.
	/// </summary>
	public string m_strGiftDate;
}

public class _MAP_INFO
{
	public ushort m_sOpenStatus;
}

public class _SHMUP_MAP_INFO
{
	public ushort m_sCount;
}

/// <summary>
/// Login reply. Each array is declared after the count field of its kind, for example m_sEventCount
/// before m_arrEvent.
/// </summary>
public class _CONNECT_MULTIV_ACK
{
	public bool m_bSuc;
	public ushort m_sLogSize;
	public short m_sLogNum;
	public string m_strLogContents;
	public ushort m_sEventCount;
	public _EVENT_INFO[] m_arrEvent;
	public ushort m_sFriendCount;
	public _FRIEND_INFO[] m_arrFriendInfo;
	public ushort m_sGiftCount;
	public _GIFT_INFO[] m_arrGiftInfo;
	/// <summary>
	/// Account keeps its ruby, gold and wing totals coded with the ProtocolConst keys. It starts
	/// from 10 rubies, 1000 gold and LIMIT_WING wings.
	/// </summary>
	public ushort m_sRubyCount;
	public uint m_nGoldCount;
	public ushort m_sWingCount;
	public string m_strLastGameTime;
	public ushort m_sChargingTime, m_sFirstGameofDay, m_sBoxCount, m_sDiceCount, m_sStoneCount;
	public uint m_sKillCount, m_nMaxScore;
	public ushort m_nUserStatus;
	public ushort m_sTDiceCount, m_sTDeathCount, m_sTMagnetCount, m_sTNitroCount, m_sTLaserCount, m_sTBossCount, m_sTSkillCount;
	public uint m_nTotalDistance, m_nTotalGameCount, m_nWGameCnt, m_nGameCnt;
	public ushort m_sWeekWingSentCnt, m_sDayWingSentCnt, m_sWeekCargoVisitCnt, m_sDayCargoVisitCnt;
	public uint m_nWeekKillCnt;
	public bool m_bCrossUser;
	/// <summary>
	/// Account keeps DATE_SIZE entries here.
	/// </summary>
	public ushort[] m_nCargo;
	/// <summary>
	/// Account starts with four slot counts of 10 each.
	/// </summary>
	public short[] m_sInvenSlotNum;
	public ushort m_sCurBodySize, m_sCurWingSize, m_sCurOptionSize, m_sCurSpecialSize;
	public string m_strCurBodyID, m_strCurWingID, m_strCurOptionID, m_strCurSpecialID;
	public ushort m_sBodyInvenSize, m_sWingInvenSize, m_sOptionInvenSize, m_sSpecialInvenSize;
	public string m_strBodyInvenList, m_strWingInvenList, m_strOptionInvenList, m_strSpecialInvenList;
	public ushort m_sCurCharacter;
	/// <summary>
	/// Experience per character. Account keeps six entries, with the first starting at 1 and the
	/// rest at 0.
	/// </summary>
	public ushort[] m_sCharacterEXP;
	public ushort[] m_sItemCount;
	public ushort[] m_sCardCount;
	public ushort m_sCurMap;
	public _MAP_INFO[] m_sMapInfo;
	public _SHMUP_MAP_INFO[] m_sShootingMapInfo;
	/// <summary>
	/// Account keeps 15 mission bytes, and the race result below preallocates the same length.
	/// </summary>
	public byte[] m_szMission;
	public int m_nDistance;
	public short m_sMeteo, m_sEnemy, m_sBoss, m_sCombo, m_sDice, m_sEnchant, m_sDayMissionStatus;
	public bool m_bProfile;
	public int m_nTotalRankMainNum;
	public short m_sTotalRankSubNum;
	public ushort m_sInviteCount;
	public int m_nDayShmupCount, m_nTotalShmupCount, m_nTotalClearShmupCount;
}

public class _GAMESTART_ACK
{
	public bool m_bSuccess;
	public ushort m_sWingCount;
	public ushort m_sChargingTime;
}

public class _GAMEEND_ACK
{
	public bool m_bSuccess;
	public ushort m_sFriendCount;
	public _FRIEND_INFO[] m_arrFriendInfo;
	public ushort m_sGiftCount;
	public _GIFT_INFO[] m_arrGiftInfo;
	public ushort m_sWingCount;
	public ushort m_sChargingTime;
}

//	레이스 모드 결과 (값은 XOR 없이 그대로)
public class _GAMEEND_REQ
{
	public uint m_nScore;
	public uint m_nGoldCount;
	public ushort m_sRubyCount, m_sWingCount, m_sDiceCount, m_sEnchantCount;
	public uint m_nWeekKillCnt;
	public ushort m_sStoneCount;
	public uint m_sKillCount;
	public ushort m_sTDiceCount, m_sTDeathCount, m_sTMagnetCount, m_sTNitroCount, m_sTLaserCount, m_sTBossCount, m_sTSkillCount;
	public uint m_nTotalDistance, m_nTotalGameCount;
	public ushort[] m_sItemCount;
	/// <summary>
	/// Unlike the login reply, experience here is a single value for the current character, not an
	/// array.
	/// </summary>
	public ushort m_sCurCharacter, m_sCharacterEXP;
	public ushort m_sStartMap, m_sMapCount;
	public _MAP_INFO[] m_sMapInfo;
	public ushort m_sMapCurrent;
	/// <summary>
	/// Allocated at 15 bytes up front, so a result always has a mission buffer. m_sItemCount,
	/// m_sMapInfo and m_sCardCount stay null until set.
	/// </summary>
	public byte[] m_szMission = new byte[15];
	public int m_nDistance;
	public short m_sMeteo, m_sEnemy, m_sBoss, m_sCombo;
	public bool m_bChangeCard;
	public ushort[] m_sCardCount;
}

//	탄막 모드 결과
public class _SHMUP_GAMEEND_DATA
{
	public bool bSuccess;
	public short m_sMapNum, m_sGameCount;
	public bool isCardChange;
	public ushort[] m_sCardCount;
	public bool isSpecialParts;
	/// <summary>
	/// Starts empty rather than null until a parts inventory string is assigned.
	/// </summary>
	public string strPartsInven = string.Empty;
	public short partsSize;
	public uint m_nGoldCount;
	public ushort m_sRubyCount, m_sBoxCount, m_sDiceCount, m_sSkillCount;
}

/// <summary>
/// Holds a subset of the login reply's fields: best records, cargo, equipped parts with their
/// sizes, characters and missions.
/// </summary>
public class _USER_INFO
{
	public uint m_nMaxDistance, m_nMaxScore;
	public ushort[] m_nCargo;
	public ushort m_sCurBodySize, m_sCurWingSize, m_sCurOptionSize, m_sCurSpecialSize;
	public string m_strCurBodyID, m_strCurWingID, m_strCurOptionID, m_strCurSpecialID;
	public ushort m_sCurCharacter;
	public ushort[] m_sCharacterEXP;
	public byte[] m_Mission;
}

public class _FRIENDSHIP_INFO_2
{
	public string strFriendID;
	/// <summary>
	/// The nickname size is signed here, unlike the ushort size fields in the other records.
	/// </summary>
	public short sNickSize;
	public string strNick;
	public short sCurChar;
	public ushort sCharLevel;
}

//	추천 친구: _FRIENDSHIP_INFO_2 와 같은 레코드
public class _GAME_GT_INFO : _FRIENDSHIP_INFO_2
{
}

/// <summary>
/// Gift send request. Like the connect request, it carries its own header instead of relying on the
/// caller to write one.
/// </summary>
public class _SEND_GIFT_REQ
{
	public _PROTOCOL_HEADER _header;
	public string m_strFriendID;
	public ushort m_sGiftType;
	public ushort m_sGiftCount;
}
