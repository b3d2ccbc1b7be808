/*
 * Describes one equipment part and the rules for its ID, item code, purchase and enchant levels.
 * Each part has a grade that indexes _MaxStep and abilities whose level is _DefaultStep plus
 * _Step. The grade and the first two levels drive the item code, the enchant caps, the enchant
 * count and the random rolls. Purchase adds a clone to the matching category in DataManager's
 * inventory. Enchant raises one ability's step and then reports the category's codes to
 * LoginManager, with SaveEnchantMissionCount as the callback. GetItemCode prefixes whatever _ID
 * holds, so SetID shapes its first part.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BaseEquipment
{
	/// <summary>
	/// Normal is another name for None (value 0). Equiped marks the part that the category reports
	/// as current.
	/// </summary>
	public enum EquipState
	{
		None,

		Purchased,
		Equiped,
		Normal = None,
	};

	/// <summary>
	/// The numeric value, from None 0 through SS3 9, indexes _MaxStep; SSS is another name for SS.
	/// </summary>
	public enum EquipGrade
	{
		None,

		D,
		C,
		B,
		A,
		S,
		SS,	SS1,	SS2,	SS3,
		SSS = SS,
	}

	public string	_Name = "BaseBody";
	public string	_Description = string.Empty;
	public string	_ID = "body_00";
    public int _ITEMCODE = 31;
	public string							_HangarGroupName = string.Empty;
	public string							_CateName = string.Empty;
	public List<PartsWeapon>				_Weapons = new List<PartsWeapon>();
	public List<BaseTexture>				_Color = new List<BaseTexture>();		
	public List<BaseAbility>				_ExtendAbility = new List<BaseAbility>();
    public EquipState                       eEquipState;
    public EquipGrade                       eEquipGrade;
    public ePayType							_PayType;
    public int                              _Price;
    public int                              _EnchantPrice;
    public GameObject                       _PartsObject;
	public int								_SpecialFlag;
    public bool								_isHidden;

	/// <summary>
	/// Highest total step (_DefaultStep + _Step) allowed per grade, indexed by EquipGrade value;
	/// for example, grade B (3) allows 19.
	/// </summary>
	int[]									_MaxStep = {12, 12, 15, 19, 24, 30, 40, 55, 75, 99};

	int										_DefaultColor ;

	/// <summary>
	/// Color index written as two digits into the item code.
	/// </summary>
	public int _ColorIndex { get { return _DefaultColor; } set { _DefaultColor = value; } }

    public BaseEquipment()
    {
        if (_ExtendAbility == null)
        {
            _ExtendAbility = new List<BaseAbility>();
        }
    }

    /// <summary>
    /// Builds _ID from one category digit, the types of the first four weapons ("0" for each empty
    /// slot) and a two-digit equip index. For example, category 1, weapon types 2 and 5 and index 7
    /// give "125007". A weapon type of 10 or more adds two digits.
    /// </summary>
    public string SetID(int _cateIndex, int _EquipIndex)
    {
        string _id = string.Empty;

        _id += _cateIndex.ToString("0");
        if (_Weapons != null)
        {
            for (int i = 0; i < 4; i++)
            {
                if (i <= _Weapons.Count - 1)
                    _id += ((int)_Weapons[i]._Type).ToString();
                else
                    _id += "0";
            }
        }
        else
        {
            _id += "0000";
        }

        _id += _EquipIndex.ToString("00");

        _ID = _id;
        return _id;
    }

    /// <summary>
    /// Appends to _ID the grade digit, the two-digit color, a two-digit type per ability and the
    /// two-digit total levels of the first two abilities. Types are padded with "00" up to two
    /// entries and levels up to one. With grade B, color 2, BasePower at 1+4 and Magnet at 1+2, the
    /// result is _ID + "3" "02" "0103" "0503". With no abilities it is _ID + "3" "02" "0000" "00".
    /// </summary>
    public string GetItemCode()
    {
        string _item = string.Empty;

        int _abilityCount = 0;
        string _ability = string.Empty;
        string _abilityLevel = string.Empty;
        
        for (int i = 0; i < _ExtendAbility.Count; i++)
        {
            _ability += ((int)_ExtendAbility[i]._type).ToString("00");

            if(i < 2)
                _abilityLevel += (_ExtendAbility[i]._DefaultStep + _ExtendAbility[i]._Step).ToString("00");

            _abilityCount++;

            Debug.LogWarning("Extend Abillity : " + _abilityCount + ", _ability : " + _ability + ", _abilityLevel : " + _abilityLevel);
        }

        for (int i = 0; i < 2 - _abilityCount; i++)
            _ability += "00";

        for (int i = 0; i < 1 - _abilityCount; i++)
            _abilityLevel += "00";
		_item = ((int)eEquipGrade).ToString("0") + _ColorIndex.ToString("00") + _ability.ToString() + _abilityLevel.ToString();
        Debug.LogWarning("Parts Code : " + _ID + _item);
        return _ID + _item;
    }


	/// <summary>
	/// Copies the values and clones colors, abilities and weapons one by one. _PartsObject is
	/// shared, and _isHidden is always reset to false.
	/// </summary>
	public BaseEquipment Clone()
	{
		BaseEquipment Equip = new BaseEquipment();

        if(Equip._Color == null)
        {
            Equip._Color = new List<BaseTexture>();
        }

        if(Equip._Weapons == null)
        {
            Equip._Weapons = new List<PartsWeapon>();
        }

		foreach(BaseTexture Texture in _Color)
		{
			Equip._Color.Add(Texture.Clone());
		}

		Equip._Name				= this._Name;
		Equip._ID				= this._ID;
		Equip._Description		= this._Description;

        Equip._ITEMCODE         = this._ITEMCODE;
        Equip.eEquipState       = this.eEquipState;
        Equip.eEquipGrade       = this.eEquipGrade;
        Equip._PayType          = this._PayType;
        Equip._Price		    = this._Price;
        Equip._EnchantPrice     = this._EnchantPrice;
		Equip._ColorIndex		= this._ColorIndex;
        Equip._PartsObject      = this._PartsObject;
		Equip._HangarGroupName	= this._HangarGroupName;
		Equip._CateName			= this._CateName;
		Equip._isHidden			= false;

		foreach(BaseAbility _ab in _ExtendAbility)
		{
			Equip._ExtendAbility.Add(_ab.Clone());
		}

		foreach(PartsWeapon _weapon in _Weapons)
		{
			Equip._Weapons.Add(_weapon.Clone());
		}
		Equip._SpecialFlag				 = this._SpecialFlag;

		return Equip;
	}

	/// <summary>
	/// Finds the category whose Name equals _CateName. In hangar categories an item with the same
	/// _ID is refused, and otherwise this part is marked Equiped before cloning. Returns the stored
	/// clone, or null when the category is missing, already holds the item or is full.
	/// </summary>
	public BaseEquipment Purchase()
	{
		BaseEquipCategory _cate = DataManager.Instance.MyEquipInventory.Find(a=>a.Name.Equals(_CateName));
		
		if(_cate != null)
		{
			if(_cate.isHangar)
			{
				if (_cate.Equipments.Find(a => a._ID.Equals(_ID)) != null)
				{
					Debug.Log("Already purchased.");
					return null;
				}

				eEquipState = EquipState.Equiped;
			}
            
			return _cate.AddInventory(this);
		}
		
		return null;
	}

	/// <summary>
	/// Maps the category name to its index in DataManager.Instance.MyEquipInventory; unknown names
	/// give -1.
	/// </summary>
	public int CateIndex()
	{
        if (_CateName.Equals("Body"))
        {
            return 0;
        }
        else if (_CateName.Equals("Wing"))
        {
            return 1;
        }
        else if (_CateName.Equals("Option"))
        {
            return 2;
        }
        else if (_CateName.Equals("Hangar"))
        {
            return 3;
        }
        else if (_CateName.Equals("Special"))
        {
            return 4;
        }

        return -1;
	}

    public int Enchant(int _index, int _price)
	{
		return Enchant(_ExtendAbility[_index], _price);
	}

	/// <summary>
	/// Raises the step and returns 1 only while the total step is below the grade's cap; otherwise
	/// returns 2. With grade B the cap is 19, so DefaultStep 1 with Step 18 returns 2 and leaves
	/// the step unchanged.
	/// </summary>
	public int Enchant(BaseAbility _abillity, int _price)
	{
		if(_abillity._DefaultStep + _abillity._Step < _MaxStep[(int)eEquipGrade])
		{
			float probability   = UnityEngine.Random.Range(0.0f, 100.0f);
		    int factor = 1;
		    if ((int)eEquipGrade < 6)
		        factor = (int)eEquipGrade;
		    else
		        factor = 6;

		    float boundary	    = 100 - factor * 10;

			{
				_abillity._Step++;

				// An equipped part sends its own new code; otherwise the category's currently
				// equipped ID is sent. Both paths also send the full inventory list.
				if(eEquipState == EquipState.Equiped)
				{
					int _index = CateIndex();

					// Category 4 (Special) is sent as 3, the same as Hangar, while the inventory
					// lookup still uses the unclamped index.
					ushort _cate = (ushort)_index;
					if(_cate > 3)
						_cate = 3;
					string _currentID = GetItemCode();
					string _list = DataManager.Instance.MyEquipInventory[_index].GetInvenList();

					LoginManager.Instance.EnchantEquipment(_cate, _currentID, _list, SaveEnchantMissionCount);
				}
				else // Not Used Body
				{
					int _index = CateIndex();

					ushort _cate = (ushort)_index;
					if(_cate > 3)
						_cate = 3;
                    string _currentID = DataManager.Instance.MyEquipInventory[_index].GetCurrentID();
                        
					string _list = DataManager.Instance.MyEquipInventory[_index].GetInvenList();

					LoginManager.Instance.EnchantEquipment(_cate, _currentID, _list, SaveEnchantMissionCount);
				}
				return 1;
			}
		}
		Debug.Log("Enchant Max!!!!!");
        return 2;
	}

    /// <summary>
    /// Callback passed to EnchantEquipment; counts one enchant for the daily mission when both
    /// managers exist.
    /// </summary>
    void SaveEnchantMissionCount()
    {
        if(MissionManager.Instance != null && MissionManager.Instance._DailyManager != null)
        {
            MissionManager.Instance._DailyManager.Enchant++;
        }
    }

	/// <summary>
	/// Total level of one ability; returns 0 when the list is null or the index is past its end.
	/// </summary>
	public int GetTotalStep(int _index = 0)
	{
		if(_ExtendAbility != null)
		{
			if(_index >= _ExtendAbility.Count)
				return 0;

			return _ExtendAbility[_index]._DefaultStep + _ExtendAbility[_index]._Step;
		}
		
		return 0;
	}

	/// <summary>
	/// Sums the grade value times the total level over the first two abilities; for example, grade
	/// A (4) with totals 5 and 3 gives 32.
	/// </summary>
	public int GetEnchantCount()
	{
		int _EnchantCount = 0;

        if(_ExtendAbility != null)
        {
            for (int i = 0; i < _ExtendAbility.Count; i++)
            {
                if (i > 1)
                    break;

                _EnchantCount += (int)eEquipGrade * (_ExtendAbility[i]._DefaultStep + _ExtendAbility[i]._Step);
            }
        }

		return _EnchantCount;
	}

	public int GetMaxStep()
	{
        Debug.Log("Max Step Grade : " + eEquipGrade.ToString());
		return GetMaxStep((int)eEquipGrade);
	}

    public int GetMaxStep(int _nGrade)
    {
		UnityEngine.Debug.Log("Max Step Grade : " + _nGrade.ToString());
        return _MaxStep[_nGrade];
    }    

	/// <summary>
	/// True only when every ability is at or above the grade cap; an empty list returns true.
	/// </summary>
	public bool CheckMaximumUpgrade()
	{
        foreach (BaseAbility ab in _ExtendAbility)
        {
            if (ab._DefaultStep + ab._Step < GetMaxStep())
            {
                return false;
            }
        }

        return true;
	}

    /// <summary>
    /// Rolls steps against the cap of the grade below. Integer Random.Range excludes its upper
    /// bound, so grade B with DefaultStep 1 uses cap 15 and Step 0..14, a total of 1..15. None and
    /// D are left unchanged.
    /// </summary>
    public void RandomStep()
    {
        if (eEquipGrade <= EquipGrade.D)
            return;

        int total = GetMaxStep((int)eEquipGrade-1);

        for (int i = 0; i < _ExtendAbility.Count; i++)
        {
            if (i > 1)
                break;

            int _defaultStep = _ExtendAbility[i]._DefaultStep;

            Debug.Log("Random Step -> min : " + _defaultStep.ToString() + ", Max : " + total.ToString());
            _ExtendAbility[i]._Step = Random.Range(0, total - _defaultStep + 1);
        }
    }

    /// <summary>
    /// Picks the first rank whose running sum of _rankRate exceeds the drawn value. With rates {50,
    /// 30, 20} and a draw of 65, the sums pass 50 and stop at 80, giving rank 2 (C). If no sum
    /// exceeds the draw the rank stays 1 (D), and a rank past 9 gives None.
    /// </summary>
    public void RandomGradeStep(int[] _rankRate, int _maxRate)
    {
        if (eEquipGrade == EquipGrade.None)
            return;

        int _rankindex = 1;
        int random = MyUtils.SRandomNumbers(0, 100, 1)[0];
        int percent = 0;
        for (int i = 0; i < _rankRate.Length; i++)
        {
            percent += _rankRate[i];
            if (random < percent)
            {
                _rankindex = i + 1;
                break;
            }
        }

        switch (_rankindex)
        {
            default:
                eEquipGrade = EquipGrade.None;
                break;
            case 1:
                eEquipGrade = EquipGrade.D;
                break;
            case 2:
                eEquipGrade = EquipGrade.C;
                break;
            case 3:
                eEquipGrade = EquipGrade.B;
                break;
            case 4:
                eEquipGrade = EquipGrade.A;
                break;
            case 5:
                eEquipGrade = EquipGrade.S;
                break;
            case 6:
                eEquipGrade = EquipGrade.SS;
                break;
            case 7:
                eEquipGrade = EquipGrade.SS1;
                break;
            case 8:
                eEquipGrade = EquipGrade.SS2;
                break;
            case 9:
                eEquipGrade = EquipGrade.SS3;
                break;
        }

        // The first two abilities then get new steps within the new grade's own cap.
        for (int i = 0; i < _ExtendAbility.Count; i++)
        {
            if (i > 1)
                break;

            _ExtendAbility[i]._Step = UnityEngine.Random.Range(0, _MaxStep[(int)eEquipGrade] - _ExtendAbility[i]._DefaultStep + 1);
        }
    }
}
