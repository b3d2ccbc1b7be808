/*
 * Builds binary request packets for the game server and sends them, covering gifts, payment,
 * purchases, equipment, friend visits and the receive-block setting. Each request fills a
 * _PROTOCOL_HEADER with a payload size and protocol code. It then allocates a buffer of that size
 * plus IO_HEADER_SIZE and PROTOCOL_HEADER, writes the header and payload through a BinaryWriter,
 * and passes the buffer to Send. Reply callbacks are stored in fields before sending, so a second
 * request of the same kind replaces the callback of the first. Many methods branch on isLogin:
 * offline, they update local data through the SetLocal* methods and run the callback at once
 * instead of sending anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

public partial class LoginManager : MonoBehaviour
{
	/// <summary>
	/// Does nothing when not logged in, and the callback is then never stored or called.
	/// </summary>
	public void PayGift(short _type, ReceiveCallback _callback = null)
	{
		if(isLogin == true)
		{
			// The same callback is stored in two reply slots, so whichever reply arrives can
			// invoke it.
			PayGiftCallback = _callback;
			GiveupShmupGameCallback = _callback;
			
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The payload is the single 2-byte _type value written below.
			_header.size = 2;
			_header.protocol = (ushort)PROTOCOL.REQ_FREE_DIAMOND;
			
			MyDebug("Pay Gift Protocol : " + _header.protocol + ", Data Size : " + _header.size);
			
			// The MemoryStream wraps this fixed array and cannot grow, so a write past its end
			// throws. Any byte that is never written stays zero.
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			// BinaryWriter writes little-endian, and the header always goes first: the size, then
			// the protocol code.
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_type);
			
			Send(byteBuffer);
		}
	}
	
	#region Encrypt / Decrypt
	/// <summary>
	/// Each get/set pair applies the same XOR, so encoding and decoding are one operation and
	/// set(get(x)) returns x. Zero is passed through unchanged rather than XORed.
	/// </summary>
	public ushort getRubyCount( ushort sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		// The result is truncated back to 16 bits, because XOR on ushort operands yields an int.
		return (ushort)( sData ^ 0x1881 );
	}

	public uint getGoldCount( uint sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		// The gold and score keys are fields rather than constants, so their encoding depends on
		// whatever m_nGoldKey and m_nScoreKey hold when the call runs.
		return sData ^ m_nGoldKey;
	}
	
	public ushort getWingCount( ushort sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return (ushort)( sData ^ 0x227D );
	}

	public uint getMyScore( uint sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return sData ^ m_nScoreKey;
	}
	
	public ushort setRubyCount( ushort sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return (ushort)( sData ^ 0x1881 );
	}

	public uint setGoldCount( uint sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return sData ^ m_nGoldKey;
	}
	
	public ushort setWingCount( ushort sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return (ushort)( sData ^ 0x227D );
	}

	public uint setMyScore( uint sData )
	{
		if( sData == 0 )
		{
			return 0;
		}

		return sData ^ m_nScoreKey;
	}
	#endregion
	
	public bool GetMyReceiveState
	{
		get{return isReceiveState;}
	}
	
	/// <summary>
	/// When receiving is on, the player must confirm before it is turned off. When it is off, it is
	/// turned back on with no prompt.
	/// </summary>
	public IEnumerator SetMyReceiveState()
	{
		if(isReceiveState == true)
		{
			isReceiveCheck = false;
			// ReceiveOFF_OK and ReceiveOFF_CANCEL are the two popup buttons. Either one sets
			// isReceiveCheck, which ends the wait loop below.
			ShowErrorMessage("SET_BLOCK_MESSAGE", ReceiveOFF_OK, ReceiveOFF_CANCEL, null);
			while(isReceiveCheck == false)
			{
				yield return null;
			}
			
			// A cancel leaves isReceiveStateResult false, so no request is sent and the state
			// stays unchanged.
			if(isReceiveStateResult)
			{
				yield return StartCoroutine("MyReceiveStateREQ", true);
			}
		}
		else
		{
			yield return StartCoroutine("MyReceiveStateREQ", false);
		}
		
		// Both flags are cleared so the next call starts from a fresh prompt state.
		isReceiveCheck = false;
		isReceiveStateResult = false;
	}
	
	/// <summary>
	/// The argument is the current state. Passing true requests OFF and passing false requests ON.
	/// </summary>
	public IEnumerator MyReceiveStateREQ(bool _isReceiveState)
	{
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = 0;
		if(_isReceiveState == true)
		{
			_header.protocol = (ushort)PROTOCOL.REQ_RECEIVE_OFF;
		}
		else
		{
			_header.protocol = (ushort)PROTOCOL.REQ_RECEIVE_ON;
		}
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		Send(byteBuffer);
		
		// Polls with no timeout until isReceiveState differs from the argument. The coroutine
		// therefore finishes only after the state has actually flipped.
		while(_isReceiveState == isReceiveState)
		{
			yield return null;
		}
		
		MyDebug("Set My Receive State !!!!");
		yield return null;
	}

	#region Receive State
	/// <summary>
	/// Closes the popup and sets MyAndroidBackKey.isInactive. It then releases SetMyReceiveState
	/// with a positive result.
	/// </summary>
	public void ReceiveOFF_OK()
	{
		isReceiveCheck = true;
		isReceiveStateResult = true;
		
		MainMenu.Instance.CheckPopup(false);
		MyAndroidBackKey.isInactive = true;
	}
	
	public void ReceiveOFF_CANCEL()
	{
		isReceiveCheck = true;
		isReceiveStateResult = false;
		
		MainMenu.Instance.CheckPopup(false);
		MyAndroidBackKey.isInactive = true;
	}
	#endregion
	
	
	#region Daily Check
	/// <summary>
	/// Sends the daily check 출석 체크
	/// </summary>
	public void SendDailyCheck(AttendResult _resultCallback = null)
	{
		// The stored callback is replaced only by a non-null one, so calling with no argument
		// keeps the previous handler.
		if(_resultCallback != null) attendResult = _resultCallback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = 0;
		_header.protocol = (ushort)PROTOCOL.REG_DAILY_CHECK;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		Send(byteBuffer);
	}
	#endregion
	
	#region Get Daily
	public void GetDaily(AttendDayCallback _resultCallback = null)
	{
		// Works like SendDailyCheck: a null argument keeps the callback already registered.
		if(_resultCallback != null) attendCountCallback = _resultCallback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = 0;
		_header.protocol = (ushort)PROTOCOL.REQ_DAILY_DAYS;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		Send(byteBuffer);
	}
	#endregion
	#region Gift Functions

	/// <summary>
	/// Checks the gift box 선물함
	/// </summary>
	/// <returns>The gift box.</returns>
	public void CheckGiftBox( ReceiveCallback _callback = null)
	{
		// Unlike the daily calls, this assignment always overwrites the slot, even with null.
		GiftListCallback = _callback;
	
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = (ushort)USER_ID_SIZE;
		_header.protocol = (ushort)PROTOCOL.REQ_GIFT_GET;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		// The ID goes into a fixed USER_ID_SIZE field, and the zeroed array pads shorter IDs with
		// NUL bytes. An ID whose UTF-8 bytes exceed the field makes GetBytes throw.
		byte[] bytes = new byte[USER_ID_SIZE];
		System.Text.Encoding.UTF8.GetBytes(m_strMyId, 0, m_strMyId.Length, bytes, 0);
		bw.Write(bytes);
		
		Send(byteBuffer);
	}
	
	/// <summary>
	/// Sends the gift to person
	/// </summary>
	/// <returns>The gift.</returns>
	/// <param name="_receiver">Receiver.</param>
	/// <param name="_giftType">Gift type.</param>
	/// <param name="_giftCount">Gift count.</param>
	public void SendGift(string _receiver, int _giftType, int _giftCount)
	{
		MyDebug("Send Gift -> Receiver : " + _receiver + ", Gift Type : " + _giftType + ", Gift Count : " + _giftCount);
		
		_SEND_GIFT_REQ _send = new _SEND_GIFT_REQ();
		_send._header = new _PROTOCOL_HEADER();
		_send._header.protocol = (ushort)PROTOCOL.REQ_SEND_GIFT;
		// For example, the payload is the fixed-width receiver ID followed by two 2-byte fields,
		// the gift type and the count.
		_send._header.size = (uint)(USER_ID_SIZE + sizeof(ushort) + sizeof(ushort));
		_send.m_strFriendID = _receiver;
		// Type and count are cast to ushort, so values above 65535 wrap around.
		_send.m_sGiftType = (ushort)_giftType;
		_send.m_sGiftCount = (ushort)_giftCount;
		
		byte[] byteBuffer = new byte[_send._header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_send._header.size);
		bw.Write(_send._header.protocol);
		
		byte[] bytes = new byte[USER_ID_SIZE];
		System.Text.Encoding.UTF8.GetBytes(_send.m_strFriendID, 0, _send.m_strFriendID.Length, bytes, 0);
		bw.Write(bytes);
		
		bw.Write(_send.m_sGiftType);
		bw.Write(_send.m_sGiftCount);
		
		Send(byteBuffer);
	}
	
	public void CheckUserReceiveState(string _strID, ReceiveShortCallback _callback = null)
	{
		CheckReceiveStateCallback = _callback;
		
		// This request sends the ID as length-prefixed text rather than a fixed-width field. For
		// example, "abc" gives a payload of 2 + 3 = 5.
		int length = _strID.Length;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = (uint)length + sizeof(ushort);
		_header.protocol = (ushort)PROTOCOL.REQ_FRIEND_RECEIVE_STATE;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		bw.Write((ushort)length);
		
		byte[] bytes = new byte[length];
		// The buffer is sized by character count, so the ID must be single-byte text. A multi-byte
		// character makes GetBytes overflow the array and throw.
		System.Text.Encoding.UTF8.GetBytes(_strID, 0, length, bytes, 0);
		bw.Write(bytes);
		
		Send(byteBuffer);
	}
	
	public void ReceiveGift(_GIFT_INFO[] _giftList)
	{
		GiftManager.Instance.SetGiftList(_giftList);
	}
	
	/// <summary>
	/// Receives the gift.
	/// </summary>
	/// <param name="_giftInfo">Gift info.</param>
	public void ReceiveItem(_GIFT_INFO _giftInfo, ReceiveCallback _callback)
	{
		ReceiveItemCallback = _callback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		// The payload has the fixed-width friend ID, type, count, then the gift date in a fixed
		// DATE_SIZE field. This identifies one specific gift.
		_header.size = (uint)(USER_ID_SIZE + sizeof(ushort) + sizeof(ushort) + DATE_SIZE);
		_header.protocol = (ushort)PROTOCOL.REQ_RECEIVE_GIFT;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		byte[] bytes = new byte[USER_ID_SIZE];
		System.Text.Encoding.UTF8.GetBytes(_giftInfo.m_strFriendID, 0, _giftInfo.m_strFriendID.Length, bytes, 0);
		bw.Write(bytes);
		
		bw.Write(_giftInfo.m_sGiftType);
		bw.Write(_giftInfo.m_sGiftNum);
		
		byte[] date = new byte[DATE_SIZE];
		System.Text.Encoding.UTF8.GetBytes(_giftInfo.m_strGiftDate, 0, _giftInfo.m_strGiftDate.Length, date, 0);
		bw.Write(date);
		
		Send(byteBuffer);
	}

	public void ReceiveItem(ushort _giftCount, ReceiveCallback _callback)
	{
		ReceiveAllCallback = _callback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		// This overload claims gifts in bulk. Its payload is only the 2-byte gift count, and it
		// uses a separate callback slot.
		_header.size = sizeof(ushort);
		_header.protocol = (ushort)PROTOCOL.REQ_RECEIVE_ALL;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		bw.Write(_giftCount);
		
		Send(byteBuffer);
	}
	#endregion

	#region Visit Card
	/// <summary>
	/// Visits the friend. REQUEST
	/// </summary>
	/// <returns>The friend.</returns>
	/// <param name="_friendID">Friend I.</param>
	/// <param name="_callback">Callback.</param>
	public void VisitFriendREQ(string _friendID, ReceiveUserCallback _callback = null)
	{
		GetVisitCallback = _callback;
		
		// The friend ID is recorded before sending, so FriendHangarInfo already knows whose data
		// the reply belongs to.
		FriendHangarInfo.Instance.SetUserID(_friendID);
		Debug.Log("Visit Friend : " + _friendID);
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = (uint)USER_ID_SIZE;
		_header.protocol = (ushort)PROTOCOL.REQ_FRIENDS_INFO;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		byte[] bytes = new byte[USER_ID_SIZE];
		System.Text.Encoding.UTF8.GetBytes(_friendID, 0, _friendID.Length, bytes, 0);
		bw.Write(bytes);
		
		Send(byteBuffer);
	}

	/// <summary>
	/// Visits the friend. : ANSWER
	/// </summary>
	/// <param name="_userInfo">User info.</param>
	public void VisitFriendACK(_USER_INFO _userInfo)
	{
		FriendHangarInfo.Instance.Initialize(_userInfo);
		// Initializes the hangar view with the received user data, and only then starts loading
		// the friends scene asynchronously.
		Application.LoadLevelAsync("Scene_Friends");
	}
	
	public void VisitFriendCount(ReceiveCallback _callback = null)
	{
		VisitCountCallback = _callback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = 0;
		_header.protocol = (ushort)PROTOCOL.REQ_CARD_VISIT_GET;
		
		// The size is 0, so this buffer length equals the usual size + IO_HEADER_SIZE +
		// PROTOCOL_HEADER.
		byte[] byteBuffer = new byte[PROTOCOL_HEADER + IO_HEADER_SIZE];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);


		Send(byteBuffer);
		Debug.Log("Sent Protocol : " + _header.protocol + ", " + (ushort)PROTOCOL.REQ_CARD_VISIT_GET);
	}
	
	/// <summary>
	/// Sets the friend visit flag.
	/// </summary>
	/// <returns>The friend.</returns>
	/// <param name="_friendID">Friend I.</param>
	/// <param name="_isVisit">If set to <c>true</c> _is visit.</param>
	/// <param name="_callback">Callback.</param>
	public void SetFriendVisitFlag(string _friendID, bool _isVisit, ReceiveCallback _callback = null)
	{
		SetVisitCallback = _callback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		_header.size = (uint)USER_ID_SIZE;
		// One payload layout serves two protocols, and the flag picks whether the visit mark is
		// set or cleared.
		if(_isVisit)
			_header.protocol = (ushort)PROTOCOL.REQ_CARD_VISIT_SET;
		else
			_header.protocol = (ushort)PROTOCOL.REQ_CARD_VISIT_OFF_SET;
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		byte[] bytes = new byte[USER_ID_SIZE];
		System.Text.Encoding.UTF8.GetBytes(_friendID, 0, _friendID.Length, bytes, 0);
		bw.Write(bytes);
		
		Send(byteBuffer);
	}
	#endregion
	
	/// <summary>
	/// Changes the character. 변신
	/// </summary>
	/// <param name="_curIndex">Current index.</param>
	public void ChangeCharacter(ushort _curIndex, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			ChangeCharCallback = _callback;
		
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			_header.size = sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_CUR_CHAR;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_curIndex);
			
			Send(byteBuffer);
		}
		else
		{
			// Offline, the change is applied locally and the callback runs synchronously, before
			// this method returns.
			SetLocalCurCharInfo(_curIndex);
			
			if(_callback != null)
			{
				_callback();
			}
		}
	}
	
	/// <summary>
	/// Buys the character.
	/// </summary>
	/// <param name="_curIndex">현재 장착</param>
	/// <param name="_buyIndex">구매할 캐릭</param>
	public void BuyCharacter (ushort _curIndex, ushort _buyIndex, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			BuyCharCallback = _callback;
		
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The payload is current index, bought index, encoded ruby and encoded gold: 2 + 2 + 2
			// + 4 = 10 bytes.
			_header.size = sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + sizeof(uint);
			_header.protocol = (ushort)PROTOCOL.REQ_CHAR_BUY;
		
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_curIndex);
			bw.Write(_buyIndex);
			// The wallet totals are sent XOR-encoded through the set* helpers.
			bw.Write(setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)));
			bw.Write(setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)));
			
			Send(byteBuffer);
		}
		else
		{
			SetLocalCurCharInfo(_curIndex);
			// Offline, the bought character is stored with a value of 1, and the user record is
			// saved after it.
			SetLocalCharacterInfo(_buyIndex, 1);
			SetLocalUserInfo();
			
			if(_callback != null)
			{
				_callback();
			}
		}
	}

	public void PayReceiptCheck(string receipt, ReceiveShortCallback _callback = null)
	{	
		// In the editor or a test build no receipt is sent, and the callback gets 1 immediately.
		if(!Application.isEditor && !isTest)
		{
			// This 2 is the size of the short length prefix written before the receipt bytes.
			const int IDSize = 2;
			
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(receipt);
			
			_receiptCallback = _callback;
			
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The size uses the actual UTF-8 byte count. For example, a 100-byte receipt gives 2 +
			// 100 = 102.
			_header.size = (uint)IDSize + (uint)bytes.Length;
			_header.protocol = (ushort)PROTOCOL.REQ_RECEIPT;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write((short)bytes.Length);
			
			bw.Write(bytes);
			
			Send(byteBuffer);
		}
		else
		{
			if(_callback != null)
			{
				_callback(1);
			}
		}
	}
	
	/// <summary>
	/// Sets the pay.
	/// </summary>
	/// <param name="m_sType">결제 루비 타입.</param>
	public void SetPayREQ(ushort m_sType, ushort m_sCount, PayCallback _callback = null)
	{
		if(isLogin)
		{
			_payCallback = _callback;
			
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The payload is type, count, ruby, gold and wing: 2 + 2 + 2 + 4 + 2 = 12 bytes.
			_header.size = sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_TYPE_PAYMENT;
		
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(m_sType);
			bw.Write(m_sCount);
			bw.Write(setRubyCount((ushort)CashManager.GameDiamond));
			bw.Write(setGoldCount((uint)CashManager.GameCoin));
			bw.Write(setWingCount((ushort)TicketCheck.getTicket));
			
			Send(byteBuffer);
		}
		else
		{
			// When not logged in this still sends a request, using REQ_TYPE_PAYMENT2. It adds the
			// OS code, version and a length-prefixed fixed ID ahead of the usual payment fields.
			_payCallback = _callback;
			
			// Add ID		
			string strID = "localUser";
			byte[] idBytes = Encoding.Default.GetBytes(strID);
			Debug.Log("ID Size : " + idBytes.Length);
			
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The ID is 9 bytes, so for example 2 + 2 + 2 + 9 + 2 + 2 + 2 + 4 + 2 = 27.
			_header.size = (uint)(sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + idBytes.Length
						 + sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(ushort));
			_header.protocol = (ushort)PROTOCOL.REQ_TYPE_PAYMENT2;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			

			bw.Write(GetOSCode());
			if(!isTest)
			{
				bw.Write(m_sVersion);
			}
			else
			{
				// Test builds send 30000 as the version, matching the value used in the connect
				// request.
				bw.Write((short)30000);
			}

			bw.Write((ushort)idBytes.Length);
			bw.Write(idBytes);
			
			bw.Write(m_sType);
			bw.Write(m_sCount);
			bw.Write(setRubyCount((ushort)CashManager.GameDiamond));
			bw.Write(setGoldCount((uint)CashManager.GameCoin));
			bw.Write(setWingCount((ushort)TicketCheck.getTicket));
			
			Send(byteBuffer);
		}
	}
	
	/// <summary>
	/// Sets the pay.
	/// </summary>
	/// <param name="m_sType">결제 루비 타입.</param>
	public void SetPayREQ(string _receipt, ushort m_sType, ushort m_sCount = 0, PayPackageCallback _callback = null)
	{
		_payPackageCallback = _callback;
		
		_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
		ushort receiptSize = (ushort)_receipt.Length;
		// The size always counts the full layout. For example, a 10-character receipt gives 2 + 10
		// + 2 + 2 + 2 + 4 + 2 = 24.
		_header.size = sizeof(ushort) + receiptSize + sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + sizeof(uint) + sizeof(ushort);
		// Types 2000 and above switch to REQ_NO_CODE_GIFT. Below that, REQ_RECEIPT_2 is used.
		if(m_sType >= 2000)
		{
			_header.protocol = (ushort)PROTOCOL.REQ_NO_CODE_GIFT;
		}
		else
		{
			_header.protocol = (ushort)PROTOCOL.REQ_RECEIPT_2;
		}
		
		byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
		MemoryStream ms = new MemoryStream(byteBuffer , true);		
		BinaryWriter bw = new BinaryWriter(ms);
			
		bw.Write(_header.size);
		bw.Write(_header.protocol);
		
		bw.Write(receiptSize);
		
		byte[] bytes = new byte[receiptSize];
		// The receipt length is its character count, so it must be single-byte text to fit the
		// array.
		System.Text.Encoding.UTF8.GetBytes(_receipt, 0, receiptSize, bytes, 0);
		bw.Write(bytes);
		
		bw.Write(m_sType);
		
		// For types of 2000 or more only the encoded ruby follows the type. The bytes reserved for
		// count, gold and wing stay zero in the buffer.
		if(m_sType >= 2000)
		{
			bw.Write(setRubyCount((ushort)CashManager.GameDiamond));
		}
		else
		{
			bw.Write(m_sCount);
			bw.Write(setRubyCount((ushort)CashManager.GameDiamond));
			bw.Write(setGoldCount((uint)CashManager.GameCoin));
			bw.Write(setWingCount((ushort)TicketCheck.getTicket));
		}
		
		Send(byteBuffer);
	}
	#region Equip Buy, Breake
	public void BuyItem(ushort[] items, ushort _sRuby, uint _nGold, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			BuyItemCallback = _callback;
		
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// Each item code takes 2 bytes, followed by ruby and gold. For example, 3 items gives
			// 6 + 2 + 4 = 12.
			_header.size = (uint)sizeof(ushort) * (uint)items.Length + (uint)sizeof(ushort) + (uint)sizeof(uint);
			_header.protocol = (ushort)PROTOCOL.REQ_ITEM_SHOP_BUY_ALL;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			for(int i = 0; i < items.Length; i++)
			{
				bw.Write(items[i]);
			}
			
			bw.Write(setRubyCount(_sRuby));
			bw.Write(setGoldCount(_nGold));
			
			Send(byteBuffer);
		}
		else
		{
			// Offline, the items are stored and the callback runs before the user record is saved.
			SetLocalAllItemInfo(items);
			
			if(_callback != null)
			{
				_callback();
			}
			
			SetLocalUserInfo();
		}
	}
	
	public void BreakEquip(ushort _sEnchant, ushort _nType, string _partsID)
	{
		if(isLogin)
		{
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			// The layout is type, parts length, parts text, then the enchant value. For example,
			// parts "p1" gives 2 + 2 + 2 + 2 = 8.
			_header.size = sizeof(ushort) + sizeof(ushort) + sizeof(ushort) + (uint)partsSize;
			_header.protocol = (ushort)PROTOCOL.REQ_EQUIP_BREAK;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write(_header.size);
			bw.Write(_header.protocol);
			bw.Write(_nType);
			bw.Write(partsSize);
	
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);
			
			// The enchant value comes last, after the variable-length parts ID.
			bw.Write(_sEnchant);
			
			Send(byteBuffer);
		}
		else
		{
			SetLocalUserInfo();
			SetLocalEquipInfo();
		}
	}


	public void BuyEquipment(ushort _sRuby, uint _nGold, ushort _nType, string _partsID)
	{
		Debug.LogError("Ruby : " + _sRuby + ", Gold : " + _nGold + ", Type : " + _nType + ", partsID : " + _partsID);
		if(isLogin)
		{
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			_header.size = sizeof(ushort) + sizeof(uint) + sizeof(ushort) + sizeof(ushort) + (uint)partsSize;
			_header.protocol = (ushort)PROTOCOL.REQ_TOKEN_BUY;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			// Ruby and gold are written as passed, not through setRubyCount or setGoldCount.
			bw.Write(_sRuby);
			bw.Write(_nGold);
			
			bw.Write(_nType);
			bw.Write(partsSize);
			
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);
			Send(byteBuffer);
		}
		else
		{
			SetLocalUserInfo();
			SetLocalEquipInfo();
		}
	}

	/// <summary>
	/// This overload buys by item code instead of by part ID: 2 + 4 + 2 = 8 bytes.
	/// </summary>
	public void BuyEquipment(ushort _sRuby, uint _nGold, ushort _sItemCode)
	{
		Debug.LogError("Ruby : " + _sRuby + ", Gold : " + _nGold + ", ItemCode : " + _sItemCode);
		if(isLogin)
		{
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			_header.size = sizeof(ushort) + sizeof(uint) + sizeof(ushort);

			_header.protocol = (ushort)PROTOCOL.REQ_EQUIP_ITEM_BUY;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_sRuby);
			bw.Write(_nGold);
			
			bw.Write(_sItemCode);
			

			Send(byteBuffer);
		}
		else
		{
			SetLocalUserInfo();
			SetLocalEquipInfo();
		}
	}
	#endregion
	
	#region EnchantEquip
	public void EnchantEquipment(ushort _nType, string _partsID, string _invenIDs, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			SetEquipEnchantCallback = _callback;
		
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			ushort inventSize = (ushort)_invenIDs.Length;
			// The size is 10 plus the two text lengths. For example, parts "ab" and inventory
			// "cd;ef" give 10 + 2 + 5 = 17.
			_header.size = sizeof(ushort) + sizeof(ushort) + partsSize + sizeof(ushort) + inventSize + sizeof(ushort) + sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_EQUIP_ENCHANT;

			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			
			Debug.Log("Size : " + byteBuffer.Length + ", data : " + (partsSize + inventSize) + ", header : " + _header.size);
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_nType);
			bw.Write(partsSize);
			
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);
			
			bw.Write(inventSize);
			byte[] byte2 = new byte[inventSize];
			System.Text.Encoding.UTF8.GetBytes(_invenIDs, 0, inventSize, byte2, 0);
			bw.Write(byte2);
			
			// The enchant total from CashManager is written as is, after the two length-prefixed
			// strings.
			bw.Write(CashManager.GameEnchant);
			
			Debug.Log("Size : " + ms.Capacity);
			Send(byteBuffer);
		}
		else
		{
			SetLocalUserInfo();
			
			if(_callback != null)
			{
				_callback();
			}
			
			SetLocalEquipInfo();
		}
	}

	public void SetEquipColor(ushort _nType, string _partsID, string _invenIDs, int _cost, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			SetEquipColorCallback = _callback;
		
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			ushort inventSize =  (ushort)_invenIDs.Length;
			_header.size = sizeof(ushort) + sizeof(ushort) + partsSize + sizeof(ushort) + inventSize + sizeof(ushort) + sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_EQUIP_COLOR;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			
			Debug.Log("Size : " + byteBuffer.Length + ", data : " + (partsSize + inventSize) + ", header : " + _header.size);
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_nType);
			bw.Write(partsSize);
			
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);
			
			bw.Write(inventSize);
			byte[] byte2 = new byte[inventSize];
			System.Text.Encoding.UTF8.GetBytes(_invenIDs, 0, inventSize, byte2, 0);
			bw.Write(byte2);
			
			// The ruby field carries the balance after subtracting _cost, cast to ushort and then
			// encoded.
			bw.Write(setRubyCount((ushort)(CashManager.GameDiamond - _cost)));			
			Debug.Log("Size : " + ms.Capacity);
			Send(byteBuffer);
		}
		else
		{
			SetLocalEquipInfo();
			
			if(_callback != null)
			{
				_callback();
			}
			
			SetLocalUserInfo();
		}
		
	}

	#endregion
	
	#region Lottery
	public void LotteryEquipment(ushort[] _cardCount, ushort _nType, string _partsID)
	{
		if(isLogin)
		{
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			// Card counts are written first, 2 bytes each, then type, parts length and parts text.
			_header.size = (uint)sizeof(ushort) * (uint)_cardCount.Length + (uint)sizeof(ushort) + (uint)sizeof(ushort) + (uint)partsSize;
			_header.protocol = (ushort)PROTOCOL.REQ_EQUIP_CARD;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			for(int i = 0; i < _cardCount.Length; i++)
			{
				bw.Write(_cardCount[i]);
			}
			
			bw.Write(_nType);
			bw.Write(partsSize);
			
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);
			
			Send(byteBuffer);
		}
		else
		{
			Debug.Log("Lottery1");
			SetLocalEquipInfo();
			
			SetLocalCardInfo();
		}
	}
	
	
	public void LotteryEquipment(ushort[] _cardCount, ushort _sItemCode)
	{
		if(isLogin)
		{
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			// The token version sends only the card counts and one item code. For example, 4
			// counts gives 8 + 2 = 10.
			_header.size = sizeof(ushort) * (uint)_cardCount.Length + sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_TOKEN_GACHA;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
			
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			for(int i = 0; i < _cardCount.Length; i++)
			{
				bw.Write(_cardCount[i]);
			}
			
			bw.Write(_sItemCode);
			
			Send(byteBuffer);
		}
		else
		{
			Debug.Log("Lottery2");
			SetLocalEquipInfo();
			
			SetLocalCardInfo();
		}
	}
	#endregion
	
	/// <summary>
	/// Sets the all parts info. <Current, Inven_Body, Inven_Wings>
	/// </summary>
	/// <param name="_strParts">String parts.</param>
	public void SetAllPartsInfo(string[] _strBodies, string[] _strWings, string[] _strOption, CallbackSetParts _callback = null)
	{
		// Starts the coroutine below, so the caller returns at once and learns of completion only
		// through _callback.
		StartCoroutine(SetPartsInfo(_strBodies, _strWings, _strOption, _callback));
	}
	
	public IEnumerator SetPartsInfo(string[] _strBodies, string[] _strWings, string[] _strOption, CallbackSetParts _callback = null)
	{
		// Index 1 of each array holds the inventory and index 0 the equipped set, so every array
		// needs at least two entries.
		MyDebug("Send All Inven ->\nBody : " + _strBodies[1] + "\nWing : " + _strWings[1] + "\nOption : " + _strOption[1]);
		SetPartsInven(_strBodies[1], _strWings[1], _strOption[1]);
		
		// Waits for _isSendParts to turn true, then clears it so the next wait cannot pass on the
		// old value.
		while(_isSendParts == false)
		{
			yield return null;
		}
		_isSendParts = false;



		MyDebug("Send Current Inven ->\nBody : " + _strBodies[0] + "\nWing : " + _strWings[0] + "\nOption : " + _strOption[0]);
		
		// The current parts are sent only after the inventory step has finished, keeping the two
		// requests in order.
		SetCurrentParts(_strBodies[0], _strWings[0], _strOption[0]);
		while(_isSendParts == false)
		{
			yield return null;
		}
		_isSendParts = false;
		
		if(_callback != null)
		{
			_callback();
		}
		
		yield return null;
	}
	
	
	/// <summary>
	/// Sets the parts info.
	/// </summary>
	/// <param name="_partsID">Parts ID.</param>
	/// <param name="_sType">S type.</param>
	public void SetPartsInfo(ushort _sType, string _partsID, string _invenIDs, ReceiveCallback _callback = null)
	{
		if(isLogin)
		{
			SetPartsInfoCallback = _callback;
			
			_PROTOCOL_HEADER _header = new _PROTOCOL_HEADER();
			ushort partsSize = (ushort)_partsID.Length;
			ushort invenSize = (ushort)_invenIDs.Length;
			Debug.LogWarning("Set parts type" + _sType + ", InvenSize : " + invenSize + ", _partsID : " + _partsID + "\n_invenIDs : " + _invenIDs);
			// The layout is type, then the parts ID and inventory IDs, each as a 2-byte length
			// followed by its text.
			_header.size = sizeof(ushort) + sizeof(ushort) + partsSize + sizeof(ushort) + invenSize + sizeof(ushort);
			_header.protocol = (ushort)PROTOCOL.REQ_CUR_EQUIP;
			
			byte[] byteBuffer = new byte[_header.size + IO_HEADER_SIZE + PROTOCOL_HEADER];
			MemoryStream ms = new MemoryStream(byteBuffer , true);		
			BinaryWriter bw = new BinaryWriter(ms);
				
			bw.Write(_header.size);
			bw.Write(_header.protocol);
			
			bw.Write(_sType);
			bw.Write(partsSize);
			byte[] bytes = new byte[partsSize];
			System.Text.Encoding.UTF8.GetBytes(_partsID, 0, partsSize, bytes, 0);
			bw.Write(bytes);

			bw.Write(invenSize);
			byte[] b = new byte[invenSize];
			System.Text.Encoding.UTF8.GetBytes(_invenIDs, 0, invenSize, b, 0);
			bw.Write(b);
			
			Send(byteBuffer);
		}
		else
		{
			// Offline, the equipment is saved locally and the callback runs synchronously.
			SetLocalEquipInfo();
			
			if(_callback != null)
			{
				_callback();
			}
		}
	}
}
