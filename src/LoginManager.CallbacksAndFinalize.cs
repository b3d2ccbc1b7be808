/*
 * Copies the server's login acknowledgment (_connectACK) into the game's managers and local
 * storage once login is accepted, and declares the callback delegate types and the language enum
 * shared by LoginManager's parts. OnFinalize is a Unity coroutine that works in stages. It first
 * applies daily resets and the notice and event data, then waits for isGetData before filling
 * character, currency, item, inventory, map, ticket, friend, gift and mission state. It then syncs
 * the profile, ranking and invite list. Each network step starts a request and polls a local or
 * member flag with yield return null until its callback sets it; coupon and banner info are
 * fetched last, even when _connectACK is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data;

public partial class LoginManager : MonoBehaviour
{
	#region 기본 설정

	public delegate void AttendDayCallback(ushort _sDaily, string _strDate);

	/// <summary>
	/// Only Korean is pinned to 0, and every later name takes the next value in declaration order,
	/// so inserting or reordering names shifts the numbers of all that follow.
	/// </summary>
	public enum Language
	{
		Korean = 0,
		English,
		Japanese,
		ChineseCN,
		ChineseTW,
		Portuguese,
		French,
		Italian,
		Spain,
		Russian,
		German,
		Indonesian
	}
	#endregion
	public delegate void ReceiveFriendReqCallback(List<_FRIENDSHIP_INFO> _info);
	public delegate void ReceiveFriendReqCallback2(List<_FRIENDSHIP_INFO_2> _info);
	public delegate void ReceiveGTCallback(List<_GAME_GT_INFO> _info);
	public delegate void ReceiveGameFriendCallback(List<FriendInfo> _info);
	/// <summary>
	/// Takes any number of ints via params, so a caller may pass none, one or several flags.
	/// </summary>
	public delegate void ReceiveInt(params int[] _flag);
	public delegate void ReceiveIntCallback(int value);
	public delegate void ReceiveUserCallback(_USER_INFO _info);
	public delegate void ReceiveBoolean(bool _flag);
	public delegate void ReceiveShortCallback(short _sInfo);
	public delegate void ReceiveCallback();
	public delegate void ReceiveString(string _strInfo);
	public delegate void AttendResult(ushort _sDaily, ushort _sRuby, ushort _sRewardType, uint _nCount);
	public delegate void CallbackSetParts();
	public delegate void PayCallback(bool _isFirst);
	public delegate void PayPackageCallback(bool _isFirst, int[] cards);
	public delegate void ReceiveCouponItems(short resultCode, _COUPON_ITEM[] items);

	/// <summary>
	/// Each wait below is a frame-by-frame poll with no timeout, so the coroutine stays suspended
	/// at any stage whose flag or callback never arrives.
	/// </summary>
	private IEnumerator OnFinalize()
	{
		if(_connectACK != null)
		{
			MyDebug("Initialize My Data");
			// 첫 로그인 체크
			isDaily = _connectACK.m_sFirstGameofDay == 1;

			// isDaily is true only when m_sFirstGameofDay is exactly 1; it then drops the "Free
			// Ruby2" key and zeroes the three per-day game counters.
			if (isDaily)
			{
				PlayerPrefs.DeleteKey("Free Ruby2");
				PlayerPrefs.Save();
				PlayerPrefs.SetInt("checkDailyFlag", 1);
				PlayerPrefs.SetInt("GameCountForAD", 0);
				PlayerPrefs.Save();
				PlayerPrefs.SetInt("GameCountForWAD", 0);
				PlayerPrefs.Save();
				PlayerPrefs.SetInt("GameCountForRAD", 0);
				PlayerPrefs.Save();
			}

			// 공지를 읽었는지 체크
			MyNotice.g_strContents = _connectACK.m_strLogContents;
			MyNotice.g_nNumber = _connectACK.m_sLogNum;

			// 첫 로그인 시 보상 정보 가져오기
			MyEvent.g_EventInfo = _connectACK.m_arrEvent;

			// 로그인 승인 후 데이터 받기
			while (!isGetData)
			{
				// The rest of the transfer does not start until isGetData has been set elsewhere.
				yield return null;
			}

			// 프로모션 구매
			if (m_Promotions != null && m_Promotions.Count > 0)
				m_Promotions[0].isAvailible = _connectACK.m_bCrossUser;

			// 캐릭터 정보 가져오기
			if (MyCharacterManager.Instance != null)
			{
				MyCharacterManager.Instance.m_nID = _connectACK.m_sCurCharacter;
				// The six character slots map to m_sCharacterEXP indexes 0 to 5; a slot with 0 EXP
				// is left as it was, while any positive EXP marks it purchased.
				for (int i = 0; i < 6; i++)
				{
					if (_connectACK.m_sCharacterEXP[i] > 0)
					{
						Debug.LogWarning("Character EXP : " + _connectACK.m_sCharacterEXP[i]);
						MyCharacterManager.Instance.m_Characters[i]._Purchase = true;
						MyCharacterManager.Instance.m_Characters[i]._exp = _connectACK.m_sCharacterEXP[i];
					}
				}
				// Called after all slot EXP values are written, so levels are worked out from the
				// server values.
				MyCharacterManager.Instance.CheckLevel();
				MyCharacterManager.Instance.m_recordInfo._nEnemyKill = (int)_connectACK.m_sKillCount;
				MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo = _connectACK.m_sStoneCount;
				MyCharacterManager.Instance.m_recordInfo._nTotalHighScore = (int)_connectACK.m_nMaxScore;
				MyCharacterManager.Instance.m_recordInfo._nGetTreasure = _connectACK.m_sTDiceCount;
				MyCharacterManager.Instance.m_recordInfo._nCrashCount = _connectACK.m_sTDeathCount;
				MyCharacterManager.Instance.m_recordInfo._nGetMagnetItem = _connectACK.m_sTMagnetCount;
				MyCharacterManager.Instance.m_recordInfo._nGetNitroItem = _connectACK.m_sTNitroCount;
				MyCharacterManager.Instance.m_recordInfo._nGetLaserItem = _connectACK.m_sTLaserCount;
				MyCharacterManager.Instance.m_recordInfo._nBossTotalCount = _connectACK.m_sTBossCount;
				MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill = _connectACK.m_sTSkillCount;
				MyCharacterManager.Instance.m_recordInfo._nHighDistance = (int)_connectACK.m_nTotalDistance;
				MyCharacterManager.Instance.m_recordInfo._nPlayCount = (int)_connectACK.m_nTotalGameCount;
			}

			// 재화 정보 가져오기
			if (CashManager.Instance != null)
			{
				// Gold and ruby pass through getGoldCount and getRubyCount before the cast to int;
				// the other currencies are copied directly.
				CashManager.GameCoin = (int)getGoldCount(_connectACK.m_nGoldCount);
				CashManager.GameDiamond = (int)getRubyCount(_connectACK.m_sRubyCount);
				CashManager.GameEnchant = (int)_connectACK.m_sBoxCount;
				// m_sCardCount is read at fixed positions 0 to 7: the four plain card kinds first,
				// then the four "A" kinds in the same order.
				CashManager.RandomCard = _connectACK.m_sCardCount[0];
				CashManager.BodyCard = _connectACK.m_sCardCount[1];
				CashManager.WingCard = _connectACK.m_sCardCount[2];
				CashManager.OptionCard = _connectACK.m_sCardCount[3];
				CashManager.RandomCardA = _connectACK.m_sCardCount[4];
				CashManager.BodyCardA = _connectACK.m_sCardCount[5];
				CashManager.WingCardA = _connectACK.m_sCardCount[6];
				CashManager.OptionCardA = _connectACK.m_sCardCount[7];
			}

			// 오브젝트(보너스 코인) 정보 가져오기
			BonusManager.BonusCount = (int)_connectACK.m_sDiceCount;

			// 아이템 갯수 가져오기
			if (ItemManager.Instance != null)
			{
				// Copies one count per item slot and skips server entries past the local item
				// array, so 10 server counts with 8 local items drops the last two.
				for (int i = 0; i < _connectACK.m_sItemCount.Length; i++)
				{
					if (i < ItemManager.Instance.items.Length)
					{
						ItemManager.Instance.items[i].value = (int)_connectACK.m_sItemCount[i];
					}
				}
			}

			// isFirst is only ever set to true here, never back to false, whenever either the body
			// size or the wing size is below 2.
			if (_connectACK.m_sCurBodySize < 2 || _connectACK.m_sCurWingSize < 2)
			{
				isFirst = true;
			}

			// 장착 중인 아이템, 인벤토리 정보 가져오기
			if (DataManager.Instance != null)
			{
				DataManager.Instance.GetHangar(_connectACK.m_nCargo);
				DataManager.Instance.SetInvenCount(_connectACK.m_sInvenSlotNum);
				DataManager.Instance.SetCurrentEquip(_connectACK.m_strCurBodyID, _connectACK.m_strCurWingID, _connectACK.m_strCurOptionID, _connectACK.m_strCurSpecialID);
				DataManager.Instance.LoadInven(_connectACK.m_strBodyInvenList, _connectACK.m_strWingInvenList, _connectACK.m_strOptionInvenList, _connectACK.m_strSpecialInvenList);
			}

			// 맵 정보 가져오기
			if (MapManager.Instance != null)
			{
				// The server's current map is used only when LoadMapInfo returns false, and it is
				// clamped to the last index; with 5 maps and m_sCurMap 7, the selection becomes 4.
				if (!MapManager.LoadMapInfo())
				{
					if (_connectACK.m_sCurMap < MapManager.Instance.m_Maps.Count)
					{
						MapManager.Instance.m_nSelectedMapId = _connectACK.m_sCurMap;
					}
					else
					{
						MapManager.Instance.m_nSelectedMapId = MapManager.Instance.m_Maps.Count - 1;
					}
				}

				// The loop runs over the local map count, so m_sMapInfo must have at least that
				// many entries. Status 0 means closed, 1 means open, and 2 or more means open with
				// the boss cleared.
				for (int i = 0; i < MapManager.Instance.m_Maps.Count; i++)
				{
					if (_connectACK.m_sMapInfo[i].m_sOpenStatus < 2)
					{
						MapManager.Instance.m_Maps[i]._bOpen = _connectACK.m_sMapInfo[i].m_sOpenStatus == 1 ? true : false;
						MapManager.Instance.m_Maps[i]._bBossClear = false;
					}
					else
					{
						MapManager.Instance.m_Maps[i]._bOpen = true;
						MapManager.Instance.m_Maps[i]._bBossClear = true;
					}
				}

				for (int i = 0; i < MapManager.Instance.m_SpecialMaps.Count; i++)
				{
					// m_sShootingMapInfo is also indexed by the local special-map count.
					MapManager.Instance.m_SpecialMaps[i].PlayCount = _connectACK.m_sShootingMapInfo[i].m_sCount;
				}
			}

			// 티켓 수 가져오기
			TicketCheck.getTicket = (int)getWingCount(_connectACK.m_sWingCount);
			// Unlike the ticket count, the charging time is copied without a helper conversion.
			TicketCheck.g_nSecond = (int)_connectACK.m_sChargingTime;

			// 친구 정보 리스트 가져오기
			LoadFriendInfo(_connectACK.m_arrFriendInfo);

			// 로그인 후 local 데이터 파일에 저장해줌
			SaveFriendList(_connectACK.m_arrFriendInfo);

			// 선물 받기
			if (_connectACK.m_sGiftCount > 0)

			{
				// Gifts are handed over only when the server reports at least one.
				ReceiveGift(_connectACK.m_arrGiftInfo);
			}

			// 미션 정보 가져오기
			if (MissionManager.Instance != null)
			{
				MissionManager.Instance.SetTotalMissionInfo(_connectACK.m_szMission);

				if (MissionManager.Instance._DailyManager != null)
				{
					MissionManager.Instance._DailyManager.PlayCount = (int)_connectACK.m_nGameCnt;
					MissionManager.Instance._DailyManager.SendWing = _connectACK.m_sDayWingSentCnt;
					MissionManager.Instance._DailyManager.GiftBox = _connectACK.m_sDayCargoVisitCnt;
					MissionManager.Instance._DailyManager.Distance = _connectACK.m_nDistance;
					MissionManager.Instance._DailyManager.Meteo = _connectACK.m_sMeteo;
					MissionManager.Instance._DailyManager.Enemy = _connectACK.m_sEnemy;
					MissionManager.Instance._DailyManager.Boss = _connectACK.m_sBoss;
					MissionManager.Instance._DailyManager.Enchant = _connectACK.m_sEnchant;
					MissionManager.Instance._DailyManager.Combo = _connectACK.m_sCombo;
					MissionManager.Instance._DailyManager.Dice = _connectACK.m_sDice;

					Debug.LogWarning("Daily Mission Data (Short)->"+ _connectACK.m_sDayMissionStatus);
					// The daily mission status is split into bytes with BitConverter in the
					// machine's byte order; the log after it reads the first two bytes back as a
					// 16-bit value.
					byte[] tempConvert = BitConverter.GetBytes(_connectACK.m_sDayMissionStatus);
					MissionManager.Instance._DailyManager.MissionUpdate(tempConvert);
					Debug.LogWarning("Daily Mission Data (Byte) ->" + BitConverter.ToInt16(tempConvert, 0));
				}

				// The day's and week's counts: the missions reached are done and rewarded.
				MissionManager.Instance.m_nDayPlayCount = (int)_connectACK.m_nGameCnt;
				MissionManager.Instance.m_nWeekPlayCount = (int)_connectACK.m_nWGameCnt;
				MissionManager.Instance.m_nDaySendWing = _connectACK.m_sDayWingSentCnt;
				MissionManager.Instance.m_nWeekSendWing = _connectACK.m_sWeekWingSentCnt;
				MissionManager.Instance.m_nDayVisitFriend = _connectACK.m_sDayCargoVisitCnt;
				MissionManager.Instance.m_nWeekVisitFirend = _connectACK.m_sWeekCargoVisitCnt;
				MissionManager.Instance.m_nWeekKillEnemy = (int)_connectACK.m_nWeekKillCnt;
				// Runs after every day and week counter above has been written.
				MissionManager.Instance.DailyMissionUpdate();
			}


			// 프로필 정보 가져오기
			bool flag = false;
			ProfileData profileData = LoadProfile();

			// A full profile is sent when the server has none or no local copy loads. Nickname and
			// thumbnail come from the current login, and _bShow defaults to true.
			if (!_connectACK.m_bProfile || profileData == null)
			{
				ProfileData profile = new ProfileData(null);
				profile._strThumbnail = SetProfileURL(m_strMyProfileURL);
				profile._strNickName = m_strMyNickName;
				profile._bShow = true;

				// ok, full profile need to be created
				setProfile(profile.GetStringALL(), delegate {
					flag = true;
					Debug.Log("Set Profile Callback 1 -> " + _connectACK.m_bProfile + ", " + (profileData != null ? "True" : "False"));
					SaveProfile(profile);
				});

			}
			else
			{
				// Keeps the locally saved show setting and refreshes the nickname and thumbnail.
				// Only the fields that differ from the saved profile are sent.
				ProfileData profile = new ProfileData(null);
				profile._bShow = profileData._bShow;
				profile._strThumbnail = SetProfileURL(m_strMyProfileURL);
				profile._strNickName = m_strMyNickName;

				// Generate data
				string _Data = profile.GetChangeData(profileData);

				if (!string.IsNullOrEmpty(_Data))
				{
					// recovery profile (only replacement of change data)
					setProfile(
						_Data,
						() =>
						{
							flag = true;
							Debug.Log("Set Profile Callback 2 -> " + _connectACK.m_bProfile + ", " + (profileData != null ? "True" : "False"));
							SaveProfile(profile);
						});
				}
				else
				{
					// With nothing changed, no request is made and the wait below ends at once.
					flag = true;
					Debug.Log("Set Profile Callback 3 ->  _Data is null.");
				}
			}

			// Holds the rank and invite steps back until the profile is saved or found unchanged.
			while (!flag)
			{
				yield return null;
			}

			// ----------------------------------------------------전체 랭킹 부분----------------------------------------------------
			if (_connectACK.m_nTotalRankMainNum != -1)
			{
				// LoadRank gives -1 when no ranking number is stored locally.
				int nSavedMainNum = LoadRank();
				bool rankAllDone = false;

				// The full ranking is fetched on the day's first login, when nothing is saved, or
				// when the server's main number moved. Otherwise only the part after the saved
				// main and FriendManager's sub number is requested.
				if (_connectACK.m_sFirstGameofDay == 1 || nSavedMainNum == -1 || nSavedMainNum != _connectACK.m_nTotalRankMainNum)
				{
					GetTotalRankAll(delegate {
						SaveRank();
						rankAllDone = true;
					});
				}
				else
				{
					LoginManager.Instance.GetTotalRankPart(nSavedMainNum, FriendManager.Instance.m_sTotalRankSubNum,
						delegate {
							SaveRank();
							rankAllDone = true;
						});
				}

				while (!rankAllDone)
				{
					yield return null;
				}

				// ----------------------------------------------------내 전체 랭킹 부분---------------------------------------------------
				if (_connectACK.m_sFirstGameofDay == 1 || nSavedMainNum != _connectACK.m_nTotalRankMainNum)
				{
					bool rankMyTotalDone = false;
					GetMyTotalRank(delegate { rankMyTotalDone = true; });

					while (!rankMyTotalDone)
					{
						yield return null;
					}
				}

			}
			m_InviteList = LoadInviteList();

			// The invite list is requested again when no local list loads or the local invite
			// count differs from the server's.
			if (m_InviteList == null || InviteManager.m_nInviteCount != _connectACK.m_sInviteCount)
			{
				//초대 수가 다르면
				Debug.Log("Load Invite List ? -> " + (m_InviteList == null ? "false" : "true"));
				Debug.Log("Local Invite Count : "+ InviteManager.m_nInviteCount +", Server Invite Count : "+_connectACK.m_sInviteCount);
				GetInviteListREQ(GetInviteResult);
				Debug.Log("cccc");
				while (!_isGetInvite)
				{
					yield return null;
				}
				// The flag is cleared after use so a later invite request can wait on it again.
				_isGetInvite = false;
				Debug.Log("aaaa");
				// isGetData is checked again here in case the invite request has changed it.
				while (!isGetData)
				{
					yield return null;
				} 
				Debug.Log("bbbbb");
			}
			else
			{
				// Uses the cached list when counts match, with no server call.
				GetInviteList(m_InviteList);
			}
		}

		// 첫 프로모션 쿠폰 정보 가져오기
		if (!isCouponEvent) GetCouponEvent();
		while (!isCouponEvent)
		{
			yield return null;
		}

		// Any stored banner setting is removed here, so the HasKey check below sees no key.
		if (PlayerPrefs.HasKey("isShowBanner"))
		{
			PlayerPrefs.DeleteKey("isShowBanner");
			PlayerPrefs.Save();
		}

		if (!PlayerPrefs.HasKey("isShowBanner"))
		{
			// 배너 표시 여부
			bool b = false;
			// Stores the server's answer both in isShowBanner and in PlayerPrefs as 1 or 0, then
			// releases the wait.
			GetBannerInfo(delegate (bool _isShow)
			{
				b = true;
				isShowBanner = _isShow;
				Debug.LogError("isShowBanner: " + isShowBanner);

				PlayerPrefs.SetInt("isShowBanner", _isShow ? 1 : 0);
				PlayerPrefs.Save();
			}
			);

			while (!b)
			{
				yield return null;
			}
		}
		else
		{
			isShowBanner = PlayerPrefs.GetInt("isShowBanner") == 1 ? true : false;
			Debug.LogError(string.Format("Show Banner : {0}, Saved : {1}", isShowBanner, PlayerPrefs.GetInt("isShowBanner")));
		}
	}
}
