// Stands in for the game server: a TCP server on 127.0.0.1, a thread per client. Reads each
// request's header and body (src/Protocol.cs) and answers the reply the client's PacketACK parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
	const int HEADER = ProtocolConst.IO_HEADER_SIZE + ProtocolConst.PROTOCOL_HEADER;
	const int U = ProtocolConst.USER_ID_SIZE;
	//	byte-transparent text: ids, nicks and profiles go back as the client sent them
	static readonly Encoding L1 = Encoding.GetEncoding(28591);

	readonly object m_Lock = new object();
	readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
	readonly Dictionary<string, string> m_FacebookLinks = new Dictionary<string, string>(), m_ChinaIDs = new Dictionary<string, string>();
	readonly List<TcpClient> m_Clients = new List<TcpClient>();
	TcpListener m_Listener;
	int m_nRankNum;
	string m_strRankKey;

	//	settings (env): see the README
	static int g_nMinVersion;
	static string[] g_strBlocked, g_strCoupons;
	static bool g_bCouponEvent, g_bBanner;

	public int Port { get; private set; }

	/// <summary>Starts listening on 127.0.0.1 (port 0 = any free port) and serves on background threads.</summary>
	public static GameServer Start(int _port)
	{
		GameServer server = new GameServer();
		ReadSettings();
		server.m_Listener = new TcpListener(IPAddress.Loopback, _port);
		server.m_Listener.Start();
		server.Port = ((IPEndPoint)server.m_Listener.LocalEndpoint).Port;
		new Thread(server.AcceptLoop) { IsBackground = true }.Start();
		Console.WriteLine("[GameServer] listening on 127.0.0.1:" + server.Port);
		return server;
	}

	//	read at start and again at each login
	static void ReadSettings()
	{
		g_nMinVersion = int.Parse(Setting("GAME_SERVER_MIN_VERSION", "0"));
		g_strBlocked = Setting("GAME_SERVER_BLOCKED_IDS", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		g_strCoupons = Setting("GAME_SERVER_COUPONS", "WELCOME1").Split(',');
		g_bCouponEvent = Setting("GAME_SERVER_COUPON_EVENT", "0") == "1";
		g_bBanner = Setting("GAME_SERVER_BANNER", "0") == "1";
		Account.g_nWingSeconds = int.Parse(Setting("GAME_SERVER_WING_SECONDS", "480"));
		Account.g_sGifts = Array.ConvertAll(Setting("GAME_SERVER_GIFTS", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), gift => Array.ConvertAll(gift.Split(':'), ushort.Parse));
	}

	static string Setting(string _strName, string _strDefault)
	{
		string value = Environment.GetEnvironmentVariable(_strName);
		return string.IsNullOrEmpty(value) ? _strDefault : value;
	}

	public void Stop()
	{
		m_Listener.Stop();
		lock (m_Clients)
		{
			foreach (TcpClient client in m_Clients)
				client.Close();
		}
	}

	void AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient client = m_Listener.AcceptTcpClient();
				lock (m_Clients)
					m_Clients.Add(client);
				new Thread(ClientLoop) { IsBackground = true }.Start(client);
			}
		}
		catch (Exception)
		{
		}
	}

	void ClientLoop(object _client)
	{
		TcpClient client = (TcpClient)_client;
		Account me = null;
		try
		{
			NetworkStream ns = client.GetStream();
			byte[] head = new byte[HEADER];
			while (ReadFull(ns, head))
			{
				byte[] body = new byte[BitConverter.ToUInt32(head, 0)];
				if (!ReadFull(ns, body))
					break;

				byte[] reply;
				lock (m_Lock)
					reply = Handle(BitConverter.ToUInt16(head, 4), body, ref me);
				if (reply != null)
					ns.Write(reply, 0, reply.Length);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("[GameServer] " + e.Message);
		}
		client.Close();
		lock (m_Clients)
			m_Clients.Remove(client);
	}

	static bool ReadFull(Stream _stream, byte[] _buffer)
	{
		for (int read = 0, n; read < _buffer.Length; read += n)
		{
			n = _stream.Read(_buffer, read, _buffer.Length - read);
			if (n <= 0)
				return false;
		}
		return true;
	}

	byte[] Handle(ushort _id, byte[] _body, ref Account me)
	{
		BinaryReader br = new BinaryReader(new MemoryStream(_body));
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		eProtocol ack;

		string name = Enum.IsDefined(typeof(PROTOCOL), (int)_id) ? ((PROTOCOL)_id).ToString()
			: Enum.IsDefined(typeof(Protocol), (int)_id) ? ((Protocol)_id).ToString() : "unknown";
		Console.WriteLine("[GameServer] <- {0} ({1}), {2} bytes, user '{3}'", name, _id, _body.Length, me == null ? "" : me.m_strID);

		if (_id >= (ushort)Protocol.CONNECT_MULTIV && _id <= (ushort)Protocol.CONNECT_MULTIV_NO_UPDATE)
		{
			string error;
			me = Login((Protocol)_id, br, out error);
			ack = me != null ? eProtocol.PID_CONNECT_MULTIV_ACK : eProtocol.PID_ERR;
			if (me != null) { w.Write(true); WriteLogin(me, w); }
			else WriteError(w, error);
		}
		else
		{
			//	only the account forms and a reconnect come before a login: the rest needs a known id (ID_ERROR)
			bool isKnown = me != null || _id == (ushort)PROTOCOL.REQ_FIND_CHINA_ID || _id == (ushort)PROTOCOL.REQ_REGISTER_CHINA_ID || _id == (ushort)PROTOCOL.REQ_RECONNECT;
			ack = name == "unknown" || !isKnown ? eProtocol.PID_ERR : Answer((PROTOCOL)_id, br, w, ref me);
			if (ack == 0)
				return null;
			if (ack == eProtocol.PID_ERR)
			{
				ms.SetLength(0);
				WriteError(w, "ER_" + (name == "unknown" || me != null ? _id : 8));
			}
		}

		MemoryStream packet = new MemoryStream();
		if (ack == eProtocol.PID_GET_TOTAL_OPTION2_ACK3)
		{
			//	first the reply with the free-ruby repeat time (minutes) and reward, then the one with the ad limits
			MemoryStream option = new MemoryStream();
			BinaryWriter ow = new BinaryWriter(option);
			ow.Write(true);
			foreach (short value in new short[] { 10, 10, 10, 10, 30, 30, 30, 30, 30, (short)Account.Code(3, ProtocolConst.RUBY_KEY) }) ow.Write(value);
			Packet(packet, eProtocol.PID_GET_TOTAL_OPTION_ACK, option.ToArray());
		}
		Packet(packet, ack, ms.ToArray());
		return packet.ToArray();
	}

	static void Packet(MemoryStream _packet, eProtocol _ack, byte[] _body)
	{
		BinaryWriter bw = new BinaryWriter(_packet);
		bw.Write((uint)_body.Length);
		bw.Write((ushort)_ack);
		bw.Write(_body);
		Console.WriteLine("[GameServer] -> {0} ({1}), {2} bytes", _ack, (ushort)_ack, _body.Length);
	}

	eProtocol Answer(PROTOCOL _id, BinaryReader br, BinaryWriter w, ref Account me)
	{
		Account other;
		w.Write(true);
		switch (_id)
		{
		//	기존 요청
		case PROTOCOL.REQ_FREE_DIAMOND: br.ReadInt16(); return eProtocol.PID_REQGIFTC_ACK;
		case PROTOCOL.REQ_RECEIVE_ON: me.m_bReceiveOn = true; return eProtocol.PID_RCVON_ACK;
		case PROTOCOL.REQ_RECEIVE_OFF: me.m_bReceiveOn = false; return eProtocol.PID_RCVOFF_ACK;
		case PROTOCOL.REG_DAILY_CHECK:
			if (me.m_strAttendDate != Today()) { me.m_sAttend++; me.m_strAttendDate = Today(); }
			w.Write(me.m_sAttend); w.Write(me.m_sRuby); w.Write((ushort)0); w.Write((ushort)0);
			return eProtocol.PID_SETDAILYCHECK2_ACK;
		case PROTOCOL.REQ_DAILY_DAYS:
			w.Write(me.m_sAttend); WriteFixed(w, me.m_strAttendDate, 6);
			return eProtocol.PID_SETRECENTATTENDCOUNT_ACK;
		case PROTOCOL.REQ_GIFT_GET:
			ReadID(br); WriteGifts(w, me);
			return eProtocol.PID_RCVLISTWH_ACK;
		case PROTOCOL.REQ_SEND_GIFT:
		{
			string id = ReadID(br);
			other = Get(id);
			other.m_Gifts.Add(new _GIFT_INFO { m_strFriendID = me.m_strID, m_sGiftType = br.ReadUInt16(), m_sGiftNum = br.ReadUInt16(), m_strGiftDate = DateTime.Now.ToString("yyMMddHHmmss") });
			if (other.m_Gifts[other.m_Gifts.Count - 1].m_sGiftType == 1) { me.Day[Account.WING_SENT]++; me.Week[Account.WING_SENT]++; me.m_WingSent[id] = Today(); }
			return eProtocol.PID_SENDGIFT_WINGHELICOPTERB_ACK;
		}
		case PROTOCOL.REQ_FRIEND_RECEIVE_STATE:
			other = Find(L1.GetString(br.ReadBytes(br.ReadUInt16())));
			w.Write((short)(other == null || other.m_bReceiveOn ? 1 : 0));
			return eProtocol.PID_CHECKRSTATE_ACK;
		case PROTOCOL.REQ_RECEIVE_GIFT:
		{
			string from = ReadID(br);
			ushort type = br.ReadUInt16(), num = br.ReadUInt16();
			string date = L1.GetString(br.ReadBytes(ProtocolConst.DATE_SIZE)).TrimEnd('\0');
			int index = me.m_Gifts.FindIndex(g => from.Contains(g.m_strFriendID) && g.m_sGiftType == type && g.m_sGiftNum == num && g.m_strGiftDate == date);
			w.Seek(0, SeekOrigin.Begin);
			w.Write(index >= 0);
			if (index >= 0)
				me.m_Gifts.RemoveAt(index);
			return eProtocol.PID_RCVONEWH_ACK;
		}
		case PROTOCOL.REQ_RECEIVE_ALL: me.m_Gifts.Clear(); return eProtocol.PID_RCVALLWH_ACK;
		case PROTOCOL.REQ_FRIENDS_INFO: WriteUserInfo(w, Find(ReadID(br)) ?? new Account(string.Empty)); return eProtocol.PID_GETFRINFO_ACK;
		case PROTOCOL.REQ_CARD_VISIT_GET: return eProtocol.PID_RECORDVISIT_ACK;
		case PROTOCOL.REQ_CARD_VISIT_SET: me.m_Visited.Add(ReadID(br)); me.Day[Account.VISIT]++; me.Week[Account.VISIT]++; return eProtocol.PID_SETGETUSERINFO_ACK;
		case PROTOCOL.REQ_CARD_VISIT_OFF_SET: me.m_Visited.Remove(ReadID(br)); return eProtocol.PID_SETGETUSERINFO2_ACK;
		case PROTOCOL.REQ_CUR_CHAR: me.m_sCurChar = br.ReadUInt16(); return eProtocol.PID_SET_CHARACTER_ACK;
		case PROTOCOL.REQ_CHAR_BUY:
		{
			me.m_sCurChar = br.ReadUInt16();
			ushort buy = br.ReadUInt16();
			if (buy < 6 && me.m_sExp[buy] == 0)
				me.m_sExp[buy] = 1;
			me.m_sRuby = br.ReadUInt16(); me.m_nGold = br.ReadUInt32();
			return eProtocol.PID_BUY_CHARACTER_ACK;
		}
		//	a store receipt can't be verified here: refused, nothing is credited by it
		case PROTOCOL.REQ_RECEIPT: w.Seek(0, SeekOrigin.Begin); w.Write(false); return eProtocol.PID_REG_RECEIPT_ACK;
		case PROTOCOL.REQ_TYPE_PAYMENT:
		case PROTOCOL.REQ_TYPE_PAYMENT2:
		{
			if (_id == PROTOCOL.REQ_TYPE_PAYMENT2) { br.ReadInt32(); br.ReadBytes(br.ReadUInt16()); }
			br.ReadUInt16();
			ushort count = br.ReadUInt16();
			ReadBalance(br, me, true);
			w.Write(count); w.Write(true);
			return eProtocol.PID_PRODUCT1_ACK;
		}
		case PROTOCOL.REQ_RECEIPT_2:
		case PROTOCOL.REQ_NO_CODE_GIFT:
		{
			br.ReadBytes(br.ReadUInt16());
			br.ReadUInt16();
			ushort count = 0;
			if (_id == PROTOCOL.REQ_RECEIPT_2) { count = br.ReadUInt16(); ReadBalance(br, me, true); }
			else me.m_sRuby = br.ReadUInt16();
			w.Write(count); w.Write(true);
			if (_id == PROTOCOL.REQ_RECEIPT_2)
				return eProtocol.PID_PRODUCT3_ACK;
			w.Write(new byte[8]);
			return eProtocol.PID_PRODUCT3_ACK3;
		}
		case PROTOCOL.REQ_ITEM_SHOP_BUY_ALL:
			for (int i = 0; i < (br.BaseStream.Length - 6) / 2; i++)
			{
				ushort count = br.ReadUInt16();
				if (i < me.m_sItems.Length) me.m_sItems[i] = count;
			}
			ReadBalance(br, me, false);
			return eProtocol.PID_BUY_ITEM_ACK;
		case PROTOCOL.REQ_EQUIP_BREAK:
		{
			ushort type = br.ReadUInt16();
			if (type < me.m_strInven.Length) me.m_strInven[type] = Inven(me.m_strInven[type], null, ReadString(br));
			me.m_sBox = br.ReadUInt16();
			return eProtocol.PID_BREAK_EQUIP_ACK;
		}
		case PROTOCOL.REQ_TOKEN_BUY: ReadBalance(br, me, false); return eProtocol.PID_BUYS_W_A_ACK;
		case PROTOCOL.REQ_EQUIP_ITEM_BUY:
		{
			ReadBalance(br, me, false);
			ushort type;
			string code;
			//	the bought item goes to its category's inventory, worn (DataManager.EquipItem)
			if (Catalog.Find(br.ReadUInt16(), out type, out code)) SetParts(me, type, code, Inven(me.m_strInven[type], code, null));
			return eProtocol.PID_BUYS2_W_ACK;
		}
		case PROTOCOL.REQ_EQUIP_ENCHANT: SetParts(me, br.ReadUInt16(), ReadString(br), ReadString(br)); me.m_sBox = (ushort)br.ReadInt32(); return eProtocol.PID_S_ENCHANT_ACK;
		case PROTOCOL.REQ_EQUIP_COLOR: SetParts(me, br.ReadUInt16(), ReadString(br), ReadString(br)); me.m_sRuby = br.ReadUInt16(); return eProtocol.PID_BUY_COLOR_ACK;
		case PROTOCOL.REQ_EQUIP_CARD:
		{
			//	카드 수, 뽑은 부품의 분류와 코드 (DataManager의 뽑기): 부품은 그 분류의 인벤토리로
			ReadUShorts(br, me.m_sCards);
			ushort type = br.ReadUInt16();
			string parts = ReadString(br);
			if (type < me.m_strInven.Length) me.m_strInven[type] = Inven(me.m_strInven[type], parts, null);
			return eProtocol.PID_USE_CARD_ACK;
		}
		case PROTOCOL.REQ_TOKEN_GACHA: return eProtocol.PID_USE_CARD_ACK2;
		case PROTOCOL.REQ_CUR_EQUIP: SetParts(me, br.ReadUInt16(), ReadString(br), ReadString(br)); return eProtocol.PID_SETSELA2_W_ACK;

		//	게임
		case PROTOCOL.REQ_GAME_START: me.m_sWing = br.ReadUInt16(); me.Day[Account.GAME]++; me.Week[Account.GAME]++; WriteWing(w, me); return eProtocol.PID_GAMESTARTA2_ACK;
		case PROTOCOL.REQ_GAME_END:
		case PROTOCOL.REQ_GAME_END_SINGLE:
			ReadGameEnd(br, me);
			WriteGameEnd(w, me);
			return _id == PROTOCOL.REQ_GAME_END ? eProtocol.PID_GAMEENDA_ACK : eProtocol.PID_GAMEENDA2_ACK;
		case PROTOCOL.REQ_GIVEUP_GAME: me.m_sWing = br.ReadUInt16(); WriteGameEnd(w, me); return eProtocol.PID_GIVEUPG_ACK;
		//	던전은 소모할 날개 수를 보낸다 (TanMapInfoPopup.StartShmup): 남은 수를 돌려준다
		case PROTOCOL.REQ_SHMUP_START: me.m_sWing = SpendWing(me.m_sWing, br.ReadUInt16()); me.Day[Account.SHMUP]++; me.m_nShmupTotal++; WriteWing(w, me); return eProtocol.PID_SHMUP_GAMESTART_ACK;
		case PROTOCOL.REQ_SHMUP_SKIP: me.m_sWing = SpendWing(me.m_sWing, br.ReadUInt16()); me.m_nGold = br.ReadUInt32(); WriteWing(w, me); return eProtocol.PID_SHMUP_GAMESTART2_ACK;
		case PROTOCOL.REQ_SHMUP_END:
		{
			if (br.ReadBoolean()) me.m_nShmupClear++;
			short map = br.ReadInt16(), count = br.ReadInt16();
			if (map >= 0 && map < me.m_sShmup.Length) me.m_sShmup[map] = (ushort)count;
			bool isCard = br.ReadBoolean();
			ushort[] cards = new ushort[8];
			ReadUShorts(br, cards);
			if (isCard) me.m_sCards = cards;
			bool isParts = br.ReadBoolean();
			string parts = ReadString(br);
			if (isParts) me.m_strInven[3] = me.m_strInven[3].Length > 0 ? me.m_strInven[3] + ";" + parts : parts;
			me.m_nGold = br.ReadUInt32(); me.m_sRuby = br.ReadUInt16(); me.m_sBox = br.ReadUInt16(); me.m_sDice = br.ReadUInt16();
			WriteGifts(w, me); WriteWing(w, me);
			return eProtocol.PID_SHMUP_GAMEEND_ACK;
		}
		case PROTOCOL.REQ_SHMUP_GIVEUP: WriteGifts(w, me); WriteWing(w, me); return eProtocol.PID_SHMUP_GAMEGIVEUP_ACK;
		case PROTOCOL.REQ_RECONNECT:
			me = Find(ReadID(br));
			if (me == null) return eProtocol.PID_ERR;
			WriteWing(w, me);
			return eProtocol.PID_RECONNECT_ACK;
		case PROTOCOL.REQ_UNREGISTER: m_Accounts.Remove(me.m_strID); return eProtocol.PID_UNREG_ACK;

		//	재화, 주사위, 카드
		case PROTOCOL.REQ_SET_RGWC:
		{
			ushort type = br.ReadUInt16();
			if (type == 3) me.m_nGold = br.ReadUInt32();
			else
			{
				ushort value = br.ReadUInt16();
				if (type == 1) me.m_sWing = value;
				else if (type == 2) me.m_sRuby = value;
				else if (type == 4) me.m_sDice = value;
				else if (type == 5) me.m_sBox = value;
				else if (type >= 6 && type <= 9) me.m_sCards[type - 6] = value;
			}
			return eProtocol.PID_SETWINGHELICOPTERC_ACK;
		}
		case PROTOCOL.REQ_SET_RGWB: me.m_sRuby = br.ReadUInt16(); me.m_nGold = br.ReadUInt32(); me.m_sWing = br.ReadUInt16(); me.m_sBox = br.ReadUInt16(); return eProtocol.PID_SETBILLH_ACK;
		case PROTOCOL.REQ_SET_RW: me.m_sRuby = br.ReadUInt16(); me.m_sWing = br.ReadUInt16(); return eProtocol.PID_SETBOTF_ACK;
		case PROTOCOL.REQ_SET_GOLD: me.m_nGold = br.ReadUInt32(); return eProtocol.PID_SETGGOLD_ACK;
		case PROTOCOL.REQ_SAVE_DICE:
			me.m_sDice = br.ReadUInt16();
			for (int i = 0; i < (br.BaseStream.Length - 10) / 2; i++)
			{
				ushort count = br.ReadUInt16();
				if (i < me.m_sItems.Length) me.m_sItems[i] = count;
			}
			ReadBalance(br, me, false);
			me.m_sBox = br.ReadUInt16();
			return eProtocol.PID_SETSAVEDICE_ACK;
		case PROTOCOL.REQ_SAVE_DICE_CARD:
		{
			me.m_sDice = br.ReadUInt16();
			ushort type = br.ReadUInt16(), count = br.ReadUInt16();
			if (type < 8) me.m_sCards[type] = count;
			return eProtocol.PID_SETGETDICECARD_ACK;
		}
		case PROTOCOL.REQ_DAILY_DICE: me.Day[Account.DICE] = br.ReadUInt16(); return eProtocol.PID_SETGETDAILYDICE_ACK;
		//	one card of the bought kind (the lottery button's count), then the rubies left
		case PROTOCOL.REQ_BUY_CARD:
		{
			ushort type = br.ReadUInt16();
			if (type < 8) me.m_sCards[type]++;
			me.m_sRuby = br.ReadUInt16();
			return eProtocol.PID_BUY_CARD_ACK;
		}
		//	the balances after the ad's reward (rubies, wing), when the ad pays one
		case PROTOCOL.REQ_REWARD_AD: if (br.BaseStream.Length >= 4) { me.m_sRuby = br.ReadUInt16(); me.m_sWing = br.ReadUInt16(); } return eProtocol.PID_REWARDAD_ACK;

		//	격납고, 인벤토리, 파츠
		case PROTOCOL.REQ_BUY_CARGO:
		{
			ushort index = br.ReadUInt16(), state = br.ReadUInt16();
			if (index < me.m_nCargo.Length) me.m_nCargo[index] = state;
			ReadBalance(br, me, false);
			return eProtocol.PID_BUY_CARGO_ACK;
		}
		case PROTOCOL.REQ_SET_CARGO: ReadUShorts(br, me.m_nCargo); return eProtocol.PID_SETINVEN_ACK;
		case PROTOCOL.REQ_EXPAND_INVEN:
		{
			short index = br.ReadInt16(), count = br.ReadInt16();
			if (index >= 0 && index < 4) me.m_sInvenSlot[index] = count;
			me.m_sRuby = br.ReadUInt16();
			return eProtocol.PID_EXPAND_INVEN_ACK;
		}
		case PROTOCOL.REQ_CUR_PARTS: for (int i = 0; i < 4; i++) me.m_strCur[i] = ReadString(br); return eProtocol.PID_SETSEL_W_ACK1;
		case PROTOCOL.REQ_CUR_PARTS_ONE: SetParts(me, br.ReadUInt16(), ReadString(br), null); return eProtocol.PID_SETSEL_W_ACK2;
		case PROTOCOL.REQ_PARTS_INVEN: for (int i = 0; i < 3; i++) me.m_strInven[i] = ReadString(br); return eProtocol.PID_SETSELA_W_ACK;
		case PROTOCOL.REQ_PARTS_INVEN2: SetParts(me, br.ReadUInt16(), null, ReadString(br)); ReadPay(br, me, false); return eProtocol.PID_SETSEL_ALLW_ACK;
		case PROTOCOL.REQ_PARTS_INFO1: SetParts(me, br.ReadUInt16(), ReadString(br), ReadString(br)); ReadPay(br, me, true); return eProtocol.PID_SETSELA2_W_ACK;
		case PROTOCOL.REQ_PARTS_INFO2: SetParts(me, br.ReadUInt16(), ReadString(br), ReadString(br)); ReadPay(br, me, false); return eProtocol.PID_SETBUYALLS_W_B_ACK;

		//	친구, 초대
		case PROTOCOL.REQ_ACCEPT_FRIEND:
		{
			string id = ReadID(br);
			me.m_Requests.Remove(id);
			other = Find(id);
			if (br.ReadInt16() == 3 && other != null && !me.m_GameFriends.Contains(id))
			{
				me.m_GameFriends.Add(id);
				other.m_GameFriends.Add(me.m_strID);
			}
			w.Write((short)me.m_GameFriends.Count);
			return eProtocol.PID_ACCEPTFR_ACK;
		}
		case PROTOCOL.REQ_DELETE_FRIEND:
		{
			string id = L1.GetString(br.ReadBytes(br.ReadUInt16())).TrimEnd('\0');
			me.m_GameFriends.Remove(id);
			other = Find(id);
			if (other != null) other.m_GameFriends.Remove(me.m_strID);
			w.Write((short)me.m_GameFriends.Count); w.Write((short)0);
			return eProtocol.PID_DELETE_FRIEND_ACK;
		}
		case PROTOCOL.REQ_GAME_FRIENDS:
			w.Write((short)me.m_GameFriends.Count);
			foreach (string id in me.m_GameFriends)
			{
				other = Get(id);
				WriteFixed(w, id, U); w.Write(Account.Code(other.m_nMaxScore, ProtocolConst.SCORE_KEY));
				w.Write(!other.m_bReceiveOn); w.Write(SentWing(me, id)); w.Write(other.m_sCurMap); w.Write(me.m_Visited.Contains(id));
				WriteString(w, other.m_strNick); WriteString(w, other.m_strImage); w.Write(short.Parse(other.m_strShow));
			}
			return eProtocol.PID_RECOMMEND_EN_ACK;
		case PROTOCOL.REQ_RECOMMEND_FRIENDS:
		{
			List<Account> list = new List<Account>();
			foreach (Account a in m_Accounts.Values)
			{
				if (a != me && a.m_strID.Length > 0 && !me.m_GameFriends.Contains(a.m_strID) && !a.m_Requests.Contains(me.m_strID) && list.Count < 20)
					list.Add(a);
			}
			WriteFriendship(w, list);
			return eProtocol.PID_RECOMMEND_EN_ACK2;
		}
		case PROTOCOL.REQ_FRIENDSHIP_LIST:
			WriteFriendship(w, me.m_Requests.ConvertAll(id => Get(id)));
			w.Write((short)me.m_GameFriends.Count); w.Write((short)me.m_Requests.Count); w.Write((short)0);
			return eProtocol.PID_REQFRIENDLIST_ACK;
		case PROTOCOL.REQ_SEND_FRIEND_REQ:
			other = Get(ReadID(br));
			if (other != me && !other.m_Requests.Contains(me.m_strID) && !other.m_GameFriends.Contains(me.m_strID))
				other.m_Requests.Add(me.m_strID);
			w.Write((short)me.m_Requests.Count);
			return eProtocol.PID_SENDFR_ACK;
		case PROTOCOL.REQ_INVITE_FRIEND:
		{
			string id = ReadID(br);
			if (!me.m_Invites.Contains(id)) me.m_Invites.Add(id);
			return eProtocol.PID_UPDATE_INVITE_LIST_ACK;
		}
		case PROTOCOL.REQ_INVITE_LIST:
			w.Write((ushort)me.m_Invites.Count);
			foreach (string id in me.m_Invites) WriteFixed(w, id, U);
			w.Write(false); w.Write((ushort)me.m_Invites.Count);
			return eProtocol.PID_GET_INVITE_LIST_ACK;

		//	랭킹, 프로필, 프로모션
		case PROTOCOL.REQ_RANK_ALL: WriteRanks(w); return eProtocol.PID_GET_ALL_RANK_ACK;
		//	the same ranking: under the number the client has, the same ids (it updates them); else a new number (it rebuilds)
		case PROTOCOL.REQ_RANK_PART: WriteRanks(w); return eProtocol.PID_GET_TOP5_RANK_ACK;
		case PROTOCOL.REQ_MY_RANK:
		{
			List<Account> ranks = Ranks();
			w.Write(ranks.IndexOf(me) + 1); w.Write((int)Account.Code(me.m_nMaxScore, ProtocolConst.SCORE_KEY));
			return eProtocol.PID_GET_MY_RANK_ACK;
		}
		case PROTOCOL.REQ_SET_PROFILE:
			foreach (string field in L1.GetString(Convert.FromBase64String(ReadString(br))).Split(';'))
			{
				if (field.StartsWith("1")) me.m_strImage = field.Substring(1);
				else if (field.StartsWith("2")) me.m_strNick = field.Substring(1);
				else if (field.StartsWith("3")) me.m_strShow = field.Substring(1);
			}
			me.m_bProfile = true;
			return eProtocol.PID_SET_PROFILE_ACK;
		case PROTOCOL.REQ_PROMOTION: br.ReadInt16(); w.Write(true); return eProtocol.PID_CROSS_PROMOTION_ON_ACK;

		//	계정
		case PROTOCOL.REQ_REGISTER_FACEBOOK:
		{
			string id = ReadID(br);
			m_FacebookLinks[ReadID(br)] = id;
			w.Write((short)1);
			return eProtocol.PID_FACEBOOKUID2GUID_ACK;
		}
		case PROTOCOL.REQ_FIND_UID:
		{
			string id;
			m_FacebookLinks.TryGetValue(ReadID(br), out id);
			WriteString(w, id);
			return eProtocol.PID_REQ_CHANNEL_ACK;
		}
		case PROTOCOL.REQ_FIND_CHINA_ID:
		{
			string id = ReadString(br), pass;
			w.Write((short)(m_ChinaIDs.TryGetValue(id, out pass) && pass == ReadString(br) ? 1 : 0));
			return eProtocol.PID_FIND_CHANNEL_ID_ACK3;
		}
		case PROTOCOL.REQ_REGISTER_CHINA_ID:
		{
			string id = ReadString(br);
			bool isNew = !m_ChinaIDs.ContainsKey(id);
			if (isNew) m_ChinaIDs[id] = ReadString(br);
			w.Write((short)(isNew ? 1 : 2));
			return eProtocol.PID_REGISTER_CID_ACK3;
		}
		case PROTOCOL.REQ_QA_LOG: Console.WriteLine("[GameServer] QA log from '" + ReadID(br) + "'"); return 0;

		//	로그인 데이터, 이벤트
		case PROTOCOL.REQ_CHECK_ROOT: w.Write((short)0); return eProtocol.PID_CHECK_ROOTING_ACK;
		case PROTOCOL.REQ_GET_MISSION: w.Write(me.m_Mission); return eProtocol.PID_GET_TOTAL_MISSION_ACK;
		case PROTOCOL.REQ_OPTION:
			foreach (ushort price in new ushort[] { 10, 10, 10, 10, 30, 30, 30, 30 }) w.Write((short)Account.Code(price, ProtocolConst.RUBY_KEY));	// the card prices, coded as rubies
			w.Write((short)1);
			foreach (ushort value in new ushort[] { 3, 10, 5, 5 }) w.Write((short)Account.Code(value, ProtocolConst.RUBY_KEY));
			return eProtocol.PID_GET_TOTAL_OPTION2_ACK3;
		case PROTOCOL.REQ_BANNER: w.Write(g_bBanner); return eProtocol.PID_GET_BANNER_ACK;
		case PROTOCOL.REQ_COUPON_EVENT: w.Write(g_bCouponEvent); return eProtocol.PID_GET_COUPONST_ACK;
		case PROTOCOL.REQ_COUPON:
		{
			//	쿠폰 하나는 계정마다 한 번: 다이아 10개를 여기서 더한다 (클라이언트도 1014 미만 코드는 바로 더하고, 나머지는 선물함으로)
			string code = ReadString(br);
			short result = (short)(Array.IndexOf(g_strCoupons, code) < 0 ? 3 : me.m_Coupons.Contains(code) ? 2 : 1);
			w.Write(result);
			if (result == 1)
			{
				me.m_Coupons.Add(code);
				me.m_sRuby = Account.Code((ushort)(Account.Code(me.m_sRuby, ProtocolConst.RUBY_KEY) + 10), ProtocolConst.RUBY_KEY);
				w.Write((short)1); w.Write((short)2); w.Write((short)10);
			}
			return eProtocol.PID_REQ_COUPON_ACK;
		}
		}
		return eProtocol.PID_ERR;
	}

	#region Accounts
	//	a Facebook id linked to an account (REQ_REGISTER_FACEBOOK) stands for that account
	string AccountID(string _strID)
	{
		string linked;
		return m_FacebookLinks.TryGetValue(_strID, out linked) ? linked : _strID;
	}

	Account Find(string _strID)
	{
		Account account;
		m_Accounts.TryGetValue(AccountID(_strID), out account);
		return account;
	}

	Account Get(string _strID)
	{
		Account account = Find(_strID);
		if (account == null)
		{
			string id = AccountID(_strID);
			m_Accounts[id] = account = new Account(id);
		}
		return account;
	}

	Account Login(Protocol _id, BinaryReader br, out string _strError)
	{
		ReadSettings();
		br.ReadInt16();
		short version = br.ReadInt16();
		br.ReadBytes(4);
		string strID = ReadID(br);
		_strError = version < g_nMinVersion ? "ER_5" : Array.IndexOf(g_strBlocked, strID) >= 0 ? "ER_7" : strID.Length == 0 ? "ER_8" : null;
		if (_strError != null)
			return null;
		Account me = Get(strID);
		List<string> add = new List<string>(), remove = new List<string>();
		string[] list = L1.GetString(br.ReadBytes(br.ReadUInt16())).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		if (_id == Protocol.CONNECT_MULTIV_REMOVE) remove.AddRange(list);
		else add.AddRange(list);
		if (_id == Protocol.CONNECT_MULTIV_ADD_REMOVE)
			remove.AddRange(L1.GetString(br.ReadBytes(br.ReadUInt16())).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		if (_id == Protocol.CONNECT_MULTIV)
			me.m_Friends.Clear();
		foreach (string id in add)
			if (!me.m_Friends.Contains(id)) me.m_Friends.Add(id);
		me.m_Friends.RemoveAll(id => remove.Contains(id));
		return me;
	}

	List<Account> Ranks()
	{
		List<Account> list = new List<Account>();
		foreach (Account a in m_Accounts.Values)
			if (a.m_nMaxScore > 0) list.Add(a);
		list.Sort((a, b) => b.m_nMaxScore.CompareTo(a.m_nMaxScore));
		return list;
	}

	static void ReadBalance(BinaryReader br, Account me, bool _isWing)
	{
		me.m_sRuby = br.ReadUInt16();
		me.m_nGold = br.ReadUInt32();
		if (_isWing) me.m_sWing = br.ReadUInt16();
	}

	//	payType: 1 coin (u32), 2 ruby, 3 enchant (u16)
	static void ReadPay(BinaryReader br, Account me, bool _isGold)
	{
		short type = br.ReadInt16();
		if (_isGold) { me.m_nGold = br.ReadUInt32(); return; }
		ushort value = br.ReadUInt16();
		if (type == 2) me.m_sRuby = value;
		else if (type == 3) me.m_sBox = value;
	}

	//	an inventory list as the client writes it (codes each ended by ';'), one code added or removed
	static string Inven(string _strList, string _strAdd, string _strRemove)
	{
		List<string> items = new List<string>(_strList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		if (_strAdd != null) items.Add(_strAdd);
		if (_strRemove != null) items.Remove(_strRemove);
		return items.Count == 0 ? string.Empty : string.Join(";", items.ToArray()) + ";";
	}

	static void SetParts(Account me, ushort _sType, string _strCur, string _strInven)
	{
		if (_sType > 3) return;
		if (_strCur != null) me.m_strCur[_sType] = _strCur;
		if (_strInven != null) me.m_strInven[_sType] = _strInven;
	}

	static void ReadGameEnd(BinaryReader br, Account me)
	{
		me.m_nMaxScore = Math.Max(me.m_nMaxScore, br.ReadUInt32());
		me.m_nGold = Account.Code(br.ReadUInt32(), ProtocolConst.GOLD_KEY);
		me.m_sRuby = Account.Code(br.ReadUInt16(), ProtocolConst.RUBY_KEY);
		me.m_sWing = Account.Code(br.ReadUInt16(), ProtocolConst.WING_KEY);
		me.m_sDice = br.ReadUInt16(); me.m_sBox = br.ReadUInt16();
		me.Week[Account.KILL] = (int)br.ReadUInt32(); me.m_sStone = br.ReadUInt16(); me.m_nKill = br.ReadUInt32();
		ReadUShorts(br, me.m_sTotals);
		me.m_nTotalDistance = br.ReadUInt32(); me.m_nTotalGameCount = br.ReadUInt32();
		me.m_nGameCount++;
		ReadUShorts(br, me.m_sItems);
		me.m_sCurChar = br.ReadUInt16();
		ushort exp = br.ReadUInt16();
		if (me.m_sCurChar < 6) me.m_sExp[me.m_sCurChar] = exp;
		ushort start = br.ReadUInt16(), count = br.ReadUInt16();
		for (int i = 0; i < count; i++)
		{
			ushort status = br.ReadUInt16();
			if (start + i < me.m_sMaps.Length) me.m_sMaps[start + i] = status;
		}
		me.m_sCurMap = br.ReadUInt16();
		me.m_Mission = br.ReadBytes(15);
		me.Day[Account.DISTANCE] = br.ReadInt32();
		for (int i = Account.METEO; i <= Account.COMBO; i++) me.Day[i] = br.ReadInt16();
		bool isCard = br.ReadBoolean();
		ushort[] cards = new ushort[8];
		ReadUShorts(br, cards);
		if (isCard) me.m_sCards = cards;
	}

	static void ReadUShorts(BinaryReader br, ushort[] _array)
	{
		for (int i = 0; i < _array.Length; i++)
			_array[i] = br.ReadUInt16();
	}

	static string ReadID(BinaryReader br)
	{
		return L1.GetString(br.ReadBytes(U)).TrimEnd('\0');
	}

	static string ReadString(BinaryReader br)
	{
		return L1.GetString(br.ReadBytes(br.ReadUInt16()));
	}

	//	a wing gift goes to each friend once a day
	static bool SentWing(Account me, string _strID)
	{
		string day;
		return me.m_WingSent.TryGetValue(_strID, out day) && day == Today();
	}

	static string Today()
	{
		return DateTime.Now.ToString("yyMMdd");
	}
	#endregion

	#region Replies
	static void WriteFixed(BinaryWriter w, string _str, int _nSize)
	{
		byte[] bytes = new byte[_nSize];
		byte[] src = L1.GetBytes(_str ?? string.Empty);
		Array.Copy(src, bytes, Math.Min(src.Length, _nSize));
		w.Write(bytes);
	}

	static void WriteString(BinaryWriter w, string _str)
	{
		byte[] bytes = L1.GetBytes(_str ?? string.Empty);
		w.Write((ushort)bytes.Length);
		w.Write(bytes);
	}

	static void WriteError(BinaryWriter w, string _strError)
	{
		w.Write((ushort)_strError.Length);
		WriteFixed(w, _strError, ProtocolConst.ERROR_MSG_SIZE);
	}

	static ushort SpendWing(ushort _have, ushort _spend)
	{
		int left = Account.Code(_have, ProtocolConst.WING_KEY) - Account.Code(_spend, ProtocolConst.WING_KEY);
		return Account.Code((ushort)Math.Max(left, 0), ProtocolConst.WING_KEY);
	}

	static void WriteWing(BinaryWriter w, Account me)
	{
		w.Write(me.m_sWing);
		w.Write(me.ChargeSeconds);
	}

	static void WriteGifts(BinaryWriter w, Account me)
	{
		w.Write((ushort)me.m_Gifts.Count);
		foreach (_GIFT_INFO gift in me.m_Gifts)
		{
			WriteFixed(w, gift.m_strFriendID, U);
			w.Write(gift.m_sGiftType);
			w.Write(gift.m_sGiftNum);
			WriteFixed(w, gift.m_strGiftDate, ProtocolConst.DATE_SIZE);
		}
	}

	void WriteFriends(BinaryWriter w, Account me)
	{
		List<Account> list = new List<Account>();
		foreach (string id in me.m_Friends)
			if (Find(id) != null) list.Add(Find(id));
		w.Write((ushort)list.Count);
		foreach (Account a in list)
		{
			WriteFixed(w, a.m_strID, U);
			w.Write(Account.Code(a.m_nMaxScore, ProtocolConst.SCORE_KEY));
			w.Write(a.m_bReceiveOn); w.Write(SentWing(me, a.m_strID)); w.Write(a.m_sCurMap); w.Write(me.m_Visited.Contains(a.m_strID));
		}
	}

	void WriteGameEnd(BinaryWriter w, Account me)
	{
		WriteFriends(w, me);
		WriteGifts(w, me);
		WriteWing(w, me);
	}

	static void WriteFriendship(BinaryWriter w, List<Account> _list)
	{
		w.Write((short)_list.Count);
		foreach (Account a in _list)
		{
			WriteFixed(w, a.m_strID, U);
			WriteString(w, a.m_strNick);
			w.Write((short)a.m_sCurChar);
			w.Write((ushort)1);
		}
	}

	//	the top 100 by best score, under a number that changes whenever they change
	List<Account> TopRanks(out int _nNum)
	{
		List<Account> list = Ranks();
		if (list.Count > 100) list = list.GetRange(0, 100);
		StringBuilder key = new StringBuilder();
		foreach (Account a in list)
			key.Append(a.m_strID + ";" + a.m_nMaxScore + ";" + a.m_strNick + ";" + a.m_strImage + ";" + a.m_strShow + "\n");
		if (key.ToString() != m_strRankKey || m_nRankNum == 0) { m_strRankKey = key.ToString(); m_nRankNum++; }
		_nNum = m_nRankNum;
		return list;
	}

	void WriteRanks(BinaryWriter w)
	{
		int num;
		List<Account> list = TopRanks(out num);
		w.Write(num); w.Write((short)0); w.Write((short)list.Count);
		foreach (Account a in list)
		{
			WriteFixed(w, a.m_strID, U);
			w.Write(Account.Code(a.m_nMaxScore, ProtocolConst.SCORE_KEY));
			string text = Convert.ToBase64String(L1.GetBytes(a.m_strNick + ";" + a.m_strImage + ";" + a.m_strShow));
			w.Write((short)text.Length);
			w.Write(Encoding.ASCII.GetBytes(text));
		}
	}

	static void WriteUserInfo(BinaryWriter w, Account a)
	{
		w.Write(a.m_nTotalDistance); w.Write(a.m_nMaxScore);
		foreach (ushort cargo in a.m_nCargo) w.Write(cargo);
		foreach (string cur in a.m_strCur) WriteString(w, cur);
		w.Write(a.m_sCurChar);
		foreach (ushort exp in a.m_sExp) w.Write(exp);
		w.Write(a.m_Mission);
	}

	void WriteLogin(Account me, BinaryWriter w)
	{
		bool isFirstToday = me.m_strLoginDate != Today();
		me.m_strLoginDate = Today();
		if (isFirstToday) me.m_Visited.Clear();

		w.Write((ushort)0); w.Write((short)0);		// notice
		w.Write((ushort)0);							// events
		WriteFriends(w, me);
		WriteGifts(w, me);
		w.Write(me.m_sRuby); w.Write(me.m_nGold); w.Write(me.m_sWing);
		WriteFixed(w, string.Empty, ProtocolConst.DATE_SIZE);
		w.Write(me.ChargeSeconds); w.Write((ushort)(isFirstToday ? 1 : 0));
		w.Write(me.m_sBox); w.Write(me.m_sDice); w.Write(me.m_sStone);
		w.Write(me.m_nKill); w.Write(me.m_nMaxScore); w.Write((ushort)0);
		foreach (ushort total in me.m_sTotals) w.Write(total);
		int[] day = me.Day, week = me.Week;
		w.Write(me.m_nTotalDistance); w.Write(me.m_nTotalGameCount); w.Write((uint)week[Account.GAME]); w.Write((uint)day[Account.GAME]);
		foreach (int count in new int[] { week[Account.WING_SENT], day[Account.WING_SENT], week[Account.VISIT], day[Account.VISIT] }) w.Write((ushort)count);
		w.Write((uint)week[Account.KILL]); w.Write(false);
		foreach (ushort cargo in me.m_nCargo) w.Write(cargo);
		foreach (short slot in me.m_sInvenSlot) w.Write(slot);
		foreach (string cur in me.m_strCur) WriteString(w, cur);
		foreach (string inven in me.m_strInven) WriteString(w, inven);
		w.Write(me.m_sCurChar);
		foreach (ushort exp in me.m_sExp) w.Write(exp);
		foreach (ushort item in me.m_sItems) w.Write(item);
		foreach (ushort card in me.m_sCards) w.Write(card);
		w.Write(me.m_sCurMap);
		foreach (ushort map in me.m_sMaps) w.Write(map);
		foreach (ushort count in me.m_sShmup) w.Write(count);
		w.Write(me.m_Mission);
		w.Write(day[Account.DISTANCE]);
		foreach (int i in new int[] { Account.METEO, Account.ENEMY, Account.BOSS, Account.COMBO, Account.DICE }) w.Write((short)day[i]);
		w.Write(new byte[4]);						// daily enchants and mission status: the client sends none
		w.Write(me.m_bProfile);
		int rankNum;
		TopRanks(out rankNum);
		w.Write(rankNum); w.Write((short)0);
		w.Write((ushort)me.m_Invites.Count);
		w.Write(day[Account.SHMUP]); w.Write(me.m_nShmupTotal); w.Write(me.m_nShmupClear);
	}
	#endregion
}
