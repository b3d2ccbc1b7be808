/*
 * Keeps the equipment catalogue (AllEquipments) and the player's owned equipment
 * (MyEquipInventory) as a persistent singleton. It parses item code strings into cloned catalogue
 * entries with grade, colour and ability steps, and marks which owned items are equipped. It also
 * drives equipping, purchasing, breaking and hangar slots. Changes are sent to LoginManager, and
 * the player's visible parts are rebuilt through PlayerManager and EquipInfo. The _cur*Id fields
 * link SetCurrentEquip, SetMyInven and the save calls, so current ids must be set before LoadInven
 * for owned items to come back equipped. _purchaseEquipTmp carries the item from PurchaseEquipment
 * to whichever OnPurchase callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

public class DataManager : MonoBehaviour {
	public enum EtcEquipType { eAccessory_Item_1 = 2 }

	/// <summary>
	/// Assigned only in Awake, so Instance returns null until the first DataManager has woken.
	/// </summary>
	private static DataManager _instance = null;
	public static DataManager Instance
	{
		get 
		{
			return _instance;
		}
	}


	public PurchasePopup m_PurchasePop;

	/// <summary>
	/// Catalogue of all categories. GetCloneEquip searches it by 7-character ID, GetHangar and
	/// SetHangar use its hangar category's order as the slot order, and EquipItem looks up hangar
	/// purchase indices in entry 3.
	/// </summary>
	public List<BaseEquipCategory> AllEquipments = new List<BaseEquipCategory>();
	/// <summary>
	/// Player-owned categories. Several methods read them by position rather than by name:
	/// RefreshCurrentEquip reads entries 0 to 3, and the type mappings in CheckInvenCount,
	/// ChangeInvenCount and SetInvenCount reach entry 4.
	/// </summary>
	public List<BaseEquipCategory> MyEquipInventory = new List<BaseEquipCategory>();

	/// <summary>
	/// Current item codes per category. SetCurrentEquip overwrites them only with non-empty values,
	/// RefreshCurrentEquip rebuilds them from the inventory, and SetMyInven compares owned codes
	/// against them.
	/// </summary>
	string _curBodyId;
	string _curWingId;
	string _curOptionId;
	string _curSpecialId;

	/// <summary>
	/// Set by PurchaseEquipment and read by the OnPurchase callbacks, which clear it once they
	/// finish.
	/// </summary>
	BaseEquipment	_purchaseEquipTmp	= null;

	/// <summary>
	/// The first instance registers itself; any later one destroys its own GameObject so Instance
	/// keeps pointing at the first.
	/// </summary>
	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			_instance = this;
		}
		// Also runs for a duplicate that is being destroyed; Destroy takes effect at the end of
		// the frame, so the duplicate is still removed.
		DontDestroyOnLoad(gameObject);
	}



	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine; this waits for InitEquipment, which yields a
	/// single frame, and then waits one more frame.
	/// </summary>
	public IEnumerator Start () 
	{
		yield return StartCoroutine(InitEquipment());
		yield return null;
	}
	
	public void LocalDataRemove()
	{
		// The file name is per user, built from the login id, unlike the fixed name read by
		// LocalLoadEquipment.
		string fileName = Application.persistentDataPath + "/" + LoginManager.Instance.m_strMyId+ "E.selrarex";

		if(File.Exists(fileName))
		{
			File.Delete(fileName);
		}

		
	}

	/// <summary>
	/// Writes no file. It gathers each non-hangar category's inventory string and then makes one
	/// LoginManager call. With _bAll true it sends [current id, inventory] pairs for Body, Wing and
	/// Option plus _callback. With _bAll false and _bInven true it sends the three inventory
	/// strings. Otherwise it sends the four current ids.
	/// </summary>
	public void LocalSaveEquipment(bool _bAll, bool _bInven, LoginManager.CallbackSetParts _callback = null)
	{
		// A string stays empty when no category carries that name, and the empty value is what
		// gets sent.
		string strBodyInven = string.Empty;
		string strWingInven = string.Empty;
		string strOptionInven = string.Empty;
		string strSpecialInven = string.Empty;


		foreach(BaseEquipCategory _cate in MyEquipInventory)
		{
			
			// Hangar contents are not part of these strings; they are sent as a slot array built
			// by SetHangar.
			if(_cate.isHangar == true)
			{
				continue;
			}
			
			if(_cate.Name == "Body")
			{
				strBodyInven = _cate.GetInvenList();
				LoginManager.Instance.MyDebug("Body Save : " + strBodyInven);
			}
			else if(_cate.Name == "Wing")
			{
				strWingInven = _cate.GetInvenList();
				LoginManager.Instance.MyDebug("Wing Save : " + strWingInven);
			}
			else if(_cate.Name == "Option")
			{
				strOptionInven = _cate.GetInvenList();
				LoginManager.Instance.MyDebug("Option Save : " + strOptionInven);
			}
			else if(_cate.Name == "Special")
			{
				strSpecialInven = _cate.GetInvenList();
				LoginManager.Instance.MyDebug("Special Save : " + strSpecialInven);
			}
			
		}

		if(_bAll == false)
		{
			if(_bInven)
			{
				if(LoginManager.Instance != null)
					LoginManager.Instance.SetPartsInven(strBodyInven, strWingInven, strOptionInven);
			}
			else
			{
				if(LoginManager.Instance != null)
				{
					// Current ids are recomputed from the inventory right before sending, so edits
					// made since the last SetCurrentEquip are included.
					RefreshCurrentEquip();
					LoginManager.Instance.MyDebug("Current Inven Save ->\n" +
					                              "Body : " + _curBodyId + "\n" +
					                              "Wing : " + _curWingId + "\n" +
					                              "Option : " + _curOptionId);
					LoginManager.Instance.SetCurrentParts(_curBodyId, _curWingId, _curOptionId, _curSpecialId);
				}
			}
		}
		else
		{
			RefreshCurrentEquip();
			if(LoginManager.Instance != null)
			{
				LoginManager.Instance.SetAllPartsInfo(new string[] { _curBodyId, strBodyInven },
				                                  new string[] { _curWingId, strWingInven },
				                                  new string[] { _curOptionId, strOptionInven }, _callback);
			}
		}

		
		
	}


	/// <summary>
	/// Rebuilds the player's hangar list from a per-slot state array, where slot i is the catalogue
	/// hangar category's Equipments[i]. State 0 skips the slot, 1 adds a Purchased clone, 2 adds an
	/// Equiped clone, and other values are ignored. Example: {0,1,2} over a three-item catalogue
	/// yields two clones, the second one Equiped.
	/// </summary>
	public void GetHangar(ushort[] _equipState)
	{
		// Find returns the first category with isHangar set. If either list has none, nothing
		// changes and hangar abilities are not recomputed.
		BaseEquipCategory _cateAllHangar = AllEquipments.Find(a => a.isHangar);

		if(_cateAllHangar != null)
		{
			BaseEquipCategory _cateHangar = MyEquipInventory.Find(a => a.isHangar);

			if(_cateHangar != null)
			{
				// The existing list is emptied, so after this call the array alone decides what
				// the player owns in the hangar.
				if(_cateHangar.Equipments == null)
				{
					_cateHangar.Equipments = new List<BaseEquipment>();
				}
				else
				{
					_cateHangar.Equipments.Clear();
				}

				BaseEquipment _equip = null;

				for(int i = 0; i < _equipState.Length; i++)
				{
					// Entries beyond the catalogue length are dropped rather than indexing out of
					// range.
					if(i > _cateAllHangar.Equipments.Count - 1)
					{
						break;
					}
					if(_equipState[i] == 0)
					{
						continue;
					}
					else if(_equipState[i] == 1)
					{
						_equip = _cateAllHangar.Equipments[i].Clone();
						_equip.eEquipState = BaseEquipment.EquipState.Purchased;
						_cateHangar.Equipments.Add(_equip);
					}
					else if(_equipState[i] == 2)
					{
						_equip = _cateAllHangar.Equipments[i].Clone();
						_equip.eEquipState = BaseEquipment.EquipState.Equiped;
						_cateHangar.Equipments.Add(_equip);
					}
				}
                // Hangar bonuses depend on which items are Equiped, so they are reapplied after
                // the rebuild.
                UpdateHangarAbility();
			}
		}
	}

	/// <summary>
	/// Builds the 12-slot array that GetHangar reads back, with 0 for not owned or Normal, 1 for
	/// Purchased and 2 for Equiped. It returns all zeros when either list lacks a hangar category,
	/// and null when the player's hangar list is null.
	/// </summary>
	public ushort[] SetHangar()
	{
		ushort[] _equipState = new ushort[12];

		BaseEquipCategory _cateAllHangar = AllEquipments.Find(a => a.isHangar);

		if(_cateAllHangar != null)
		{
			BaseEquipCategory _cateHangar = MyEquipInventory.Find(a => a.isHangar);

			if(_cateHangar != null)
			{
				if(_cateHangar.Equipments == null)
				{
					return null;
				}
				else
				{
					
					BaseEquipment _equip = null;
					
					for(int i = 0; i < _equipState.Length; i++)
					{
						// Once the catalogue runs out the loop stops; the remaining slots keep
						// their default of 0.
						if(i > _cateAllHangar.Equipments.Count - 1)
						{
							_equipState[i] = 0;
							break;
						}
						_equip = null;
						// Uses a substring match, so any owned item whose _ID contains the
						// catalogue _ID counts, and the first one found decides the slot.
						_equip = _cateHangar.Equipments.Find(a => a._ID.Contains(_cateAllHangar.Equipments[i]._ID));

						if(_equip == null)
						{
							_equipState[i] = 0;
						}
						else if(_equip.eEquipState == BaseEquipment.EquipState.Normal)
						{
							_equipState[i] = 0;
						}
						else if(_equip.eEquipState == BaseEquipment.EquipState.Purchased)
						{
							_equipState[i] = 1;
						}
						else if(_equip.eEquipState == BaseEquipment.EquipState.Equiped)
						{
							_equipState[i] = 2;
						}
					}
				}
			}
		}

		return _equipState;
	}

	/// <summary>
	/// Only non-empty arguments overwrite a field. EquipItem relies on this by passing string.Empty
	/// for the three categories it leaves alone.
	/// </summary>
	public void SetCurrentEquip(string _bodyId, string _wingId, string _optionId, string _specialId)
	{
		if(string.IsNullOrEmpty(_bodyId) == false)
		{
			_curBodyId = _bodyId;
		}
		if(string.IsNullOrEmpty(_wingId) == false)
		{
			_curWingId = _wingId;
		}
		if(string.IsNullOrEmpty(_optionId) == false)
		{
			_curOptionId = _optionId;
		}
		if(string.IsNullOrEmpty(_specialId) == false)
		{
			_curSpecialId = _specialId;
		}
	}

	/// <summary>
	/// Reads by position, not by name. Entries 0 to 3 must be Body, Wing, Option and Special in
	/// that order, and fewer than four entries throws ArgumentOutOfRangeException.
	/// </summary>
	public void RefreshCurrentEquip()
	{
		_curBodyId = MyEquipInventory[0].GetCurrentID();
		_curWingId = MyEquipInventory[1].GetCurrentID();
		_curOptionId = MyEquipInventory[2].GetCurrentID();
		_curSpecialId = MyEquipInventory[3].GetCurrentID();
	}

	/// <summary>
	/// A null list is skipped. An empty list reaches SetMyInven, which returns without clearing, so
	/// in both cases the category keeps its current contents.
	/// </summary>
	public void LoadInven(string _bodyIds, string _wingIds, string _optionIds, string _specialId)
	{
		if(_bodyIds != null)
		{
			SetMyInven("Body", _bodyIds);
		}

		if(_wingIds != null)
		{
			SetMyInven("Wing", _wingIds);
		}

		if(_optionIds != null)
		{
			SetMyInven("Option", _optionIds);
		}

		if(_specialId != null)
		{
			SetMyInven("Special", _specialId);
		}
	}


	/// <summary>
	/// Replaces a category's owned items with the ';'-separated codes in _Ids. Pieces shorter than
	/// 2 characters, such as the empty piece after a trailing ';', are skipped. GetEquipWithID
	/// returns null for anything under 16 characters, and those pieces are skipped too.
	/// </summary>
	public void SetMyInven(string _cate, string _Ids)
	{
		if(string.IsNullOrEmpty(_Ids))
		{
			return;
		}

		BaseEquipCategory _myCate = MyEquipInventory.Find(a => a.Name.Equals(_cate));

		if(_myCate != null)
		{
			string[] strItemID = _Ids.Split(';');
			if(strItemID != null)
			{
				if(strItemID.Length > 0)
				{
					if(_myCate.Equipments == null)
					{
						_myCate.Equipments = new List<BaseEquipment>();
					}
					else
					{
						// The list is emptied before filling, so the string is treated as the full
						// inventory of the category.
						_myCate.Equipments.Clear();
					}

					BaseEquipment _equip = null;



					// These flags let only the first matching code per category become Equiped; a
					// duplicate of the equipped code is loaded as Purchased.
					bool b_body_current = false;
					bool b_wing_current = false;
					bool b_option_current = false;
					bool b_special_current = false;

					for(int i = 0; i < strItemID.Length; i++)
					{
						if(string.IsNullOrEmpty(strItemID[i]) || strItemID[i].Length < 2)
						{
							continue;
						}

						_equip = GetEquipWithID(strItemID[i]);

						if(_equip != null)
						{
							
							if(_cate == "Body")
							{
								if(string.IsNullOrEmpty(_curBodyId) == false)
								{
									// Matches when the current id contains this code. If the
									// current id is empty, the clone keeps whatever state the
									// catalogue entry had.
									if(_curBodyId.Contains(strItemID[i]) == true && b_body_current == false)
									{
										_equip.eEquipState = BaseEquipment.EquipState.Equiped;
										b_body_current = true;
									}
									else
									{
										_equip.eEquipState = BaseEquipment.EquipState.Purchased;
									}
								}
							}
							else if(_cate == "Wing")
							{
								if(string.IsNullOrEmpty(_curWingId) == false)
								{
									if(_curWingId.Contains(strItemID[i]) == true && b_wing_current == false)
									{
										_equip.eEquipState = BaseEquipment.EquipState.Equiped;
										b_wing_current = true;
									}
									else
									{
										_equip.eEquipState = BaseEquipment.EquipState.Purchased;
									}
								}
							}
							else if(_cate == "Option")
							{
								if(string.IsNullOrEmpty(_curOptionId) == false)
								{
									if(_curOptionId.Contains(strItemID[i]) == true && b_option_current == false)
									{
										_equip.eEquipState = BaseEquipment.EquipState.Equiped;
										b_option_current = true;
									}
									else
									{
										_equip.eEquipState = BaseEquipment.EquipState.Purchased;
									}
								}
							}
							else if(_cate == "Special")
							{
								if(string.IsNullOrEmpty(_curSpecialId) == false)
								{
									if(_curSpecialId.Contains(strItemID[i]) == true && b_special_current == false)
									{
										_equip.eEquipState = BaseEquipment.EquipState.Equiped;
										b_special_current = true;
									}
									else
									{
										_equip.eEquipState = BaseEquipment.EquipState.Purchased;
									}
								}
							}
							
							// The item is added to the category named by its own _CateName, which
							// is not necessarily _cate.
							EquipInInven(_equip);
						}

					}

					
				}
				else
				{
					Debug.LogError("Inventory was empty.");
				}
			}
		}
	}


	/// <summary>
	/// Decodes a 16-character code. Characters 0-6 are the catalogue ID, 7 the grade digit, 8-9 the
	/// colour index, 10-13 two 2-digit ability types, and 14-15 a step. Example: "ABCDEFG5031204"
	/// followed by "07" gives ID ABCDEFG, grade S, colour 3, types 12 and 4, step 7. Characters
	/// past 16 are ignored, and non-digits in the numeric fields make int.Parse throw
	/// FormatException.
	/// </summary>
	public BaseEquipment GetEquipWithID(string _equipID)
	{
		if(string.IsNullOrEmpty(_equipID) || _equipID.Length < 16)
		{
			return null;
		}

		Debug.Log("Orgin Data : " + _equipID);
		string _tmpID = _equipID.Substring(0,7);
		Debug.Log("ID : " + _tmpID);
		int nEquipGrade = int.Parse(_equipID.Substring(7, 1));
		Debug.Log("Equip Grade : " + nEquipGrade);

		int colorIndex = int.Parse(_equipID.Substring(8, 2));
		Debug.Log("Equip Color Index : " + nEquipGrade);
		
		string nAbilityCode = _equipID.Substring(10, 4);
		Debug.Log("Equip Ability Code : " + nAbilityCode);

		string nStepCode = _equipID.Substring(14, 2);
		Debug.Log("Equip Ability Step : " + nStepCode);

		// Returns null when the ID is not in the catalogue, and the null is passed on to the
		// caller.
		BaseEquipment _equip = GetCloneEquip(AllEquipments, _tmpID);
		if(_equip != null)
		{
			// 장비 등급 입력.
			if(nEquipGrade.Equals(9))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.SS3;
			}
			else if(nEquipGrade.Equals(8))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.SS2;
			}
			else if(nEquipGrade.Equals(7))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.SS1;
			}
			else if(nEquipGrade.Equals(6))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.SS;
			}
			else if(nEquipGrade.Equals(5))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.S;
			}
			else if(nEquipGrade.Equals(4))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.A;
			}
			else if(nEquipGrade.Equals(3))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.B;
			}
			else if(nEquipGrade.Equals(2))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.C;
			}
			else if(nEquipGrade.Equals(1))
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.D;
			}
			else
			{
				_equip.eEquipGrade = BaseEquipment.EquipGrade.None;
			}

			_equip._ColorIndex = colorIndex;

			// 성장능력 데이터 입력. 
			if(_equip._ExtendAbility.Count > 0)
			{
				// Type 00 in the first slot ends the loop. With a 2-character step code, slot 1
				// fails the length check and breaks, so only a slot-0 ability can receive a step.
				for(int i = 0; i < 2; i++)
				{
					// 감성능력 코드
					int nType = int.Parse(nAbilityCode.Substring(2 * i, 2));

					if(nType > 0)
					{
						foreach(BaseAbility _ability in _equip._ExtendAbility)
						{
							if((int)_ability._type == nType)
							{
								if(nStepCode.Length < 2 * i + 2)
								{
									break;
								}
								// 감성능력 강화 단계
								int nStep = int.Parse(nStepCode.Substring(2 * i, 2));
								// The step is stored relative to the ability's default, so
								// _DefaultStep + _Step equals the encoded value. Example: default
								// 2 and code step 05 store 3, and getAbility and EquipItem add the
								// default back.
								_ability._Step = nStep - _ability._DefaultStep;
							}
						}
					}
					else
					{
						break;
					}
				}
			}
		}

		return _equip;
	}

	/// <summary>
	/// Outside the editor it returns true without reading anything. In the editor each line of the
	/// fixed file is Base64-decoded as UTF-8 into the same 16-character layout as GetEquipWithID
	/// and appended to the inventory. Lists are not cleared first, so a second call adds
	/// duplicates.
	/// </summary>
	public bool LocalLoadEquipment()
	{
		if(Application.isEditor == false)
		{
			return true;
		}


		string fileName = Application.persistentDataPath + "/EquipInventories.selrarex";

		if(File.Exists(fileName) == false)
		{
			Debug.Log(fileName + " : File is not found.");
			return false;
		}

		StreamReader sr = new StreamReader(fileName);

		string _strData = string.Empty;
		byte[] encodedData;
		BaseEquipment _equip = null;

		Debug.Log("-------------- Load Equipment --------------");
		try
		{
		while(!sr.EndOfStream)
		{
			_strData	= sr.ReadLine(); 
			Debug.Log("Data : " + _strData);

			// Invalid Base64 throws FormatException. A decoded line shorter than 16 characters
			// makes Substring throw. In both cases the exception leaves the method after the
			// finally block runs.
			encodedData = System.Convert.FromBase64String(_strData);
			_strData = System.Text.Encoding.UTF8.GetString(encodedData);




			string _tmpID = _strData.Substring(0,7);
			Debug.Log("ID : " + _tmpID);
			int nEquipGrade = int.Parse(_strData.Substring(7, 1));
			Debug.Log("Equip Grade : " + nEquipGrade);
			
			int colorIndex = int.Parse(_strData.Substring(8, 2));
			Debug.Log("Equip Color Index : " + colorIndex);
			
			string nAbilityCode = _strData.Substring(10, 4);
			Debug.Log("Equip Ability Code : " + nAbilityCode);
			
			string nStepCode = _strData.Substring(14, 2);
			Debug.Log("Equip Ability Step : " + nStepCode);

			
			_equip = GetCloneEquip(AllEquipments, _tmpID);
			if(_equip != null)
			{
				// 장비 등급 입력.
				if(nEquipGrade.Equals(9))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.SS3;
				}
				else if(nEquipGrade.Equals(8))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.SS2;
				}
				else if(nEquipGrade.Equals(7))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.SS1;
				}
				else if(nEquipGrade.Equals(6))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.SS;
				}
				else if(nEquipGrade.Equals(5))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.S;
				}
				else if(nEquipGrade.Equals(4))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.A;
				}
				else if(nEquipGrade.Equals(3))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.B;
				}
				else if(nEquipGrade.Equals(2))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.C;
				}
				else if(nEquipGrade.Equals(1))
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.D;
				}
				else
				{
					_equip.eEquipGrade = BaseEquipment.EquipGrade.None;
				}

				_equip._ColorIndex = colorIndex;


				// 성장능력 데이터 입력. 
				if(_equip._ExtendAbility.Count > 0)
				{
					// The ability code here is 4 chars, so only slots 0 and 1 are read and can
					// apply steps.
					for(int i = 0; i < 2; i++)
					{
						// 감성능력 코드
						int nType = int.Parse(nAbilityCode.Substring(2 * i, 2));
						
						if(nType > 0)
						{
							if(i < 2)
							{
								foreach(BaseAbility _ability in _equip._ExtendAbility)
								{
									if((int)_ability._type == nType)
									{
										if(nStepCode.Length < 2 * i + 2)
										{
											break;
										}
										// 감성능력 강화 단계
										int nStep = int.Parse(nStepCode.Substring(2 * i, 2));
										_ability._Step = nStep - _ability._DefaultStep;
									}
								}
							}
						}
						else
						{
							break;
						}
					}
				}

				// Lines whose ID is missing from the catalogue produce no item and are skipped.
				EquipInInven(_equip);
			}
			Debug.Log("--------------------------------------------");
		}
		}
		finally
		{
		// The reader is closed on every path, including an exception from parsing.
		sr.Close();
		sr.Dispose();
		}
		
		return true;
	}

	/// <summary>
	/// Yields a single frame and does nothing else.
	/// </summary>
	public IEnumerator InitEquipment()
	{
		

		yield return null;
	}


	/// <summary>
	/// Matches _ID exactly. The break only leaves the inner loop, so if the ID occurs in several
	/// categories, the clone from the last category that has it is returned. Returns null when
	/// nothing matches, and any category with a null Equipments list throws.
	/// </summary>
	public BaseEquipment GetCloneEquip(List<BaseEquipCategory> _list, string _strId)
	{
		BaseEquipment _tmpEquip = null;
		foreach(BaseEquipCategory _cate in _list)
		{
			foreach(BaseEquipment _equip in _cate.Equipments)
			{
				if(_equip._ID.Equals(_strId))
				{
					_tmpEquip = _equip.Clone();
					break;
				}
			}
		}
		
		return _tmpEquip;
	}

	/// <summary>
	/// Adds the item to every category whose Name equals its _CateName; if no category matches, the
	/// item is silently dropped.
	/// </summary>
	public void EquipInInven(BaseEquipment _equip)
	{
		foreach(BaseEquipCategory _cate in MyEquipInventory)
		{
			if(_cate.Name.Equals(_equip._CateName))
			{
				_cate.AddInventory(_equip);
			}
		}
	}


	/// <summary>
	/// For each category it clears the matching player slot by list index, then re-equips every
	/// Equiped item that has a prefab. It passes _isChange false and save type -1, so states stay
	/// untouched and nothing is sent. Each category's Equipments must be non-null.
	/// </summary>
	public void EquipedUpdate()
	{
		foreach(BaseEquipCategory _cate in MyEquipInventory)
		{
			PlayerManager.Instance.EquipClear(MyEquipInventory.IndexOf(_cate));

			foreach(BaseEquipment _equip in _cate.Equipments)
			{
				if(_equip.eEquipState == BaseEquipment.EquipState.Equiped &&
				   _equip._PartsObject != null)
				{
					EquipItem(_equip, false, false, _cate.isHangar, -1);
				}
			}
		}
	}

	/// <summary>
	/// Looks only at the first category with that name and returns its first Equiped item, or null.
	/// </summary>
	public BaseEquipment GetEquipedItem(string _cateName)
	{

		foreach(BaseEquipCategory _cate in MyEquipInventory)
		{
			if(_cate.Name.Equals(_cateName))
			{
				if(_cate.Equipments == null || _cate.Equipments.Count < 1)
				{
					return null;
				}

				BaseEquipment _tmpEquip = _cate.Equipments.Find(a => a.eEquipState == BaseEquipment.EquipState.Equiped);

				return _tmpEquip;
			}
		}

		return null;
	}

	/// <summary>
	/// Maps type 0, 1, 2 to entries 0, 1, 2 and type 3 to entry 4. It returns that entry's MaxCount
	/// while it is under 15, and -1 at 15 or above or for any other type. Example: type 3 with
	/// MaxCount 10 returns 10.
	/// </summary>
	public int CheckInvenCount(int _type)
	{
		int _index = -1;

		switch(_type)
		{
			case 0:
				_index = 0;
				break;
			case 1:
				_index = 1;
				break;
			case 2:
				_index = 2;
				break;
			case 3:
				_index = 4;
				break;
			default:
				_index = -1;
				break;
		}

		if(_index > -1)
		{
			if(MyEquipInventory[_index].MaxCount >= 15)
			{
				return -1;
			}
			else
			{
				return MyEquipInventory[_index].MaxCount;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Indexes the list with _type directly, without the 3-to-4 mapping used by CheckInvenCount.
	/// </summary>
	public int GetInvenMaxCount(int _type)
	{
		if(_type > -1)
		{
			return MyEquipInventory[_type].MaxCount;
		}
		
		return -1;
	}

	/// <summary>
	/// Uses the same type-to-entry mapping as CheckInvenCount, and changes MaxCount only while it
	/// is still under 15; _count itself is not range-checked.
	/// </summary>
	public void ChangeInvenCount(int _type, int _count)
	{
		int _index = -1;

		switch(_type)
		{
		case 0:
			_index = 0;
			break;
		case 1:
			_index = 1;
			break;
		case 2:
			_index = 2;
			break;
		case 3:
			_index = 4;
			break;
		default:
			_index = -1;
			break;
		}

		if(_index > -1 && MyEquipInventory[_index].MaxCount < 15)
		{
			MyEquipInventory[_index].MaxCount = _count;
			Debug.LogError(string.Format("Inven {0} -> Max Count : {1}", _index, MyEquipInventory[_index].MaxCount));
		}
		
	}

	/// <summary>
	/// Array position i sets entry i for the first three positions and entry i+1 after that. A
	/// 4-element array updates entries 0, 1, 2 and 4, matching the type mapping above.
	/// </summary>
	public void SetInvenCount(short[] _invenCount)
	{
		if(_invenCount == null)
		{
			return;
		}

		for(int i = 0; i < _invenCount.Length; i++)
		{
			Debug.LogError(string.Format("Type {0} -> {1}", i, _invenCount[i]));
			if(i < 3)
			{
				MyEquipInventory[i].MaxCount = _invenCount[i];
			}
			else
			{
				MyEquipInventory[i + 1].MaxCount = _invenCount[i];
			}
			
		}
	}

	public string GetEquipedItemID(string _cateName)
	{
		BaseEquipment _equip = GetEquipedItem(_cateName);

		if(_equip != null)
		{
			return _equip.GetItemCode();
		}

		// The string "0" stands for an empty slot in the values sent onward.
		return "0";
	}
	
	public string GetInvenItemIDs(string _cateName)
	{
		foreach(BaseEquipCategory _cate in MyEquipInventory)
		{
			if(_cate.Name.Equals(_cateName))
			{
				return _cate.GetInvenList();
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// The item becomes Purchased before the current id is read, so the id sent no longer names it.
	/// The server index is capped at 3 while the list lookup uses the raw CateIndex; for example
	/// CateIndex 4 reads entry 4 and sends index 3.
	/// </summary>
	public void UnEquipItem(BaseEquipment _Equip, bool _isHangar)
	{
		int cateIndex = _Equip.CateIndex();

		_Equip.eEquipState = BaseEquipment.EquipState.Purchased;

		if(!_isHangar)
		{
			ushort updateIndex = (ushort)cateIndex;

			if(updateIndex > 3)
			{
				updateIndex = 3;
			}

			if(LoginManager.Instance != null)
			{
				LoginManager.Instance.SetCurrentParts(updateIndex, MyEquipInventory[cateIndex].GetCurrentID());
			}
		}
		else
		{
			if(LoginManager.Instance != null)
			{
				LoginManager.Instance.SetCargoInfo(SetHangar());
			}
		}

		// Visuals are rebuilt first, then the current-id fields are refreshed from the updated
		// states.
		EquipedUpdate();
		RefreshCurrentEquip();

        if( _isHangar )
            UpdateHangarAbility();
	}

	/// <summary>
	/// Applies an equip in three stages. First it optionally changes state: with _isChange the item
	/// becomes Equiped and its non-Normal siblings in the same hangar group become Purchased.
	/// Second, for non-hangar items, it spawns the part prefab. Third it saves according to
	/// _saveType. For non-hangar items, 1 buys, 2 draws a lottery, 3 sends full category info, 0
	/// sends the current parts and -1 sends nothing. For hangar items, 0 sends slots and 1 buys
	/// cargo.
	/// </summary>
	public void EquipItem (BaseEquipment _Equip, bool _isTween, bool _isChange, bool _isHangar, int _saveType, LoginManager.ReceiveCallback _callback = null)
	{
		Debug.Log("Equip -> isHangar : " + _isHangar);
		BaseEquipCategory _cate = null;
		
		// When _isHangar is false, _CateName must name a player category, because the save step
		// reads _cate.Name without a null check.
		_cate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_Equip._CateName));
		if(_isChange && _cate != null)
		{
			if(_cate.Name == "Body")
			{
				SetCurrentEquip(_Equip.GetItemCode(), string.Empty, string.Empty, string.Empty);
			}
			else if(_cate.Name == "Wing")
			{
				SetCurrentEquip(string.Empty, _Equip.GetItemCode(), string.Empty, string.Empty);
			}
			else if(_cate.Name == "Option")
			{
				SetCurrentEquip(string.Empty, string.Empty, _Equip.GetItemCode(), string.Empty);
			}
			else if(_cate.Name == "Special")
			{
				SetCurrentEquip(string.Empty, string.Empty, string.Empty, _Equip.GetItemCode());
			}
			// Only items in the same _HangarGroupName are swapped, so one equipped item per group
			// is kept within the category.
			List<BaseEquipment> _tmpList = _cate.Equipments.FindAll(a => a._HangarGroupName.Equals(_Equip._HangarGroupName));

			foreach(BaseEquipment _equip in _tmpList)
			{
				if(_equip.eEquipState != BaseEquipment.EquipState.Normal)
				{
					if(_equip.Equals(_Equip))
					{
						_equip.eEquipState = BaseEquipment.EquipState.Equiped;
					}
					else
					{
						_equip.eEquipState = BaseEquipment.EquipState.Purchased;
					}
				}
			}
		}
		RefreshCurrentEquip();

        if( _isHangar )
            UpdateHangarAbility();

		GameObject go = null;
		
		// No prefab is spawned for hangar items, lottery saves, or calls that pass a callback.
		if(!_isHangar && _Equip._PartsObject != null && _saveType != 2 && _callback == null)
		{
			go = Instantiate(_Equip._PartsObject) as GameObject;
			
			EquipInfo _info = go.GetComponent<EquipInfo>();
			
			if(_info != null)
			{
				if(_Equip._ExtendAbility != null && _Equip._ExtendAbility.Count > 0)
				{
					// The total step is rebuilt from the first extended ability; for example
					// default 2 plus stored step 3 gives 5.
					_info.m_nTotalStep = _Equip._ExtendAbility[0]._DefaultStep + _Equip._ExtendAbility[0]._Step;
				}

				_info.m_nEquipGrade = (int)_Equip.eEquipGrade;

				// The textures are taken from the entry at _ColorIndex.
				if(_Equip._Color != null && _Equip._Color.Count > _Equip._ColorIndex && _info != null)
				{
					if(_info.m_matHigh != null && _Equip._Color[_Equip._ColorIndex]._Texture != null)
					{
						_info.m_matHigh.SetTexture("_MainTex", _Equip._Color[_Equip._ColorIndex]._Texture);
					}
					
					if(_info.m_matLow != null && _Equip._Color[_Equip._ColorIndex]._TextureLow != null)
					{
						_info.m_matLow.SetTexture("_MainTex", _Equip._Color[_Equip._ColorIndex]._TextureLow);
					}
				}
				// Called whenever EquipInfo exists, even when the colour textures were skipped.
				_info.EquipToSlot(_isTween);
			}
		}
		
		Debug.Log("Equip Save -> isHangar : " + _isHangar);
		if(!_isHangar)
		{
			Debug.Log("save equip");
			
			// Any category name outside the four known ones leaves the index at 0.
			ushort _cateIndex = 0;
			
			if(_cate.Name == "Body")
			{
				_cateIndex = 0;
			}
			else if(_cate.Name == "Wing")
			{
				_cateIndex = 1;
			}
			else if(_cate.Name == "Option")
			{
				_cateIndex = 2;
			}
			else if(_cate.Name == "Special")
			{
				_cateIndex = 3;
			}
			
			if(_saveType > 0)
			{
				if(LoginManager.Instance != null)
				{
					if(_saveType == 1)
					{
						Debug.LogError("Ruby : " + CashManager.GameDiamond + ", Gold : " + CashManager.GameCoin);
						LoginManager.Instance.BuyEquipment(LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), (ushort)_Equip._ITEMCODE);
					}
					else if(_saveType == 2)
					{
						// Card counts are sent in a fixed order: the four plain cards, then the
						// four A cards.
						ushort[] _adeq = new ushort[8];
						_adeq[0] = (ushort)CashManager.RandomCard;
						_adeq[1] = (ushort)CashManager.BodyCard;
						_adeq[2] = (ushort)CashManager.WingCard;
						_adeq[3] = (ushort)CashManager.OptionCard;
						_adeq[4] = (ushort)CashManager.RandomCardA;
						_adeq[5] = (ushort)CashManager.BodyCardA;
						_adeq[6] = (ushort)CashManager.WingCardA;
						_adeq[7] = (ushort)CashManager.OptionCardA;
						
						LoginManager.Instance.LotteryEquipment(_adeq, _cateIndex, _Equip.GetItemCode());
						
					}
					else if(_saveType == 3)
					{
						LoginManager.Instance.SetPartsInfo(_cateIndex, _cate.GetCurrentID(),_cate.GetInvenList(), _callback);
					}
				}
			}
			else if(_saveType != -1)
			{
				// Reached for save type 0 and any other value that is neither -1 nor positive.
				LoginManager.Instance.SetCurrentParts(_cateIndex, _cate.GetCurrentID());
			}
		}
		else
		{
			Debug.Log("save hangar");
			if(_saveType == 0)
			{
				if(LoginManager.Instance != null)
				{
					LoginManager.Instance.SetCargoInfo(SetHangar());
				}
			}
			else if(_saveType == 1)
			{
				// This is a position in catalogue entry 3. If the item is not found, FindIndex
				// returns -1, which the ushort cast below turns into 65535.
				int _equipID = DataManager.Instance.AllEquipments[3].Equipments.FindIndex(a => a._ID.Equals(_Equip._ID));
				
				if(LoginManager.Instance != null)
				{
					ushort _ruby = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond));
					uint _gold = LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin));
					
					LoginManager.Instance.BuyCargo((ushort)_equipID, 2, _ruby, _gold);
				}
			}
		}
	}

	/// <summary>
	/// Save type -1 and _isChange false: the item is shown without changing states or sending
	/// anything.
	/// </summary>
	public void PreviewEquipment(BaseEquipment _Equip, bool _isHangar)
	{
		EquipItem(_Equip, false, false, _isHangar, -1);
	}

	/// <summary>
	/// Stores the item and, if the player can afford it, shows a confirm popup whose callback
	/// completes the purchase. If the check fails, no popup is opened from here. Cash items proceed
	/// only for the hangar. In the editor without a CashManager, the item is bought and equipped at
	/// once.
	/// </summary>
	public IEnumerator PurchaseEquipment(BaseEquipment _Equip, bool _isHangar)
	{
		_purchaseEquipTmp = _Equip;

		if(CashManager.Instance != null)
		{
			if(_Equip._PayType == ePayType.Coin)
			{
				if(CashManager.Instance.CheckCoin(_Equip._Price))
				{
					if(!_isHangar)
					{
						CashManager.Instance.ShowPopup("PURCHASE_EQUIP_GOLD", new string[] { _Equip._Price.ToString(), string.Format("{0} ({1})", Localization.instance.Get(_Equip._Name), _Equip.eEquipGrade.ToString()) }, OnPurchaseCoin);
					}
					else
					{
						CashManager.Instance.ShowPopup("PURCHASE_EQUIP_GOLD", new string[] { _Equip._Price.ToString(), Localization.instance.Get(_Equip._Name) }, OnPurchaseHangarCoin);
					}
				}
			}
			else if(_Equip._PayType == ePayType.Diamond)
			{
				if(CashManager.Instance.CheckDiamond(_Equip._Price))
				{
					if(!_isHangar)
					{
						CashManager.Instance.ShowPopup("PURCHASE_EQUIP", new string[] { _Equip._Price.ToString(), string.Format("{0} ({1})", Localization.instance.Get(_Equip._Name), _Equip.eEquipGrade.ToString())  }, OnPurchaseDia);
					}
					else
					{
						CashManager.Instance.ShowPopup("PURCHASE_EQUIP", new string[] { _Equip._Price.ToString(), Localization.instance.Get(_Equip._Name) }, OnPurchaseHangarDia);
					}
				}
			}
			else if(_Equip._PayType == ePayType.Cash)
			{
				if(_isHangar)
				{
					OnPurchaseHangarCash();
				}
			}
		}
		else if(Application.isEditor)
		{
			BaseEquipment _purchaseEquip = null;
			_purchaseEquip = _Equip.Purchase();
				 
			if(_purchaseEquip != null)
			{
				EquipItem(_purchaseEquip, true, true, _isHangar, 1);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Spends the price first; Purchase() may still return null, in which case the money is spent
	/// and nothing is equipped. _purchaseEquipTmp must still be set when this runs, and it is
	/// cleared on every path.
	/// </summary>
	public void OnPurchaseCoin()
	{
		if(CashManager.Instance.SpendCoin(_purchaseEquipTmp._Price))
		{
			BaseEquipment _purchaseEquip = null;
			if( ( _purchaseEquip = _purchaseEquipTmp.Purchase() ) != null )
			{
				EquipItem(_purchaseEquip, true, true, false, 1);
			}
		}

		_purchaseEquipTmp = null;
	}

	public void OnPurchaseDia()
	{
		if(CashManager.Instance.SpendDiamond(_purchaseEquipTmp._Price))
		{
			BaseEquipment _purchaseEquip = null;
			if( ( _purchaseEquip = _purchaseEquipTmp.Purchase() ) != null )
			{
				EquipItem(_purchaseEquip, true, true, false, 1);
			}
		}

		_purchaseEquipTmp = null;
	}
	
	/// <summary>
	/// The hangar variants also redraw MyEquipList after equipping.
	/// </summary>
	public void OnPurchaseHangarCoin()
	{
		if(CashManager.Instance.SpendCoin(_purchaseEquipTmp._Price))
		{
			BaseEquipment _purchaseEquip = null;
			if( ( _purchaseEquip = _purchaseEquipTmp.Purchase() ) != null )
			{
				EquipItem(_purchaseEquip, true, true, true, 1);
				if(MyEquipList.Instance != null)
				{
					MyEquipList.Instance.Refresh(false);
				}
			}
		}

		_purchaseEquipTmp = null;
	}
	
	public void OnPurchaseHangarDia()
	{
		if(CashManager.Instance.SpendDiamond(_purchaseEquipTmp._Price))
		{
			BaseEquipment _purchaseEquip = null;
			if( ( _purchaseEquip = _purchaseEquipTmp.Purchase() ) != null )
			{
				EquipItem(_purchaseEquip, true, true, true, 1);
				if(MyEquipList.Instance != null)
				{
					MyEquipList.Instance.Refresh(false);
				}
			}
		}

		_purchaseEquipTmp = null;
	}
	
	/// <summary>
	/// Starts the in-app purchase without clearing _purchaseEquipTmp, since
	/// OnPurchaseHangarCashResult still needs it when the result arrives.
	/// </summary>
	public void OnPurchaseHangarCash()
	{
		LoginManager.Instance.PurchaseItem(eItemCode.InApp_Heart_01, null);
	}

	/// <summary>
	/// On failure the pending item is just discarded; on success it is bought and equipped in the
	/// hangar with save type 1.
	/// </summary>
	public void OnPurchaseHangarCashResult(bool bSuccess)
	{
		if(bSuccess)
		{
			BaseEquipment _purchaseEquip = null;
			if( ( _purchaseEquip = _purchaseEquipTmp.Purchase() ) != null )
			{
				EquipItem(_purchaseEquip, true, true, true, 1);
				if(MyEquipList.Instance != null)
				{
					MyEquipList.Instance.Refresh(false);
				}
			}
		}
		
		_purchaseEquipTmp = null;
	}
	
	/// <summary>
	/// Removes the item from its category, reports the break to the server along with the current
	/// enchant amount, and rebuilds visuals. It returns false only when no category has the item's
	/// _CateName. The current-id fields are not refreshed here.
	/// </summary>
	public bool BreakEquipment(BaseEquipment _Equip)
	{
		BaseEquipCategory _cate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_Equip._CateName));
		
		if(_cate != null)
		{
			byte _cateIndex = 0;
			
			if(_cate.Name == "Body")
			{
				_cateIndex = 0;
			}
			else if(_cate.Name == "Wing")
			{
				_cateIndex = 1;
			}
			else if(_cate.Name == "Option")
			{
				_cateIndex = 2;
			}
			else if(_cate.Name == "Special")
			{
				_cateIndex = 3;
			}

			_cate.Equipments.Remove(_Equip);
			
			if(LoginManager.Instance != null)
			{
				LoginManager.Instance.BreakEquip(MyUtils.ChangeSHORT(CashManager.GameEnchant), _cateIndex, _Equip.GetItemCode());
			}
			
			EquipedUpdate();
			
			return true;
		}
		return false;
	}













	/// <summary>
	/// Returns -1 when the category is missing; a null list is replaced by an empty one, so this
	/// call can change state.
	/// </summary>
	public int GetInvenCount(string _cateName)
	{
		int invenCount = -1;

		BaseEquipCategory _cate = MyEquipInventory.Find(a => a.Name.Equals(_cateName));
		if(_cate != null)
		{
			if(_cate.Equipments == null)
			{
				_cate.Equipments = new List<BaseEquipment>();
			}
			invenCount = _cate.Equipments.Count;
		}

		return invenCount;
	}




	/// <summary>
	/// For each category it takes the first Equiped item and, from it, the first ability of the
	/// requested type. It sums value × (step + default step), counting hangar categories too.
	/// Example: value 0.5, default 2, step 3 adds 2.5.
	/// </summary>
	public float getAbility(BaseAbility.eBaseAbilityType _eAbility)
	{
		float _fAbility = 0.0f;

		if(MyEquipInventory != null)
		{
			foreach(BaseEquipCategory _cate in MyEquipInventory)
			{
				if(_cate.Equipments != null)
				{
					BaseEquipment _equipped = _cate.Equipments.Find(a => a.eEquipState.Equals(BaseEquipment.EquipState.Equiped));
				
					if(_equipped != null && _equipped._ExtendAbility != null)
					{
						BaseAbility _ability = _equipped._ExtendAbility.Find(a => a._type.Equals(_eAbility));
						if(_ability != null)
						{
							_fAbility += _ability._value * (_ability._Step + _ability._DefaultStep);
						}
					}
				}
			}
		}

		return _fAbility;
	}



	// _isHangar false = Garage / true = Hangar
	public BaseEquipment GetEquipedItemWithGroup(string _groupName, bool _isHangar)
	{
		List<BaseEquipCategory> _equipCate = null;

		if(!_isHangar)
		{
			_equipCate = DataManager.Instance.MyEquipInventory;
		}
		else
		{
			_equipCate = DataManager.Instance.MyEquipInventory;
		}

		if(_equipCate != null)
		{
			foreach(BaseEquipCategory _cate in _equipCate)
			{
				if(_cate.Equipments != null)
				{
					List<BaseEquipment> _find = _cate.Equipments.FindAll(a => a._HangarGroupName.Equals(_groupName));
					foreach(BaseEquipment _equip in _find)
					{
						if(_equip.eEquipState == BaseEquipment.EquipState.Equiped)
						{
							return _equip;
						}
					}
					_find = null;
				}
			}
		}
		return null;
	}

	// 장착된 아이템을 가져온다.
	// _isHangar false = Garage / true = Hangar
	public BaseEquipment GetEquipedItemWithCategory(string _categoryName, bool _isHangar)
	{
		List<BaseEquipCategory> _equipCate = null;

		if(!_isHangar)
		{
			_equipCate = DataManager.Instance.MyEquipInventory;
		}
		else
		{
			_equipCate = DataManager.Instance.AllEquipments;
		}

		if(_equipCate != null)
		{
			BaseEquipCategory _category = _equipCate.Find(a => a.Name.Equals(_categoryName));
			if(_category != null)
			{
				foreach(BaseEquipment _equip in _category.Equipments)
				{
					if(_equip.eEquipState == BaseEquipment.EquipState.Equiped)
					{
						return _equip;
					}
				}
			}
		}

		return null;
	}

    /// <summary>
    /// Resets every hangar bonus to its base, then re-adds bonuses from each Equiped hangar item.
    /// The reset must come first, or repeated calls would keep adding the same bonuses. If
    /// MyCharacterManager is missing, it returns after the ticket limit has already been reset.
    /// </summary>
    public void UpdateHangarAbility()
    {
        Debug.Log("Update Hangar Abilities.");

        BaseEquipCategory _category = MyEquipInventory.Find(a => a.isHangar == true);

        if(_category != null)
        {
            if(TicketCheck.instance != null)
            {
                // TicketCheck.instance must exist, because LimitOrigin is read from it.
                TicketCheck.ChangeLimitCount(TicketCheck.instance.LimitOrigin);
            }
            else
            {
                return;
            }
            if(MyCharacterManager.Instance != null)
            {
                MyCharacterManager.Instance.GetAddedPowerRate           = 0.0f;
                MyCharacterManager.Instance.GetAddedNitroDropRate       = 0.0f;
                MyCharacterManager.Instance.GetAddedMagnetDropRate      = 0.0f;
                MyCharacterManager.Instance.GetAddedLaserDropRate       = 0.0f;
                MyCharacterManager.Instance.GetAddedBonusDropRate       = 0.0f;
                MyCharacterManager.Instance.GetAddedLaserPowerRate      = 0.0f;
                MyCharacterManager.Instance.GetAddedAssassineCount      = 0;
                MyCharacterManager.Instance.GetAddedExpAlphaRate        = 0.0f;
            }
            else
            {
                return;
            }

            foreach(BaseEquipment _equip in _category.Equipments)
            {
                if(_equip.eEquipState == BaseEquipment.EquipState.Equiped && _equip._ExtendAbility != null)
                {
                    foreach(BaseAbility _ability in _equip._ExtendAbility)
                    {
                        switch(_ability._type)
                        {
                            case BaseAbility.eBaseAbilityType.TicketLimit:
                                // This sets the limit rather than adding to it, so with several
                                // TicketLimit abilities the last one processed wins.
                                TicketCheck.ChangeLimitCount((int)_ability._value);
                                break;
                            
                            case BaseAbility.eBaseAbilityType.BasePower:
                                MyCharacterManager.Instance.GetAddedPowerRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.NitroDropRate:
                                MyCharacterManager.Instance.GetAddedNitroDropRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.MagnetDropRate:
                                MyCharacterManager.Instance.GetAddedMagnetDropRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.LaserDropRate:
                                MyCharacterManager.Instance.GetAddedLaserDropRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.BonusDropRate:
                                MyCharacterManager.Instance.GetAddedBonusDropRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.LaserPowerUp:
                                MyCharacterManager.Instance.GetAddedLaserPowerRate += _ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.Revival:
                                // The float value is truncated toward zero before being added, so
                                // 1.9 adds 1.
                                MyCharacterManager.Instance.GetAddedAssassineCount += (int)_ability._value;
                                break;

                            case BaseAbility.eBaseAbilityType.ExpRate:
                                MyCharacterManager.Instance.GetAddedExpAlphaRate += _ability._value;
                                break;
                        }
                    }
                }
            }
        }
    }

}
