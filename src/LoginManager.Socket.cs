/*
 * Sends and receives LoginManager's binary messages to the login server. Requests are built by
 * SendConnectReq, which lays out its fixed request by hand, or by SendREQ, which writes typed
 * arguments after a size-and-protocol header. Both end in Send, which connects on first use. Most
 * public request methods store the caller's delegate in a callback field before sending. Incoming
 * data reaches SocketState on the socket thread, is queued, and is drained on the main thread by
 * the ReceivePacket coroutine, which hands each packet to PacketACK.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public partial class LoginManager : MonoBehaviour
{
	#region Server Setting
	/// <summary>
	/// Static, so every LoginManager shares one endpoint; Connect reads both values each time it
	/// runs, so a change takes effect on the next Connect, even on an existing ClientSocket.
	/// </summary>
	public static string g_strServerHost = "127.0.0.1";
	public static int g_nServerPort = 9100;

	/// <summary>
	/// These re-expose the ProtocolConst values under LoginManager so the partial class can use
	/// them unqualified; each outgoing buffer is sized as body length + IO_HEADER_SIZE +
	/// PROTOCOL_HEADER.
	/// </summary>
	public const int IO_HEADER_SIZE = ProtocolConst.IO_HEADER_SIZE;
	public const int PROTOCOL_HEADER = ProtocolConst.PROTOCOL_HEADER;
	public const int USER_ID_SIZE = ProtocolConst.USER_ID_SIZE;
	public const int USER_ID_SIZE_FACEBOOK = ProtocolConst.USER_ID_SIZE_FACEBOOK;
	public const int DATE_SIZE = ProtocolConst.DATE_SIZE;
	public const int ERROR_MSG_SIZE = ProtocolConst.ERROR_MSG_SIZE;
	public const uint m_nGoldKey = ProtocolConst.GOLD_KEY;
	public const uint m_nScoreKey = ProtocolConst.SCORE_KEY;
	#endregion

	#region Socket
	public ClientSocket ClientSocket = null;
	/// <summary>
	/// Set from the result of ClientSocket.Connect and cleared by Close and by any socket state
	/// other than STATE_RECEIVE; Send refuses to write while it is false.
	/// </summary>
	public bool isConnect = false;
	public bool isGetData = false;
	public bool isServerData = false;
	public _CONNECT_MULTIV_ACK _connectACK = null;

	//	소켓 스레드가 채우고 ReceivePacket 코루틴이 메인 스레드에서 PacketACK 로 넘긴다.
	private Queue<byte[]> m_queuePacket = new Queue<byte[]>();
	/// <summary>
	/// Guards against starting a second ReceivePacket pump; it is set once and never cleared.
	/// </summary>
	private bool m_bReceiving = false;

	/// <summary>
	/// Creates the ClientSocket only once and reuses it on later calls, so SocketState stays the
	/// single receiver. StartCoroutine runs ReceivePacket up to its first yield, which sets
	/// m_bReceiving before this call returns, so repeated Connects never start a second pump.
	/// </summary>
	public void Connect()
	{
		if (ClientSocket == null)
			ClientSocket = new ClientSocket(SocketState);

		isConnect = ClientSocket.Connect(g_strServerHost, g_nServerPort);
		MyDebug("[Socket : Connect] " + g_strServerHost + ":" + g_nServerPort + " -> " + isConnect);

		if (!m_bReceiving)
			StartCoroutine(ReceivePacket());
	}

	/// <summary>
	/// Keeps the ClientSocket object, so a later Connect reconnects the same instance rather than
	/// making a new one.
	/// </summary>
	public void Close()
	{
		if (ClientSocket != null)
			ClientSocket.Close();
		isConnect = false;
	}

	/// <summary>
	/// Connects only when no ClientSocket exists yet; once one exists, a dropped connection is not
	/// retried here and the send fails. A false result comes with an error log, whether the cause
	/// is no connection or a failed ClientSocket.Send.
	/// </summary>
	public bool Send(byte[] _data)
	{
		if (ClientSocket == null)
			Connect();

		if (isConnect && ClientSocket.Send(_data))
			return true;

		Debug.LogError("[Socket : Send] Not connected.");
		return false;
	}

	/// <summary>
	/// Called with the socket's state and data. STATE_RECEIVE queues the bytes under the queue
	/// lock, and every other state just marks the connection lost.
	/// </summary>
	void SocketState(int _state, byte[] _data)
	{
		if (_state == ClientSocket.STATE_RECEIVE)
		{
			lock (m_queuePacket)
				m_queuePacket.Enqueue(_data);
		}
		else
		{
			isConnect = false;
		}
	}

	/// <summary>
	/// Never ends. It yields only when the queue is empty, so all packets queued by the time it
	/// runs are handled in the same frame. The lock is held just for the dequeue, so PacketACK runs
	/// without blocking the socket thread. An exception from one packet is logged and the loop
	/// continues with the next.
	/// </summary>
	IEnumerator ReceivePacket()
	{
		m_bReceiving = true;
		while (true)
		{
			byte[] packet = null;
			lock (m_queuePacket)
			{
				if (m_queuePacket.Count > 0)
					packet = m_queuePacket.Dequeue();
			}

			if (packet == null)
			{
				yield return null;
				continue;
			}

			try
			{
				PacketACK(packet);
			}
			catch (Exception e)
			{
				Debug.LogError("[Socket : Receive] " + e);
			}
		}
	}

	/// <summary>
	/// Clears isServerData and isGetData before sending, so a reader of these flags sees only
	/// values set after this request. The buffer size comes from _req._header.size, so the caller
	/// must set it to the exact body length. The buffer is a fixed MemoryStream, so writing more
	/// than that throws, and writing less leaves trailing zero bytes.
	/// </summary>
	public void SendConnectReq(_CONNECT_MULTIV_REQ _req)
	{
		isServerData = false;
		isGetData = false;

		byte[] byteBuffer = new byte[_req._header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer, true);
		BinaryWriter bw = new BinaryWriter(ms);

		bw.Write(_req._header.size);
		bw.Write(_req._header.protocol);

		bw.Write(_req.m_sOS);
		bw.Write(_req.m_sVersion);
		bw.Write(_req.m_sCurLogNum);
		bw.Write(_req.m_sCurEventNum);
		bw.Write(FixedBytes(_req.m_strMyID, USER_ID_SIZE));
		bw.Write(_req.m_sFriendContentSize);
		// The friend list goes out as raw UTF-8 with no length prefix; the m_sFriendContentSize
		// written before it is the only length the receiver gets, and nothing here checks that the
		// two agree.
		bw.Write(Encoding.UTF8.GetBytes(_req.m_strFriendList));
		// Only the add/remove variant carries the second size and list; other protocols end after
		// the first list.
		if (_req._header.protocol == (short)Protocol.CONNECT_MULTIV_ADD_REMOVE)
		{
			bw.Write(_req.m_sFriendContentSize2);
			bw.Write(Encoding.UTF8.GetBytes(_req.m_strFriendList2));
		}

		Send(byteBuffer);
	}

	/// <summary>
	/// The callback is stored before connecting. The ID falls back to m_strMyId only when _strID is
	/// null, not when it is empty, and is padded or cut to USER_ID_SIZE bytes.
	/// </summary>
	public void ReconnectREQ(string _strID, ReceiveCallback _callback)
	{
		ReconnectCallback = _callback;
		Connect();
		SendREQ(PROTOCOL.REQ_RECONNECT, FixedBytes(_strID != null ? _strID : m_strMyId, USER_ID_SIZE));
	}

	/// <summary>
	/// Writes the header, then the arguments in order: a string as u16 byte length + bytes, a byte[]
	/// or ushort[] as it is, a number in its own width. The header's size is the body's length.
	/// </summary>
	bool SendREQ(PROTOCOL _protocol, params object[] _args)
	{
		// The body is serialised first so its length is known before the header is written. The
		// type checks run in order, and an argument of any type not listed, such as long or byte,
		// adds nothing to the body. For example, the string "ab" becomes 02 00 61 62, since
		// BinaryWriter writes little-endian, and a null becomes 00 00.
		MemoryStream body = new MemoryStream();
		BinaryWriter bwBody = new BinaryWriter(body);
		foreach (object arg in _args)
		{
			if (arg == null || arg is string)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(arg == null ? string.Empty : (string)arg);
				bwBody.Write((ushort)bytes.Length);
				bwBody.Write(bytes);
			}
			else if (arg is byte[]) bwBody.Write((byte[])arg);
			else if (arg is ushort[]) foreach (ushort s in (ushort[])arg) bwBody.Write(s);
			else if (arg is bool) bwBody.Write((bool)arg);
			else if (arg is short) bwBody.Write((short)arg);
			else if (arg is ushort) bwBody.Write((ushort)arg);
			else if (arg is int) bwBody.Write((int)arg);
			else if (arg is uint) bwBody.Write((uint)arg);
		}

		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		// size counts only the body; for a request with no arguments it is 0 and the buffer holds
		// just the two header lengths.
		_header.size = (uint)body.Length;
		_header.protocol = (ushort)_protocol;
		MyDebug("Send Protocol : " + _protocol + "(" + _header.protocol + "), Data Size : " + _header.size);

		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer, true);
		BinaryWriter bw = new BinaryWriter(ms);

		bw.Write(_header.size);
		bw.Write(_header.protocol);
		bw.Write(body.ToArray());

		return Send(byteBuffer);
	}

	//	USER_ID_SIZE 처럼 고정 길이 필드 (NUL 채움)
	byte[] FixedBytes(string _str, int _nSize)
	{
		// An empty or null string gives all-zero bytes. For example, "abc" with size 5 gives 61 62
		// 63 00 00. A longer string is cut at _nSize bytes, which can end inside a multi-byte
		// UTF-8 character.
		byte[] bytes = new byte[_nSize];
		if (!string.IsNullOrEmpty(_str))
		{
			byte[] src = Encoding.UTF8.GetBytes(_str);
			Array.Copy(src, bytes, Math.Min(src.Length, _nSize));
		}
		return bytes;
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Each request method overwrites one of these fields with its caller's delegate, so a second
	/// request of the same kind replaces the earlier delegate. Some methods share a field, for
	/// example both ShmupGameStart and ShmupGameSkip use StartShmupGameCallback.
	/// </summary>
	public ReceiveCallback StartShmupGameCallback, EndShmupGameCallback, GiveupShmupGameCallback, GiveupCallback;
	public ReceiveCallback ReceiveItemCallback, ReceiveAllCallback, GiftListCallback, PayGiftCallback;
	public ReceiveCallback SetRGWCallback, SetRGWCCallback, AttendCardCallback, SetGoldCallback, SetCoinCallback;
	public ReceiveCallback SetEnchantCallback, SetRBCallback, SetRGCallback, SetRWCallback, SetGBCallback, SetRGWBCallback;
	public ReceiveCallback SetEquipEnchantCallback, SetEquipColorCallback, BuyCardCallback, SetInvenCallback, SetPartsInfoCallback;
	public ReceiveCallback VisitCountCallback, SetVisitCallback, SaveDiceCallback, SaveDiceCardCallback, SaveDayDiceCallback, DayMissionRewardCallback;
	public ReceiveCallback BuyCharCallback, ChangeCharCallback, BuyItemCallback, BuyCargoCallback, ExpandInvenCallback;
	public ReceiveCallback InviteFriendCallback, InviteListCallback, ReconnectCallback, SetPromotionCallback, SetProfileCallback;
	public ReceiveCallback SetPartRankCallback, SetAllRankCallback, GetMyRankCallback, SendFriendReqCallback;
	public ReceiveShortCallback AcceptFriendCallback, DeleteFriendCallback, CheckReceiveStateCallback, RegisterFacebookCallback, _receiptCallback, RootCheckCallback;
	public ReceiveIntCallback FindChinaIDCallback, RegChinaIDCallback, PackageItemCallback;
	public ReceiveString FindFacebookCallback, FindUIDCallback, FindNewUIDCallback;
	public ReceiveBoolean BannerInfoCallback, GetOptionCallback, RewardADsCallback;
	public AttendResult attendResult;
	public AttendDayCallback attendCountCallback;
	public ReceiveUserCallback GetVisitCallback;
	public PayCallback _payCallback;
	public PayPackageCallback _payPackageCallback;
	public ReceiveFriendReqCallback GetFriendReqCallback;
	public ReceiveFriendReqCallback2 GetFriendReqCallback2;
	public ReceiveGameFriendCallback GetGameFriendCallback;
	public ReceiveGTCallback GetGameRecomentCallback;
	public ReceiveCouponItems CouponCallback;
	#endregion

	#region Game
	public void GameStart()
	{
		// The ticket value is cast to ushort before setWingCount, so only its low 16 bits are
		// passed on.
		SendREQ(PROTOCOL.REQ_GAME_START, setWingCount((ushort)TicketCheck.getTicket));
	}

	public void GameEnd(_GAMEEND_REQ _req)
	{
		SendGameEnd(PROTOCOL.REQ_GAME_END, _req);
	}

	public void GameEndSingle(_GAMEEND_REQ _req)
	{
		SendGameEnd(PROTOCOL.REQ_GAME_END_SINGLE, _req);
	}

	void SendGameEnd(PROTOCOL _protocol, _GAMEEND_REQ _req)
	{
		// The array has m_sMapCount entries, so m_sMapInfo must hold at least that many or the
		// loop throws. Null entries leave 0 in their slot. The array is written element by element
		// with no length prefix, so m_sMapCount, sent just before it, is what tells the receiver
		// its length.
		ushort[] mapInfo = new ushort[_req.m_sMapCount];
		for (int i = 0; i < mapInfo.Length; i++)
		{
			if (_req.m_sMapInfo[i] != null)
				mapInfo[i] = _req.m_sMapInfo[i].m_sOpenStatus;
		}

		// The argument order here is the wire order, and each field's C# type fixes its width.
		// Changing a field's type or moving an argument changes the layout the server reads.
		SendREQ(_protocol, _req.m_nScore, _req.m_nGoldCount, _req.m_sRubyCount, _req.m_sWingCount, _req.m_sDiceCount, _req.m_sEnchantCount,
			_req.m_nWeekKillCnt, _req.m_sStoneCount, _req.m_sKillCount,
			_req.m_sTDiceCount, _req.m_sTDeathCount, _req.m_sTMagnetCount, _req.m_sTNitroCount, _req.m_sTLaserCount, _req.m_sTBossCount, _req.m_sTSkillCount,
			_req.m_nTotalDistance, _req.m_nTotalGameCount, _req.m_sItemCount, _req.m_sCurCharacter, _req.m_sCharacterEXP,
			_req.m_sStartMap, _req.m_sMapCount, mapInfo, _req.m_sMapCurrent, _req.m_szMission,
			_req.m_nDistance, _req.m_sMeteo, _req.m_sEnemy, _req.m_sBoss, _req.m_sCombo, _req.m_bChangeCard, _req.m_sCardCount);
	}

	public void GiveUpGame(ReceiveCallback _callback)
	{
		GiveupCallback = _callback;
		SendREQ(PROTOCOL.REQ_GIVEUP_GAME, setWingCount((ushort)TicketCheck.getTicket));
	}

	public void ShmupGameStart(ushort _sWing, ReceiveCallback _callback)
	{
		StartShmupGameCallback = _callback;
		SendREQ(PROTOCOL.REQ_SHMUP_START, _sWing);
	}

	public void ShmupGameSkip(ushort _sWing, uint _nGold, ReceiveCallback _callback)
	{
		StartShmupGameCallback = _callback;
		SendREQ(PROTOCOL.REQ_SHMUP_SKIP, _sWing, _nGold);
	}

	public void ShmupGameEnd(_SHMUP_GAMEEND_DATA _data, ReceiveCallback _callback, bool _isLegend = false)
	{
		EndShmupGameCallback = _callback;
		// A missing card-count array is replaced by eight zeros, so the field always takes eight
		// ushorts (16 bytes) and the fields after it stay at the same offsets.
		SendREQ(PROTOCOL.REQ_SHMUP_END, _data.bSuccess, _data.m_sMapNum, _data.m_sGameCount,
			_data.isCardChange, _data.m_sCardCount != null ? _data.m_sCardCount : new ushort[8], _data.isSpecialParts, _data.strPartsInven,
			_data.m_nGoldCount, _data.m_sRubyCount, _data.m_sBoxCount, _data.m_sDiceCount, _data.m_sSkillCount, _isLegend);
	}

	public void ShmupGameGiveUp(ushort _sSkillItem, ReceiveCallback _callback)
	{
		GiveupShmupGameCallback = _callback;
		SendREQ(PROTOCOL.REQ_SHMUP_GIVEUP, _sSkillItem);
	}
	#endregion

	#region Currency, Dice, Cards
	/// <summary>
	/// The two SetRGWC overloads send the same protocol but differ in the value's width: a ushort
	/// value adds 2 bytes to the body and a uint adds 4. The overload the compiler picks therefore
	/// sets the body length.
	/// </summary>
	public void SetRGWC(ushort _sGiftType, ushort _sValue, ReceiveCallback _callback)
	{
		SetRGWCCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_RGWC, _sGiftType, _sValue);
	}

	public void SetRGWC(ushort _sGiftType, uint _nValue, ReceiveCallback _callback)
	{
		SetRGWCCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_RGWC, _sGiftType, _nValue);
	}

	public void SetRGWB(ushort _sRuby, uint _nGold, ushort _sWing, ushort _sEnchant, ReceiveCallback _callback)
	{
		SetRGWBCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_RGWB, _sRuby, _nGold, _sWing, _sEnchant);
	}

	public void SetRW(ushort _sRuby, ushort _sWing, ReceiveCallback _callback)
	{
		SetRWCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_RW, _sRuby, _sWing);
	}

	public void setG(uint _nGold, ReceiveCallback _callback)
	{
		SetCoinCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_GOLD, _nGold);
	}

	public void SaveDiceReward(ushort _sDice, ushort[] _items, ushort _sRuby, uint _nGold, ushort _sEnchant, ReceiveCallback _callback)
	{
		SaveDiceCallback = _callback;
		SendREQ(PROTOCOL.REQ_SAVE_DICE, _sDice, _items, _sRuby, _nGold, _sEnchant);
	}

	public void SaveDiceCardReward(ushort _sDice, ushort _sCardType, ushort _sCardCount, ReceiveCallback _callback)
	{
		SaveDiceCardCallback = _callback;
		SendREQ(PROTOCOL.REQ_SAVE_DICE_CARD, _sDice, _sCardType, _sCardCount);
	}

	public void DailyDiceCount(ushort _sCount, ReceiveCallback _callback)
	{
		SaveDayDiceCallback = _callback;
		SendREQ(PROTOCOL.REQ_DAILY_DICE, _sCount);
	}

	public void BuyCard(ushort _sCardType, ushort _sRuby, ReceiveCallback _callback)
	{
		BuyCardCallback = _callback;
		SendREQ(PROTOCOL.REQ_BUY_CARD, _sCardType, _sRuby);
	}

	/// <summary>
	/// Sends an empty body (header size 0), unlike the overload below, which adds two ushorts.
	/// </summary>
	public void RewardADsSend(ReceiveBoolean _callback)
	{
		RewardADsCallback = _callback;
		SendREQ(PROTOCOL.REQ_REWARD_AD);
	}

	//	an ad that pays: the balances after its reward, coded as SetRW sends them
	public void RewardADsSend(ushort _sRuby, ushort _sWing, ReceiveBoolean _callback)
	{
		RewardADsCallback = _callback;
		SendREQ(PROTOCOL.REQ_REWARD_AD, _sRuby, _sWing);
	}
	#endregion

	#region Hangar, Inventory, Parts
	/// <summary>
	/// The callback is optional; by default null is stored, replacing any earlier BuyCargo
	/// delegate.
	/// </summary>
	public void BuyCargo(ushort _sIndex, ushort _sState, ushort _sRuby, uint _nGold, ReceiveCallback _callback = null)
	{
		BuyCargoCallback = _callback;
		SendREQ(PROTOCOL.REQ_BUY_CARGO, _sIndex, _sState, _sRuby, _nGold);
	}

	public void SetCargoInfo(ushort[] _cargo)
	{
		SendREQ(PROTOCOL.REQ_SET_CARGO, _cargo);
	}

	public void ExpandInventory(short _sIndex, short _sCount, ushort _sRuby, ReceiveCallback _callback)
	{
		ExpandInvenCallback = _callback;
		SendREQ(PROTOCOL.REQ_EXPAND_INVEN, _sIndex, _sCount, _sRuby);
	}

	/// <summary>
	/// A null _strSpecial is written as a zero-length string, so the body always carries four
	/// length-prefixed strings.
	/// </summary>
	public void SetCurrentParts(string _strBody, string _strWing, string _strOption, string _strSpecial = null)
	{
		SendREQ(PROTOCOL.REQ_CUR_PARTS, _strBody, _strWing, _strOption, _strSpecial);
	}

	public void SetCurrentParts(ushort _sCate, string _strID)
	{
		SendREQ(PROTOCOL.REQ_CUR_PARTS_ONE, _sCate, _strID);
	}

	public void SetPartsInven(string _strBody, string _strWing, string _strOption)
	{
		SendREQ(PROTOCOL.REQ_PARTS_INVEN, _strBody, _strWing, _strOption);
	}

	public void SetPartsInven2(ushort _sCate, string _strInven, short _sPayType, ushort _sValue, ReceiveCallback _callback)
	{
		SetInvenCallback = _callback;
		SendREQ(PROTOCOL.REQ_PARTS_INVEN2, _sCate, _strInven, _sPayType, _sValue);
	}

	public void SetPartsInfo1(ushort _sType, string _strCurrent, string _strInven, short _sPayType, uint _nGold, ReceiveCallback _callback)
	{
		SetPartsInfoCallback = _callback;
		SendREQ(PROTOCOL.REQ_PARTS_INFO1, _sType, _strCurrent, _strInven, _sPayType, _nGold);
	}

	public void SetPartsInfo2(ushort _sType, string _strCurrent, string _strInven, short _sPayType, ushort _sValue, ReceiveCallback _callback)
	{
		SetPartsInfoCallback = _callback;
		SendREQ(PROTOCOL.REQ_PARTS_INFO2, _sType, _strCurrent, _strInven, _sPayType, _sValue);
	}
	#endregion

	#region Friends, Invite
	public void AcceptFriend(string _strID, short _sAccept, ReceiveShortCallback _callback)
	{
		AcceptFriendCallback = _callback;
		SendREQ(PROTOCOL.REQ_ACCEPT_FRIEND, FixedBytes(_strID, USER_ID_SIZE), _sAccept);
	}

	public void DeleteGameFriend(ushort _sLength, string _strID, ReceiveShortCallback _callback)
	{
		DeleteFriendCallback = _callback;
		// The length is sent first, then the ID padded or cut to exactly that many bytes, so the
		// receiver can read the ID using the length before it.
		SendREQ(PROTOCOL.REQ_DELETE_FRIEND, _sLength, FixedBytes(_strID, _sLength));
	}

	public void GetGameFriends(ReceiveGameFriendCallback _callback)
	{
		GetGameFriendCallback = _callback;
		SendREQ(PROTOCOL.REQ_GAME_FRIENDS);
	}

	public void GetRecommentFriends(ReceiveGTCallback _callback)
	{
		GetGameRecomentCallback = _callback;
		SendREQ(PROTOCOL.REQ_RECOMMEND_FRIENDS);
	}

	public void GetMyFriendshipList2(ReceiveFriendReqCallback2 _callback)
	{
		GetFriendReqCallback2 = _callback;
		SendREQ(PROTOCOL.REQ_FRIENDSHIP_LIST);
	}

	public void SendFriendRequest2(string _strID, ReceiveCallback _callback)
	{
		SendFriendReqCallback = _callback;
		SendREQ(PROTOCOL.REQ_SEND_FRIEND_REQ, FixedBytes(_strID, USER_ID_SIZE));
	}

	public void SetInviteFriend(string _strID, ReceiveCallback _callback)
	{
		InviteFriendCallback = _callback;
		SendREQ(PROTOCOL.REQ_INVITE_FRIEND, FixedBytes(_strID, USER_ID_SIZE));
	}

	/// <summary>
	/// Only updates the local list, creating it on first use; no request is sent and duplicates are
	/// kept.
	/// </summary>
	public void AddInviteID(string _strID)
	{
		if (m_InviteList == null)
			m_InviteList = new List<string>();
		m_InviteList.Add(_strID);
	}

	public void GetInviteListREQ(ReceiveCallback _callback)
	{
		InviteListCallback = _callback;
		SendREQ(PROTOCOL.REQ_INVITE_LIST);
	}
	#endregion

	#region Rank, Profile, Promotion
	public void GetTotalRankAll(ReceiveCallback _callback)
	{
		SetAllRankCallback = _callback;
		SendREQ(PROTOCOL.REQ_RANK_ALL);
	}

	public void GetTotalRankPart(int _nMainNum, short _sSubNum, ReceiveCallback _callback)
	{
		SetPartRankCallback = _callback;
		// Sends the int in 4 bytes followed by the short in 2, a 6-byte body.
		SendREQ(PROTOCOL.REQ_RANK_PART, _nMainNum, _sSubNum);
	}

	public void GetMyTotalRank(ReceiveCallback _callback)
	{
		GetMyRankCallback = _callback;
		SendREQ(PROTOCOL.REQ_MY_RANK);
	}

	public void setProfile(string _strProfile, ReceiveCallback _callback)
	{
		SetProfileCallback = _callback;
		SendREQ(PROTOCOL.REQ_SET_PROFILE, _strProfile);
	}

	public void StartPromotion(PromotionInfo _info)
	{
		// The stored delegate ignores its arguments and opens a store page built from the
		// promotion's package name. Index is narrowed to short before sending.
		SetPromotionCallback = delegate {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + _info.PackageName);
		};
		SendREQ(PROTOCOL.REQ_PROMOTION, (short)_info.Index);
	}
	#endregion

	#region Account
	public void Unregister()
	{
		SendREQ(PROTOCOL.REQ_UNREGISTER);
	}

	public void RegisterFacebook(string _strMyID, string _strFacebookID, ReceiveShortCallback _callback)
	{
		RegisterFacebookCallback = _callback;
		SendREQ(PROTOCOL.REQ_REGISTER_FACEBOOK, FixedBytes(_strMyID, USER_ID_SIZE), FixedBytes(_strFacebookID, USER_ID_SIZE));
	}

	public void FindUID(string _strFacebookID, ReceiveString _callback)
	{
		FindUIDCallback = _callback;
		SendREQ(PROTOCOL.REQ_FIND_UID, FixedBytes(_strFacebookID, USER_ID_SIZE));
	}

	public void FindChinaID(string _strID, string _strPass, ReceiveIntCallback _callback)
	{
		FindChinaIDCallback = _callback;
		SendREQ(PROTOCOL.REQ_FIND_CHINA_ID, _strID, _strPass);
	}

	public void RegisterChinaID(string _strID, string _strPass, ReceiveIntCallback _callback)
	{
		RegChinaIDCallback = _callback;
		SendREQ(PROTOCOL.REQ_REGISTER_CHINA_ID, _strID, _strPass);
	}

	/// <summary>
	/// The callback runs right away with 1 or 0 from Send's result, not from a server reply.
	/// </summary>
	public void Question_QA_Log(ReceiveInt _callback)
	{
		bool isSent = SendREQ(PROTOCOL.REQ_QA_LOG, FixedBytes(m_strMyId, USER_ID_SIZE));
		if (_callback != null)
			_callback(isSent ? 1 : 0);
	}
	#endregion

	#region Login Data, Event
	public void CheckRootProtocol(ReceiveShortCallback _callback)
	{
		RootCheckCallback = _callback;
		SendREQ(PROTOCOL.REQ_CHECK_ROOT);
	}

	/// <summary>
	/// A coroutine that sends the request and then yields every frame until isGetData becomes true.
	/// It has no timeout, so it keeps waiting if the flag is never set.
	/// </summary>
	public IEnumerator LoadServerData()
	{
		isGetData = false;
		SendREQ(PROTOCOL.REQ_GET_MISSION);
		while (!isGetData)
			yield return null;
	}

	public void GetOptionSetting(ReceiveBoolean _callback)
	{
		GetOptionCallback = _callback;
		SendREQ(PROTOCOL.REQ_OPTION);
	}

	public void GetBannerInfo(ReceiveBoolean _callback)
	{
		BannerInfoCallback = _callback;
		SendREQ(PROTOCOL.REQ_BANNER);
	}

	/// <summary>
	/// Stores no callback, so whatever handles the reply is not chosen here.
	/// </summary>
	public void GetCouponEvent()
	{
		SendREQ(PROTOCOL.REQ_COUPON_EVENT);
	}

	public void SendCoupon(string _strCoupon, ReceiveCouponItems _callback)
	{
		CouponCallback = _callback;
		SendREQ(PROTOCOL.REQ_COUPON, _strCoupon);
	}
	#endregion
}
