/*
 * Fills one equipment slot of a hangar panel each time the object is enabled. m_bMyState chooses
 * the source: a friend's hangar from FriendHangarInfo or the player's own items from DataManager.
 * m_nType picks the slot. RefreshInfo then derives a power value from the item's first extended
 * ability and writes the item sprite, localized name, weapon list, grade sprite and effect, level
 * label and a power text. The power formula depends on the first character of the item ID.
 * FriendHangarInfo must be initialized before the panel is enabled, and a slot with no item hides
 * its own GameObject.
 */
using UnityEngine;
using System;

public class FriendEquipInfo : MonoBehaviour {
	//Component
	public UILabel	m_uiWeaponLabel;
	public GameObject	m_objTwinkl;

	public int	m_nType;		// 0 : 바디, 1 : 윙, 2 : 옵션, 3 : 특수.

	public UILabel	m_uiEquipName;			// 장비명.
	public UISprite	m_uiEquipSprite;		// 장비의 이미지.
	public UISprite	m_uiGradeSprite;		// 장비의 등급.

	public UILabel[]	m_uiAbilityLabel;

	public MySpriteAnimation	m_GradeEffect;				// 장비 이펙트.
	public float[]				GradeEffectDelay;
	public Vector2[]			GradeEffectSize;

	public float m_fWeaponPower;
	public MyExpansionUILabel	m_uiLevelLabel;				// 장비 레벨.
	public UILabel m_uiWeaponPower;				// 무기 의 공격력.
	public string[] m_strPowerName;

	public string m_strEnchantLv = string.Empty;		// 강화 레벨.

	/// <summary>
	/// Indexed by weapon _Type minus one, so _Type must be between 1 and 4.
	/// </summary>
	int[] m_nWeaponAbility = {4, 7, 36, 24};			// 1:단일탄, 2:분산탄, 3:관통탄, 4:유도탄

	int	m_nTotalStep;				// 현재 단계 + 강화 단계.

	/// <summary>
	/// Recomputed only for OptionPower items that have no weapons; otherwise it keeps its last
	/// value.
	/// </summary>
	float	m_fAxSpeed;				// 도끼 날아가는 속도.
	
	/// <summary>
	/// Start of the grade sprite name, to which the grade suffix is appended: prefix "g_" with
	/// grade SS gives "g_ss".
	/// </summary>
	public string	m_strGradePrefix;
	#region New STATE
	public bool m_bMyState;
	#endregion

	#region Life Cycle
	/// <summary>
	/// Because this runs on every enable, reactivating the object redraws it, including after
	/// RefreshInfo itself has deactivated it.
	/// </summary>
	void OnEnable () {
		RefreshInfo ();
	}
	#endregion

