/*
 * Shows one gift in a scrolling gift list and runs the claim for that gift. Init gets the shared
 * gift list and the owning GiftList through the callback set in OnEnable. It binds the entry at
 * Index and calls InitInfo to fill the title, description, button label, date and button sprite. A
 * claim runs from ReceiveItem through the ReceiveItems coroutine into ReceiveItemCallback, which
 * applies the reward locally and then lets LoginManager.ReceiveItem finish. That finish clears the
 * flags and removes the entry from the shared list and the row. The static isReceive is shared by
 * every row, while each row polls its own isProccess.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftListItem : MyInfiniteItem {
	public UILabel m_uiTitle;
	public UILabel m_uiDecription;
	public UILabel m_uiButtonText;
	public UILabel m_uiDate;
	public UISprite m_uiBackground;
	public Color m_colorBackground;
	/// <summary>
	/// Localization key whose text is formatted with the sender's display name as {0}.
	/// </summary>
	public string m_strTitleType;
	/// <summary>
	/// Localization key formatted with the gift name as {0} and the gift count as {1}; gift types
	/// 1014 to 1021 use m_strDescriptionType2 instead, which receives only the name.
	/// </summary>
	public string m_strDescriptionType;
	public string m_strDescriptionType2;
	/// <summary>
	/// Localization key formatted with the six two-character date parts from GetDate; when it is
	/// empty, a fixed "20{0}/{1}/{2} {3}:{4}:{5}" pattern is used instead.
	/// </summary>
	public string m_strDateType;
	public string m_strAdminTitle = "Admin";
	public string m_strUnknownName = "Unknown User";
	public string m_strWrongGift = "Wrong Gift";
	/// <summary>
	/// Indexed by type - 1 for gift types 1 to 9 and by type - 1001 for types above 1000, so types
	/// 3 and 1003 both read element 2; m_strGiftSpriteNames is indexed the same way.
	/// </summary>
	public string[] m_strGiftNames;
	public string[] m_strGiftSpriteNames;
	/// <summary>
	/// Indexed by the buttonIndex that InitInfo derives from the gift type; the shown mapping
	/// yields only 1 to 5, so element 0 is never read here.
	/// </summary>
	public string[] m_strButtonNames;
	/// <summary>
	/// Indexed by the number in the second ';'-separated field of an admin sender ID, which selects
	/// the title key and background colour for that sender.
	/// </summary>
	public AdminInfo[] _adminInfo;
	public UITexture m_uiTexture;
	public UISprite m_uiButtonSprite;
	public Texture m_texDefaultFace;
	public Texture m_texAdminFace;

	private GiftList _giftList;
	private _GIFT_INFO m_GiftInfo;
	/// <summary>
	/// The shared gift list received through Init; it is kept once set, and successful claims
	/// remove entries from it.
	/// </summary>
	private List<_GIFT_INFO> mList;
	/// <summary>
	/// Set by ReceiveItemCallback when a claim starts and cleared by the completion callbacks;
	/// ReceiveItems polls it to wait for asynchronous steps.
	/// </summary>
	private bool isProccess = false;
	/// <summary>
	/// Static, so it is shared by every row; ReceiveItem refuses to start a claim while it is set.
	/// </summary>
	public static bool isReceive = false;

	void OnEnable() {
		// Stores Init as the inherited _changeItem callback; it is reassigned on every enable.
		_changeItem = new SetCallback (Init);
	}
		
	/// <summary>
	/// Returns the gift currently bound to this row, or null before Init has found an entry at
	/// Index.
	/// </summary>
	public _GIFT_INFO getItemInfo {
		get { return m_GiftInfo; }
	}
	

	/// <summary>
	/// Expects _object[0] to be the gift list and _object[1] to be the owning GiftList. Each is
	/// taken only while the row has none yet, so later calls can pass an empty array just to rebind
	/// after Index changes.
	/// </summary>
	public void Init(params object[] _object) {
		if(_object != null && _object.Length > 0) {
			if(mList == null || mList.Count < 1) {
				mList = (List<_GIFT_INFO>)_object[0];
			}
			if(_giftList == null && _object.Length > 1) {
				_giftList = (GiftList)_object[1];
			}
		}
		// When Index is out of range, for example Index 5 with three gifts, the previous gift and
		// its display stay as they were.
		if(mList != null && mList.Count > Index) {
			m_GiftInfo = mList[Index];
			InitInfo();
		}
	}

	public void InitInfo() {
		if(m_GiftInfo != null) {
			// Stops a profile download started for a previously bound gift, so that a late
			// download cannot replace the face shown for the new one.
			StopCoroutine("GetPicture");

			// 타이틀
			if(m_uiTitle != null) {
				string title = string.Empty;
				Debug.Log("Sender Id : " + m_GiftInfo.m_strFriendID);
				if(FriendManager.Instance != null) {
					// A friend matches when the sender ID contains that friend's ID as a
					// substring, and the first match in list order is used.
					FriendInfo friend = FriendManager.Instance.m_listFriends.Find(delegate(FriendInfo a) {
						return m_GiftInfo.m_strFriendID.Contains(a._strID);
					});
					if(friend != null) {
						title = string.Format(Localization.instance.Get(m_strTitleType), friend._strName);

						// 프로필 사진 갱신
						StopCoroutine("GetPicture");
						if(m_uiBackground != null) m_uiBackground.color = m_colorBackground;
						if(m_uiTexture != null) {
							// Reuses a cached profile texture if there is one; otherwise
							// GetPicture downloads it and caches it on the FriendInfo, so later
							// rows for the same friend skip the download.
							if(friend._texProfile != null) {
								m_uiTexture.mainTexture = friend._texProfile;
							}
							else {
								StartCoroutine("GetPicture", friend);
							}
						}
					}
					else {
						Debug.LogWarning("Not Friend : " + m_GiftInfo.m_strFriendID);
						// A sender who is not a friend counts as an administrator when the ID
						// contains "admin" in any letter case.
						if(m_GiftInfo.m_strFriendID.ToLower().Contains("admin")) {
							Debug.LogWarning("Administrator");
							if(_adminInfo != null) {
								// A sender ID with a second ';' field uses that field as the index
								// into _adminInfo, so a second field of 2 gives _adminInfo[2]'s
								// title and colour; int.Parse throws if the field is not numeric.
								string[] _adminSplit = m_GiftInfo.m_strFriendID.Split(';');
								if(_adminSplit != null) {
									if(_adminSplit.Length > 1) {
										int idx = int.Parse(_adminSplit[1]);
										title = Localization.instance.Get(_adminInfo[idx].AdminTitle);
										if(m_uiBackground != null) m_uiBackground.color = _adminInfo[idx].backColor;
									}
									else {
										title = Localization.instance.Get(m_strAdminTitle);
										if(m_uiBackground != null) m_uiBackground.color = m_colorBackground;
									}
								}
							}
							else {
								title = Localization.instance.Get(m_strAdminTitle);
								if(m_uiBackground != null) m_uiBackground.color = m_colorBackground;
							}
							// Administrator rows show m_texAdminFace and fall back to the default
							// face; the texture is left unchanged when neither is assigned.
							if(m_uiTexture != null) {
								if(m_texAdminFace != null) {
									m_uiTexture.mainTexture = m_texAdminFace;
								}
								else if(m_texDefaultFace != null) {
									m_uiTexture.mainTexture = m_texDefaultFace;
								}
							}
						}
						else {
							Debug.LogWarning("Unknown User");
							// An unknown sender still goes through the title format, with the
							// localized unknown-user name as {0}.
							title = string.Format(Localization.instance.Get(m_strTitleType), Localization.instance.Get(m_strUnknownName));
							if(m_uiTexture != null && m_texDefaultFace != null) m_uiTexture.mainTexture = m_texDefaultFace;
							if(m_uiBackground != null) m_uiBackground.color = m_colorBackground;
						}
					}
				}
				else {
					// Without a FriendManager, every sender is shown as unknown.
					title = string.Format(Localization.instance.Get(m_strTitleType), Localization.instance.Get(m_strUnknownName));
					if(m_uiTexture != null && m_texDefaultFace != null) m_uiTexture.mainTexture = m_texDefaultFace;
					if(m_uiBackground != null) m_uiBackground.color = m_colorBackground;
				}

				m_uiTitle.text = title;
			}

			// 설명
			if(m_uiDecription != null) {
				Debug.Log("Gift Type Num : " + m_GiftInfo.m_sGiftType);
				string giftName = "Gift Name";
				// For types above 1000 the name normally comes from m_strGiftNames[type - 1001].
				// An admin sender with a third ';' field instead looks up an equipment name in
				// AllEquipments[4].
				if(m_GiftInfo.m_sGiftType > 1000) {
					string[] _adminSplit = m_GiftInfo.m_strFriendID.Split(';');
					if(m_GiftInfo.m_strFriendID.ToLower().Contains("admin") && _adminSplit != null) {
						if(DataManager.Instance != null && _adminSplit.Length > 2) {
							BaseEquipment item = (BaseEquipment)DataManager.Instance.AllEquipments[4].Equipments.Find(delegate(BaseEquipment a){
								// Matches equipment whose _ID contains the first 7 characters of
								// the third field; Substring throws if that field is shorter than
								// 7.
								return a._ID.Contains(_adminSplit[2].Substring(0, 7));
							});
							if(item != null) {
								// The localized equipment name gets a trailing space before it is
								// inserted into the description format.
								giftName = Localization.instance.Get(item._Name) + " ";
							}
							else {
								giftName = Localization.instance.Get(m_strGiftNames[m_GiftInfo.m_sGiftType - 1001]);
							}
						}
						else {
							giftName = Localization.instance.Get(m_strGiftNames[m_GiftInfo.m_sGiftType - 1001]);
						}
					}
					else {
						giftName = Localization.instance.Get(m_strGiftNames[m_GiftInfo.m_sGiftType - 1001]);
					}
				}
				else if(m_GiftInfo.m_sGiftType > 9) {
					giftName = m_strWrongGift;
				}
				else {
					giftName = Localization.instance.Get(m_strGiftNames[m_GiftInfo.m_sGiftType - 1]);
				}
				// Types 1014 to 1021 use the name-only description format, so their count is not
				// shown.
				if(m_GiftInfo.m_sGiftType >= 1014 && m_GiftInfo.m_sGiftType < 1022) {
					m_uiDecription.text = string.Format(Localization.instance.Get(m_strDescriptionType2), giftName);
				}
				else {
					m_uiDecription.text = string.Format(Localization.instance.Get(m_strDescriptionType), giftName, m_GiftInfo.m_sGiftNum.ToString());
				}
			}

			// 버튼 텍스트
			if(m_uiButtonText != null) {
				// Button label index by type: 1017, 1020, 1021, 1028, 1029 and 1036 give 1; 1018,
				// 1037, 1039 and 1040 give 2; 1019 and 1038 give 3; 1027 and 1032 give 4; 1033 to
				// 1035 give 5. Every other type, including all types up to 1000, gives -1.
				int buttonIndex = -1;
				if(m_GiftInfo.m_sGiftType > 1000) {
					if(m_GiftInfo.m_sGiftType >= 1006 && m_GiftInfo.m_sGiftType < 1014) {
						buttonIndex = -1;
					}
					else if(m_GiftInfo.m_sGiftType == 1017 || m_GiftInfo.m_sGiftType == 1020 || 
						m_GiftInfo.m_sGiftType == 1021 || m_GiftInfo.m_sGiftType == 1028 
						|| m_GiftInfo.m_sGiftType == 1029 || m_GiftInfo.m_sGiftType == 1036) {
						buttonIndex = 1;
					}
					else if(m_GiftInfo.m_sGiftType == 1018 || m_GiftInfo.m_sGiftType == 1037 || m_GiftInfo.m_sGiftType == 1039 || m_GiftInfo.m_sGiftType == 1040) {
						buttonIndex = 2;
					}
					else if(m_GiftInfo.m_sGiftType == 1019 || m_GiftInfo.m_sGiftType == 1038) {
						buttonIndex = 3;
					}
					else if(m_GiftInfo.m_sGiftType == 1027 || m_GiftInfo.m_sGiftType == 1032) {
						buttonIndex = 4;
					}
					else if(m_GiftInfo.m_sGiftType == 1033 || m_GiftInfo.m_sGiftType == 1034 || m_GiftInfo.m_sGiftType == 1035) {
						buttonIndex = 5;
					}
					else {
						buttonIndex = -1;
					}
				}
				else if(m_GiftInfo.m_sGiftType >= 6 && m_GiftInfo.m_sGiftType < 10) {
					buttonIndex = -1;
				}
				else {
					buttonIndex = -1;
				}
				// The label is left blank when no index was chosen, no names are assigned, or the
				// array is too short for the index.
				if(buttonIndex < 0 || m_strButtonNames == null) {
					m_uiButtonText.text = string.Empty;
				}
				else if(m_strButtonNames.Length > buttonIndex) {
					m_uiButtonText.text = Localization.instance.Get(m_strButtonNames[buttonIndex]);
				}
				else {
					m_uiButtonText.text = string.Empty;
				}
			}

			// 날짜
			if(m_uiDate != null) {
				if(!string.IsNullOrEmpty(m_strDateType)) {
					m_uiDate.text = string.Format(Localization.instance.Get(m_strDateType), GetDate());
				}
				else
					m_uiDate.text = string.Format("20{0}/{1}/{2} {3}:{4}:{5}", GetDate());
			}

			// 받기 버튼 스프라이트
			if(m_uiButtonSprite != null) {
				// Uses the same index rule as the gift names; types 10 to 1000 keep whatever
				// sprite the row already had.
				if(m_GiftInfo.m_sGiftType > 1000) {
					m_uiButtonSprite.spriteName = m_strGiftSpriteNames[m_GiftInfo.m_sGiftType - 1001];
				}
				else if(m_GiftInfo.m_sGiftType < 10) {
					m_uiButtonSprite.spriteName = m_strGiftSpriteNames[m_GiftInfo.m_sGiftType - 1];
				}
			}
		}
	}

	/// <summary>
	/// Shows the friend's cached profile texture, or the default face when no texture was cached,
	/// for example after a failed download.
	/// </summary>
	private void UpdateFace(FriendInfo _friend) {
		if(_friend != null && m_uiTexture != null) {
			if(_friend._texProfile != null) {
				m_uiTexture.mainTexture = _friend._texProfile;
			}
			else {
				m_uiTexture.mainTexture = m_texDefaultFace;
			}
		}
	}

	/// <summary>
	/// Refuses to start while any row's claim is active (the static isReceive) or while
	/// GiftList.isAllProccess is set. It raises isReceive before starting the coroutine so that a
	/// second tap cannot start another claim.
	/// </summary>
	private void ReceiveItem() {
		if(isReceive || GiftList.isAllProccess) return;
		isReceive = true;
		StartCoroutine("ReceiveItems", true);
	}

	/// <summary>
	/// For types 1014 to 1040 the claim finishes through AdvenceReceiveResult, without waiting
	/// here. For other types it waits until the local reward step clears isProccess. With isOnlyOne
	/// it then asks LoginManager.ReceiveItem to record the claim and waits again. Without isOnlyOne
	/// it only removes the entry locally.
	/// </summary>
	public IEnumerator ReceiveItems(bool isOnlyOne) {
		if(m_GiftInfo.m_sGiftType >= 1014 && m_GiftInfo.m_sGiftType < 1041) {
			ReceiveItemCallback(new LoginManager.ReceiveCallback(AdvenceReceiveResult));
		}
		else {
			ReceiveItemCallback(new LoginManager.ReceiveCallback(ReceiveResult));
			while(isProccess) yield return null;
			if(isOnlyOne) {
				// Raised again so the following loop waits for the LoginManager.ReceiveItem
				// completion, which clears both flags and removes the row.
				isProccess = true;
				if(LoginManager.Instance != null) {
					LoginManager.Instance.ReceiveItem(m_GiftInfo, delegate() {
						isProccess = false;
						isReceive = false;
						mList.Remove(m_GiftInfo);
						Remove();
					});
				}
				while(isProccess) yield return null;
			}
			else {
				// In this path isReceive is cleared and the entry removed without calling
				// LoginManager.ReceiveItem here.
				isReceive = false;
				mList.Remove(m_GiftInfo);
				Remove();
			}
		}
		yield return null;
	}

	/// <summary>
	/// Only releases the wait in ReceiveItems; that coroutine then goes on to the rest of the
	/// claim.
	/// </summary>
	private void ReceiveResult() {
		Debug.Log("Receive Result Callback");
		isProccess = false;
	}

	/// <summary>
	/// Runs after the reward step for advanced types. It reshows the list, asks LoginManager to
	/// record the claim, and on completion clears both flags and removes the entry and the row.
	/// </summary>
	private void AdvenceReceiveResult() {
		if(_giftList != null) _giftList.ShowList(false);
		if(LoginManager.Instance != null) {
			LoginManager.Instance.ReceiveItem(m_GiftInfo, delegate() {
				isProccess = false;
				isReceive = false;
				mList.Remove(m_GiftInfo);
				Remove();
			});
		}
	}

	/// <summary>
	/// Applies the gift locally, then reports the new total through SetRGWC, which invokes
	/// _callback when finished. isProccess is raised first because the caller waits on it. A code
	/// with no case here invokes _callback at once.
	/// </summary>
	private void ReceiveItemCallback(LoginManager.ReceiveCallback _callback) {
		isProccess = true;
		switch(m_GiftInfo.m_sGiftType) {
		// Each low code from 1 to 9 shares a case with its counterpart code plus 1000. Codes 1010
		// to 1013 exist only in the high range.
		case 1001:
		case 1:
			if(TicketCheck.instance != null) TicketCheck.AddPlayCount((int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket)),_callback);
			break;
		case 1002:
		case 2:
			if(CashManager.Instance != null) CashManager.Instance.EarnDiamond(m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)),_callback);
			break;
		case 1003:
		case 3:
			if(CashManager.Instance != null) CashManager.Instance.EarnCoin(m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)),_callback);
			break;
		case 1004:
		case 4:
			if(BonusManager.Instance != null) BonusManager.Instance.AddBonus(m_GiftInfo.m_sGiftNum, true);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(BonusManager.BonusCount),_callback);
			break;
		case 1005: 
		case 5:
			if(BonusManager.Instance != null) CashManager.Instance.EarnEnchant((int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.GameEnchant),_callback);
			break;
		case 1006:
		case 6:
			// EarnCard's first argument, 0 to 7 across codes 1006 to 1013, goes together with the
			// CashManager card total that is reported for the same code.
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(0, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.RandomCard),_callback);
			break;
		case 1007:
		case 7:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(1, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.BodyCard),_callback);
			break;
		case 1008:
		case 8:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(2, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.WingCard),_callback);
			break;
		case 1009:
		case 9:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(3, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.OptionCard),_callback);
			break;
		case 1010:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(4, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.RandomCardA),_callback);
			break;
		case 1011:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(5, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.BodyCardA),_callback);
			break;
		case 1012:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(6, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.WingCardA),_callback);
			break;
		case 1013:
			if(CashManager.Instance != null) CashManager.Instance.EarnCard(7, (int)m_GiftInfo.m_sGiftNum);
			if(LoginManager.Instance != null) LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.OptionCardA),_callback);
			break;
		case 1014:
			// Lottery cases stop this row's ReceiveItems coroutine and hide the list while the
			// lottery shows. From here the claim ends only through the lottery callback.
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			string[] _boxType = m_GiftInfo.m_strFriendID.Split(';');
			// For 1014 the lottery argument is the third ';' field of the sender ID, and nothing
			// is shown when that field is absent.
			if(_boxType != null && _boxType.Length > 2){
				_giftList.ShowLottery(_boxType[2], delegate(int _status, BaseEquipment _equip) {
					Debug.Log("Gift Result : " + _status);
					// Status 1 adds the won equipment to its category inventory, keeps the
					// instance AddInventory returns, and equips it; EquipItem then runs _callback
					// (AdvenceReceiveResult), which records the claim. Any other status reshows
					// the list and clears both flags, so the gift stays claimable.
					if(_status == 1) {
						BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
						if(equip != null) {
							_equip = equip.AddInventory(_equip);
						}
						DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
					}
					else {
						if(_giftList != null) _giftList.ShowList(false);
						isProccess = false;
						isReceive = false;
					}
				});
			}
			break;
		case 1015:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			// This and each later lottery case repeat the 1014 flow and differ only in the
			// arguments passed to ShowLottery.
			_giftList.ShowLottery(1, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1016:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(2, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1017:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(1, 0, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1018:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(1, 1, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1019:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(1, 2, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1020:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(3, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1021:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(4, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1027:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(5, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1028:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			// Shows the m_Reward_01 reward view. Its result callback records the claim, clears the
			// flags, removes the row and then runs the callback the view supplied; the _callback
			// parameter is not used in this case.
			if(LoginManager.Instance.m_Reward_01 != null) {
				LoginManager.Instance.m_Reward_01.Show(new InAppRewards.ResultCallback(delegate(LoginManager.ReceiveCallback callback) {
					if(LoginManager.Instance != null) {
						LoginManager.Instance.ReceiveItem(m_GiftInfo, delegate() {
							isProccess = false;
							isReceive = false;
							mList.Remove(m_GiftInfo);
							Remove();
							if(callback != null) callback();
						});
					}
				}));
			}
			break;
		case 1029:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			// Same flow as 1028, using m_Reward_02.
			if(LoginManager.Instance.m_Reward_02 != null) {
				LoginManager.Instance.m_Reward_02.Show(new InAppRewards.ResultCallback(delegate(LoginManager.ReceiveCallback callback) {
					if(LoginManager.Instance != null) {
						LoginManager.Instance.ReceiveItem(m_GiftInfo, delegate() {
							isProccess = false;
							isReceive = false;
							mList.Remove(m_GiftInfo);
							Remove();
							if(callback != null) callback();
						});
					}
				}));
			}
			break;
			
		case 1032:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(6, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
			
		case 1033:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(7, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
			
		case 1034:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(8, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
			
		case 1035:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(9, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1036:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(10, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1037:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(11, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1038:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(12, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1039:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(13, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		case 1040:
			StopCoroutine("ReceiveItems");
			if(_giftList != null) _giftList.HideList();
			_giftList.ShowLottery(14, delegate(int _status, BaseEquipment _equip) {
				Debug.Log("Gift Result : " + _status);
				if(_giftList != null) _giftList.ShowList(false);
				if(_status == 1) {
					BaseEquipCategory equip = DataManager.Instance.MyEquipInventory[_equip.CateIndex()];
					if(equip != null) {
						_equip = equip.AddInventory(_equip);
					}
					DataManager.Instance.EquipItem(_equip, false, false, false, 3, _callback);
				}
				else {
					if(_giftList != null) _giftList.ShowList(false);
					isProccess = false;
					isReceive = false;
				}
			});
			break;
		default:
			// Codes with no case complete at once. Low codes release ReceiveItems through
			// ReceiveResult. Codes such as 1022 to 1026, 1030 and 1031 reach AdvenceReceiveResult
			// directly and are recorded without any reward step.
			if(_callback != null) _callback();
			break;
		}
	}
	
	/// <summary>
	/// Splits m_strGiftDate into six two-character parts at offsets 0, 2, 4, 6, 8 and 10 (i
	/// &lt;&lt; 1). The string needs at least 12 characters, or Substring throws. An empty date
	/// gives six "--" parts, and null is returned when no gift is bound.
	/// </summary>
	private string[] GetDate() {
		if(m_GiftInfo != null) {
			string str = m_GiftInfo.m_strGiftDate;
			if(!string.IsNullOrEmpty(str)) {
				string[] dates = new string[6];
				for(int i=0; i<dates.Length; i++) {
					dates[i] = str.Substring((i<<1), 2);
				}
				return dates;
			}
			return new string[] {"--", "--", "--", "--", "--", "--"};
		}
		return null;
	}

	/// <summary>
	/// Downloads the friend's profile image and caches it on the FriendInfo, then calls UpdateFace.
	/// UpdateFace shows the cached texture, or the default face after an error or an empty URL.
	/// </summary>
	private IEnumerator GetPicture(FriendInfo _info) {
		if(!string.IsNullOrEmpty(_info._strImageURL)) {
			string url = string.Empty; 
			url = _info._strImageURL;
			
			Debug.Log("Image URL : " + _info._strImageURL);
			WWW www = new WWW(url);
			// Yielding the WWW object suspends the coroutine until the download finishes or fails.
			yield return www;
			if(!string.IsNullOrEmpty(www.error)) {
				Debug.Log("Error attempting to load profile image: " + www.error);
				www.Dispose();
			} else {
				if(www.texture != null) {
					_info._texProfile = www.texture;
				}
				else if(m_uiTexture != null && m_texDefaultFace != null) {
					m_uiTexture.mainTexture = m_texDefaultFace;
				}
				www.Dispose();
			}
		}
		else {
			yield return null;
		}
		UpdateFace (_info);
	}

	/// <summary>
	/// One entry per administrator index; AdminTitle is a localization key and backColor tints the
	/// row background. Name is not read by the code here.
	/// </summary>
	[System.Serializable]
	public class AdminInfo {
		public string Name;
		public string AdminTitle;
		public Color backColor;
	}
}
