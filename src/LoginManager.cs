/*
 * Decodes one binary reply from the game server and routes its contents into client state and UI.
 * PacketACK opens a BinaryReader over the received bytes and reads a header holding a 4-byte size
 * and a 2-byte protocol ID. It then either handles a server error and returns early, or runs a
 * long series of protocol checks in which the matching block reads that protocol's fields in wire
 * order. Results land in shared places such as _connectACK, TicketCheck, FriendManager and
 * PlayerPrefs, and many blocks then fire a one-shot callback stored on this class and clear it.
 * isGetData is set only after a non-error packet has been processed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using System.IO;
using System.Runtime.InteropServices;

public partial class LoginManager : MonoBehaviour {

	/// <summary>
	/// Parses one complete packet held in _receive. The reader is strictly sequential, so every
	/// block must read its fields in exactly the order and width the server writes them. Reading
	/// one field too many raises EndOfStreamException from BinaryReader, and skipping one shifts
	/// every later field. The error path returns before the end, so on that path isGetData keeps
	/// its old value and the reader and stream are not closed.
	/// </summary>
	private void PacketACK(byte[] _receive)
	{
		MyDebug("Receive data proccessing");
		byte[] tmpArrChar = null;
		// Wraps the array read-only (writable is false). BinaryReader reads little-endian, so
		// multi-byte fields must arrive in that byte order.
		MemoryStream ms = new MemoryStream (_receive, false);
		BinaryReader br = new BinaryReader (ms);

		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER ();
		// The header is 6 bytes: a uint32 size, then a ushort protocol ID. The size is only
		// logged; how many bytes the body takes comes from each protocol's own fields, not from
		// this value.
		_header.size = br.ReadUInt32 ();
		_header.protocol = br.ReadUInt16 ();
		MyDebug("[Socket : Receive] Data Size : " + _header.size
			+ ", Header protocol : " + _header.protocol);

		// Error replies have one layout whichever request failed, so this check runs before any
		// protocol-specific parsing.
		if (_header.protocol == (ushort)eProtocol.PID_ERR)
		{
			// Stops the login coroutine by its string name, which only affects coroutines started
			// through the string form of StartCoroutine.
			StopCoroutine("StartLogin");
			_ERROR_ACK _error = new _ERROR_ACK();
			_error.ErrorSize = br.ReadUInt16();
			// The message is a fixed block of ERROR_MSG_SIZE bytes; ErrorSize is read but does not
			// change how many bytes are taken.
			tmpArrChar = br.ReadBytes(ERROR_MSG_SIZE);
			_error.ErrorMessage = MyUtils.ConvertEncoding(tmpArrChar);

			MyDebug("[Socket : Receive] Error Size : " + _error.ErrorSize
				+ ", Error Message : " + _error.ErrorMessage);

			// _bError and isLogin let other code see that the login attempt ended in an error.
			_bError = true;
			isLogin = false;

			if(m_objLoading != null)
				m_objLoading.SetActive(false);

			// Only messages containing "er_", in any letter case, are mapped to a UI message;
			// other error text is only logged, and the method still returns below.
			if(_error.ErrorMessage.ToLower().Contains("er_"))
			{
				// Splits on every underscore and takes the second piece as the code number. For
				// "ER_5", tmpStr is ["ER", "5"], int.Parse gives 5, and the VERSION_ERROR key is
				// shown. If that piece is not numeric, int.Parse throws FormatException.
				string[] tmpStr = _error.ErrorMessage.Split('_');
				Debug.Log("Error Num : " + int.Parse(tmpStr[1]));

				// Codes 1, 5, 7 and 8 each map to their own message key; any other number falls
				// into the final branch.
				if(int.Parse(tmpStr[1]) == 1)
				{
					ShowErrorMessage("DB_ERROR");
				}
				else if(int.Parse(tmpStr[1]) == 5)
				{
					ShowErrorMessage("VERSION_ERROR");
				}
				else if(int.Parse(tmpStr[1]) == 7)
				{
					ShowErrorMessage("BLACK_USER");
				}
				else if(int.Parse(tmpStr[1]) == 8)
				{
					ShowErrorMessage("ID_ERROR");
				}
				else
				{
					// An unrecognised code closes the connection first, then shows a generic
					// localized popup. Its text is formatted with the raw code string, and its
					// confirm action quits the game.
					Close();
					ShowErrorMessage(new Vector3(500.0f, 270.0f, 1.0f), Localization.instance.Get(m_strEtcErrorTitle)
						, string.Format(Localization.instance.Get(m_strEtcError), tmpStr[1]), QuitGame);
				}
			}

			// Hides the loading object again before returning; SetActive(false) on an object that
			// is already hidden has no further effect.
			if(m_objLoading != null)
				m_objLoading.SetActive(false);
			return;
		}
		else
		{
			// Every non-error reply clears the loading indicator before its own handler runs.
			if(m_objLoading != null)
				m_objLoading.SetActive(false);

			// Connect protocol.
			#region Multi v1.3
			if(_header.protocol >= (ushort)eProtocol.PID_CONNECT_MULTIV_ACK && _header.protocol < (ushort)eProtocol.PID_CONNECT_MULTIV2_ACK)
			{
				// Any protocol value in the half-open range from PID_CONNECT_MULTIV_ACK up to, but
				// not including, PID_CONNECT_MULTIV2_ACK is parsed with this one layout. The
				// result replaces the shared _connectACK field, which holds only m_bSuc when the
				// server reports failure.
				_connectACK = new _CONNECT_MULTIV_ACK();
				_connectACK.m_bSuc = br.ReadBoolean();
				Log.log("[Socket : Receive] isSuccess : " + _connectACK.m_bSuc.ToString() + ", Protocol : " + (eProtocol)_header.protocol, "L");
				
				if (_connectACK.m_bSuc == false)
				{
					Log.log("[Socket : Receive] Connect ACK Error.", "L");
				}
				else
				{
					Log.log("[Socket : Receive] Connect ACK Success.", "L");
					// The log block is length-prefixed: a ushort byte count, a short log number,
					// then exactly that many bytes. A size of 0 reads an empty byte array and
					// hands it to ConvertEncoding.
					_connectACK.m_sLogSize = br.ReadUInt16();
					_connectACK.m_sLogNum = br.ReadInt16();
					tmpArrChar = br.ReadBytes(_connectACK.m_sLogSize);
					_connectACK.m_strLogContents = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Log Size : " + _connectACK.m_sLogSize
						+ ", Log Number : " + _connectACK.m_sLogNum
						+ ", Log Contents : " + _connectACK.m_strLogContents, "L");
					tmpArrChar = null;
					
					// Events are count-prefixed records, each a ushort number, a ushort size and
					// that many bytes of text. With a count of 2 and sizes 10 and 4, the loop
					// consumes 2+2+10 and then 2+2+4 bytes. With a count of 0, m_arrEvent is never
					// assigned.
					_connectACK.m_sEventCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Event Count : " + _connectACK.m_sEventCount, "L");
					if (_connectACK.m_sEventCount > 0)
					{
						_connectACK.m_arrEvent = new _EVENT_INFO[_connectACK.m_sEventCount];
						Log.log("[Socket : Receive] Event : " + _connectACK.m_arrEvent.Length, "L");
						for(int i=0; i<_connectACK.m_sEventCount; i++)
						{
							_connectACK.m_arrEvent[i] = new _EVENT_INFO();
							_connectACK.m_arrEvent[i].m_sEventNum = br.ReadUInt16();
							_connectACK.m_arrEvent[i].m_sEventSize = br.ReadUInt16();
							tmpArrChar = br.ReadBytes(_connectACK.m_arrEvent[i].m_sEventSize);
							_connectACK.m_arrEvent[i].m_strEventContents = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							Log.log("[Socket : Receive] Event Number : " + _connectACK.m_arrEvent[i].m_sEventNum
								+ ", Event Size : " + _connectACK.m_arrEvent[i].m_sEventSize
								+ ", Event Contents : " + _connectACK.m_arrEvent[i].m_strEventContents, "L");
						}
					}
					
					//여기 부터는 친구
					_connectACK.m_sFriendCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Friend Count : " + _connectACK.m_sFriendCount, "L");
					if(_connectACK.m_sFriendCount > 0)
					{
						// Each friend record is fixed-width: USER_ID_SIZE ID bytes, a uint32
						// score, two bools, a ushort map number and a visit bool, so USER_ID_SIZE
						// + 9 bytes per friend.
						_connectACK.m_arrFriendInfo = new _FRIEND_INFO[_connectACK.m_sFriendCount];
						MyDebug("[Socket : Receive] Friend : " + _connectACK.m_arrFriendInfo.Length);
						for (int i=0; i<_connectACK.m_sFriendCount; i++)
						{
							_connectACK.m_arrFriendInfo[i] = new _FRIEND_INFO();
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							_connectACK.m_arrFriendInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							_connectACK.m_arrFriendInfo[i].m_nScore = br.ReadUInt32();
							_connectACK.m_arrFriendInfo[i].recvGiftOn = br.ReadBoolean();
							_connectACK.m_arrFriendInfo[i].sentWingGift = br.ReadBoolean();
							_connectACK.m_arrFriendInfo[i].m_sMapNumber = br.ReadUInt16();
							_connectACK.m_arrFriendInfo[i].bVisit = br.ReadBoolean();
							MyDebug("[Socket : Receive] Friend ID : " + _connectACK.m_arrFriendInfo[i].m_strFriendID
								+ ", Friend Score : " + _connectACK.m_arrFriendInfo[i].m_nScore.ToString()
								+ ", Receive Gift : " + _connectACK.m_arrFriendInfo[i].recvGiftOn.ToString()
								+ ", Sent Gift : " + _connectACK.m_arrFriendInfo[i].sentWingGift.ToString()
								+ ", Current Map : " + _connectACK.m_arrFriendInfo[i].m_sMapNumber.ToString());
						}
					}
					
					// Each gift record is USER_ID_SIZE ID bytes, a ushort type, a ushort count and
					// DATE_SIZE date bytes. The same layout is parsed again in the shmup end, gift
					// list and game end handlers.
					_connectACK.m_sGiftCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Gift Count : " + _connectACK.m_sGiftCount, "L");
					if(_connectACK.m_sGiftCount > 0)
					{
						_connectACK.m_arrGiftInfo = new _GIFT_INFO[_connectACK.m_sGiftCount];
						MyDebug("[Socket : Receive] Gift : " + _connectACK.m_arrGiftInfo.Length);
						for (int i=0; i<_connectACK.m_sGiftCount; i++)
						{
							_connectACK.m_arrGiftInfo[i] = new _GIFT_INFO();
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							_connectACK.m_arrGiftInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							_connectACK.m_arrGiftInfo[i].m_sGiftType = br.ReadUInt16();
							_connectACK.m_arrGiftInfo[i].m_sGiftNum = br.ReadUInt16();
							tmpArrChar = br.ReadBytes(DATE_SIZE);
							_connectACK.m_arrGiftInfo[i].m_strGiftDate = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							MyDebug("[Socket : Receive] Sent Friend ID : " + _connectACK.m_arrGiftInfo[i].m_strFriendID
								+ ", Gift Type : " +  _connectACK.m_arrGiftInfo[i].m_sGiftType
								+ ", Gift Count : " +  _connectACK.m_arrGiftInfo[i].m_sGiftNum
								+ ", Sent Date : " +  _connectACK.m_arrGiftInfo[i].m_strGiftDate);
						}
					}
					
					// The raw counts are stored as received; getRubyCount, getGoldCount and
					// getWingCount are applied only to the values written to the log here.
					_connectACK.m_sRubyCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Ruby Count : " + getRubyCount(_connectACK.m_sRubyCount), "L");
					_connectACK.m_nGoldCount = br.ReadUInt32();
					Log.log("[Socket : Receive] Gold Count : " + getGoldCount(_connectACK.m_nGoldCount), "L");
					_connectACK.m_sWingCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Wing Count : " + getWingCount(_connectACK.m_sWingCount), "L");
					// The last game time is a fixed block of DATE_SIZE bytes, unlike the
					// length-prefixed strings later in this packet.
					tmpArrChar = br.ReadBytes(DATE_SIZE);
					_connectACK.m_strLastGameTime = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Last Game Time : " + _connectACK.m_strLastGameTime, "L");
					_connectACK.m_sChargingTime = br.ReadUInt16();
					Log.log("[Socket : Receive] Charging Time : " + _connectACK.m_sChargingTime, "L");
					_connectACK.m_sFirstGameofDay = br.ReadUInt16();
					Log.log("[Socket : Receive] First Game of Day : " + _connectACK.m_sFirstGameofDay, "L");
					
					_connectACK.m_sBoxCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Enchant Box Count : " + _connectACK.m_sBoxCount, "L");
					
					_connectACK.m_sDiceCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Dice Count : " + _connectACK.m_sDiceCount, "L");
					_connectACK.m_sStoneCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Meteo Count : " + _connectACK.m_sStoneCount, "L");
					
					// The kill count is 4 bytes while the counts around it are 2; every width here
					// must match the server's, or all later fields shift.
					_connectACK.m_sKillCount = br.ReadUInt32();
					Log.log("[Socket : Receive] Kill Count : " + _connectACK.m_sKillCount, "L");

					_connectACK.m_nMaxScore = br.ReadUInt32();
					Log.log("[Socket : Receive] Best Score : " + _connectACK.m_nMaxScore, "L");

					_connectACK.m_nUserStatus = br.ReadUInt16();
					Log.log("[Socket : Receive] User Status : " + _connectACK.m_nUserStatus, "L");

					_connectACK.m_sTDiceCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Dice Count : " + _connectACK.m_sTDiceCount, "L");

					_connectACK.m_sTDeathCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Death Count : " + _connectACK.m_sTDeathCount, "L");

					_connectACK.m_sTMagnetCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Get Magnet Count : " + _connectACK.m_sTMagnetCount, "L");

					_connectACK.m_sTNitroCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Get Nitro Count : " + _connectACK.m_sTNitroCount, "L");

					_connectACK.m_sTLaserCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Get Laser Count : " + _connectACK.m_sTLaserCount, "L");

					_connectACK.m_sTBossCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Kill Boss Count : " + _connectACK.m_sTBossCount, "L");

					_connectACK.m_sTSkillCount = br.ReadUInt16();
					Log.log("[Socket : Receive] Total Use Skill Count : " + _connectACK.m_sTSkillCount, "L");
				
					_connectACK.m_nTotalDistance = br.ReadUInt32();
					Log.log("[Socket : Receive] Total Distance : " + _connectACK.m_nTotalDistance, "L");
				
					_connectACK.m_nTotalGameCount = br.ReadUInt32();
					Log.log("[Socket : Receive] Total Play Count : " + _connectACK.m_nTotalGameCount, "L");
				
					_connectACK.m_nWGameCnt = br.ReadUInt32();
					Log.log("[Socket : Receive] Week Play Game Count : " + _connectACK.m_nWGameCnt, "L");
				
					_connectACK.m_nGameCnt = br.ReadUInt32();
					Log.log("[Socket : Receive] Day Play Game Count : " + _connectACK.m_nGameCnt, "L");

					_connectACK.m_sWeekWingSentCnt = br.ReadUInt16();
					Log.log("[Socket : Receive] Week Sent Wing Count : " + _connectACK.m_sWeekWingSentCnt, "L");
				
					_connectACK.m_sDayWingSentCnt = br.ReadUInt16();
					Log.log("[Socket : Receive] Day Sent Wing Count : " + _connectACK.m_sDayWingSentCnt, "L");
				
					_connectACK.m_sWeekCargoVisitCnt = br.ReadUInt16();
					Log.log("[Socket : Receive] Week Visit Cargo Count : " + _connectACK.m_sWeekCargoVisitCnt, "L");
				
					_connectACK.m_sDayCargoVisitCnt = br.ReadUInt16();
					Log.log("[Socket : Receive] Day Visit Cargo Count : " + _connectACK.m_sDayCargoVisitCnt, "L");
				
					_connectACK.m_nWeekKillCnt = br.ReadUInt32();
					Log.log("[Socket : Receive] Week Kill Enemy Count : " + _connectACK.m_nWeekKillCnt, "L");
				
					_connectACK.m_bCrossUser = br.ReadBoolean();
					Log.log("[Socket : Receive] Cross Promotion : " + _connectACK.m_bCrossUser, "L");
					
					// The hangar array length comes from DATE_SIZE, so exactly DATE_SIZE ushorts
					// (2 × DATE_SIZE bytes) are consumed. The friend info and saved cargo replies
					// below read their hangar arrays the same way.
					_connectACK.m_nCargo = new ushort[DATE_SIZE];
					for(int i=0; i<DATE_SIZE; i++)
					{
						_connectACK.m_nCargo[i] = br.ReadUInt16();
						Log.log("[Socket : Receive] Hangar Item Info " + i + " : " + _connectACK.m_nCargo[i], "L");
					}
					// Four signed 16-bit slot sizes, read as Int16 unlike most counts in this
					// packet.
					_connectACK.m_sInvenSlotNum = new short[4];
					for(int i=0; i<4; i++)
					{
						_connectACK.m_sInvenSlotNum[i] = br.ReadInt16();
						Log.log("[Socket : Receive] Inven Max size Info " + i + " : " + _connectACK.m_sInvenSlotNum[i], "L");
					}
					
					// The current equipment IDs and the inventory lists that follow are each a
					// ushort byte length followed by that many bytes, eight such pairs in a row.
					_connectACK.m_sCurBodySize = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Body Data Size : " + _connectACK.m_sCurBodySize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sCurBodySize);
					_connectACK.m_strCurBodyID = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Current Body ID : " + _connectACK.m_strCurBodyID, "L");
					tmpArrChar = null;
					
					_connectACK.m_sCurWingSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Wing Data Size : " + _connectACK.m_sCurWingSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sCurWingSize);
					_connectACK.m_strCurWingID = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Current Wing ID : " + _connectACK.m_strCurWingID, "L");
					tmpArrChar = null;
					
					_connectACK.m_sCurOptionSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Option Data Size : " + _connectACK.m_sCurOptionSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sCurOptionSize);
					_connectACK.m_strCurOptionID = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Current Option ID : " + _connectACK.m_strCurOptionID, "L");
					tmpArrChar = null;
					
					_connectACK.m_sCurSpecialSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Special Data Size : " + _connectACK.m_sCurSpecialSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sCurSpecialSize);
					_connectACK.m_strCurSpecialID = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Current Special ID : " + _connectACK.m_strCurSpecialID, "L");
					tmpArrChar = null;
					
					_connectACK.m_sBodyInvenSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Body Inven Data Size : " + _connectACK.m_sBodyInvenSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sBodyInvenSize);
					_connectACK.m_strBodyInvenList = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Body Inven List : " + _connectACK.m_strBodyInvenList, "L");
					tmpArrChar = null;
					
					_connectACK.m_sWingInvenSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Wing Inven Data Size : " + _connectACK.m_sWingInvenSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sWingInvenSize);
					_connectACK.m_strWingInvenList = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Wing Inven List : " + _connectACK.m_strWingInvenList, "L");
					tmpArrChar = null;
					
					_connectACK.m_sOptionInvenSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Option Inven Data Size : " + _connectACK.m_sOptionInvenSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sOptionInvenSize);
					_connectACK.m_strOptionInvenList = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Option Inven List : " + _connectACK.m_strOptionInvenList, "L");
					tmpArrChar = null;

					_connectACK.m_sSpecialInvenSize = br.ReadUInt16();
					Log.log("[Socket : Receive] Option Inven Data Size : " + _connectACK.m_sOptionInvenSize, "L");
					tmpArrChar = br.ReadBytes(_connectACK.m_sSpecialInvenSize);
					_connectACK.m_strSpecialInvenList = MyUtils.ConvertEncoding(tmpArrChar);
					Log.log("[Socket : Receive] Special Inven List : " + _connectACK.m_strSpecialInvenList, "L");
					tmpArrChar = null;
					
					_connectACK.m_sCurCharacter = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Character : " + _connectACK.m_sCurCharacter, "L");
					
					// Fixed-length blocks follow: 6 character EXP values, 5 item counts and 8 card
					// counts, all ushort. These lengths are written into the code, not sent by the
					// server.
					_connectACK.m_sCharacterEXP = new ushort[6];
					for(int i=0; i<6; i++)
					{
						_connectACK.m_sCharacterEXP[i] = br.ReadUInt16();
						Log.log("[Socket : Receive] Character EXP " + i + " : " + _connectACK.m_sCharacterEXP[i], "L");
					}
					
					_connectACK.m_sItemCount = new ushort[5];
					for(int i=0; i<5; i++)
					{
						_connectACK.m_sItemCount[i] = br.ReadUInt16();
						Log.log("[Socket : Receive] Item Count " + i + " : " + _connectACK.m_sItemCount[i], "L");
					}
					
					_connectACK.m_sCardCount = new ushort[8];
					for(int i=0; i<8; i++)
					{
						_connectACK.m_sCardCount[i] = br.ReadUInt16();
						Log.log("[Socket : Receive] Card Count " + i + " : " + _connectACK.m_sCardCount[i], "L");
					}
					
					_connectACK.m_sCurMap = br.ReadUInt16();
					Log.log("[Socket : Receive] Current Map : " + _connectACK.m_sCurMap, "L");
					
					// The map array length is USER_ID_SIZE_FACEBOOK, so the number of ushort open
					// statuses consumed equals that constant.
					_connectACK.m_sMapInfo = new _MAP_INFO[USER_ID_SIZE_FACEBOOK];
					for(int i=0; i<USER_ID_SIZE_FACEBOOK; i++)
					{
						_connectACK.m_sMapInfo[i] = new _MAP_INFO();
						_connectACK.m_sMapInfo[i].m_sOpenStatus = br.ReadUInt16();
						Log.log("[Socket : Receive] Map Info " + i + ": Open Status -> " + _connectACK.m_sMapInfo[i].m_sOpenStatus, "L");
					}
					
					// Exactly 60 shooting-map counts are read, each a ushort.
					_connectACK.m_sShootingMapInfo = new _SHMUP_MAP_INFO[60];
					for (int i=0; i<60; i++)
					{
						_connectACK.m_sShootingMapInfo[i] = new _SHMUP_MAP_INFO();
						_connectACK.m_sShootingMapInfo[i].m_sCount = br.ReadUInt16();
						Log.log("[Socket : Receive] Shmup Map Info " + i + ": Count -> " + _connectACK.m_sShootingMapInfo[i].m_sCount, "L");
					}
					
					// The 15 mission bytes are stored raw and not decoded here; the friend info
					// and total mission replies carry a block of the same length.
					_connectACK.m_szMission = br.ReadBytes(15);
					_connectACK.m_nDistance = br.ReadInt32();
					
					// Seven signed 16-bit mission progress values follow the 4-byte distance.
					_connectACK.m_sMeteo = br.ReadInt16();
					_connectACK.m_sEnemy = br.ReadInt16();
					_connectACK.m_sBoss = br.ReadInt16();
					_connectACK.m_sCombo = br.ReadInt16();
					_connectACK.m_sDice = br.ReadInt16();
					_connectACK.m_sEnchant = br.ReadInt16();
					_connectACK.m_sDayMissionStatus = br.ReadInt16();
					
					// Rank numbers here are an int32 main number and an int16 sub number, the same
					// pair the rank replies further down store in FriendManager.
					_connectACK.m_bProfile = br.ReadBoolean();
					_connectACK.m_nTotalRankMainNum = br.ReadInt32();
					_connectACK.m_sTotalRankSubNum = br.ReadInt16();

					_connectACK.m_sInviteCount = br.ReadUInt16();
					_connectACK.m_nDayShmupCount = br.ReadInt32();
					_connectACK.m_nTotalShmupCount = br.ReadInt32();
					_connectACK.m_nTotalClearShmupCount = br.ReadInt32();

					// Set only after the whole success layout has been read. A failed connect
					// reply does not set isServerData, and neither does an exception partway
					// through.
					isServerData = true;
				}
			}
			#endregion

			// Game.
			#region Multi v1.4
			else if(_header.protocol == (ushort)eProtocol.PID_SHMUP_GAMESTART_ACK 
				|| _header.protocol == (ushort)eProtocol.PID_SHMUP_GAMESTART2_ACK 
				|| _header.protocol == (ushort)eProtocol.PID_SHMUP_GAMESTART3_ACK)
			{
				// The three game-start protocols share one layout: a success bool, then on success
				// a ushort wing count and a ushort charging time in seconds.
				bool isSuccess = br.ReadBoolean();
				
				if(isSuccess)
				{
					ushort wCount = br.ReadUInt16();
					ushort second = br.ReadUInt16();

					// TicketCheck holds the shared ticket count and recharge seconds. The wing
					// value goes through getWingCount before it is stored, as in the other blocks
					// that update TicketCheck.
					TicketCheck.getTicket = getWingCount(wCount);
					TicketCheck.g_nSecond = second;

					// Callbacks are one-shot: invoked once, then set to null so a repeated reply
					// for the same request does nothing. Most handlers below use the same pattern.
					if(StartShmupGameCallback != null)
					{
						StartShmupGameCallback();
						StartShmupGameCallback = null;
					}
				}
            }

			if(_header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEGIVEUP_ACK 
				|| _header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEEND_ACK 
				|| _header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEEND2_ACK)
			{
				// Give-up and both end protocols share one layout: a success bool, an optional
				// gift list, then a wing count and charging seconds.
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					ushort sGiftCount = br.ReadUInt16();
					MyDebug("[Socket : Receive] Gift Count : " + sGiftCount);
					// ReceiveGift is called only when at least one gift arrived; with a count of 0
					// the code goes straight on to the wing fields.
					if(sGiftCount > 0)
					{
						_GIFT_INFO[] arrGiftInfo = new _GIFT_INFO[sGiftCount];
						MyDebug("[Socket : Receive] Gift : " + arrGiftInfo.Length);
						for (int i=0; i<sGiftCount; i++)
						{
							arrGiftInfo[i] = new _GIFT_INFO();
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							arrGiftInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							arrGiftInfo[i].m_sGiftType = br.ReadUInt16();
							arrGiftInfo[i].m_sGiftNum = br.ReadUInt16();
							tmpArrChar = br.ReadBytes(DATE_SIZE);
							arrGiftInfo[i].m_strGiftDate = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							MyDebug("[Socket : Receive] Sent Friend ID : " + arrGiftInfo[i].m_strFriendID
								+ ", Gift Type : " +  arrGiftInfo[i].m_sGiftType
								+ ", Gift Count : " +  arrGiftInfo[i].m_sGiftNum
								+ ", Sent Date : " +  arrGiftInfo[i].m_strGiftDate);
						}

                        ReceiveGift(arrGiftInfo);
					}

					// These two fields follow the gift records, so the gift loop must have
					// consumed every record before this read.
					ushort wCount = br.ReadUInt16();
					ushort second = br.ReadUInt16();
                    Log.log(string.Format("[Socket : Receive] Protocol : {0} , Wing : {1} , Charging Time : {2}", ((eProtocol)_header.protocol).ToString(), wCount, second), "L");

                    TicketCheck.getTicket = getWingCount(wCount);
                    TicketCheck.g_nSecond = second;

                    // The shared payload is applied first; only the choice of callback depends on
                    // which protocol arrived.
                    if (_header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEGIVEUP_ACK)
                    {
                        if(GiveupShmupGameCallback != null)
						{
                            GiveupShmupGameCallback();
                            GiveupShmupGameCallback = null;
						}
                    }
                    else if (_header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEEND_ACK
                        || _header.protocol == (ushort)eProtocol.PID_SHMUP_GAMEEND2_ACK)
                    {
                        if(EndShmupGameCallback != null)
						{
                            EndShmupGameCallback();
                            EndShmupGameCallback = null;
						}
                    }
                        
				}
                else
                {
                    // A failed result reads nothing more, and neither the give-up nor the end
                    // callback runs.
                    Debug.Log("Shmup result receive data -> failed");
                }
			}
			#endregion

			// This chain of protocol checks is separate from the one above. Each if compares
			// against its own protocol IDs and does not depend on an earlier block having matched.
			if(_header.protocol == (ushort)eProtocol.PID_GAMESTARTA2_ACK 
				|| _header.protocol == (ushort)eProtocol.PID_GAMESTARTA_ACK2 
				|| _header.protocol == (ushort)eProtocol.PID_GAMESTARTA3_ACK)
			{
				// A successful game start carries a wing count and charging seconds; a failure
				// carries nothing after the flag.
				_GAMESTART_ACK _start = new _GAMESTART_ACK();
				_start.m_bSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] isSuccess : " + _start.m_bSuccess.ToString());
				
				if (_start.m_bSuccess)
				{
					_start.m_sWingCount = br.ReadUInt16();
					_start.m_sChargingTime = br.ReadUInt16();
					MyDebug("[Socket : Receive] Game Start ACK Success.");
					MyDebug("[Socket : Receive] Wing(Oil) Count : "
						+ getWingCount(_start.m_sWingCount)
						+ ", Charging Time : " + _start.m_sChargingTime);
					Log.log("Send Data Success - (Wing " + getWingCount(_start.m_sWingCount) + ", Charging Time " + _start.m_sChargingTime + ") -", "L");
					// onGameStartComplete receives the raw wing value; getWingCount is used here
					// only for the log text.
					onGameStartComplete(_start.m_sWingCount, _start.m_sChargingTime);
				}
				else
				{
					Log.log("Send Data Failed - Game Start Protocol Error : " + eProtocol.PID_GAMESTARTA2_ACK.ToString() + "(" + (ushort)eProtocol.PID_GAMESTARTA2_ACK + ") -", "L");
					MyDebug("[Socket : Receive] Game Start ACK Error.");
					onGameStartFailed();
				}
			}
			
			else if(_header.protocol == (ushort)eProtocol.PID_GAMEENDA_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEENDBC_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEENDD_ACK
			        || _header.protocol == (ushort)eProtocol.PID_GAMEENDE_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEENDF_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEENDG_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEENDA2_ACK
			        || _header.protocol == (ushort)eProtocol.PID_GIVEUPG_ACK || _header.protocol == (ushort)eProtocol.PID_GAMEEND3_ACK)
			{
				// Nine end and give-up protocols share this layout: success, friend list, gift
				// list, wing count and charging seconds.
				_GAMEEND_ACK _end = new _GAMEEND_ACK();
				_end.m_bSuccess = br.ReadBoolean();
				if (_end.m_bSuccess)
				{
					// When a count is 0, the matching array is never created, so onGameEndComplete
					// can receive a null friend or gift array.
					_end.m_sFriendCount = br.ReadUInt16();
					if(_end.m_sFriendCount > 0)
					{
						_end.m_arrFriendInfo = new _FRIEND_INFO[_end.m_sFriendCount];
						MyDebug("[Socket : Receive] Friend : " + _end.m_arrFriendInfo.Length);
						for (int i=0; i<_end.m_sFriendCount; i++)
						{
							_end.m_arrFriendInfo[i] = new _FRIEND_INFO();
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							_end.m_arrFriendInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							_end.m_arrFriendInfo[i].m_nScore = br.ReadUInt32();
							_end.m_arrFriendInfo[i].recvGiftOn = br.ReadBoolean();
							_end.m_arrFriendInfo[i].sentWingGift = br.ReadBoolean();
							_end.m_arrFriendInfo[i].m_sMapNumber = br.ReadUInt16();
							_end.m_arrFriendInfo[i].bVisit = br.ReadBoolean();
							MyDebug("[Socket : Receive] Friend ID : " + _end.m_arrFriendInfo[i].m_strFriendID
								+ ", Friend Score : " + _end.m_arrFriendInfo[i].m_nScore
								+ ", Receive Gift : " + _end.m_arrFriendInfo[i].recvGiftOn
								+ ", Receive Gift : " + _end.m_arrFriendInfo[i].sentWingGift);
						}
					}
					
					_end.m_sGiftCount = br.ReadUInt16();
					MyDebug("[Socket : Receive] Gift Count : " + _end.m_sGiftCount);
					if(_end.m_sGiftCount > 0)
					{
						_end.m_arrGiftInfo = new _GIFT_INFO[_end.m_sGiftCount];
						MyDebug("[Socket : Receive] Gift : " + _end.m_arrGiftInfo.Length);
						for (int i=0; i<_end.m_sGiftCount; i++)
						{
							_end.m_arrGiftInfo[i] = new _GIFT_INFO();
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							_end.m_arrGiftInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							_end.m_arrGiftInfo[i].m_sGiftType = br.ReadUInt16();
							_end.m_arrGiftInfo[i].m_sGiftNum = br.ReadUInt16();
							tmpArrChar = br.ReadBytes(DATE_SIZE);
							_end.m_arrGiftInfo[i].m_strGiftDate = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							MyDebug("[Socket : Receive] Sent Friend ID : " + _end.m_arrGiftInfo[i].m_strFriendID
								+ ", Gift Type : " +  _end.m_arrGiftInfo[i].m_sGiftType
								+ ", Gift Count : " +  _end.m_arrGiftInfo[i].m_sGiftNum
								+ ", Sent Date : " +  _end.m_arrGiftInfo[i].m_strGiftDate);
						}
					}
					
					_end.m_sWingCount = br.ReadUInt16();
					MyDebug("[Socket : Receive] Wing Count : " + getWingCount(_end.m_sWingCount));
					_end.m_sChargingTime = br.ReadUInt16();
					MyDebug("[Socket : Receive] Charging Time : " + _end.m_sChargingTime);
					// The friend and gift arrays, the wing count and the seconds are handed over
					// together. The wing value is passed raw, without getWingCount.
					onGameEndComplete(_end.m_arrFriendInfo, _end.m_arrGiftInfo, _end.m_sWingCount, _end.m_sChargingTime);
					
					// Only PID_GIVEUPG_ACK also fires GiveupCallback, and it does so after
					// onGameEndComplete has run.
					if(_header.protocol == (ushort)eProtocol.PID_GIVEUPG_ACK && GiveupCallback != null)
					{
						GiveupCallback();
						GiveupCallback = null;
					}
				}
				else
				{
					// A failed end reply carries no further fields.
					onGameEndFailed();
				}
			}
			
			// Unregister.
			if(_header.protocol == (ushort)eProtocol.PID_UNREG_ACK)
			{
				// A successful unregister wipes local tutorial and review flags, deletes the saved
				// friend data and requests that the application quit.
				bool isUnregister = br.ReadBoolean();
				MyDebug("[Socket : Receive] Unregister : " + isUnregister);
				if(isUnregister)
				{
					MyDebug("[Socket : Receive] Unregister : " + isUnregister);
					// Each key is deleted only if present, with a save after each deletion.
					if(PlayerPrefs.HasKey("titleTutor"))
					{
						PlayerPrefs.DeleteKey("titleTutor");
						PlayerPrefs.Save();
					}
					if(PlayerPrefs.HasKey("gameTutor"))
					{
						PlayerPrefs.DeleteKey("gameTutor");
						PlayerPrefs.Save();
					}
					if(PlayerPrefs.HasKey("shopTutor"))
					{
						PlayerPrefs.DeleteKey("shopTutor");
						PlayerPrefs.Save();
					}

					if(PlayerPrefs.HasKey("ReviewEvent"))
					{
						PlayerPrefs.DeleteKey("ReviewEvent");
						PlayerPrefs.Save();
					}

                    // Delete Friend Data.
                    DeleteFriendList();

                    // Quit is requested only after the local data has been cleared. Execution
                    // continues to the end of this method, so isGetData is still set and the
                    // reader closed.
                    Application.Quit();
				}
			}

			// Facebook Gift.
			if(_header.protocol == (ushort)eProtocol.PID_SENDGIFT_WINGHELICOPTERB_ACK)
			{
				// Only the result flag is read for a sent gift; neither branch acts on it.
				bool isSend = br.ReadBoolean();
				MyDebug("[Socket : Receive] Is Send Gift Complete : " + isSend);
				if(isSend)
				{
				}
				else
				{
				}
			}
			
			// Two protocol IDs report receiving one gift, and both use ReceiveItemCallback.
			if(_header.protocol == (ushort)eProtocol.PID_RCVONEWINGHELICOPTERB_ACK || _header.protocol == (ushort)eProtocol.PID_RCVONEWH_ACK)
			{
				bool isReceiveOne = br.ReadBoolean();
				MyDebug("[Socket : Receive] Is Receive One Gift Complete : " + isReceiveOne);
				if(isReceiveOne)
				{
					if(ReceiveItemCallback != null)
					{
						ReceiveItemCallback();
						ReceiveItemCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_RCVALLWH_ACK)
			{
				bool isReceiveAll = br.ReadBoolean();
				MyDebug("[Socket : Receive] Is Receive All Gift Complete : " + isReceiveAll);
				if(isReceiveAll)
				{
					if(ReceiveAllCallback != null)
					{
						ReceiveAllCallback();
						ReceiveAllCallback = null;
					}
				}
				else
				{
				}
			}
			
			// For the gift list reply, the list goes to ReceiveGift when it is non-empty.
			// GiftListCallback fires on success even when the count is 0.
			if(_header.protocol == (ushort)eProtocol.PID_RCVLISTWH_ACK)
			{
				bool isSendAll = br.ReadBoolean();
				MyDebug("[Socket : Receive] Is Receive Gift List Complete : " + isSendAll);
				if(isSendAll)
				{
					ushort sGiftCount = br.ReadUInt16();
					MyDebug("[Socket : Receive] Gift Count : " + sGiftCount);
					if(sGiftCount > 0)
					{
						_GIFT_INFO[] arrGiftInfo = new _GIFT_INFO[sGiftCount];
						MyDebug("[Socket : Receive] Gift : " + arrGiftInfo.Length);
						for (int i=0; i<sGiftCount; i++)
						{
							arrGiftInfo[i] = new _GIFT_INFO();
							// Zeroes any buffer still held in tmpArrChar before the variable is
							// reused for the next ID.
							if(tmpArrChar != null)
								Array.Clear(tmpArrChar, 0, tmpArrChar.Length);
							tmpArrChar = br.ReadBytes(USER_ID_SIZE);
							arrGiftInfo[i].m_strFriendID = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							arrGiftInfo[i].m_sGiftType = br.ReadUInt16();
							arrGiftInfo[i].m_sGiftNum = br.ReadUInt16();
							tmpArrChar = br.ReadBytes(DATE_SIZE);
							arrGiftInfo[i].m_strGiftDate = MyUtils.ConvertEncoding(tmpArrChar);
							tmpArrChar = null;
							MyDebug("[Socket : Receive]  Gift Type : " + arrGiftInfo[i].m_sGiftType
									+ ", Gift Count : " + arrGiftInfo[i].m_sGiftNum
									+ ", Sent Date : " + arrGiftInfo[i].m_strGiftDate);
						}

						ReceiveGift(arrGiftInfo);
					}
					
					// Runs after ReceiveGift, so the callback sees the gifts already applied.
					if(GiftListCallback != null)
					{
						GiftListCallback();
						GiftListCallback = null;
					}

				}
				else
				{

				}
			}
			
			// This acknowledgement and the next four carry only a success flag and then fire their
			// one-shot callback. A false flag leaves the callback in place for a later reply.
			if(_header.protocol == (ushort)eProtocol.PID_SETWINGHELICOPTER_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(SetRGWCallback != null)
					{
						SetRGWCallback();
						SetRGWCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_SETWINGHELICOPTERC_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(SetRGWCCallback != null)
					{
						SetRGWCCallback();
						SetRGWCCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_UPDATEDAILY_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(AttendCardCallback != null)
					{
						AttendCardCallback();
						AttendCardCallback = null;
					}
				}
				else
				{
				}
			}


			if(_header.protocol == (ushort)eProtocol.PID_SETGOLD_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(SetGoldCallback != null)
					{
						SetGoldCallback();
						SetGoldCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETGGOLD_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(SetCoinCallback != null)
					{
						SetCoinCallback();
						SetCoinCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETWINGHELICOPTERW_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGW Complete : " + isRecharged);
				if(isRecharged)
				{
					// This reply uses a 4-byte charging time, unlike the ushort seconds in the
					// game and reconnect replies, followed by a ushort event type.
					ushort wCount = br.ReadUInt16();
					uint chTime = br.ReadUInt32();
					ushort eventType = br.ReadUInt16();
                    Log.log(string.Format("[Socket : Receive] Protocol : {0} , Wing : {1}", ((eProtocol)_header.protocol).ToString(), eventType), "L");
                    // ReceiveRGW gets the raw wing count; no getWingCount conversion is applied
                    // here.
                    ReceiveRGW(wCount, chTime, eventType);
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_SETENCHANTBOX_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Enchant Box Count Complete : " + isRecharged);
				if(isRecharged)
				{
					// Labels are refreshed only when a CashManager instance exists, and before the
					// callback runs; the purchase acknowledgements below do the same.
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateEnchantLabel(true);
					
					if(SetEnchantCallback != null)
					{
						SetEnchantCallback();
						SetEnchantCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETRUBY_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RB Complete : " + isRecharged);
				if(isRecharged)
				{
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateDiamondLabel(true);
					
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateEnchantLabel(true);
					
					if(SetRBCallback != null)
					{
						SetRBCallback();
						SetRBCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETBOTHR_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RG Complete : " + isRecharged);
				if(isRecharged)
				{
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateDiamondLabel(true);
					
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateCoinLabel(true);
					
					if(SetRGCallback != null)
					{
						SetRGCallback();
						SetRGCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETBOTF_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RW Complete : " + isRecharged);
				if(isRecharged)
				{
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateDiamondLabel(true);
					
					if(SetRWCallback != null)
					{
						SetRWCallback();
						SetRWCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_G_MODE_REVIVE_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set GB Complete : " + isRecharged);
				if(isRecharged)
				{
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateCoinLabel(true);
					
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateEnchantLabel(true);
					
					if(SetGBCallback != null)
					{
						SetGBCallback();
						SetGBCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETBILLH_ACK)
			{
				bool isRecharged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set RGWB Complete : " + isRecharged);
				if(isRecharged)
				{
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateDiamondLabel(true);
					
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateCoinLabel(true);
					
					if(CashManager.Instance != null)
						CashManager.Instance.UpdateEnchantLabel(true);
					
					if(SetRGWBCallback != null)
					{
						SetRGWBCallback();
						SetRGWBCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_S_ENCHANT_ACK)
			{
				bool isChanged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Enchant Complete : " + isChanged);
				if(isChanged)
				{
					if(SetEquipEnchantCallback != null)
					{
						SetEquipEnchantCallback();
						SetEquipEnchantCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_BUY_CARD_ACK || _header.protocol == (ushort)eProtocol.PID_BUY_CARD2_ACK)
			{
				bool isBuyEquip = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Buy Card Complete : " + isBuyEquip);
				if(isBuyEquip)
				{
					if(BuyCardCallback != null)
					{
						BuyCardCallback();
						BuyCardCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_BREAK_EQUIP_ACK)
			{
				bool isBuyEquip = br.ReadBoolean();
				MyDebug("[Socket : Receive] Break equipment Complete : " + isBuyEquip);
				if(isBuyEquip == false)
				{
					Debug.Log("break equipment error");
				}
			}
			
			// Selection acknowledgements set _isSendParts on success; only the next group also
			// fires SetInvenCallback.
			if(_header.protocol == (ushort)eProtocol.PID_SETSEL_W_ACK1 || _header.protocol == (ushort)eProtocol.PID_SETSEL_W_ACK2)
			{
				bool isBuyWing = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Current Inven Complete : " + isBuyWing);
				if(isBuyWing)
				{
					_isSendParts = true;
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETSELA_W_ACK || _header.protocol == (ushort)eProtocol.PID_SETSEL_ALLW_ACK || _header.protocol == (ushort)eProtocol.PID_SETBUYS_W_B_ACK)
			{
				bool isBuyWing = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set All Inven Complete : " + isBuyWing);
				if(isBuyWing)
				{
					_isSendParts = true;
					
					if(SetInvenCallback != null)
					{
						SetInvenCallback();
						SetInvenCallback = null;
					}
				}
				else
				{
				}
			}
			
			// The purchase result is read but not acted on in either branch.
			if(_header.protocol == (ushort)eProtocol.PID_BUYS_W_A_ACK || _header.protocol == (ushort)eProtocol.PID_BUYS2_W_ACK)
			{
				bool isBuyWing = br.ReadBoolean();
				MyDebug("[Socket : Receive] Buy Inven Complete : " + isBuyWing);
				if(isBuyWing)
				{
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETSELA2_W_ACK || _header.protocol == (ushort)eProtocol.PID_SETBUYALLS_W_B_ACK)
			{
				bool isBuyWing = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set All Inven Complete : " + isBuyWing);
				if(isBuyWing)
				{
					if(SetPartsInfoCallback != null)
					{
						SetPartsInfoCallback();
						SetPartsInfoCallback = null;
					}
				}
				else
				{
				}
			}
			
			// isReceiveState mirrors the server's receive on/off setting and changes only when the
			// server confirms it.
			if(_header.protocol == (ushort)eProtocol.PID_RCVON_ACK)
			{
				bool isStateSet = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Receive State On Complete : " + isStateSet);
				if(isStateSet)
				{
					isReceiveState = true;
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_RCVOFF_ACK)
			{
				bool isStateSet = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Receive State Off Complete : " + isStateSet);
				if(isStateSet)
				{
					isReceiveState = false;
				}
				else
				{
				}
			}
			
			// The visit count, dice, dice card and daily dice acknowledgements below use the same
			// flag-then-one-shot-callback pattern.
			if(_header.protocol == (ushort)eProtocol.PID_RECORDVISIT_ACK)
			{
				bool isUpdated = br.ReadBoolean();
				if(isUpdated)
				{
					if(VisitCountCallback != null)
					{
						VisitCountCallback();
						VisitCountCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETSAVEDICE_ACK)
			{
				bool isUpdated = br.ReadBoolean();
				if(isUpdated)
				{
					if(SaveDiceCallback != null)
					{
						SaveDiceCallback();
						SaveDiceCallback = null;
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETGETDICECARD_ACK)
			{
				bool isUpdated = br.ReadBoolean();
				if(isUpdated)
				{
					if(SaveDiceCardCallback != null)
					{
						SaveDiceCardCallback();
						SaveDiceCardCallback = null;
					}
				}
				else
				{
				}
			}

			// Get Daily Dice.
			if(_header.protocol == (ushort)eProtocol.PID_SETGETDAILYDICE_ACK)
			{
				bool isUpdated = br.ReadBoolean();
				if(isUpdated)
				{
					if(SaveDayDiceCallback != null)
					{
						SaveDayDiceCallback();
						SaveDayDiceCallback = null;
					}
				}
				else
				{
				}
			}

			// Success and failure of the daily mission reward are both logged; only success fires
			// DayMissionRewardCallback.
			if(_header.protocol == (ushort)eProtocol.PID_SETMISSIONREWARD_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					Debug.Log("Daily Mission Reward Success.");
					
					if(DayMissionRewardCallback != null)
					{
						DayMissionRewardCallback();
						DayMissionRewardCallback = null;
					}
				}
				else
				{
					Debug.Log("Daily Mission Reward Failed.");
				}
			}

			// Two user info protocols share SetVisitCallback; only the success flag is read from
			// them.
			if(_header.protocol == (ushort)eProtocol.PID_SETGETUSERINFO_ACK || _header.protocol == (ushort)eProtocol.PID_SETGETUSERINFO2_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					if(SetVisitCallback != null)
					{
						SetVisitCallback();
						SetVisitCallback = null;
					}
				}
				else
				{
				}
			}
			
			// In the older daily check, the attend count is read and logged but not passed on.
			if(_header.protocol == (ushort)eProtocol.PID_SETDAILYCHECK_ACK)
			{
				bool isChecked = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Daily Check Complete : " + isChecked);
				if(isChecked)
				{
					ushort sCount = br.ReadUInt16();
					Debug.Log("Attend Count : " + sCount);
				}
				else
				{
				}
			}

			// The newer daily check carries an attend count, a base ruby reward, an event type,
			// then an event reward whose width depends on the type.
			if(_header.protocol == (ushort)eProtocol.PID_SETDAILYCHECK2_ACK)
			{
				bool isChecked = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Daily Check Complete : " + isChecked);
				if(isChecked)
				{
					ushort sCount = br.ReadUInt16();
					ushort ruby = getRubyCount(br.ReadUInt16());
					ushort eventType = br.ReadUInt16();
					
					// eventType 1 and 2 read a ushort, passed through getWingCount or getRubyCount
					// respectively. Type 3 reads a uint32 through getGoldCount, and any other
					// value reads a raw ushort. For eventType 3 the trailing field is 4 bytes;
					// otherwise it is 2.
					if(eventType == 1) // Wing
					{
						ushort wing = getWingCount(br.ReadUInt16());
						if(attendResult != null)
						{
							attendResult(sCount, ruby, eventType, wing);	
						}
					}
					else if(eventType == 2) // Ruby
					{
						ushort rubyEvent = getRubyCount(br.ReadUInt16());
						if(attendResult != null)
						{
							attendResult(sCount, ruby, eventType, rubyEvent);	
						}
					}
					else if(eventType == 3) // Gold
					{
						uint coin = getGoldCount(br.ReadUInt32());
						if(attendResult != null)
						{
							attendResult(sCount, ruby, eventType, coin);	
						}
					}
					else
					{
						ushort coupon = br.ReadUInt16();
						if(attendResult != null)
						{
							attendResult(sCount, ruby, eventType, coupon);	
						}
					}
				}
				else
				{
				}
			}

			// The plain attend count reply has no date, so the callback gets string.Empty.
			if(_header.protocol == (ushort)eProtocol.PID_SETATTENDCOUNT_ACK)
			{
				bool isChecked = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Daily Check Complete : " + isChecked);
				if(isChecked)
				{
					ushort sCount = br.ReadUInt16();
					if(attendCountCallback != null)
					{
						attendCountCallback(sCount, string.Empty);
					}
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SETRECENTATTENDCOUNT_ACK)
			{
				bool isChecked = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Daily Check Complete : " + isChecked);
				if(isChecked)
				{
					ushort sCount = br.ReadUInt16();
					// The last attend date is a fixed 6-byte field; trailing NUL characters are
					// trimmed before it is passed on.
					tmpArrChar = br.ReadBytes(6);
					string str = MyUtils.ConvertEncoding(tmpArrChar);
					tmpArrChar = null;
					MyDebug("[Socket : Receive] Get Daily Count : " + sCount + ", Last Date : " + str);
					if(attendCountCallback != null)
					{
						attendCountCallback(sCount, str.Trim('\0'));
					}
				}
				else
				{
				}
			}
			
			// The friend hangar reply holds distance, score, a hangar array, four length-prefixed
			// equipment IDs, the current character, six EXP values and 15 raw mission bytes.
			if(_header.protocol == (ushort)eProtocol.PID_GETFRINFO_ACK)
			{
				bool isReceiveInfo = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Receive Friend Hangar Info Complete : " + isReceiveInfo);
				if(isReceiveInfo)
				{
					_USER_INFO _ui = new _USER_INFO();
					_ui.m_nMaxDistance = br.ReadUInt32();
					MyDebug("[Socket : Receive] Best Distance : " + _ui.m_nMaxDistance);
					_ui.m_nMaxScore = br.ReadUInt32();
					MyDebug("[Socket : Receive] Best Score : " + _ui.m_nMaxScore);
					
					_ui.m_nCargo = new ushort[DATE_SIZE];
					for(int i=0; i<DATE_SIZE; i++)
					{
						_ui.m_nCargo[i] = br.ReadUInt16();
						MyDebug("[Socket : Receive] Hangar Item Info " + i + " : " + _ui.m_nCargo[i]);
					}
					
					_ui.m_sCurBodySize = br.ReadUInt16();
					MyDebug("[Socket : Receive] Current Body Data Size : " + _ui.m_sCurBodySize);
					tmpArrChar = br.ReadBytes(_ui.m_sCurBodySize);
					_ui.m_strCurBodyID = MyUtils.ConvertEncoding(tmpArrChar);
					MyDebug("[Socket : Receive] Current Body ID : " + _ui.m_strCurBodyID);
					tmpArrChar = null;
					
					_ui.m_sCurWingSize = br.ReadUInt16();
					MyDebug("[Socket : Receive] Current Wing Data Size : " + _ui.m_sCurWingSize);
					tmpArrChar = br.ReadBytes(_ui.m_sCurWingSize);
					_ui.m_strCurWingID = MyUtils.ConvertEncoding(tmpArrChar);
					MyDebug("[Socket : Receive] Current Wing ID : " + _ui.m_strCurWingID);
					tmpArrChar = null;
					
					_ui.m_sCurOptionSize = br.ReadUInt16();
					MyDebug("[Socket : Receive] Current Option Data Size : " + _ui.m_sCurOptionSize);
					tmpArrChar = br.ReadBytes(_ui.m_sCurOptionSize);
					_ui.m_strCurOptionID = MyUtils.ConvertEncoding(tmpArrChar);
					MyDebug("[Socket : Receive] Current Option ID : " + _ui.m_strCurOptionID);
					tmpArrChar = null;
					
					_ui.m_sCurSpecialSize = br.ReadUInt16();
					MyDebug("[Socket : Receive] Current Special Data Size : " + _ui.m_sCurSpecialSize);
					tmpArrChar = br.ReadBytes(_ui.m_sCurSpecialSize);
					_ui.m_strCurSpecialID = MyUtils.ConvertEncoding(tmpArrChar);
					MyDebug("[Socket : Receive] Current Special ID : " + _ui.m_strCurSpecialID);
					tmpArrChar = null;
					
					_ui.m_sCurCharacter = br.ReadUInt16();
					MyDebug("[Socket : Receive] Current Character : " + _ui.m_sCurCharacter);
					
					_ui.m_sCharacterEXP = new ushort[6];
					for(int i=0; i<6; i++)
					{
						_ui.m_sCharacterEXP[i] = br.ReadUInt16();
						MyDebug("[Socket : Receive] Character EXP " + i + " : " + _ui.m_sCharacterEXP[i]);
					}
					
					_ui.m_Mission = br.ReadBytes(15);
					
					// If no caller registered GetVisitCallback, an error is logged and the data
					// goes to VisitFriendACK, so the result is still used.
					if(GetVisitCallback != null)
					{
						GetVisitCallback(_ui);
						GetVisitCallback = null;
					}
					else
					{
						Debug.LogError("No delegate -> Get User Info");
						VisitFriendACK(_ui);
					}
				}
				else
				{
				}
			}
			
			// The cargo save result is only logged.
			if(_header.protocol == (ushort)eProtocol.PID_SETINVEN_ACK)
			{
				bool isChanged = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Cargo info Complete : " + isChanged);
				if(isChanged)
				{
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_GETSAVECARGO_ACK)
			{
				bool isReceived = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Cargo info Complete : " + isReceived);
				if(isReceived)
				{
					// Hangar arrays hold DATE_SIZE ushorts, matching the connect reply. They reach
					// DataManager only if its instance exists.
					ushort[] arrHangar = new ushort[DATE_SIZE];
					for(int i=0; i<DATE_SIZE; i++)
					{
						arrHangar[i] = br.ReadUInt16();
					}
					if(DataManager.Instance != null)
						DataManager.Instance.GetHangar(arrHangar);
				}
				else
				{
				}
			}

			// A request ID is also handled here; only its result flag is read.
			if(_header.protocol == (ushort)eProtocol.PID_PRODUCT1_REQ)
			{
				bool isPayment = br.ReadBoolean();
				MyDebug("[Socket : Receive] Pay Complete : " + isPayment);
				if(isPayment)
				{
				}
				else
				{
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_PRODUCT1_ACK)
			{
				bool isPayment = br.ReadBoolean();
				MyDebug("[Socket : Receive] Pay Complete : " + isPayment);
				if(isPayment)
				{
					// The ushort count is read only to get to the success flag after it.
					ushort sCount = br.ReadUInt16();
					bool isSuccess = br.ReadBoolean();

					// _payCallback receives the inner success flag, not the outer payment flag.
					if(_payCallback != null)
					{
						_payCallback(isSuccess);
						_payCallback = null;
					}
				}
				else
				{
				}
			}
			// If the flag is set, the pay callback is told false. The connection is closed either
			// way.
			if(_header.protocol == (ushort)eProtocol.PID_PRODUCT1_ACKERR)
			{
				bool isPayment = br.ReadBoolean();
				MyDebug("[Socket : Receive] Pay Complete : " + isPayment);
				if(isPayment)
				{
					if(_payCallback != null)
					{
						_payCallback(false);
						_payCallback = null;
					}
				}
				else
				{
				}

				Close();
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_PRODUCT3_ACK)
			{
				bool isPayment = br.ReadBoolean();
				MyDebug("[Socket : Receive] Pay Complete : " + isPayment);
				if(isPayment)
				{
					// Same shape as the single product reply; here the package callback gets null
					// in place of an item list.
					ushort sCount = br.ReadUInt16();
					bool success = br.ReadBoolean();
					if(_payPackageCallback != null)
					{
						_payPackageCallback(success, null);
						_payPackageCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_PRODUCT3_ACK3)
			{
				bool isPayment = br.ReadBoolean();
				MyDebug("[Socket : Receive] Pay Package Complete : " + isPayment);
				if(isPayment)
				{
					ushort sCount = br.ReadUInt16();
					bool success = br.ReadBoolean();
					// Four inventory values are read as Int16 and widened to int for the callback.
					int[] invenItem = new int[4];
					
					for(int i=0; i<invenItem.Length; i++)
					{
						invenItem[i] = br.ReadInt16();
					}

					if(_payPackageCallback != null)
					{
						_payPackageCallback(success, invenItem);
						_payPackageCallback = null;
					}
					
					// The package item callback receives nPackageRuby, which is then reset to 0 so
					// the next package starts from zero.
					if(PackageItemCallback != null)
					{
						PackageItemCallback(nPackageRuby);
						PackageItemCallback = null;
						nPackageRuby = 0;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_SAVE_TOTAL_MISSION_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Mission Save Complete : " + isSuccess);
				if(isSuccess)
				{

				}
				else
				{
					
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_GET_TOTAL_MISSION_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Mission Load Complete : " + isSuccess);
				if(isSuccess)
				{
					// The 15 mission bytes are read only when MissionManager exists.
					if(MissionManager.Instance != null)
						MissionManager.Instance.SetTotalMissionInfo(br.ReadBytes(15));
				}
				else
				{

				}
			}

			// Card use results are read and logged but not acted on.
			if(_header.protocol == (ushort)eProtocol.PID_USE_CARD_ACK
			   || _header.protocol == (ushort)eProtocol.PID_USE_CARD_ACK2
			   ||  _header.protocol == (ushort)eProtocol.PID_USE_CARD_ACK3
			   ||  _header.protocol == (ushort)eProtocol.PID_USE_CARD_ACK4)
			{
				bool isUsed = br.ReadBoolean();
				MyDebug("[Socket : Receive] Use Card -> Get Inven state : " + isUsed);
				if(isUsed)
				{
				}else
				{
					
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_BUY_COLOR_ACK)
			{
				bool isBuyComplete = br.ReadBoolean();
				if(isBuyComplete)
				{
					if(SetEquipColorCallback != null)
					{
						SetEquipColorCallback();
						SetEquipColorCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_BUY_CHARACTER_ACK)
			{
				bool isBuyComplete = br.ReadBoolean();
				MyDebug("[Socket : Receive] Buy Character -> " + isBuyComplete);
				if(isBuyComplete)
				{
					if(BuyCharCallback != null)
					{
						BuyCharCallback();
						BuyCharCallback = null;
					}
				}
				else
				{
					
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_SET_CHARACTER_ACK)
			{
				bool isSelect = br.ReadBoolean();
				MyDebug("[Socket : Receive] Set Select Character -> " + isSelect);
				if(isSelect)
				{
					if(ChangeCharCallback != null)
					{
						ChangeCharCallback();
						ChangeCharCallback = null;
					}
				}
				else
				{
					
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_BUY_ITEM_ACK)
			{
				bool isBuyComplete = br.ReadBoolean();
				MyDebug("[Socket : Receive] Buy Item -> " + isBuyComplete);
				if(isBuyComplete)
				{
					if(BuyItemCallback != null)
					{
						BuyItemCallback();
						BuyItemCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_UPDATE_INVITE_LIST_ACK ||
			   _header.protocol == (ushort)eProtocol.PID_UPDATE_INVITE_LIST_ACK2)
			{
				bool isEventComplete = br.ReadBoolean();
				MyDebug("[Socket : Receive] Add Invite List Item -> " + isEventComplete);
				if(isEventComplete)
				{
					if(InviteFriendCallback != null)
					{
						InviteFriendCallback();
						InviteFriendCallback = null;
					}
				}
				else
				{
				}
			}
			// The invite list reply holds a ushort count, then that many fixed-width IDs. An event
			// flag and an invite count follow, and both go to static fields on InviteManager.
			if(_header.protocol == (ushort)eProtocol.PID_GET_INVITE_LIST_ACK)
			{
				bool isEventComplete = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Invite List -> " + isEventComplete);
				if(isEventComplete)
				{
					int count = br.ReadUInt16();
					// The list is replaced, not appended to, so it holds only the IDs from this
					// reply.
					m_InviteList = new List<string>();
					
					for(int i=0; i<count; i++)
					{
						tmpArrChar = br.ReadBytes(USER_ID_SIZE);
						m_InviteList.Add(MyUtils.ConvertEncoding(tmpArrChar));
						MyDebug("Invited Freind : " + m_InviteList[i]);
					}
					InviteManager.isInviteEvent = br.ReadBoolean();
					InviteManager.m_nInviteCount = br.ReadUInt16();
					
					// The list is saved and handed to GetInviteList before InviteListCallback
					// runs.
					SaveInviteList();
					GetInviteList(m_InviteList);
					if(InviteListCallback != null)
					{
						InviteListCallback();
						InviteListCallback = null;
					}
				}
				else
				{
				}
			}

			if(_header.protocol == (ushort)eProtocol.PID_BUY_CARGO_ACK)
			{
				bool isBuy = br.ReadBoolean();
				if(isBuy)
				{
					if(BuyCargoCallback != null)
					{
						BuyCargoCallback();
						BuyCargoCallback = null;
					}
				}
				else
				{
					
				}
			}
			
			// Reconnect.
			if(_header.protocol == (ushort)eProtocol.PID_RECONNECT2_ACK  || _header.protocol == (ushort)eProtocol.PID_RECONNECT3_ACK
			   || _header.protocol == (ushort)eProtocol.PID_RECONNECT_ACK || _header.protocol == (ushort)eProtocol.PID_RECONNECT_ACK2
			   || _header.protocol == (ushort)eProtocol.PID_SHMUP_RECONNECT2_ACK || _header.protocol == (ushort)eProtocol.PID_SHMUP_RECONNECT3_ACK)
			{
				// Six reconnect protocols share a success flag, a wing count and seconds. Only
				// PID_SHMUP_RECONNECT3_ACK carries an extra daily flag after them.
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Reconnect Success ? -> " + isSuccess);
				if(isSuccess)
				{
					ushort wCount = br.ReadUInt16();
					ushort second = br.ReadUInt16();

                    Log.log(string.Format("[Socket : Receive] Protocol : {0} , Wing : {1} , Charging Time : {2}", ((eProtocol)_header.protocol).ToString(), wCount, second), "L");
					TicketCheck.getTicket = getWingCount(wCount);
					TicketCheck.g_nSecond = second;

					if(_header.protocol == (ushort)eProtocol.PID_SHMUP_RECONNECT3_ACK)
					{
						ushort tmpUShort = br.ReadUInt16();
						// A value of 1 marks a new day. Any other value sets isDaily to false and
						// leaves the local counters untouched.
						isDaily = (tmpUShort == 1)?true:false;
						
						if(isDaily == true)
						{
							// Sets the daily check flag, resets the coupon popup and the three ad
							// game counters in PlayerPrefs, and saves them before initDailyData
							// runs.
							PlayerPrefs.SetInt("checkDailyFlag", 1);
							PlayerPrefs.SetInt("CouponPopup", 0);
							PlayerPrefs.SetInt("GameCountForAD", 0);
							PlayerPrefs.Save();
							
							PlayerPrefs.SetInt("GameCountForWAD", 0);
							PlayerPrefs.Save();
							
							PlayerPrefs.SetInt("GameCountForRAD", 0);
							PlayerPrefs.Save();
							
							initDailyData();
						}
					}

					MyDebug("Wing Update -> Count : " + wCount.ToString() + ", Second : " + second.ToString());
					// The callback fires only after TicketCheck and the daily state have been
					// updated.
					if(ReconnectCallback != null)
					{
						Debug.Log("ReconnectCallback");
						ReconnectCallback();
						ReconnectCallback = null;
					}
                    else
                    {
                        Debug.Log("ReconnectCallback is not found.");
                    }
				}
				else
				{
					// A failed reconnect shows RECONNECT_ERROR, and both of its handlers close the
					// connection and quit the game.
					ShowErrorMessage("RECONNECT_ERROR", () => {
                        Close();
                        QuitGame();
                    }, () => {
                        Close();
                        QuitGame();
                    });
				}
			}

			// 크로스 홍보.
			if(_header.protocol == (ushort)eProtocol.PID_CROSS_PROMOTION_ON_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Cross Promotion On Complete : " + isSuccess);
				if(isSuccess)
				{
					// The on/off state is only read and logged; the callback takes no argument.
					bool isOn = br.ReadBoolean();
					MyDebug("[Socket : Receive] Cross Promotion On Complete : " + isOn);
					
					if(SetPromotionCallback != null)
					{
						SetPromotionCallback();
						SetPromotionCallback = null;
					}
				}
				else
				{
				}
			}
			
			//프로필 문구
			if(_header.protocol == (ushort)eProtocol.PID_SET_PROFILE_ACK || _header.protocol == (ushort)eProtocol.PID_SET_PROFILE2_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] SetProfile Complete : " + isSuccess);
				if(isSuccess)
				{
					if(SetProfileCallback != null)
					{
						SetProfileCallback();
						SetProfileCallback = null;
					}
				}
				else
				{
				}
			}
			
			// Top Rank 5.
			if(_header.protocol == (ushort)eProtocol.PID_GET_TOP5_RANK_ACK || _header.protocol == (ushort)eProtocol.PID_GET_TOP5_RANK2_ACK)
			{
				// The top-5 rank reply holds an int32 main number, an int16 sub number and an
				// int16 entry count. Each entry is a fixed-width ID, a uint32 score, an int16
				// length and that many Base64 characters.
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Rank Complete : " + isSuccess);
				if(isSuccess)
				{
					// The main number held before this reply decides whether the list is rebuilt
					// or updated in place.
					int nPrevMainNum = FriendManager.Instance.m_nTotalRankMainNum;
					FriendManager.Instance.m_nTotalRankMainNum = br.ReadInt32();
					FriendManager.Instance.m_sTotalRankSubNum = br.ReadInt16();
					int sCount = br.ReadInt16();

					if(sCount > 0)
					{
						// A count of 0 leaves the existing list untouched, even when the main
						// number changed.
						if(FriendManager.Instance.m_listTopRank == null)
						{
							FriendManager.Instance.m_listTopRank = new List<TopRankInfo>();
						}

						short tmpShort = -1;
						byte[] tmpBytes = null;
						string tmpStr = string.Empty;
						string[] arrStr = null;
						TopRankInfo _refTRI = null;
						// When the main number changed, the cached list is cleared and rebuilt
						// from the reply in server order.
						if(nPrevMainNum != FriendManager.Instance.m_nTotalRankMainNum)
						{
							// Update all info.
							FriendManager.Instance.m_listTopRank.Clear();
							for(int i=0; i<sCount; i++)
							{
								_refTRI = new TopRankInfo();
								_refTRI._strID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
								_refTRI._nScore = getMyScore(br.ReadUInt32());
								tmpShort = br.ReadInt16();
								// ReadChars reads tmpShort characters. Base64 uses only ASCII
								// characters, so with the reader's default UTF-8 encoding this
								// equals tmpShort bytes. The decoded bytes are then passed to
								// ConvertEncoding.
								tmpBytes = Convert.FromBase64CharArray(br.ReadChars(tmpShort), 0, tmpShort);
								tmpStr = MyUtils.ConvertEncoding(tmpBytes);
								Debug.Log(tmpStr);
								arrStr = tmpStr.Split(';');
								
								if(arrStr != null && arrStr.Length >= 3)
								{
									// The text is fields separated by ';', and the last two are
									// the image URL and a show flag. Everything before them is
									// joined back as the nickname, so a nickname containing ';'
									// survives. For "a;b;img;1" the nickname is "a;b", the URL
									// "img" and _sShow 1. With fewer than three fields these stay
									// unset, and a non-numeric last field makes Int16.Parse throw.
									_refTRI._strNickName = string.Join(";", arrStr, 0, arrStr.Length - 2);
									_refTRI._strImageURL = arrStr[arrStr.Length - 2];
									_refTRI._sShow = Int16.Parse(arrStr[arrStr.Length - 1]);
								}
								FriendManager.Instance.m_listTopRank.Add(_refTRI);
								tmpBytes = null;
								tmpStr = string.Empty;
								arrStr = null;
							}
						}
						else
						{
							// When the main number is unchanged, only entries already in the list
							// are updated, matched by ID.
							string _strID = string.Empty;
							for(int i=0; i<sCount; i++)
							{
								_strID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
								// Matching is by substring: an entry matches when the received ID
								// contains its stored ID.
								_refTRI = FriendManager.Instance.m_listTopRank.Find(a => _strID.Contains(a._strID));
								if(_refTRI != null)
								{
									_refTRI._nScore = getMyScore(br.ReadUInt32());
									tmpShort = br.ReadInt16();
									tmpBytes = Convert.FromBase64CharArray(br.ReadChars(tmpShort), 0, tmpShort);
									tmpStr = MyUtils.ConvertEncoding(tmpBytes);
									Debug.Log(tmpStr);
									arrStr = tmpStr.Split(';');
									
									if(arrStr != null && arrStr.Length >= 3)
									{
										_refTRI._strNickName = string.Join(";", arrStr, 0, arrStr.Length - 2);
										_refTRI._strImageURL = arrStr[arrStr.Length - 2];
										_refTRI._sShow = Int16.Parse(arrStr[arrStr.Length - 1]);
									}
									tmpBytes = null;
									tmpStr = string.Empty;
									arrStr = null;
								}
								else
								{
									// Unmatched entries are still read field by field, so the next
									// entry starts at the right byte.
									br.ReadUInt32();
									tmpShort = br.ReadInt16();
									br.ReadChars(tmpShort);
								}
								_refTRI = null;
							}
						}
					}
					
					if(SetPartRankCallback != null)
					{
						SetPartRankCallback();
						SetPartRankCallback = null;
					}
				}
				else
				{
				}
			}
			// Top Rank All.
			if(_header.protocol == (ushort)eProtocol.PID_GET_ALL_RANK_ACK || _header.protocol == (ushort)eProtocol.PID_GET_ALL_RANK2_ACK)
			{
				// The all-rank reply has the same layout as the top-5 one, but the list is cleared
				// and rebuilt whenever the count is positive.
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get Rank Complete : " + isSuccess);
				if(isSuccess)
				{
					FriendManager.Instance.m_nTotalRankMainNum = br.ReadInt32();
					FriendManager.Instance.m_sTotalRankSubNum = br.ReadInt16();
					int sCount = br.ReadInt16();
					if(sCount > 0)
					{
						if(FriendManager.Instance.m_listTopRank == null)
						{
							FriendManager.Instance.m_listTopRank = new List<TopRankInfo>();
						}
						
						short tmpShort = -1;
						byte[] tmpByte = null;
						string tmpStr = string.Empty;
						string[] arrStr = null;
						TopRankInfo _refTRI  = null;
						FriendManager.Instance.m_listTopRank.Clear();							
						for(int i=0; i<sCount; i++)
						{
							_refTRI = new TopRankInfo();
							_refTRI._strID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
							_refTRI._nScore = getMyScore(br.ReadUInt32());
							tmpShort = br.ReadInt16();
							tmpByte = Convert.FromBase64CharArray(br.ReadChars(tmpShort), 0, tmpShort);
							tmpStr = MyUtils.ConvertEncoding(tmpByte);
							Debug.Log(tmpStr);
							arrStr = tmpStr.Split(';');
							if(arrStr != null && arrStr.Length >= 3)
							{
								_refTRI._strNickName = string.Join(";", arrStr, 0, arrStr.Length - 2);
								_refTRI._strImageURL = arrStr[arrStr.Length - 2];
								_refTRI._sShow = Int16.Parse(arrStr[arrStr.Length - 1]);
							}
							
							FriendManager.Instance.m_listTopRank.Add(_refTRI);
							tmpByte = null;
							tmpStr = string.Empty;
							arrStr = null;
						}
					}
					if(SetAllRankCallback != null)
					{
						SetAllRankCallback();
						SetAllRankCallback = null;
					}
				}
				else
				{
				}
			}
			
			// My Rank.
			if(_header.protocol == (ushort)eProtocol.PID_GET_MY_RANK_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get My Rank Complete : " + isSuccess);
				if(isSuccess)
				{
					FriendManager.Instance.m_nMyTotalRank = br.ReadInt32();
					// The int32 score is cast to uint for getMyScore, then back to int for
					// storage.
					FriendManager.Instance.m_nMyScore = (int)getMyScore((uint)br.ReadInt32());
					
					if(GetMyRankCallback != null)
					{
						GetMyRankCallback();
						GetMyRankCallback = null;
					}
				}
				else
				{
				}
			}
			 
			// My Request Friend List.
			if(_header.protocol == (ushort)eProtocol.PID_REQFRIENDLIST_OLD_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get My Request Friend List Complete : " + isSuccess);
				if(isSuccess)
				{
					// Old request list entries hold an ID, an int16 nick length and its bytes, an
					// int16 image length and its bytes, and an int16 state. The three friend
					// counts after the entries are read only if FriendManager exists.
					short sCount = br.ReadInt16();
					_FRIENDSHIP_INFO[] arrFR = new _FRIENDSHIP_INFO[sCount];
					if(arrFR != null)
					{
						for(int i=0; i<sCount; i++)
						{
							arrFR[i] = new _FRIENDSHIP_INFO();
							arrFR[i].strFriendID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
							arrFR[i].sNickSize = br.ReadInt16();
							arrFR[i].strNick = MyUtils.ConvertEncoding(br.ReadBytes(arrFR[i].sNickSize));
							arrFR[i].sImageSize = br.ReadInt16();
							arrFR[i].m_strImage = MyUtils.ConvertEncoding(br.ReadBytes(arrFR[i].sImageSize));
							arrFR[i].sState = br.ReadInt16();
						}
					}
					
					if(FriendManager.Instance != null)
					{
						FriendManager.Instance.m_sGameFriendCount = br.ReadInt16();
						FriendManager.Instance.m_sRequestFriendCount = br.ReadInt16();
						FriendManager.Instance.m_sDeleteFriendCount = br.ReadInt16();
					}
					
					if(GetFriendReqCallback != null)
					{
						// The callback gets a new List built from the array.
						GetFriendReqCallback(new List<_FRIENDSHIP_INFO>(arrFR));
						GetFriendReqCallback = null;
					}
				}
				else
				{
				}
			}
			
			//친구 찾기2
			if(_header.protocol == (ushort)eProtocol.PID_REQFRIENDLIST_ACK || _header.protocol == (ushort)eProtocol.PID_REQFRIENDLIST2_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				MyDebug("[Socket : Receive] Get My Request Friend List Complete : " + isSuccess);
				if(isSuccess)
				{
					// Newer request list entries replace the image with the current character and
					// a ushort character level.
					short sCount = br.ReadInt16();
					_FRIENDSHIP_INFO_2[] arrFR = new _FRIENDSHIP_INFO_2[sCount];
					if(arrFR != null)
					{
						for(int i=0; i<sCount; i++)
						{
							arrFR[i] = new _FRIENDSHIP_INFO_2();
							arrFR[i].strFriendID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
							arrFR[i].sNickSize = br.ReadInt16();
							arrFR[i].strNick = MyUtils.ConvertEncoding(br.ReadBytes(arrFR[i].sNickSize));
							arrFR[i].sCurChar = br.ReadInt16();
							arrFR[i].sCharLevel = br.ReadUInt16();
						}
					}
					
					if(FriendManager.Instance != null)
					{
						FriendManager.Instance.m_sGameFriendCount = br.ReadInt16();
						FriendManager.Instance.m_sRequestFriendCount = br.ReadInt16();
						FriendManager.Instance.m_sDeleteFriendCount = br.ReadInt16();
					}
					
					if(GetFriendReqCallback2 != null)
					{
						GetFriendReqCallback2(new List<_FRIENDSHIP_INFO_2>(arrFR));
						GetFriendReqCallback2 = null;
					}
				}
				else
				{
				}
			}
			
			// Send Friend Request.
			if(_header.protocol == (ushort)eProtocol.PID_SENDFR_OLD_ACK || _header.protocol == (ushort)eProtocol.PID_SENDFR_ACK)
			{
				bool isSuccess = br.ReadBoolean();	
				if(isSuccess)
				{
					// Only the newer PID_SENDFR_ACK reply carries the updated request count after
					// the flag.
					if(_header.protocol == (ushort)eProtocol.PID_SENDFR_ACK)
					{
						FriendManager.Instance.m_sRequestFriendCount = br.ReadInt16();
					}
					
					if(SendFriendReqCallback != null)
					{
						SendFriendReqCallback();
						SendFriendReqCallback = null;
					}
				}
				else
				{
				}
			}
			
			// Accept Friend.
			if(_header.protocol == (ushort)eProtocol.PID_ACCEPTFR_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sGameFriendCount = br.ReadInt16();
					
					// A negative count is not stored in FriendManager but is still passed to the
					// callback.
					if(FriendManager.Instance != null && sGameFriendCount > -1)
					{
						FriendManager.Instance.m_sGameFriendCount = sGameFriendCount;
					}
					
					if(AcceptFriendCallback != null)
					{
						AcceptFriendCallback(sGameFriendCount);
						AcceptFriendCallback = null;
					}
				}
			}
			
			// Delete Friend.
			if(_header.protocol == (ushort)eProtocol.PID_DELETE_FRIEND_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					if(FriendManager.Instance != null)
					{
						FriendManager.Instance.m_sGameFriendCount = br.ReadInt16();
					}
					
					// The status value is read after the friend count and passed unchanged to
					// DeleteFriendCallback.
					short tmpShort = br.ReadInt16();
					Debug.Log("Delete Friend Status : " + tmpShort);

					if(DeleteFriendCallback != null)
					{
						DeleteFriendCallback(tmpShort);
						DeleteFriendCallback = null;
					}
				}
			}
			
			if(_header.protocol == (ushort)eProtocol.PID_RECOMMEND_EN2_ACK || _header.protocol == (ushort)eProtocol.PID_RECOMMEND_EN_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The count is both the number of records and, when positive, the stored
					// game-friend count.
					short sCount = br.ReadInt16();
					
					if(sCount > 0)
					{
						FriendManager.instance.m_sGameFriendCount = sCount;
					}
					
					Debug.Log("Game Friend : " + sCount);

					List<FriendInfo> tmpListFriendInfo = new List<FriendInfo>();
					if(tmpListFriendInfo != null)
					{
						short tmpShort = -1, sFacebookNameLength = -1;
						FriendInfo _tmpInfo = new FriendInfo();
						for(int i=0; i<sCount; i++)
						{
							_tmpInfo = new FriendInfo();
							_tmpInfo._strID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
							// Each record holds an ID, a score, blocked and sent-wing bools, a
							// ushort map, a visit bool, an int16-prefixed name, int16-prefixed
							// image text passed through GetProfileURL, and an int16 show flag.
							_tmpInfo.score = (int)getMyScore(br.ReadUInt32());
							
							_tmpInfo._bBlockedMessage = br.ReadBoolean();
							_tmpInfo._isSentWing = br.ReadBoolean();
							_tmpInfo._nMap = br.ReadUInt16();
							_tmpInfo._isVisit = br.ReadBoolean();
							
							tmpShort = br.ReadInt16();
							_tmpInfo._strName = MyUtils.ConvertEncoding(br.ReadBytes(tmpShort));
							
							sFacebookNameLength = br.ReadInt16();
							_tmpInfo._strImageURL = GetProfileURL(MyUtils.ConvertEncoding(br.ReadBytes(sFacebookNameLength)));

							_tmpInfo._isShow = br.ReadInt16();
							
							// Records whose ID contains the ID of a friend already in
							// m_listFriends are dropped after being fully read, so the reader
							// stays aligned.
							if(FriendManager.Instance.m_listFriends != null && FriendManager.Instance.m_listFriends.Find(a => _tmpInfo._strID.Contains(a._strID)) != null)
							{
								_tmpInfo = null;
							}
							else
							{
								tmpListFriendInfo.Add(_tmpInfo);
							}
						}
					}

					if(GetGameFriendCallback != null)
					{
						GetGameFriendCallback(new List<FriendInfo>(tmpListFriendInfo));
						GetGameFriendCallback = null;
					}
				}
				else
				{
				}
			}
			
			//친구추천2
			if(_header.protocol == (ushort)eProtocol.PID_RECOMMEND_EN_ACK2 || _header.protocol == (ushort)eProtocol.PID_RECOMMEND_EN2_ACK2)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					List<_GAME_GT_INFO> tmpListFriendInfo = new List<_GAME_GT_INFO>();
					string _strFriendID = string.Empty;
					string _strNick = string.Empty;
					short sNickSize = 0;
					short sCurChar = 0;
					ushort sCharLevel = 0;
					for(int i=0; i<sCount; i++)
					{
						_strFriendID = MyUtils.ConvertEncoding(br.ReadBytes(USER_ID_SIZE));
						sNickSize = br.ReadInt16();
						_strNick = MyUtils.ConvertEncoding(br.ReadBytes(sNickSize));
						sCurChar = br.ReadInt16();
						sCharLevel = br.ReadUInt16();
						// Recommendations already in the game friend list or the friend list are
						// skipped after all their fields are consumed. Clearing the locals here
						// affects only the current iteration.
						if(FriendManager.Instance.m_listGameFriends != null && FriendManager.Instance.m_listGameFriends.Find(a => _strFriendID.Contains(a._strID)) != null)
						{
							_strFriendID = string.Empty;
							sNickSize = 0;
							_strNick = string.Empty;
							sCurChar = 0;
						}
						else if(FriendManager.Instance.m_listFriends != null && FriendManager.Instance.m_listFriends.Find(a => _strFriendID.Contains(a._strID)) != null)
						{
							_strFriendID = string.Empty;
							sNickSize = 0;
							_strNick = string.Empty;
							sCurChar = 0;
						}
						else
						{
							_GAME_GT_INFO sTmpFriendInfo = new _GAME_GT_INFO();
							
							sTmpFriendInfo.strFriendID = _strFriendID;
							sTmpFriendInfo.sNickSize = sNickSize;
							sTmpFriendInfo.strNick = _strNick;
							sTmpFriendInfo.sCurChar = sCurChar;
							sTmpFriendInfo.sCharLevel = sCharLevel;
							
							tmpListFriendInfo.Add(sTmpFriendInfo);
						}
					}
					
					// The callback receives a copy of the filtered list.
					if(GetGameRecomentCallback != null)
					{
						GetGameRecomentCallback(new List<_GAME_GT_INFO>(tmpListFriendInfo));
						GetGameRecomentCallback = null;
					}
				}
				else
				{
				}
			}
			
			// Check Receive State.
			if(_header.protocol == (ushort)eProtocol.PID_CHECKRSTATE_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The receive-state count is passed as-is to the callback.
					short sCount = br.ReadInt16();
					
					if(CheckReceiveStateCallback != null)
					{
						CheckReceiveStateCallback(sCount);
						CheckReceiveStateCallback = null;
					}
				}
			}
			
			// Pay Gift.
			if(_header.protocol == (ushort)eProtocol.PID_REQGIFTC_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					if(PayGiftCallback != null)
					{
						PayGiftCallback();
						PayGiftCallback = null;
					}
				}
			}
			
			// Expand Inven.
			if(_header.protocol == (ushort)eProtocol.PID_EXPAND_INVEN_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					if(ExpandInvenCallback != null)
					{
						ExpandInvenCallback();
						ExpandInvenCallback = null;
					}
				}
			}
			
			// Register GUID by UID.
			if(_header.protocol == (ushort)eProtocol.PID_FACEBOOKUID2GUID_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();

					if(RegisterFacebookCallback != null)
					{
						RegisterFacebookCallback(sCount);
						RegisterFacebookCallback = null;
					}
				}
			}
			
			// Find UID by GUID.
			if(_header.protocol == (ushort)eProtocol.PID_FACEBOOKFINDGUID_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The UID is length-prefixed; a length of 0 or less reads nothing and passes
					// an empty string.
					short sCount = br.ReadInt16();
					
					string strUID = string.Empty;
					if(sCount > 0)
					{
						byte[] facebookUID = br.ReadBytes(sCount);
						strUID = MyUtils.ConvertEncoding(facebookUID);
					}
						
					if(FindFacebookCallback != null)
					{
						FindFacebookCallback(strUID);
						FindFacebookCallback = null;
					}
				}
			}
			
			// Find Channel Info.
			if(_header.protocol == (ushort)eProtocol.PID_REQ_CHANNEL_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					string strUID = string.Empty;
					if(sCount > 0)
					{
						byte[] facebookUID = br.ReadBytes(sCount);
						// Channel IDs have trailing NUL characters trimmed before use; the UID
						// reply above does not trim them.
						strUID = MyUtils.ConvertEncoding(facebookUID).Trim('\0');
					}

					if(FindUIDCallback != null)
					{
						FindUIDCallback(strUID);
						FindUIDCallback = null;
					}
				}
			}
			
			// Find New Channel Info.
			if(_header.protocol == (ushort)eProtocol.PID_REQ_CHANNEL_ACK3)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					string strUID = string.Empty;
					if(sCount > 0)
					{
						byte[] facebookUID = br.ReadBytes(sCount);
						strUID = MyUtils.ConvertEncoding(facebookUID).Trim('\0');
					}

					if(FindNewUIDCallback != null)
					{
						FindNewUIDCallback(strUID);
						FindNewUIDCallback = null;
					}
				}
			}
			
			// China.
			if(_header.protocol == (ushort)eProtocol.PID_FIND_CHANNEL_ID_ACK3)
			{
				// The channel ID lookup and registration replies pass a short result straight to
				// their callbacks.
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					if(FindChinaIDCallback != null)
					{
						FindChinaIDCallback(sCount);
						FindChinaIDCallback = null;
					}
				}
			}
			
			// China Register.
			if(_header.protocol == (ushort)eProtocol.PID_REGISTER_CID_ACK3)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					if(RegChinaIDCallback != null)
					{
						RegChinaIDCallback(sCount);
						RegChinaIDCallback = null;
					}
				}
			}
			
			// China Register.
			if(_header.protocol == (ushort)eProtocol.PID_REGISTER_CID2_ACK3)
			{
				// Both this protocol and PID_REGISTER_CID_ACK3 finish through RegChinaIDCallback
				// with the same short value.
				Debug.LogError("PID_REGISTER_CID2_ACK 수신");
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sCount = br.ReadInt16();
					
					if(RegChinaIDCallback != null)
					{
						RegChinaIDCallback(sCount);
						RegChinaIDCallback = null;
					}
				}
			}

			// Get Event Banner Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_BANNER_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// Banner visibility is passed to BannerInfoCallback; the error variant below
					// reports false instead.
					bool isShow = br.ReadBoolean();
					Debug.Log("Get Show Banner : " + isShow);

					if(BannerInfoCallback != null)
					{
						BannerInfoCallback(isShow);
						BannerInfoCallback = null;
					}
				}
			}
			
			// Get Event Banner Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_BANNER_ERROR_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					if(BannerInfoCallback != null)
					{
						BannerInfoCallback(false);
						BannerInfoCallback = null;
					}
				}
			}
			
			// Get Coupon Event Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_COUPONST_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The event flag is stored on StartManager, while isCouponEvent records that a
					// reply arrived.
					StartManager.g_bCouponEvent = br.ReadBoolean();
					isCouponEvent = true;
					Debug.Log("Get Coupon Event : " + StartManager.g_bCouponEvent);
				}
			}
			
			// Get Coupon Info.
			if(_header.protocol == (ushort)eProtocol.PID_REQ_COUPON_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					short sResult = br.ReadInt16();
					_COUPON_ITEM[] arrItem = null;
					// Only a result of 1 carries an item list: an int16 count, then int16 code and
					// count pairs. Any other result passes a null array to CouponCallback.
					if(sResult == 1)
					{
						int sCount = br.ReadInt16();
						arrItem = new _COUPON_ITEM[sCount];
						for(int i=0; i<sCount; i++)
						{
							arrItem[i] = new _COUPON_ITEM();
							arrItem[i].ItemCode = br.ReadInt16();
							arrItem[i].ItemCount = br.ReadInt16();
						}
					}
					
					if(CouponCallback != null)
					{
						CouponCallback(sResult, arrItem);
						CouponCallback = null;
					}
				}
			}
			
			// Check Receipt.
			if(_header.protocol == (ushort)eProtocol.PID_REG_RECEIPT_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The receipt reply carries one int16, which is handed to _receiptCallback.
					short rDay = br.ReadInt16();

					if(_receiptCallback != null)
					{
						_receiptCallback(rDay);
						_receiptCallback = null;
					}
				}
			}
			
			// Check Root.
			if(_header.protocol == (ushort)eProtocol.PID_CHECK_ROOTING_ACK)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// The root check result is passed to RootCheckCallback unchanged.
					short sResult = br.ReadInt16();
					if(RootCheckCallback != null)
					{
						RootCheckCallback(sResult);
						RootCheckCallback = null;
					}
				}
			}
			
			// Get Option Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_TOTAL_OPTION_ACK || _header.protocol == (ushort)eProtocol.PID_GET_TOTAL_OPTION_ACK2)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					// Eight int16 option values, then repeatTime and rewardValue, are stored in
					// fields of this class.
					normalRandom 	= br.ReadInt16();
					normalBody 		= br.ReadInt16();
					normalWing 		= br.ReadInt16();
					normalOption 	= br.ReadInt16();
					advanceRandom 	= br.ReadInt16();
					advanceBody 	= br.ReadInt16();
					advanceWing 	= br.ReadInt16();
					advanceOption 	= br.ReadInt16();
					repeatTime = br.ReadInt16();
					rewardValue = br.ReadInt16();
				}
				
				// Unlike most handlers, GetOptionCallback also fires on failure, receiving the
				// success flag.
				if(GetOptionCallback != null)
				{
					GetOptionCallback(isSuccess);
					GetOptionCallback = null;
				}
			}

			// Get Option Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_TOTAL_OPTION_ACK3)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					normalRandom 	= br.ReadInt16();
					normalBody 		= br.ReadInt16();
					normalWing 		= br.ReadInt16();
					normalOption 	= br.ReadInt16();
					advanceRandom 	= br.ReadInt16();
					advanceBody 	= br.ReadInt16();
					advanceWing 	= br.ReadInt16();
					advanceOption 	= br.ReadInt16();
					// This variant reads repeatType instead of repeatTime and rewardValue, then
					// the ad interval and max count.
					repeatType = br.ReadInt16();
					
					AdInterval = (ushort)br.ReadInt16();
					AdMaxCnt = (ushort)br.ReadInt16();
					
					// Both ad values pass through getRubyCount before being stored and saved to
					// PlayerPrefs.
					AdInterval = getRubyCount(AdInterval);
					AdMaxCnt = getRubyCount(AdMaxCnt);

					Debug.Log("repeatType : " + repeatType + ", AdMob Interval : " + AdInterval + ", AdMob MaxCount : " + AdMaxCnt);

					PlayerPrefs.SetInt("DayAdInterval", AdInterval);
					PlayerPrefs.SetInt("DayAdMaxCnt", AdMaxCnt);
					PlayerPrefs.Save();
				}
				
				if(GetOptionCallback != null)
				{
					GetOptionCallback(isSuccess);
					GetOptionCallback = null;
				}
			}
			
			// Get Option Info.
			if(_header.protocol == (ushort)eProtocol.PID_GET_TOTAL_OPTION2_ACK3)
			{
				bool isSuccess = br.ReadBoolean();
				if(isSuccess)
				{
					normalRandom 	= br.ReadInt16();
					normalBody 		= br.ReadInt16();
					normalWing 		= br.ReadInt16();
					normalOption 	= br.ReadInt16();
					advanceRandom 	= br.ReadInt16();
					advanceBody 	= br.ReadInt16();
					advanceWing 	= br.ReadInt16();
					advanceOption 	= br.ReadInt16();
					repeatType = br.ReadInt16();
					
					AdInterval = (ushort)br.ReadInt16();
					AdMaxCnt = (ushort)br.ReadInt16();
					// This variant adds two more ad limits, which are converted and persisted the
					// same way.
					MaxForWAD = (ushort)br.ReadInt16();
					MaxForRAD = (ushort)br.ReadInt16();
					
					AdInterval = getRubyCount(AdInterval);
					AdMaxCnt = getRubyCount(AdMaxCnt);
					MaxForWAD = getRubyCount(MaxForWAD);
					MaxForRAD = getRubyCount(MaxForRAD);
					
					Debug.LogError("repeatType : " + repeatType + ", AdMob Interval : " + AdInterval + ", AdMob MaxCount : " + AdMaxCnt);
					Debug.LogError("MaxForWAD : " + MaxForWAD + ", MaxForRAD : " + MaxForRAD);
					
					PlayerPrefs.SetInt("DayAdInterval", AdInterval);
					PlayerPrefs.SetInt("DayAdMaxCnt", AdMaxCnt);
					PlayerPrefs.SetInt("MaxForWAD", MaxForWAD);
					PlayerPrefs.SetInt("MaxForRAD", MaxForRAD);
					PlayerPrefs.Save();
				}
				
				if(GetOptionCallback != null)
				{
					GetOptionCallback(isSuccess);
					GetOptionCallback = null;
				}
			}

			// Get Rewarded Ad Result.
			if(_header.protocol == (ushort)eProtocol.PID_REWARDAD_ACK)
			{
				// The reward result is passed to the callback whether it is true or false.
				bool isSuccess = br.ReadBoolean();

				if(RewardADsCallback != null)
				{
					RewardADsCallback(isSuccess);
					RewardADsCallback = null;
				}
			}
		}
		// Reached for every non-error packet, including protocols that no block recognised.
		isGetData = true;
		// BinaryReader.Close also closes the underlying stream; closing the MemoryStream again has
		// no further effect.
		br.Close();
		ms.Close();
	}
}