	#region RefreshInfo
	public void RefreshInfo () {
		BaseEquipment t_Info = null;
		
		// Cases 0 to 3 select the slot. Any other m_nType leaves t_Info null, which hides the
		// object.
		switch (m_nType) {
		case 0:
			#region New STATE
			if (!m_bMyState) {
				t_Info = FriendHangarInfo.Instance.m_BodyInfo;
			} else {
				t_Info = DataManager.Instance.GetEquipedItem("Body");
			}
			#endregion
			break;
		case 1:
			#region New STATE
			if (!m_bMyState) {
				t_Info = FriendHangarInfo.Instance.m_WingInfo;
			} else {
				t_Info = DataManager.Instance.GetEquipedItem("Wing");
			}
			#endregion
			break;
		case 2:
			#region New STATE
			if (!m_bMyState) {
				t_Info = FriendHangarInfo.Instance.m_OptionInfo;
			} else {
				t_Info = DataManager.Instance.GetEquipedItem("Option");
			}
			#endregion
			break;
		case 3:
			#region New STATE
			if (!m_bMyState) {
				t_Info = FriendHangarInfo.Instance.m_SpecialInfo;
			} else {
				t_Info = DataManager.Instance.GetEquipedItem("Special");
			}
			#endregion
			break;
		default:
			break;
		}
		
		if (t_Info != null) {
			// Power is value × (DefaultStep + Step) of the first extended ability, e.g. 2 × (1 +
			// 4) = 10, and IDs starting with 0 scale it by 100. IDs starting with 3 skip this
			// step, so m_fWeaponPower keeps its previous value. Needs a non-empty _ID and
			// _ExtendAbility.
			if(t_Info._ID.Substring(0, 1) != "3") {
				m_fWeaponPower = t_Info._ExtendAbility[0]._value * (t_Info._ExtendAbility[0]._DefaultStep + t_Info._ExtendAbility[0]._Step);
				if(t_Info._ID.Substring(0, 1) == "0") {
					m_fWeaponPower *= 100;
				}
			}
			
			// A grade not listed below leaves only the prefix.
			string strGrade = m_strGradePrefix;
			
			switch (t_Info.eEquipGrade) {
			case BaseEquipment.EquipGrade.None:
				strGrade += "00";
				break;
				
			case BaseEquipment.EquipGrade.D:
				strGrade += "d";
				break;
				
			case BaseEquipment.EquipGrade.C:
				strGrade += "c";
				break;
				
			case BaseEquipment.EquipGrade.B:
				strGrade += "b";
				break;
				
			case BaseEquipment.EquipGrade.A:
				strGrade += "a";
				break;
				
			case BaseEquipment.EquipGrade.S:
				strGrade += "s";
				break;
				
			case BaseEquipment.EquipGrade.SS:
				strGrade += "ss";
				break;
			case BaseEquipment.EquipGrade.SS1:
				strGrade += "ss1";
				break;
			case BaseEquipment.EquipGrade.SS2:
				strGrade += "ss2";
				break;
			case BaseEquipment.EquipGrade.SS3:
				strGrade += "ss3";
				break;
			}
			
			if (m_uiEquipSprite != null) {
				m_uiEquipSprite.spriteName = t_Info._ID;
			}
			
			if (m_uiEquipName != null) {
				m_uiEquipName.text = Localization.instance.Get (t_Info._Name);
			}

			if (m_uiWeaponLabel != null) {
				m_uiWeaponLabel.text = string.Empty;

				for(int i = 0; i < t_Info._Weapons.Count; i++) {
					m_uiWeaponLabel.text += Localization.instance.Get(t_Info._Weapons[i]._Name);

					if(i < t_Info._Weapons.Count - 1) {
						m_uiWeaponLabel.text += "+";
					}
				}
			}
			
			if (m_uiGradeSprite != null) {
				m_uiGradeSprite.spriteName = strGrade;
			}
			
			if (m_GradeEffect != null) {
				// Grades up to A hide the effect. Higher grades use their distance above S as an
				// index (S gives 0) into GradeEffectDelay and GradeEffectSize. An index past
				// either array leaves the previous delay or size in place.
				if (t_Info.eEquipGrade <= BaseEquipment.EquipGrade.A) {
					m_GradeEffect.gameObject.SetActive (false);
				} else {
					int Index = (int)t_Info.eEquipGrade - (int)BaseEquipment.EquipGrade.S;
					
					if (GradeEffectDelay != null && GradeEffectDelay.Length > Index) {
						m_GradeEffect.mLoopDelay = GradeEffectDelay[Index];
					}
					
					if (m_GradeEffect.TargetSprite != null && GradeEffectSize != null && GradeEffectSize.Length > Index) {
						m_GradeEffect.TargetSprite.width = (int)GradeEffectSize[Index].x;
						m_GradeEffect.TargetSprite.height = (int)GradeEffectSize[Index].y;
					}
					
					m_GradeEffect.gameObject.SetActive (true);
				}
			}
			
			
			if (m_uiLevelLabel != null) {
				m_uiLevelLabel.gameObject.SetActive (true);
				// Shows the total step at index 0 against the max step.
				m_uiLevelLabel.ChangeWithPrefix (t_Info.GetTotalStep (0), t_Info.GetMaxStep ().ToString ());
			}

			if (m_uiWeaponPower != null) {
				// For IDs starting with 1 or 4, each weapon gets a line with its name and the
				// power × its m_nWeaponAbility entry, rounded. Power 10 with _Type 1 shows "+40".
				if (t_Info._ID.Substring(0, 1) == "1" ||
				    t_Info._ID.Substring(0, 1) == "4") {		// 1:주무기, 2:옵션,3:특수, 4:보조

					m_uiWeaponPower.gameObject.SetActive(true);
					m_uiWeaponPower.text = string.Empty;

					for(int i = 0; i < t_Info._Weapons.Count; i++) {
						m_uiWeaponPower.text 
						+= Localization.instance.Get(t_Info._Weapons[i]._Name) 
						+ " +" + Mathf.Round(m_fWeaponPower * m_nWeaponAbility[(int)t_Info._Weapons[i]._Type - 1]).ToString();
						if(i < t_Info._Weapons.Count - 1) {
							m_uiWeaponPower.text += "\n";	
						}
					}
				} else if (t_Info._ID.Substring(0, 1) == "2") {
					m_uiWeaponPower.gameObject.SetActive(true);
					m_uiWeaponPower.text = string.Empty;
					
					// With no weapons, the text comes from the first extended ability. With
					// weapons, the per-weapon lines below are used, as for prefixes 1 and 4.
					if(t_Info._Weapons.Count == 0) {
						if(t_Info._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.Magnet) {
							int icMag = 0;

							// Only IDs containing 2000004 get a percentage; the others keep icMag
							// at 0 and show only the power line. Integer division groups the
							// steps. Up to step 40 the value rises every 4 steps: step 20 gives
							// (0.01 + 0.01 × 5) × 100, rounded up. From 41 to 90 it rises every 5
							// steps starting at 0.11. Steps 91 to 98 give 20, and 99 or more give
							// 30.
							if(t_Info._ID.Contains("2000004")) {
								if(t_Info.GetTotalStep(0) <= 40) {
									icMag = Mathf.CeilToInt((0.01f + 0.01f * (t_Info.GetTotalStep(0) / 4)) * 100);
								} else if(t_Info.GetTotalStep(0) > 40 && t_Info.GetTotalStep(0) <= 90) {
									icMag = Mathf.CeilToInt((0.11f + 0.01f * ((t_Info.GetTotalStep(0) - 40) / 5)) * 100);
								} else if(t_Info.GetTotalStep(0) > 90 && t_Info.GetTotalStep(0) < 99) {
									icMag = 20;
								} else {
									icMag = 30;
								}
							}

							if(icMag <= 0) {
								// These branches read m_strPowerName at indexes 0, 1, 2 and 4, so
								// it needs at least five entries.
								m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7).ToString();
							}
							else {
								m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[2]) + " +" + Mathf.Round(m_fWeaponPower * 100 - 7).ToString() + "\n" + Localization.instance.Get(m_strPowerName[4]) + " " + icMag.ToString() + "%";
							}
						} else if(t_Info._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.OptionPower) {
							// Axe speed falls from 8 by 0.1 × step × value: step 10 with value 2
							// gives 6.
							m_fAxSpeed = 8.0f - 0.1f * t_Info.GetTotalStep(0) * t_Info._ExtendAbility[0]._value;
							m_uiWeaponPower.text = Localization.instance.Get(m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 125).ToString() + "\n" + Localization.instance.Get(m_strPowerName[1]) + "  " + m_fAxSpeed.ToString() + Localization.instance.Get("SHOP_POWER_NAME_TITLE_04");
						} else {
							
						}
					}

					for(int i = 0; i < t_Info._Weapons.Count; i++) {
						m_uiWeaponPower.text 
						+= Localization.instance.Get(t_Info._Weapons[i]._Name) 
						+ " +" + Mathf.Round(m_fWeaponPower * m_nWeaponAbility[(int)t_Info._Weapons[i]._Type - 1]).ToString();
						if(i < t_Info._Weapons.Count - 1) {
							m_uiWeaponPower.text += "\n";	
						}
					}
				} else if (t_Info._ID.Substring(0, 1) == "0") {		//함정
					// Shows a single line, the power already scaled by 100, times 5: a base of 10
					// gives 5000.
					m_uiWeaponPower.gameObject.SetActive(true);
					m_uiWeaponPower.text 
					= Localization.instance.Get(m_strPowerName[0]) + " +" + Mathf.Round(m_fWeaponPower * 5).ToString();	
				} else {
					// Any other prefix, including 3, hides the power label.
					m_uiWeaponPower.gameObject.SetActive(false);
				}
			}
		} else {
			// No item for this slot, so the whole entry is hidden.
			gameObject.SetActive (false);
		}
	}
	#endregion

	public string Spacing (int _Count) {
		// Returns one line break for counts 1 and 2, and an empty string otherwise.
		if (_Count == 1) {
			return "\n";
		} else if (_Count == 2) {
			return "\n";
		}
		return string.Empty;
	}
}
