/*
 * Drives one row of an equipment list, which can be a shop entry, an inventory entry or a union
 * (Mix) candidate. It fills the row's labels and sprites from a BaseEquipment record and turns its
 * buttons on or off to match. Rows made by the infinite list receive their data through Init. Init
 * stores the shared list, the list type, the atlas and the owning MyEquipList, then runs
 * Initialize, which settles the hangar flag before ShowInfomation and ShowButtons read it. The
 * button handlers call DataManager, CashManager and the owning MyEquipList, then redraw this row
 * or ask the owner to refresh the whole list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyEquipListItem : MyInfiniteItem
{
	/// <summary>
	/// Picks the branch that ShowButtons uses. Init can overwrite it from its second argument.
	/// </summary>
	public MyEquipList.eShopListType m_eType = MyEquipList.eShopListType.Shop;
	/// <summary>
	/// Cached power value that ShowInfomation computes from the first extended ability and then
	/// scales differently for each category's label.
	/// </summary>
	public float m_fWeaponPower = 0.0f;

	public MyExpansionUILabel	m_uiLevelLabel = null;

	public UILabel	m_uiWeaponPower = null;

	/// <summary>
	/// Multipliers for each weapon line in the power label, indexed by weapon type minus one, so
	/// type 1 reads 4 and type 4 reads 24. A weapon type outside 1 to 4 falls outside the array.
	/// </summary>
	private int[] m_nWeaponAbility = new int[4] {4, 7, 36, 24};

	/// <summary>
	/// Fallback localization keys for the power label, used only when MyEquipList.Instance is null.
	/// </summary>
	public string[] m_strPowerName = null;
	/// <summary>
	/// Value shown beside the second power name for OptionPower items.
	/// </summary>
	private float	m_fAxSpeed = 0;

	public UILabel	m_uiNameLabel = null;
	public UILabel	m_uiPriceLabel = null;
	public UILabel	m_uiInappPriceLabel = null;

	private string	_strPrice = "0.99 $";
	private string	_strValue = "0";

	private InAppInfo _info = null;

	public UISprite	m_uiGradeSprite = null;
	public UISprite	m_uiEquipSprite = null;
	public UISprite	m_uiSpecialSprite = null;
	public UILabel	m_uiSpecialLabel = null;

	public MySpriteAnimation	m_GradeEffect = null;
	public float[]				GradeEffectDelay = null;
	public Vector2[]			GradeEffectSize = null;

	public UISprite	m_uiPaySprite = null;
	public UISprite	m_uiColorSprite = null;

	/// <summary>
	/// Sprite and label keys for the badge on hidden shop items; ShowButtons chooses one pair by ID
	/// or category name.
	/// </summary>
	public string	m_strUnionSprite = null;
	public string	m_strLotterySprite = null;
	public string	m_strShmupSprite = null;
	public string	m_strRankerSprite = null;

	public string	m_strUnionLabel = null;
	public string	m_strLotteryLabel = null;
	public string	m_strShmupLabel = null;
	public string	m_strRankerLabel = null;

	public string	m_strGradePrefix = null;
	public string	m_strCoinSprite = null;
	public string	m_strDiaSprite = null;

	public UIButton	m_objPrevButton = null;
	public UIButton	m_objBuyButton = null;

	public UIButton m_objBodyLotteryButton = null;
	public UIButton m_objOptionLotteryButton = null;

	public UIButton m_objEquipButton = null;
	public UIButton m_objEcnantButton = null;
	public UIButton m_objUnEquipButton = null;
	public UIButton	m_objBreakButton = null;
	public MyExpansionUIButton m_uiSuperButton = null;

	public UIButton m_objMainUnionButton = null;
	public UIButton m_objSubUnionButton = null;

	/// <summary>
	/// Overlay activated over shop rows in hangar categories that the player already owns.
	/// </summary>
	public GameObject 	m_objTouchLock = null;
	public GameObject	m_objEquipedSprite = null;

	public BaseEquipment m_EquipInfo = null;
	private UIAtlas m_EquipAtlas = null;

	/// <summary>
	/// When true, OnEnable hooks Init into the inherited change callback so the infinite list can
	/// feed this row.
	/// </summary>
	public bool isListItem = false;
	/// <summary>
	/// Copied from the item's category during Initialize. It keeps its old value when DataManager
	/// is missing or no category matches.
	/// </summary>
	private bool isHangar = false;

	private MyEquipList _equipList = null;
	/// <summary>
	/// List shared with the owner. Init sets it only while it is null or empty, and DeleteOK
	/// removes entries from it.
	/// </summary>
	private List<BaseEquipment> mList = null;

	void OnEnable()
	{
		if (isListItem)
		{
			_changeItem = Init;
		}
	}

	/// <summary>
	/// Element 0 is the equipment list. When more than one argument is passed, elements 1 to 3 are
	/// read as the list type, the atlas and the owning MyEquipList, but only the first time, while
	/// _equipList is still null. The row then shows the entry at its inherited Index, and does
	/// nothing if Index is past the end.
	/// </summary>
	public void Init(params object[] _object)
	{
		if (_object != null && _object.Length > 0)
		{
			if (mList == null || mList.Count < 1)
			{
				mList = (List<BaseEquipment>)_object[0];
			}

			if (_equipList == null)
			{
				if (_object.Length > 1)
				{
					m_eType = (MyEquipList.eShopListType)((int)_object[1]);
					m_EquipAtlas = (UIAtlas)_object[2];
					_equipList = (MyEquipList)_object[3];
				}
			}
		}

		if (mList != null && mList.Count > Index)
		{
			m_EquipInfo = mList[Index];
			Initialize();
		}
	}

	/// <summary>
	/// Sets up the row directly, without the list arguments, so _equipList stays unset and the
	/// union, enchant and refresh actions do nothing.
	/// </summary>
	public void Initialize(MyEquipList.eShopListType _type, BaseEquipment _info, UIAtlas _atlas)
	{
		m_eType = _type;
		m_EquipAtlas = _atlas;

		m_EquipInfo = _info;

		Initialize();
	}

	/// <summary>
	/// The hangar flag is resolved before ShowInfomation and ShowButtons run, because both branch
	/// on it.
	/// </summary>
	public void Initialize()
	{
		if (m_EquipInfo != null)
		{
			if (DataManager.Instance != null)
			{
				BaseEquipCategory ecate = DataManager.Instance.AllEquipments.Find(a => a.Name.Equals(m_EquipInfo._CateName));
				if (ecate != null) isHangar = ecate.isHangar;
			}
			ShowInfomation();
			ShowButtons();
		}
	}

	/// <summary>
	/// Returns a newline for a count of 1 or 2 and an empty string for anything else.
	/// </summary>
	public string Spacing(int _Count)
	{
		if (_Count == 1) return "\n";
		if (_Count == 2) return "\n";

		return string.Empty;
	}

	public void ShowInfomation()
	{
		// Power is computed only when the ID does not start with "3"; otherwise the field keeps
		// the value it held before. The formula is value times total steps. For example, value
		// 0.02 with default step 1 and step 4 gives 0.1, and an ID starting with "0" scales that
		// to 10.
		if (m_EquipInfo._ID.Substring(0, 1) != "3")
		{
			m_fWeaponPower = m_EquipInfo._ExtendAbility[0]._value * (m_EquipInfo._ExtendAbility[0]._DefaultStep + m_EquipInfo._ExtendAbility[0]._Step);
			if (m_EquipInfo._ID.Substring(0, 1) == "0")
			{
				m_fWeaponPower *= 100;
			}
		}

		// The grade sprite name is the prefix plus a suffix for each grade, so SS1 appends "ss1".
		// A grade not listed keeps the bare prefix.
		string strTemp = m_strGradePrefix;
		switch (m_EquipInfo.eEquipGrade)
		{
			case BaseEquipment.EquipGrade.None:	strTemp += "00";	break;
			case BaseEquipment.EquipGrade.D:	strTemp += "d";		break;
			case BaseEquipment.EquipGrade.C:	strTemp += "c";		break;
			case BaseEquipment.EquipGrade.B:	strTemp += "b";		break;
			case BaseEquipment.EquipGrade.A:	strTemp += "a";		break;
			case BaseEquipment.EquipGrade.S:	strTemp += "s";		break;
			case BaseEquipment.EquipGrade.SS:	strTemp += "ss";	break;
			case BaseEquipment.EquipGrade.SS1:	strTemp += "ss1";	break;
			case BaseEquipment.EquipGrade.SS2:	strTemp += "ss2";	break;
			case BaseEquipment.EquipGrade.SS3:	strTemp += "ss3";	break;
		}

		if (m_uiGradeSprite != null)
		{
			m_uiGradeSprite.spriteName = strTemp;
		}

		if (m_GradeEffect != null)
		{
			// Grades at enum value 6 or below hide the effect. Higher grades map to entries
			// starting at 7, so grade value 8 uses delay and size entry 1. A missing entry leaves
			// the animation's current delay or size unchanged.
			if ((int)m_EquipInfo.eEquipGrade <= 6) m_GradeEffect.gameObject.SetActive(false);
			else
			{
				int effectIndex = ((int)m_EquipInfo.eEquipGrade - 7);
				if (GradeEffectDelay != null && GradeEffectDelay.Length > effectIndex)
				{
					m_GradeEffect.mLoopDelay = GradeEffectDelay[effectIndex];
				}

				if (m_GradeEffect.TargetSprite != null && GradeEffectSize != null && GradeEffectSize.Length > effectIndex)
				{
					m_GradeEffect.TargetSprite.width = (int)GradeEffectSize[effectIndex].x;
					m_GradeEffect.TargetSprite.height = (int)GradeEffectSize[effectIndex].y;
				}

				m_GradeEffect.gameObject.SetActive(true);
			}
		}

		if (m_uiLevelLabel != null)
		{
			// Hangar items show no level. Others show total step with max step as the prefix text.
			if (!isHangar)
			{
				if (m_uiLevelLabel.gameObject.activeSelf == false) m_uiLevelLabel.gameObject.SetActive(true);
				m_uiLevelLabel.ChangeWithPrefix(m_EquipInfo.GetTotalStep(), m_EquipInfo.GetMaxStep().ToString());
			}
			else
			{
				if (m_uiLevelLabel.gameObject.activeSelf == true) m_uiLevelLabel.gameObject.SetActive(false);
			}
		}

		if (m_uiWeaponPower != null)
		{
			// Category indexes below 0 and index 3 show the localized description in place of
			// stats. Index 0 shows one power line at five times the cached power, so a power of 10
			// reads "+50".
			if (m_EquipInfo.CateIndex() < 0 || m_EquipInfo.CateIndex() == 3)
			{
				m_uiWeaponPower.text = Localization.instance.Get(m_EquipInfo._Description);
			}
			else if (m_EquipInfo.CateIndex() == 0)
			{
				// The shared MyEquipList.Instance names are preferred; this row's own
				// m_strPowerName is the fallback.
				if (MyEquipList.Instance != null) m_uiWeaponPower.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 5);
				else m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 5);
			}
			else if (m_EquipInfo._Weapons.Count > 0)
			{
				// One line per weapon, separated by blank lines. Power 10 on a type 2 weapon reads
				// "+70".
				m_uiWeaponPower.text = string.Empty;

				for (int i = 0; i < m_EquipInfo._Weapons.Count; ++i)
				{
					m_uiWeaponPower.text += Localization.instance.Get(m_EquipInfo._Weapons[i]._Name) + " +" + Mathf.Round(m_fWeaponPower * m_nWeaponAbility[(int)m_EquipInfo._Weapons[i]._Type - 1]);
					if (i < m_EquipInfo._Weapons.Count - 1) m_uiWeaponPower.text += "\n\n";
				}
			}
			else if (m_EquipInfo._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.Magnet)
			{
				// targetMin stays 0 except for IDs containing "2000004", where it grows with total
				// step. Step 12 gives 0.04, scaled to 4 before rounding up; step 50 gives 0.11
				// plus 0.02, so 13; steps 91 to 98 give 20, and 99 or more give 30. A zero result
				// leaves the second line off.
				int targetMin = 0;
				if (m_EquipInfo._ID.Contains("2000004"))
				{
					if (m_EquipInfo.GetTotalStep() <= 40) targetMin = Mathf.CeilToInt((0.01f + 0.01f * (int)(m_EquipInfo.GetTotalStep() / 4)) * 100);
					else if (m_EquipInfo.GetTotalStep() > 40 && m_EquipInfo.GetTotalStep() <= 90) targetMin = Mathf.CeilToInt((0.11f + 0.01f * (int)((m_EquipInfo.GetTotalStep() - 40) / 5)) * 100);
					else if (m_EquipInfo.GetTotalStep() > 90 && m_EquipInfo.GetTotalStep() < 99) targetMin = 20;
					else targetMin = 30;
				}

				if (MyEquipList.Instance != null)
				{
					// The main magnet figure is power times 100 minus 7, so a power of 0.1 reads
					// "+3".
					if (targetMin <= 0) m_uiWeaponPower.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7);
					else	 m_uiWeaponPower.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7) + "\n\n" + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[4]) + " " + targetMin + "%";
				}
				else
				{
					if (targetMin <= 0) m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7);
					else	 m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7) + "\n\n" + Localization.instance.Get(m_strPowerName[4]) + " " + targetMin + "%";
				}
			}
			else if (m_EquipInfo._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.OptionPower)
			{
				// Decreases from 8 by a tenth of total step times ability value. Step 10 with
				// value 1 gives 7.
				m_fAxSpeed = 8 - 0.1f * m_EquipInfo.GetTotalStep() * m_EquipInfo._ExtendAbility[0]._value;

				if (MyEquipList.Instance != null)
				{
					m_uiWeaponPower.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 125) + "\n\n" + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[1]) + "  " + m_fAxSpeed.ToString() + Localization.instance.Get("SHOP_POWER_NAME_TITLE_04");
				}
				else
				{
					m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 125) + "\n\n" + Localization.instance.Get(m_strPowerName[1]) + "  " + m_fAxSpeed.ToString() + Localization.instance.Get("SHOP_POWER_NAME_TITLE_04");
				}
			}
		}

		if (m_uiNameLabel != null)
		{
			m_uiNameLabel.text = Localization.instance.Get(m_EquipInfo._Name);
		}

		if (m_uiPriceLabel != null)
		{
			// Price is formatted with thousands separators, for example 12500 as "12,500".
			m_uiPriceLabel.text = m_EquipInfo._Price.ToString("#,##0");
		}

		if (m_uiPaySprite != null)
		{
			if (m_EquipInfo._PayType == ePayType.Coin)
			{
				// The pay icon changes only for Coin or Diamond with a non-empty sprite name. Any
				// other pay type keeps the current sprite.
				if (!string.IsNullOrEmpty(m_strCoinSprite)) m_uiPaySprite.spriteName = m_strCoinSprite;
			}
			else if (m_EquipInfo._PayType == ePayType.Diamond)
			{
				if (!string.IsNullOrEmpty(m_strDiaSprite)) m_uiPaySprite.spriteName = m_strDiaSprite;
			}
		}

		if (m_uiEquipSprite != null)
		{
			if (m_EquipAtlas != null)
			{
				m_uiEquipSprite.atlas = m_EquipAtlas;
				// The equipment sprite is looked up in the atlas by the item's ID.
				m_uiEquipSprite.spriteName = m_EquipInfo._ID;
			}
		}
	}

	public void ShowButtons()
	{
		// The in-app price label starts hidden, and only the shop hangar cash path turns it back
		// on.
		if (m_uiInappPriceLabel != null) m_uiInappPriceLabel.gameObject.SetActive(false);

		switch (m_eType)
		{
			case MyEquipList.eShopListType.Shop:
			{
				if (m_uiPaySprite != null) m_uiPaySprite.gameObject.SetActive(true);
				if (m_uiPriceLabel != null) m_uiPriceLabel.gameObject.SetActive(true);

				// Hangar items come from the player's inventory category. Cash-priced ones swap
				// the coin price for a store price read from LoginManager's in-app list. An owned
				// item is locked and its preview and buy buttons are disabled.
				if (isHangar)
				{
					if (DataManager.Instance != null)
					{
						BaseEquipCategory ecate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(m_EquipInfo._CateName));
						if (m_EquipInfo._PayType == ePayType.Cash)
						{
							if (m_uiPaySprite != null) m_uiPaySprite.gameObject.SetActive(false);
							if (m_uiPriceLabel != null) m_uiPriceLabel.gameObject.SetActive(false);
							if (m_uiInappPriceLabel != null)
							{
								m_uiInappPriceLabel.gameObject.SetActive(true);
								if (LoginManager.Instance != null)
								{
									_info = LoginManager.Instance.m_InAppList.Find(a => ((int)a._ItemCode).Equals(2010));
									_strPrice = LoginManager.Instance.GetPriceWithItem(_info);
									m_uiInappPriceLabel.text = _strPrice;
									Debug.LogError("heart price : " + _strPrice);
								}
							}
						}

						if (ecate != null && ecate.Equipments.Find(a => a._ID.Equals(m_EquipInfo._ID)) != null)
						{
							if (m_objTouchLock != null) m_objTouchLock.SetActive(true);
							if (m_objPrevButton != null) m_objPrevButton.isEnabled = false;
							if (m_objBuyButton != null) m_objBuyButton.isEnabled = false;
						}
						else
						{
							if (m_objTouchLock != null) m_objTouchLock.SetActive(false);
							if (m_objPrevButton != null) m_objPrevButton.isEnabled = true;
							if (m_objBuyButton != null) m_objBuyButton.isEnabled = true;
						}
					}

					if (m_uiSuperButton != null) m_uiSuperButton.gameObject.SetActive(false);
				}
				else
				{
					if (m_objTouchLock != null) m_objTouchLock.SetActive(false);
					// Non-hangar hidden items get a badge. The four listed IDs use the ranker art.
					// Otherwise Wing uses the union art, Special uses the shmup art and anything
					// else uses the lottery art. The label below follows the same choice.
					if (m_EquipInfo._isHidden)
					{
						if (m_uiSpecialSprite != null)
						{
							m_uiSpecialSprite.gameObject.SetActive(true);

							if (m_EquipInfo._ID == "0000012" ||
								m_EquipInfo._ID == "0000013" ||
								m_EquipInfo._ID == "1123424" ||
								m_EquipInfo._ID == "1123425")
							{
								if (!string.IsNullOrEmpty(m_strRankerSprite)) m_uiSpecialSprite.spriteName = m_strRankerSprite;
							}
							else
							{
								if (m_EquipInfo._CateName.Equals("Wing"))
								{
									if (!string.IsNullOrEmpty(m_strUnionSprite)) m_uiSpecialSprite.spriteName = m_strUnionSprite;
								}
								else if (m_EquipInfo._CateName.Equals("Special"))
								{
									if (!string.IsNullOrEmpty(m_strShmupSprite)) m_uiSpecialSprite.spriteName = m_strShmupSprite;
								}
								else
								{
									if (!string.IsNullOrEmpty(m_strLotterySprite)) m_uiSpecialSprite.spriteName = m_strLotterySprite;
								}
							}
						}

						if (m_uiSpecialLabel != null)
						{
							m_uiSpecialLabel.gameObject.SetActive(true);

							if (m_EquipInfo._ID == "0000012" ||
								m_EquipInfo._ID == "0000013" ||
								m_EquipInfo._ID == "1123424" ||
								m_EquipInfo._ID == "1123425")
							{
								if (!string.IsNullOrEmpty(m_strRankerLabel)) m_uiSpecialLabel.text = Localization.instance.Get(m_strRankerLabel);
							}
							else
							{
								if (m_EquipInfo._CateName.Equals("Wing"))
								{
									if (!string.IsNullOrEmpty(m_strUnionLabel)) m_uiSpecialLabel.text = Localization.instance.Get(m_strUnionLabel);
								}
								else if (m_EquipInfo._CateName.Equals("Special"))
								{
									if (!string.IsNullOrEmpty(m_strShmupLabel)) m_uiSpecialLabel.text = Localization.instance.Get(m_strShmupLabel);
								}
								else
								{
									if (!string.IsNullOrEmpty(m_strLotteryLabel)) m_uiSpecialLabel.text = Localization.instance.Get(m_strLotteryLabel);
								}
							}
						}
					}
					else
					{
						if (m_uiSpecialSprite != null) m_uiSpecialSprite.gameObject.SetActive(false);
						if (m_uiSpecialLabel != null) m_uiSpecialLabel.gameObject.SetActive(false);
					}
				}

				// Shop rows start with only the preview button visible. Preview later hides it and
				// shows buy or a lottery button.
				if (m_uiSuperButton != null) m_uiSuperButton.gameObject.SetActive(false);
				if (m_objPrevButton != null) m_objPrevButton.gameObject.SetActive(true);
				if (m_objBuyButton != null) m_objBuyButton.gameObject.SetActive(false);

				if (m_objUnEquipButton != null) m_objUnEquipButton.gameObject.SetActive(false);
				if (m_objBodyLotteryButton != null) m_objBodyLotteryButton.gameObject.SetActive(false);
				if (m_objOptionLotteryButton != null) m_objOptionLotteryButton.gameObject.SetActive(false);
				if (m_objMainUnionButton != null) m_objMainUnionButton.gameObject.SetActive(false);
				if (m_objSubUnionButton != null) m_objSubUnionButton.gameObject.SetActive(false);
			}
			break;

			case MyEquipList.eShopListType.Inventory:
			{
				if (m_uiPaySprite != null) m_uiPaySprite.gameObject.SetActive(false);
				if (m_uiPriceLabel != null) m_uiPriceLabel.gameObject.SetActive(false);

				if (m_objTouchLock != null) m_objTouchLock.SetActive(false);

				// Non-hangar inventory items can be enchanted and broken. The enchant button is
				// disabled and recoloured once CheckMaximumUpgrade reports the item at its limit.
				if (!isHangar)
				{
					if (m_objEcnantButton != null)
					{
						m_objEcnantButton.gameObject.SetActive(true);
						m_objEcnantButton.isEnabled = !m_EquipInfo.CheckMaximumUpgrade();
						m_objEcnantButton.UpdateColor(m_objEcnantButton.isEnabled, !m_objEcnantButton.isEnabled);
					}

					if (m_objBreakButton != null) m_objBreakButton.gameObject.SetActive(true);
				}
				else
				{
					if (m_objEcnantButton != null) m_objEcnantButton.gameObject.SetActive(false);
					if (m_objBreakButton != null) m_objBreakButton.gameObject.SetActive(false);
				}

				// An unequipped item can be equipped or broken. An equipped item has break
				// disabled; for category index above 1 the break button is also hidden and the
				// unequip button is shown.
				if (m_EquipInfo.eEquipState != BaseEquipment.EquipState.Equiped)
				{
					if(m_objEquipedSprite != null) m_objEquipedSprite.SetActive(false);
					if (m_objEquipButton != null) m_objEquipButton.gameObject.SetActive(true);
					if (m_objBreakButton != null)
					{
						m_objBreakButton.isEnabled = true;
						m_objBreakButton.UpdateColor(true, false);
					}
					if (m_objUnEquipButton != null) m_objUnEquipButton.gameObject.SetActive(false);
				}
				else
				{
					if(m_objEquipedSprite != null) m_objEquipedSprite.SetActive(true);
					if (m_objEquipButton != null) m_objEquipButton.gameObject.SetActive(false);

					if (m_objBreakButton != null)
					{
						if (m_EquipInfo.CateIndex() > 1) m_objBreakButton.gameObject.SetActive(false);
						m_objBreakButton.isEnabled = false;
						m_objBreakButton.UpdateColor(false, true);
					}

					if (m_objUnEquipButton != null)
					{
						if (m_EquipInfo.CateIndex() > 1) m_objUnEquipButton.gameObject.SetActive(true);
					}
				}

				if (m_uiSuperButton != null)
				{
					// The super button appears only for grade values 6 to 8. At 9 or above it is
					// disabled and hidden, and below 6 it is hidden.
					if ((int)m_EquipInfo.eEquipGrade >= 6)
					{
						m_uiSuperButton.gameObject.SetActive(true);
						if ((int)m_EquipInfo.eEquipGrade < 9) m_uiSuperButton.isEnable = true;
						else
						{
							m_uiSuperButton.isEnable = false;
							m_uiSuperButton.gameObject.SetActive(false);
						}
					}
					else m_uiSuperButton.gameObject.SetActive(false);
				}

				if (m_objMainUnionButton != null) m_objMainUnionButton.gameObject.SetActive(false);
				if (m_objSubUnionButton != null) m_objSubUnionButton.gameObject.SetActive(false);
			}
			break;

			case MyEquipList.eShopListType.Mix:
			{
				if (m_uiPaySprite != null) m_uiPaySprite.gameObject.SetActive(false);
				if (m_uiPriceLabel != null) m_uiPriceLabel.gameObject.SetActive(false);
				if (m_objTouchLock != null) m_objTouchLock.SetActive(false);
				if (m_uiSuperButton != null) m_uiSuperButton.gameObject.SetActive(false);

				// Union buttons are set only for non-hangar items when the owner has a union
				// panel. While UnionState is true both buttons are disabled; otherwise each
				// follows its slot check.
				if (!isHangar && _equipList != null && _equipList.m_MyUnion != null)
				{
					if (m_objMainUnionButton != null)
					{
						m_objMainUnionButton.gameObject.SetActive(true);
						if (!_equipList.m_MyUnion.UnionState)
						{
							if (_equipList.m_MyUnion.MainSlotCheck(m_EquipInfo))
							{
								m_objMainUnionButton.isEnabled = true;
								m_objMainUnionButton.UpdateColor(true, false);
							}
							else
							{
								m_objMainUnionButton.isEnabled = false;
								m_objMainUnionButton.UpdateColor(false, true);
							}
						}
						else
						{
							m_objMainUnionButton.isEnabled = false;
							m_objMainUnionButton.UpdateColor(false, true);
						}
					}

					if (m_objSubUnionButton != null)
					{
						m_objSubUnionButton.gameObject.SetActive(true);
						if (!_equipList.m_MyUnion.UnionState)
						{
							if (_equipList.m_MyUnion.SubSlotCheck(m_EquipInfo))
							{
								m_objSubUnionButton.isEnabled = true;
								m_objSubUnionButton.UpdateColor(true, false);
							}
							else
							{
								m_objSubUnionButton.isEnabled = false;
								m_objSubUnionButton.UpdateColor(false, true);
							}
						}
						else
						{
							m_objSubUnionButton.isEnabled = false;
							m_objSubUnionButton.UpdateColor(false, true);
						}
					}
				}
			}
			break;
		}
	}

	public MyEquipList GetList
	{
		// Looks up the MyEquipList on this row's parent object, not the one stored by Init.
		get { return gameObject.transform.parent.GetComponent<MyEquipList>() as MyEquipList; }
	}

	/// <summary>
	/// Redraws the row without re-reading the hangar flag.
	/// </summary>
	public void Reset()
	{
		ShowInfomation();
		ShowButtons();
	}

	public void Preview()
	{
		if (DataManager.Instance != null)
		{
			if (_equipList != null)
			{
				// The owner's reset runs first, so the button changes below are applied after it.
				_equipList.ListButtonReset();

				// Hangar items hide the airplane. If the robot's group matches the item's hangar
				// group, the robot previews the item by name; otherwise the hangar object previews
				// its parts object. Without a robot, the hangar object is used directly.
				if (isHangar)
				{
					if (_equipList.m_Airplane != null) _equipList.m_Airplane.gameObject.SetActive(false);

					if (_equipList.m_Robot != null)
					{
						if (_equipList.m_Robot.m_strGroupName.Equals(m_EquipInfo._HangarGroupName))
						{
							if (_equipList.m_Robot != null) _equipList.m_Robot.gameObject.SetActive(true);
							if (_equipList.m_Hangar != null) _equipList.m_Hangar.gameObject.SetActive(false);

							_equipList.m_Robot.Preview(m_EquipInfo._Name);
						}
						else
						{
							if (_equipList.m_Robot != null) _equipList.m_Robot.gameObject.SetActive(false);
							if (_equipList.m_Hangar != null)
							{
								_equipList.m_Hangar.gameObject.SetActive(true);
								if (m_EquipInfo._PartsObject != null) _equipList.m_Hangar.Preview(m_EquipInfo._PartsObject);
							}
						}
					}
					else
					{
						if (_equipList.m_Hangar != null)
						{
							_equipList.m_Hangar.gameObject.SetActive(true);
							if (m_EquipInfo._PartsObject != null) _equipList.m_Hangar.Preview(m_EquipInfo._PartsObject);
						}
					}
				}
				else
				{
					if (_equipList.m_Airplane != null) _equipList.m_Airplane.gameObject.SetActive(true);
					if (_equipList.m_Robot != null) _equipList.m_Robot.gameObject.SetActive(false);
					if (_equipList.m_Hangar != null) _equipList.m_Hangar.gameObject.SetActive(false);

					// Non-hangar items are shown on the airplane through DataManager. isHangar is
					// always false in this branch.
					DataManager.Instance.PreviewEquipment(m_EquipInfo, isHangar);
				}
			}

			// Hidden Wing, Special and ranker items offer no purchase path, so all four buttons
			// hide. Other hidden items send Body to the body lottery and everything else to the
			// option lottery. Ordinary items swap preview for buy.
			if (m_EquipInfo._isHidden)
			{
				if (m_EquipInfo._CateName.Equals("Wing") ||
					m_EquipInfo._CateName.Equals("Special") ||
					m_EquipInfo._ID == "0000012" ||
					m_EquipInfo._ID == "0000013" ||
					m_EquipInfo._ID == "1123424" ||
					m_EquipInfo._ID == "1123425")
				{
					if (m_objPrevButton != null) m_objPrevButton.gameObject.SetActive(false);
					if (m_objBuyButton != null) m_objBuyButton.gameObject.SetActive(false);
					if (m_objBodyLotteryButton != null) m_objBodyLotteryButton.gameObject.SetActive(false);
					if (m_objOptionLotteryButton != null) m_objOptionLotteryButton.gameObject.SetActive(false);
				}
				else
				{
					if (m_objPrevButton != null) m_objPrevButton.gameObject.SetActive(false);
					if (m_objBuyButton != null) m_objBuyButton.gameObject.SetActive(false);

					if (m_EquipInfo._CateName.Equals("Body"))
					{
						if (m_objBodyLotteryButton != null) m_objBodyLotteryButton.gameObject.SetActive(true);
						if (m_objOptionLotteryButton != null) m_objOptionLotteryButton.gameObject.SetActive(false);
					}
					else
					{
						if (m_objBodyLotteryButton != null) m_objBodyLotteryButton.gameObject.SetActive(false);
						if (m_objOptionLotteryButton != null) m_objOptionLotteryButton.gameObject.SetActive(true);
					}
				}
			}
			else
			{			
				if (m_objPrevButton != null) m_objPrevButton.gameObject.SetActive(false);
				if (m_objBuyButton != null) m_objBuyButton.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Returns true only when a non-hangar inventory category with this item's category name exists
	/// and CheckMax reports it is not full. It returns false when DataManager is missing or no
	/// category matches.
	/// </summary>
	public bool CheckInventory()
	{
		if (DataManager.Instance != null)
		{
			BaseEquipCategory ecate = DataManager.Instance.MyEquipInventory.Find(c => c.isHangar == false && c.Name == m_EquipInfo._CateName);
			if(ecate != null)
			{
				if(ecate.CheckMax()) return false;
				else return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Hangar purchases skip the inventory capacity check. A full non-hangar inventory shows the
	/// INVEN_FULL_BUY message instead of buying.
	/// </summary>
	public void Purchase()
	{
		if (!isHangar)
		{
			if (CheckInventory())
			{
				StartCoroutine(PurchaseRoutine());
			}
			else
			{
				if (_equipList != null) _equipList.ShowErrorMessage("INVEN_FULL_BUY", null, null, null);
			}
		}
		else
		{
			StartCoroutine(PurchaseRoutine());
		}
	}

	/// <summary>
	/// Waits for DataManager's purchase coroutine to finish, then yields one more frame.
	/// </summary>
	public IEnumerator PurchaseRoutine()
	{		
		if (DataManager.Instance != null)
		{
			yield return StartCoroutine(DataManager.Instance.PurchaseEquipment(m_EquipInfo, isHangar));
		}

		yield return null;
	}

	public void SetEquip()
	{
		if (DataManager.Instance != null)
		{
			// The owner's buttons are reset after equipping, and then this row is marked as
			// equipped.
			DataManager.Instance.EquipItem(m_EquipInfo, true, true, isHangar, 0);

			if (_equipList != null) _equipList.ListButtonReset();

			if (m_objEquipedSprite != null) m_objEquipedSprite.SetActive(true);
			if (m_objEquipButton != null) m_objEquipButton.gameObject.SetActive(false);
		}
	}

	public void SetEnchant()
	{
		if (DataManager.Instance != null && _equipList != null)
		{
			// Hides the list, then adds the enchant popup as a child of the owner's center object
			// and hands it this item, the atlas and the owner.
			_equipList.ListButtonReset();
			_equipList.HideList(false, true, true);

			if (_equipList.m_objEnchantPopup != null)
			{
				GameObject instantiateObject = NGUITools.AddChild(_equipList.m_objCenter, _equipList.m_objEnchantPopup);
				EnchantPopup popup = instantiateObject.GetComponent<EnchantPopup>();
				if (popup != null)
				{
					popup.Initialize(m_EquipInfo, m_EquipAtlas, _equipList);
				}
			}
		}
	}

	public void UnEquip()
	{
		if (DataManager.Instance != null)
		{
			DataManager.Instance.UnEquipItem(m_EquipInfo, isHangar);
			// Buttons are redrawn so that the equip and unequip controls follow the new state.
			ShowButtons();
		}
	}

	public void EquipBreak()
	{
		if (_equipList != null)
		{
			string equipName = Localization.instance.Get(m_EquipInfo._Name);
			string grade = string.Format("({0})", m_EquipInfo.eEquipGrade.ToString());
			// Asks for confirmation with the name, grade and enchant count. BreakOK runs on
			// confirm, and no callback is given for cancel.
			_equipList.ShowErrorMessage("BREAK_EQUIP", new string[] { equipName + grade, m_EquipInfo.GetEnchantCount().ToString() },
									   new MyPopupDialog.delegateDialogResult(BreakOK),
									   null);
		}
	}

	/// <summary>
	/// Name, grade and enchant count are captured before BreakEquipment runs, so the message uses
	/// the values from before the break. Enchant points are credited before the break call, which
	/// sends the new balance to the server, and taken back when the break fails.
	/// </summary>
	public void BreakOK()
	{
		string equipName = Localization.instance.Get(m_EquipInfo._Name);
		string grade = string.Format("({0})", m_EquipInfo.eEquipGrade.ToString());
		int ecnt = m_EquipInfo.GetEnchantCount();

		if (CashManager.Instance != null)
		{
			CashManager.Instance.EarnEnchant(ecnt);
		}

		// When DataManager is null the break is not attempted and the credited enchant points are
		// taken back.
		if (DataManager.Instance != null && DataManager.Instance.BreakEquipment(m_EquipInfo))
		{
			if (_equipList != null)
			{
				// Both dialog buttons go to DeleteOK, so the row is removed whichever way the
				// message is closed.
				_equipList.ShowErrorMessage("BREAK_EQUIP_OK", new string[] { equipName + grade, ecnt.ToString() },
										   new MyPopupDialog.delegateDialogResult(DeleteOK),
										   new MyPopupDialog.delegateDialogResult(DeleteOK));
			}
		}
		else if (CashManager.Instance != null)
		{
			CashManager.Instance.EarnEnchant(-ecnt);
		}
	}

	void DeleteOK()
	{
		Debug.LogError("Remove Equip");
		// The item leaves the shared list before the row is removed and the owner rebuilds, so the
		// rebuilt list no longer contains it.
		mList.Remove(m_EquipInfo);
		Remove();
		RefreshList(true);
	}

	public void RefreshList(bool _isNewList)
	{
		if (_equipList != null)
		{
			_equipList.Refresh(_isNewList);
		}
	}

	public void GoLottery()
	{
		if (_equipList != null)
		{
			// Switches the owner to list type index 3.
			_equipList.ChangeTypeWithIndex(3);
		}
	}

	public void SetMainUnion()
	{
		if (DataManager.Instance != null &&
			_equipList != null &&
			_equipList.m_MyUnion != null)
		{
			// Nothing happens while UnionState is true. Otherwise the item fills the main slot and
			// the list is rebuilt.
			if (!_equipList.m_MyUnion.UnionState)
			{
				_equipList.m_MyUnion.MainUnionSlot.SetSlot(m_EquipInfo, m_EquipAtlas);
				_equipList.Refresh(true);
			}
		}
	}

	public void SetSubUnion()
	{
		if (DataManager.Instance != null &&
			_equipList != null &&
			_equipList.m_MyUnion != null)
		{
			if (!_equipList.m_MyUnion.UnionState)
			{
				// Items with three or more weapons, or a grade value above 6, need confirmation
				// through the UNION_RARE popup. SetSubUnionResult then fills the slot.
				if (m_EquipInfo._Weapons.Count >= 3 || (int)m_EquipInfo.eEquipGrade > 6)
				{
					_equipList.m_MyUnion.ShowErrorPopup("UNION_RARE", new MyPopupDialog.delegateDialogResult(SetSubUnionResult));
					return;
				}
				else
				{
					_equipList.m_MyUnion.SubUnionSlot.SetSlot(m_EquipInfo, m_EquipAtlas);
					_equipList.Refresh(true);
				}
			}
		}
	}

	/// <summary>
	/// Confirmation callback for a rare sub-slot choice. It fills the slot without checking
	/// UnionState again.
	/// </summary>
	public void SetSubUnionResult()
	{
		if (DataManager.Instance != null &&
			_equipList != null &&
			_equipList.m_MyUnion != null)
		{
			_equipList.m_MyUnion.SubUnionSlot.SetSlot(m_EquipInfo, m_EquipAtlas);
			_equipList.Refresh(true);
		}
	}

	public void SuperEnchant()
	{
		// Opens super enchant only when the owner has a union panel, even though the call itself
		// uses only the item.
		if (_equipList != null && _equipList.m_MyUnion != null)
		{
			_equipList.ShowSuperEnchant(m_EquipInfo);
		}
	}

	public void LockUnion()
	{

	}

	public void UnlockUnion()
	{

	}
}
