/*
 * Runs a paid enchant of one of an equipment item's extended abilities and shows the outcome.
 * Initialize fills each step slot with its cost and enables only the abilities below the max step.
 * EnchantStart checks the price through CashManager and opens a confirm dialog whose OK callback,
 * EnchantAbillity, spends the cost, calls Enchant and, unless the result is -2 or lower, starts
 * the gauge. Update fills the gauge each frame and, once it is full, writes the result text,
 * builds the before/after power view on success and passes _result to the EnchantResult object.
 * _bStartEnchant blocks new enchants and closing until Initialize runs again, and isMessage blocks
 * Escape while a dialog or result is up.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnchantPopup : MonoBehaviour
{
	private void Start()
	{
	}

	/// <summary>
	/// Stores the equipment, atlas and list, then runs the reset below. Must come before any other
	/// call, because Initialize, EnchantStart and Update all read m_EquipInfo.
	/// </summary>
	public void Initialize(BaseEquipment _Info, UIAtlas _Atlas, MyEquipList _list)
	{
		this.m_EquipInfo = _Info;
		this.m_uiAtlas = _Atlas;
		this.m_EquipList = _list;
		this.Initialize();
	}

	/// <summary>
	/// Resets the popup to its idle state. It runs when the popup opens, after a result when
	/// EnchantResult.Submit calls it, and straight after an enchant when there is no result object
	/// or the result is -2 or lower. It is the only place that clears _bStartEnchant.
	/// </summary>
	public void Initialize()
	{
		this._bStartEnchant = false;
		this._GaugeStart = false;
		this.isMessage = false;
		// Stays true while the popup exists; only CloseButton sets it back to false.
		MyAndroidBackKey.isInactive = true;
		if (this.m_uiGauge != null)
		{
			this.m_uiGauge.sliderValue = 0f;
		}
		if (this.m_uiDescription != null)
		{
			this.m_uiDescription.text = Localization.instance.Get(this.m_strDescript);
		}
		if (this.m_UIButtons != null && this.m_UIButtons.Length > 0)
		{
			for (int i = 0; i < this.m_UIButtons.Length; i++)
			{
				this.m_UIButtons[i].isEnabled = true;
			}
		}
		if (this.m_EquipItem != null)
		{
			this.m_EquipItem.Initialize(MyEquipList.eShopListType.Inventory, this.m_EquipInfo, this.m_uiAtlas);
		}
		// Abilities past the end of m_uiStepSprites get no slot and are left untouched.
		for (int j = 0; j < this.m_EquipInfo._ExtendAbility.Count; j++)
		{
			if (this.m_uiStepSprites.Length > j)
			{
				if (this.m_uiStepSprites[j]._Button != null)
				{
					this.m_uiStepSprites[j]._Button.gameObject.SetActive(true);
				}
				if (this.m_uiStepSprites[j]._Etc != null && this.m_uiStepSprites[j]._Etc.Length > 0)
				{
					for (int k = 0; k < this.m_uiStepSprites[j]._Etc.Length; k++)
					{
						this.m_uiStepSprites[j]._Etc[k].SetActive(true);
					}
				}
				this.m_uiStepSprites[j]._Button.TargetAbillity = this.m_EquipInfo._ExtendAbility[j];
				// The cost uses the total step minus one as the index. With _Step 2 and
				// _DefaultStep 1 the total is 3, so the label shows m_nEnchantCost[2] *
				// _EnchantPrice. At the max step the label is hidden instead.
				if (this.m_EquipInfo._ExtendAbility[j]._Step + this.m_EquipInfo._ExtendAbility[j]._DefaultStep < this.m_EquipInfo.GetMaxStep())
				{
					this.m_uiStepSprites[j]._cost.gameObject.SetActive(true);
					this.m_uiStepSprites[j]._cost.text = (this.m_nEnchantCost[this.m_EquipInfo._ExtendAbility[j]._Step + this.m_EquipInfo._ExtendAbility[j]._DefaultStep - 1] * this.m_EquipInfo._EnchantPrice).ToString();
				}
				else
				{
					this.m_uiStepSprites[j]._cost.gameObject.SetActive(false);
				}
				// Same threshold as the cost label: a slot at or above GetMaxStep() gets a
				// disabled, greyed button.
				if (this.m_EquipInfo._ExtendAbility[j]._Step + this.m_EquipInfo._ExtendAbility[j]._DefaultStep >= this.m_EquipInfo.GetMaxStep())
				{
					this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().isEnabled = false;
					this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().UpdateColor(false, true);
				}
				else
				{
					this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().isEnabled = true;
					this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().UpdateColor(true, false);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing while an enchant is running or when no ability is given, and also does nothing
	/// when CashManager.Instance is null. If CheckEnchant fails, it returns before m_abillity is
	/// stored.
	/// </summary>
	public void EnchantStart(BaseAbility _abillity)
	{
		if (this._bStartEnchant)
		{
			return;
		}
		if (_abillity == null)
		{
			return;
		}
		// Same cost formula as the labels in Initialize, so the dialog shows the same price as the
		// slot.
		int cost = this.m_nEnchantCost[_abillity._Step + _abillity._DefaultStep - 1] * this.m_EquipInfo._EnchantPrice;
		MyAndroidBackKey.isInactive = true;
		if (CashManager.Instance != null)
		{
			if (!CashManager.Instance.CheckEnchant(cost))
			{
				return;
			}
			this.m_abillity = _abillity;
			// Blocks Escape in Update until EnchantCancel or the result screen clears the flag.
			this.isMessage = true;
			// Passes the cost and the localized equipment name to the dialog. OK calls
			// EnchantAbillity and cancel calls EnchantCancel.
			CashManager.Instance.ShowPopup("SPEND_ENCHANT", new string[]
			{
				cost.ToString(),
				Localization.instance.Get(this.m_EquipInfo._Name)
			}, new MyPopupDialog.delegateDialogResult(this.EnchantAbillity), new MyPopupDialog.delegateDialogResult(this.EnchantCancel));
		}
	}

	/// <summary>
	/// Re-allows Escape. m_abillity stays set but is only used again after a new confirm.
	/// </summary>
	public void EnchantCancel()
	{
		this.isMessage = false;
		MyAndroidBackKey.isInactive = true;
	}

	/// <summary>
	/// Confirm callback. Spends the cost before Enchant is called, so the charge applies whatever
	/// the result turns out to be.
	/// </summary>
	public void EnchantAbillity()
	{
		MyAndroidBackKey.isInactive = true;
		if (this.m_abillity != null)
		{
			int cost = this.m_nEnchantCost[this.m_abillity._Step + this.m_abillity._DefaultStep - 1] * this.m_EquipInfo._EnchantPrice;
			CashManager.Instance.SpendEnchant(cost);
			// Set before Enchant and the slot loop, so Escape and CloseButton are blocked from
			// here until Initialize runs.
			this._bStartEnchant = true;
			// Update reads the returned code: 0, -1 and 1 each get their own text. Any value of -2
			// or lower skips the gauge, and Initialize runs straight away.
			this._result = this.m_EquipInfo.Enchant(this.m_abillity, cost);
			if (this.m_UIButtons != null && this.m_UIButtons.Length > 0)
			{
				for (int i = 0; i < this.m_UIButtons.Length; i++)
				{
					this.m_UIButtons[i].isEnabled = false;
				}
			}
			// Because _bStartEnchant was just set, every slot that has a sprite entry ends up
			// disabled and greyed during the enchant, whether or not it is at the max step.
			for (int j = 0; j < this.m_EquipInfo._ExtendAbility.Count; j++)
			{
				if (this.m_uiStepSprites.Length > j)
				{
					if (this.m_EquipInfo._ExtendAbility[j]._Step + this.m_EquipInfo._ExtendAbility[j]._DefaultStep >= this.m_EquipInfo.GetMaxStep())
					{
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().isEnabled = false;
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().UpdateColor(false, true);
					}
					else if (!this._bStartEnchant)
					{
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().isEnabled = true;
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().UpdateColor(true, false);
					}
					else
					{
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().isEnabled = false;
						this.m_uiStepSprites[j]._Button.GetComponent<UIButton>().UpdateColor(false, true);
					}
				}
			}
			// Enables the rotators, shows "<step name> <enchanting text>", starts the gauge and
			// plays every tweener under the box effect. Update undoes each of these when the gauge
			// fills.
			if (this._result > -2)
			{
				if (this.m_objRotation.Length > 0)
				{
					for (int k = 0; k < this.m_objRotation.Length; k++)
					{
						this.m_objRotation[k].enabled = true;
					}
				}
				if (this.m_uiDescription != null)
				{
					// m_strStepNames is indexed by the numeric value of the ability's _type.
					this.m_uiDescription.text = Localization.instance.Get(this.m_strStepNames[(int)this.m_abillity._type]) + " " + Localization.instance.Get(this.m_strEnchantING);
				}
				this._GaugeStart = true;
				if (this.m_objBoxEffect != null)
				{
					this.m_objBoxEffect.SetActive(true);
					UITweener[] tweeners = this.m_objBoxEffect.GetComponentsInChildren<UITweener>();
					if (tweeners != null)
					{
						for (int l = 0; l < tweeners.Length; l++)
						{
							tweeners[l].Play();
						}
					}
				}
			}
			else
			{
				this.Initialize();
			}
		}
	}

	/// <summary>
	/// Prefix placed before each weapon line in the "1"/"4" power view: two blank lines when there
	/// is a single weapon, nothing otherwise.
	/// </summary>
	public string Spacing(int _Count)
	{
		if (_Count == 1)
		{
			return "\n\n";
		}
		if (_Count == 2)
		{
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps a step to the grade suffix added to sprite names: up to 12 gives "d", 13–15 "c", 16–19
	/// "b", 20–24 "a", 25–30 "s", 31–40 "ss", 41–55 "ss1", 56–75 "ss2", and above 75 "ss3". For
	/// example, a rise from step 15 to 16 changes the suffix from "c" to "b", so the before and
	/// after sprites differ.
	/// </summary>
	public string WeaponGrade(int _Step)
	{
		if (_Step <= 12)
		{
			return "d";
		}
		if (_Step > 12 && _Step <= 15)
		{
			return "c";
		}
		if (_Step > 15 && _Step <= 19)
		{
			return "b";
		}
		if (_Step > 19 && _Step <= 24)
		{
			return "a";
		}
		if (_Step > 24 && _Step <= 30)
		{
			return "s";
		}
		if (_Step > 30 && _Step <= 40)
		{
			return "ss";
		}
		if (_Step > 40 && _Step <= 55)
		{
			return "ss1";
		}
		if (_Step > 55 && _Step <= 75)
		{
			return "ss2";
		}
		return "ss3";
	}

	/// <summary>
	/// Sets the label to a coloured arrow, then three times shows it for 0.5 s and hides it for 0.5
	/// s. It leaves the label shown and waits a final 0.5 s, about 3.5 s in total.
	/// </summary>
	private IEnumerator ArrowLoop()
	{
		this.m_uiArrowLabel.text = "[ffba42]>>[-]";
		for (int i = 0; i < 3; i++)
		{
			this.m_uiArrowLabel.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			this.m_uiArrowLabel.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.5f);
			this.m_uiArrowLabel.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(0.5f);
		yield break;
	}

	private void Update()
	{
		// Escape closes the popup only when no enchant is running and no dialog or result screen
		// is up.
		if (!this.isStartEnchant && !this.isMessage)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.CloseButton();
			}
		}
		if (this._GaugeStart && this.m_uiGauge != null)
		{
			if (this.m_uiGauge.sliderValue < 1f)
			{
				// Advances by m_dwGaugeSpeed slider units per second; at speed 1 the gauge takes
				// about one second. The result handling below runs on the first frame the value
				// reaches 1.
				this.m_uiGauge.sliderValue += Time.deltaTime * this.m_dwGaugeSpeed;
			}
			else
			{
				if (this.m_uiDescription != null)
				{
					// Step numbers are read from m_abillity after Enchant has changed it.
					if (this._result == 0)
					{
						this.m_uiDescription.text = string.Format(Localization.instance.Get("ENCHANT_RESULT_TEXT_01"), Localization.instance.Get(this.m_strStepNames[(int)this.m_abillity._type]));
					}
					else if (this._result == -1)
					{
						UILabel uiDescription = this.m_uiDescription;
						string format = Localization.instance.Get("ENCHANT_RESULT_TEXT_02");
						string stepName = Localization.instance.Get(this.m_strStepNames[(int)this.m_abillity._type]);
						// Passes the total step plus one, then the total step. If the total is now
						// 4, the text receives "5" and "4".
						int step = this.m_abillity._DefaultStep + this.m_abillity._Step + 1;
						string fromStep = step.ToString();
						step = this.m_abillity._DefaultStep + this.m_abillity._Step;
						uiDescription.text = string.Format(format, stepName, fromStep, step.ToString());
					}
					else if (this._result == 1)
					{
						UILabel uiDescription2 = this.m_uiDescription;
						string format = Localization.instance.Get("ENCHANT_RESULT_TEXT_03");
						string stepName = Localization.instance.Get(this.m_strStepNames[(int)this.m_abillity._type]);
						// Passes the total step minus one, then the total step. If the total is
						// now 6, the text receives "5" and "6".
						int step = this.m_abillity._DefaultStep + this.m_abillity._Step - 1;
						string fromStep = step.ToString();
						step = this.m_abillity._DefaultStep + this.m_abillity._Step;
						uiDescription2.text = string.Format(format, stepName, fromStep, step.ToString());
						for (int i = 0; i < this.m_objPowerGroup.Length; i++)
						{
							this.m_objPowerGroup[i].SetActive(true);
						}
						// m_nStep is the new total step and m_nStepMinus the one before it. They
						// feed WeaponGrade for the after and before sprites and the step numbers
						// in the headings.
						this.m_nStep = this.m_abillity._DefaultStep + this.m_abillity._Step;
						this.m_nStepMinus = this.m_nStep - 1;
						// The first character of _ID picks the category. For any category except
						// "3", the after power is the first extended ability's _value times its
						// total step, and "0" also multiplies it by 100. With _value 0.5 and a
						// total of 6 this gives 3, or 300 for "0". For "3", m_fAfterPower keeps
						// its previous value, but that branch hides the labels anyway.
						if (this.m_EquipInfo._ID.Substring(0, 1) != "3")
						{
							this.m_fAfterPower = this.m_EquipInfo._ExtendAbility[0]._value * (float)(this.m_EquipInfo._ExtendAbility[0]._DefaultStep + this.m_EquipInfo._ExtendAbility[0]._Step);
							if (this.m_EquipInfo._ID.Substring(0, 1) == "0")
							{
								this.m_fAfterPower *= 100f;
							}
						}
						// The after label's test relies on UnityEngine.Object's implicit bool. The
						// heading text is overwritten here, so the lines added below start fresh
						// on each success.
						if (this.m_uiBeforePower != null && this.m_uiAfterPower)
						{
							this.m_uiBeforePower.text = "[cfcfcf]" + Localization.instance.Get(MyEquipList.Instance.m_strEnchantLv2[0]) + "[-](" + (this.m_nStep - 1) + ")\n\n";
							this.m_uiAfterPower.text = "[000000]" + Localization.instance.Get(MyEquipList.Instance.m_strEnchantLv2[1]) + "[-](" + this.m_nStep + ")\n\n";
							// Before values come from m_EquipItem.m_fWeaponPower and after values
							// from m_fAfterPower, each times m_nWeaponAbility[type - 1] and then
							// rounded. With m_fAfterPower 3 and weapon type 2, the line shows
							// "+21".
							if (this.m_EquipInfo._ID.Substring(0, 1) == "1" || this.m_EquipInfo._ID.Substring(0, 1) == "4")
							{
								this.m_uiBeforePower.gameObject.SetActive(true);
								this.m_uiAfterPower.gameObject.SetActive(true);
								for (int j = 0; j < this.m_EquipInfo._Weapons.Count; j++)
								{
									// With exactly one weapon, its sprites go in slot 1 instead of
									// slot 0.
									if (this.m_EquipInfo._Weapons.Count == 1)
									{
										this.m_WeaponSprite[1].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[j]._Type - 1)] + this.WeaponGrade(this.m_nStep);
										this.m_WeaponSprite[1].gameObject.SetActive(true);
										this.m_PreWeaponSprite[1].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[j]._Type - 1)] + this.WeaponGrade(this.m_nStepMinus);
										this.m_PreWeaponSprite[1].gameObject.SetActive(true);
									}
									else
									{
										this.m_WeaponSprite[j].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[j]._Type - 1)] + this.WeaponGrade(this.m_nStep);
										this.m_WeaponSprite[j].gameObject.SetActive(true);
										this.m_PreWeaponSprite[j].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[j]._Type - 1)] + this.WeaponGrade(this.m_nStepMinus);
										this.m_PreWeaponSprite[j].gameObject.SetActive(true);
									}
								}
								for (int k = 0; k < this.m_EquipInfo._Weapons.Count; k++)
								{
									UILabel uiBeforePower = this.m_uiBeforePower;
									uiBeforePower.text = uiBeforePower.text + this.Spacing(this.m_EquipInfo._Weapons.Count) + this.m_strSpace + Localization.instance.Get(this.m_EquipInfo._Weapons[k]._Name) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * (float)this.m_nWeaponAbility[(int)(this.m_EquipInfo._Weapons[k]._Type - 1)]);
									UILabel uiAfterPower = this.m_uiAfterPower;
									uiAfterPower.text = uiAfterPower.text + this.Spacing(this.m_EquipInfo._Weapons.Count) + this.m_strSpace + Localization.instance.Get(this.m_EquipInfo._Weapons[k]._Name) + " +" + Mathf.Round(this.m_fAfterPower * (float)this.m_nWeaponAbility[(int)(this.m_EquipInfo._Weapons[k]._Type - 1)]);
									// Weapons are separated by blank lines, with none after the
									// last one.
									if (k < this.m_EquipInfo._Weapons.Count - 1)
									{
										this.m_uiBeforePower.text += "\n\n";
									}
									if (k < this.m_EquipInfo._Weapons.Count - 1)
									{
										this.m_uiAfterPower.text += "\n\n";
									}
								}
							}
							else if (this.m_EquipInfo._ID.Substring(0, 1) == "2")
							{
								this.m_uiBeforePower.gameObject.SetActive(true);
								this.m_uiAfterPower.gameObject.SetActive(true);
								for (int l = 0; l < this.m_EquipInfo._Weapons.Count; l++)
								{
									this.m_WeaponSprite[l].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[l]._Type - 1)] + this.WeaponGrade(this.m_nStep);
									this.m_WeaponSprite[l].gameObject.SetActive(true);
									this.m_PreWeaponSprite[l].spriteName = this.m_strWeaponName[(int)(this.m_EquipInfo._Weapons[l]._Type - 1)] + this.WeaponGrade(this.m_nStepMinus);
									this.m_PreWeaponSprite[l].gameObject.SetActive(true);
								}
								// With no weapons, the first extended ability's option sprite is
								// shown instead, and its type decides the lines below.
								if (this.m_EquipInfo._Weapons.Count == 0)
								{
									if (this.m_EquipInfo._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.Magnet)
									{
										// The percent comes from the total step t, using integer
										// division. It rises one point every 4 steps up to 40,
										// then one point every 5 steps from 41 to 90. Totals from
										// 91 to 98 give 20, and any other total gives 30. The
										// before value applies the same rule to t - 1.
										if (this.m_EquipInfo._ID.Contains("2000004"))
										{
											int afterPercent = 0;
											int beforePercent = 0;
											if (this.m_EquipInfo.GetTotalStep(0) <= 40)
											{
												afterPercent = Mathf.CeilToInt((0.01f + 0.01f * (float)(this.m_EquipInfo.GetTotalStep(0) / 4)) * 100f);
											}
											else if (this.m_EquipInfo.GetTotalStep(0) > 40 && this.m_EquipInfo.GetTotalStep(0) <= 90)
											{
												afterPercent = Mathf.CeilToInt((0.11f + 0.01f * (float)((this.m_EquipInfo.GetTotalStep(0) - 40) / 5)) * 100f);
											}
											else if (this.m_EquipInfo.GetTotalStep(0) > 90 && this.m_EquipInfo.GetTotalStep(0) < 99)
											{
												afterPercent = 20;
											}
											else
											{
												afterPercent = 30;
											}
											if (this.m_EquipInfo.GetTotalStep(0) - 1 <= 40)
											{
												beforePercent = Mathf.CeilToInt((0.01f + 0.01f * (float)((this.m_EquipInfo.GetTotalStep(0) - 1) / 4)) * 100f);
											}
											else if (this.m_EquipInfo.GetTotalStep(0) - 1 > 40 && this.m_EquipInfo.GetTotalStep(0) - 1 <= 90)
											{
												beforePercent = Mathf.CeilToInt((0.11f + 0.01f * (float)((this.m_EquipInfo.GetTotalStep(0) - 1 - 40) / 5)) * 100f);
											}
											else if (this.m_EquipInfo.GetTotalStep(0) - 1 > 90 && this.m_EquipInfo.GetTotalStep(0) - 1 < 99)
											{
												beforePercent = 20;
											}
											else
											{
												beforePercent = 30;
											}
											this.m_WeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStep);
											this.m_WeaponSprite[0].gameObject.SetActive(true);
											this.m_PreWeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStepMinus);
											this.m_PreWeaponSprite[0].gameObject.SetActive(true);
											UILabel uiBeforePower2 = this.m_uiBeforePower;
											// Power is shown as round(power * 100 - 7); a power of
											// 0.5 shows "+43".
											uiBeforePower2.text = uiBeforePower2.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * 100f - 7f).ToString() + "\n\n" + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[4]) + " " + beforePercent.ToString() + "%";
											UILabel uiAfterPower2 = this.m_uiAfterPower;
											uiAfterPower2.text = uiAfterPower2.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(this.m_fAfterPower * 100f - 7f).ToString() + "\n\n" + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[4]) + " " + afterPercent.ToString() + "%";
										}
										else
										{
											this.m_WeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStep);
											this.m_WeaponSprite[0].gameObject.SetActive(true);
											this.m_PreWeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStepMinus);
											this.m_PreWeaponSprite[0].gameObject.SetActive(true);
											UILabel uiBeforePower3 = this.m_uiBeforePower;
											uiBeforePower3.text = uiBeforePower3.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * 100f - 7f).ToString();
											UILabel uiAfterPower3 = this.m_uiAfterPower;
											uiAfterPower3.text = uiAfterPower3.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + " +" + Mathf.Round(this.m_fAfterPower * 100f - 7f).ToString();
										}
									}
									else if (this.m_EquipInfo._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.OptionPower)
									{
										this.m_WeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStep);
										this.m_WeaponSprite[0].gameObject.SetActive(true);
										this.m_PreWeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStepMinus);
										this.m_PreWeaponSprite[0].gameObject.SetActive(true);
										// The second sprite pair uses the fixed m_strAxSpeedName
										// prefix instead of a name from m_strOptionName.
										this.m_WeaponSprite[1].spriteName = this.m_strAxSpeedName + this.WeaponGrade(this.m_nStep);
										this.m_WeaponSprite[1].gameObject.SetActive(true);
										this.m_PreWeaponSprite[1].spriteName = this.m_strAxSpeedName + this.WeaponGrade(this.m_nStepMinus);
										this.m_PreWeaponSprite[1].gameObject.SetActive(true);
										// Speed is 8 - 0.1 * step * _value. With step 10 and
										// _value 1 this is about 7. Power is shown times 125.
										float afterSpeed = 8f - 0.1f * (float)this.m_nStep * this.m_EquipInfo._ExtendAbility[0]._value;
										float beforeSpeed = 8f - 0.1f * (float)this.m_nStepMinus * this.m_EquipInfo._ExtendAbility[0]._value;
										UILabel uiBeforePower4 = this.m_uiBeforePower;
										uiBeforePower4.text = uiBeforePower4.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * 125f).ToString() + "\n\n     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[1]) + "  " + beforeSpeed.ToString() + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[3]);
										UILabel uiAfterPower4 = this.m_uiAfterPower;
										uiAfterPower4.text = uiAfterPower4.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_fAfterPower * 125f).ToString() + "\n\n     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[1]) + "  " + afterSpeed.ToString() + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[3]);
									}
								}
								// Weapon lines here are separated by single newlines and have no
								// Spacing prefix.
								for (int m = 0; m < this.m_EquipInfo._Weapons.Count; m++)
								{
									UILabel uiBeforePower5 = this.m_uiBeforePower;
									uiBeforePower5.text = uiBeforePower5.text + this.m_strSpace + Localization.instance.Get(this.m_EquipInfo._Weapons[m]._Name) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * (float)this.m_nWeaponAbility[(int)(this.m_EquipInfo._Weapons[m]._Type - 1)]);
									UILabel uiAfterPower5 = this.m_uiAfterPower;
									uiAfterPower5.text = uiAfterPower5.text + this.m_strSpace + Localization.instance.Get(this.m_EquipInfo._Weapons[m]._Name) + " +" + Mathf.Round(this.m_fAfterPower * (float)this.m_nWeaponAbility[(int)(this.m_EquipInfo._Weapons[m]._Type - 1)]);
									if (m < this.m_EquipInfo._Weapons.Count - 1)
									{
										this.m_uiBeforePower.text += "\n";
									}
									if (m < this.m_EquipInfo._Weapons.Count - 1)
									{
										this.m_uiAfterPower.text += "\n";
									}
								}
							}
							else if (this.m_EquipInfo._ID.Substring(0, 1) == "0")
							{
								this.m_uiBeforePower.gameObject.SetActive(true);
								this.m_uiAfterPower.gameObject.SetActive(true);
								this.m_WeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStep);
								this.m_WeaponSprite[0].gameObject.SetActive(true);
								this.m_PreWeaponSprite[0].spriteName = this.m_strOptionName[(int)(this.m_EquipInfo._ExtendAbility[0]._type - 1)] + this.WeaponGrade(this.m_nStepMinus);
								this.m_PreWeaponSprite[0].gameObject.SetActive(true);
								UILabel uiBeforePower6 = this.m_uiBeforePower;
								// Category "0" shows the power times 5. After the ×100 above, an
								// after power of 300 shows "+1500".
								uiBeforePower6.text = uiBeforePower6.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_EquipItem.m_fWeaponPower * 5f);
								UILabel uiAfterPower6 = this.m_uiAfterPower;
								uiAfterPower6.text = uiAfterPower6.text + "     " + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_fAfterPower * 5f);
							}
							else
							{
								// Any other category, including "3", hides both power labels and
								// the arrow.
								this.m_uiBeforePower.gameObject.SetActive(false);
								this.m_uiAfterPower.gameObject.SetActive(false);
								this.m_uiArrowLabel.gameObject.SetActive(false);
							}
						}
					}
				}
				// Runs for every result once the gauge is full: it stops the rotators and hands
				// off to the result screen.
				if (this.m_objRotation.Length > 0)
				{
					for (int n = 0; n < this.m_objRotation.Length; n++)
					{
						this.m_objRotation[n].enabled = false;
					}
				}
				if (this.m_objResult != null)
				{
					// Keeps Escape blocked while the result is shown. In that case the reset is
					// left to EnchantResult.Submit, which calls Initialize when its _popupUI is
					// set; until then _bStartEnchant stays true and the popup cannot close.
					this.isMessage = true;
					this.m_objResult.gameObject.SetActive(true);
					this.m_objResult.UpdateInfo(this._result);
				}
				else
				{
					this.Initialize();
				}
				// Stops the gauge, then resets the tweeners before hiding the box effect so the
				// next Play starts from the beginning.
				this._GaugeStart = false;
				if (this.m_objBoxEffect != null)
				{
					UITweener[] tweeners = this.m_objBoxEffect.GetComponentsInChildren<UITweener>();
					if (tweeners != null)
					{
						for (int p = 0; p < tweeners.Length; p++)
						{
							tweeners[p].Reset();
						}
					}
					this.m_objBoxEffect.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Ignored while an enchant is running. Otherwise it refreshes and reshows the list, sets the
	/// back-key flag back to false and destroys the popup.
	/// </summary>
	private void CloseButton()
	{
		if (this._bStartEnchant)
		{
			return;
		}
		if (this.m_EquipList != null)
		{
			this.m_EquipList.Refresh(true);
			this.m_EquipList.ShowList(false, true, true);
		}
		MyAndroidBackKey.isInactive = false;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public bool isStartEnchant
	{
		get
		{
			return this._bStartEnchant;
		}
	}

	/// <summary>
	/// Per-step cost multipliers indexed by total step minus one. It needs an entry for each total
	/// from 1 up to GetMaxStep() - 1.
	/// </summary>
	public int[] m_nEnchantCost;

	public MyEquipListItem m_EquipItem;

	public UILabel m_uiBeforePower;

	public UILabel m_uiAfterPower;

	public UILabel m_uiArrowLabel;

	/// <summary>
	/// After-enchant power worked out by Update on success. The before value is read from
	/// m_EquipItem.
	/// </summary>
	public float m_fAfterPower;

	public GameObject[] m_objPowerGroup;

	public UISprite[] m_WeaponSprite;

	public UISprite[] m_PreWeaponSprite;

	public string[] m_strWeaponName;

	public string[] m_strOptionName;

	private string m_strAxSpeedName = "option_axspeed_";

	private int m_nStep;

	private int m_nStepMinus;

	/// <summary>
	/// Power multipliers indexed by weapon type minus one, covering types 1 to 4.
	/// </summary>
	private int[] m_nWeaponAbility = new int[]
	{
		4,
		7,
		36,
		24
	};

	private string m_strSpace = "     ";

	public UILabel m_uiEquipName;

	public UILabel m_uiWeaponsName;

	public UISprite m_uiEquipSprite;

	public UISprite m_uiGradeSprite;

	/// <summary>
	/// One slot per extended ability index, in the same order as _ExtendAbility.
	/// </summary>
	public EnchantPopup.EnchantStep[] m_uiStepSprites;

	public UISlider m_uiGauge;

	public UILabel m_uiDescription;

	public string m_strDescript;

	public EnchantResult m_objResult;

	public ObjectRotator[] m_objRotation;

	/// <summary>
	/// Gauge fill rate in slider units per second.
	/// </summary>
	public float m_dwGaugeSpeed = 1f;

	public string m_strEnchantING = "Enchant...";

	public string m_strStepName;

	public string[] m_strStepNames;

	public UIButton[] m_UIButtons;

	public GameObject m_objBoxEffect;

	private BaseEquipment m_EquipInfo;

	private UIAtlas m_uiAtlas;

	private MyEquipList m_EquipList;

	private string m_strTmp;

	private bool _bStartEnchant;

	/// <summary>
	/// Starts at -2, which EnchantResult treats like -1 if it were shown before any enchant.
	/// </summary>
	private int _result = -2;

	private bool _GaugeStart;

	/// <summary>
	/// The ability chosen in EnchantStart; EnchantAbillity and Update read it.
	/// </summary>
	private BaseAbility m_abillity;

	/// <summary>
	/// True while the confirm dialog or the result screen is up.
	/// </summary>
	private bool isMessage;

	[Serializable]
	public class EnchantStep
	{
		public EnchantButton _Button;

		public UILabel _cost;

		public GameObject[] _Etc;
	}
}
