/*
 * Drives the screen that raises one piece of equipment a grade within SS, SS1, SS2 and SS3 by
 * consuming other maxed SS copies of it. Init supplies the equipment, and SetUI rebuilds
 * everything from it: it works out how many copies are needed, previews the next grade, picks the
 * copies to consume, then sets the buttons and the status text. SuperEnchant pays the cost,
 * promotes the item, removes the copies and syncs the inventory through LoginManager. The callback
 * then runs the effect coroutine, which calls EnchantComplete to refresh the UI. The isEnchant
 * flag locks closing and the buttons in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MySuperEnchant : MonoBehaviour
{
	public MyEquipList mEquipList;

	/// <summary>
	/// Shows the equipment as it is now; AfterParts shows its next grade.
	/// </summary>
	public MySuperEnchant.PartsInfo BeforeParts;

	public MySuperEnchant.PartsInfo AfterParts;

	/// <summary>
	/// One slot per possible copy to consume; slots past mNeedCount are shown as unused.
	/// </summary>
	public MySuperEnchant.SubPartsInfo[] SubParts;

	public MySuperEnchantHelp Tutorial;

	public MyExpansionUIButton mEnchantButton;

	public MyExpansionUIButton mHelpButton;

	public MyExpansionUIButton mCloseButton;

	public int mCost1;

	public int mCost2;

	public int mCost3;

	/// <summary>
	/// Cost picked for the current enchant from mCost1, mCost2 or mCost3 by the item's grade.
	/// </summary>
	private int mCost;

	public UILabel m_EnchantCost;

	public GameObject mLevelAlert;

	public GameObject mDescriptionAlert;

	public MyExpansionUILabel mDescription;

	public GameObject[] Effects;

	public GameObject[] SubPartsEffects;

	public GameObject[] ResultEffects;

	public UITweener LastEchantEffect;

	public string m_strTutorialName;

	private BaseEquipment m_EquipInfo;

	/// <summary>
	/// Clone holding the next grade, built in CheckPartsInfo; SuperEnchant copies its grade, so
	/// SetUI must have run first.
	/// </summary>
	private BaseEquipment m_AfterEquipInfo;

	/// <summary>
	/// Clone forced to grade SS, used as the placeholder in empty copy slots and in the status 1
	/// text.
	/// </summary>
	private BaseEquipment m_SubEquipInfo;

	private BaseEquipCategory m_EquipCate;

	/// <summary>
	/// Copies chosen to be consumed, trimmed to at most mNeedCount.
	/// </summary>
	private List<BaseEquipment> m_SubEquips;

	private int mNeedCount;

	/// <summary>
	/// 0 means the item is not fully upgraded, 1 too few copies, 2 ready, 3 already at the top
	/// grade; the description text index follows it.
	/// </summary>
	private int mStatus;

	private bool isStart;

	/// <summary>
	/// True from a successful payment until EnchantComplete; it blocks Close and disables the
	/// enchant and help buttons.
	/// </summary>
	private bool isEnchant;

	public MySuperEnchant()
	{
		this.mCost1 = 300;
		this.mCost2 = 300;
		this.mCost3 = 300;
		this.m_strTutorialName = "SuperEnchant";
		// -1 marks "no equipment yet"; OnDisable restores it.
		this.mNeedCount = -1;
	}

	/// <summary>
	/// Must be called before the object is enabled, because OnDisable clears everything it sets.
	/// </summary>
	public void Init(BaseEquipment _equip)
	{
		this.m_EquipInfo = _equip;
		if (this.m_EquipInfo != null)
		{
			this.m_EquipCate = DataManager.Instance.MyEquipInventory[this.m_EquipInfo.CateIndex()];
			this.m_SubEquipInfo = this.m_EquipInfo.Clone();
			this.m_SubEquipInfo.eEquipGrade = BaseEquipment.EquipGrade.SS;
		}
	}

	private void OnEnable()
	{
		MyAndroidBackKey.isInactive = true;
		// Unity runs Start only once, so every later enable calls it by hand to rebuild the UI for
		// the new equipment.
		if (this.isStart)
		{
			this.Start();
		}
	}

	private void OnDisable()
	{
		this.m_EquipInfo = null;
		this.m_EquipCate = null;
		this.m_AfterEquipInfo = null;
		this.m_SubEquipInfo = null;
		if (this.m_SubEquips != null)
		{
			this.m_SubEquips.Clear();
		}
		this.m_SubEquips = null;
		this.mNeedCount = -1;
		this.isEnchant = false;
		MyAndroidBackKey.isInactive = false;
	}

	private void Start()
	{
		this.isStart = true;
		// The tutorial name doubles as a PlayerPrefs key, so the tutorial opens automatically only
		// the first time the screen starts on this device.
		if (!string.IsNullOrEmpty(this.m_strTutorialName) && !PlayerPrefs.HasKey(this.m_strTutorialName))
		{
			this.ShowTutorial();
			PlayerPrefs.SetInt(this.m_strTutorialName, 1);
			PlayerPrefs.Save();
		}
		this.SetUI();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.Close();
		}
	}

	/// <summary>
	/// The order matters: the count feeds the copy search, and the copy list and preview feed the
	/// buttons and status.
	/// </summary>
	public void SetUI()
	{
		this.mNeedCount = this.CheckNeedCount();
		this.CheckPartsInfo();
		this.CheckSubParts();
		this.CheckButton();
		this.CheckStatus();
	}

	public int CheckNeedCount()
	{
		if (this.m_EquipInfo != null)
		{
			// Takes the grade's enum value minus 6 plus 1, so each grade step up needs one more
			// copy; with no equipment it returns -1.
			return (int)(this.m_EquipInfo.eEquipGrade - 6 + 1);
		}
		return -1;
	}

	public void CheckPartsInfo()
	{
		if (this.BeforeParts != null)
		{
			this.BeforeParts.SetParts(this.m_EquipInfo, this.m_EquipCate.EquipAtlas);
		}
		if (this.AfterParts != null && this.m_EquipInfo != null)
		{
			// At SS3 or above there is no next grade, so the preview is only disabled and
			// m_AfterEquipInfo keeps its last value.
			if (this.m_EquipInfo.eEquipGrade >= BaseEquipment.EquipGrade.SS3)
			{
				this.AfterParts.isEnabled = false;
				return;
			}
			if (!this.AfterParts.isEnabled)
			{
				this.AfterParts.isEnabled = true;
			}
			this.m_AfterEquipInfo = this.m_EquipInfo.Clone();
			if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS)
			{
				this.m_AfterEquipInfo.eEquipGrade = BaseEquipment.EquipGrade.SS1;
			}
			else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS1)
			{
				this.m_AfterEquipInfo.eEquipGrade = BaseEquipment.EquipGrade.SS2;
			}
			else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS2)
			{
				this.m_AfterEquipInfo.eEquipGrade = BaseEquipment.EquipGrade.SS3;
			}
			this.AfterParts.SetParts(this.m_AfterEquipInfo, this.m_EquipCate.EquipAtlas);
		}
	}

	public void CheckSubParts()
	{
		if (this.SubParts != null)
		{
			if (this.m_EquipInfo.eEquipGrade >= BaseEquipment.EquipGrade.SS3)
			{
				for (int i = 0; i < this.SubParts.Length; i++)
				{
					this.SubParts[i].SetSubParts(this.m_SubEquipInfo, this.m_EquipCate.EquipAtlas, true);
					this.SubParts[i].isEnabled = false;
				}
				return;
			}
			if (this.m_EquipCate != null)
			{
				if (this.m_SubEquips == null)
				{
					this.m_SubEquips = new List<BaseEquipment>();
				}
				else
				{
					this.m_SubEquips.Clear();
				}
				// Candidates must be a different object whose ID contains the target's ID, be
				// fully upgraded, have grade exactly SS and not be equipped; FindAll returns a new
				// list that replaces the existing one.
				this.m_SubEquips = this.m_EquipCate.Equipments.FindAll((BaseEquipment a) => !a.Equals(this.m_EquipInfo) && a._ID.Contains(this.m_EquipInfo._ID) && a.CheckMaximumUpgrade() && a.eEquipGrade == BaseEquipment.EquipGrade.SS && a.eEquipState != BaseEquipment.EquipState.Equiped);
				// Ascending by total step, so the lowest-step copies are kept when the list is cut
				// to mNeedCount.
				this.m_SubEquips.Sort(new Comparison<BaseEquipment>(this.EquipSort));
				if (this.m_SubEquips.Count > this.mNeedCount)
				{
					this.m_SubEquips.RemoveRange(this.mNeedCount, this.m_SubEquips.Count - this.mNeedCount);
				}
				// Filled slots are enabled and unfilled ones show the SS placeholder disabled; any
				// slot index at or past mNeedCount is also marked unused.
				for (int j = 0; j < this.SubParts.Length; j++)
				{
					if (this.m_SubEquips.Count > j)
					{
						// Setting isEnabled after SetSubParts reruns ChangeUI with the new unused
						// flag; the earlier call inside SetParts ran while the flag was still
						// cleared.
						this.SubParts[j].SetSubParts(this.m_SubEquips[j], this.m_EquipCate.EquipAtlas, j >= this.mNeedCount);
						this.SubParts[j].isEnabled = true;
					}
					else
					{
						this.SubParts[j].SetSubParts(this.m_SubEquipInfo, this.m_EquipCate.EquipAtlas, j >= this.mNeedCount);
						this.SubParts[j].isEnabled = false;
					}
				}
			}
		}
	}

	public void CheckStatus()
	{
		if (this.m_EquipInfo.eEquipGrade >= BaseEquipment.EquipGrade.SS3)
		{
			this.mStatus = 3;
		}
		else if (this.m_EquipInfo.CheckMaximumUpgrade())
		{
			// A null copy list counts as having too few copies.
			if (this.m_SubEquips != null)
			{
				if (this.m_SubEquips.Count >= this.mNeedCount)
				{
					this.mStatus = 2;
				}
				else
				{
					this.mStatus = 1;
				}
			}
			else
			{
				this.mStatus = 1;
			}
		}
		else
		{
			this.mStatus = 0;
		}
		switch (this.mStatus)
		{
		case 0:
			if (this.mLevelAlert != null)
			{
				this.mLevelAlert.SetActive(true);
			}
			if (this.mDescriptionAlert != null)
			{
				this.mDescriptionAlert.SetActive(true);
			}
			if (this.mDescription != null)
			{
				this.mDescription.ChangeTextWithIndex(0);
			}
			break;
		case 1:
			if (this.mLevelAlert != null)
			{
				this.mLevelAlert.SetActive(false);
			}
			if (this.mDescriptionAlert != null)
			{
				this.mDescriptionAlert.SetActive(true);
			}
			if (this.mDescription != null)
			{
				// Fills text 1 with the placeholder's grade, its localized name and the number of
				// copies needed.
				this.mDescription.ChangeTextWithALL(1, new object[]
				{
					this.m_SubEquipInfo.eEquipGrade.ToString(),
					Localization.instance.Get(this.m_SubEquipInfo._Name),
					this.mNeedCount
				});
			}
			break;
		case 2:
			if (this.mLevelAlert != null)
			{
				this.mLevelAlert.SetActive(false);
			}
			if (this.mDescriptionAlert != null)
			{
				this.mDescriptionAlert.SetActive(false);
			}
			if (this.mDescription != null)
			{
				this.mDescription.ChangeTextWithIndex(2);
			}
			break;
		case 3:
			if (this.mLevelAlert != null)
			{
				this.mLevelAlert.SetActive(false);
			}
			if (this.mDescriptionAlert != null)
			{
				this.mDescriptionAlert.SetActive(false);
			}
			if (this.mDescription != null)
			{
				this.mDescription.ChangeTextWithIndex(3);
			}
			break;
		}
	}

	public void CheckButton()
	{
		if (this.mEnchantButton != null)
		{
			// Disabled when the item is not fully upgraded, copies are missing or short, an
			// enchant is running, or the item is already SS3 or higher.
			if (!this.m_EquipInfo.CheckMaximumUpgrade() || this.m_SubEquips == null || this.mNeedCount > this.m_SubEquips.Count || this.isEnchant || this.m_EquipInfo.eEquipGrade >= BaseEquipment.EquipGrade.SS3)
			{
				this.mEnchantButton.isEnable = false;
			}
			else
			{
				this.mEnchantButton.isEnable = true;
			}
		}
		// Uses the same grade-to-cost mapping as SuperEnchant, so the shown price matches the one
		// charged.
		if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS)
		{
			this.m_EnchantCost.text = this.mCost1.ToString("#,##0");
		}
		else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS1)
		{
			this.m_EnchantCost.text = this.mCost2.ToString("#,##0");
		}
		else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS2)
		{
			this.m_EnchantCost.text = this.mCost3.ToString("#,##0");
		}
		else
		{
			this.m_EnchantCost.text = this.mCost1.ToString("#,##0");
		}
		if (this.mHelpButton != null)
		{
			if (this.Tutorial == null)
			{
				this.mHelpButton.isEnable = false;
				return;
			}
			// The help button stays off while an enchant runs or while the tutorial is already
			// open.
			if (this.isEnchant || this.Tutorial.isEnable)
			{
				this.mHelpButton.isEnable = false;
				return;
			}
			this.mHelpButton.isEnable = true;
		}
	}

	/// <summary>
	/// Comparison for List.Sort: orders equipment by GetTotalStep(0), lowest first.
	/// </summary>
	public int EquipSort(BaseEquipment _equip1, BaseEquipment _equip2)
	{
		return _equip1.GetTotalStep(0).CompareTo(_equip2.GetTotalStep(0));
	}

	public void ShowTutorial()
	{
		if (this.Tutorial != null && !this.Tutorial.isEnable)
		{
			this.Tutorial.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing unless Init supplied both an item and its category, or when the cash check or
	/// the spend fails.
	/// </summary>
	public void SuperEnchant()
	{
		if (this.m_EquipInfo != null && this.m_EquipCate != null)
		{
			if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS)
			{
				this.mCost = this.mCost1;
			}
			else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS1)
			{
				this.mCost = this.mCost2;
			}
			else if (this.m_EquipInfo.eEquipGrade == BaseEquipment.EquipGrade.SS2)
			{
				this.mCost = this.mCost3;
			}
			else
			{
				this.mCost = this.mCost1;
			}
			if (CashManager.Instance.CheckEnchant(this.mCost) && CashManager.Instance.SpendEnchant(this.mCost))
			{
				this.isEnchant = true;
				// Promotes the item before the server call, so the inventory sent below already
				// holds the new grade.
				this.m_EquipInfo.eEquipGrade = this.m_AfterEquipInfo.eEquipGrade;
				// The chosen copies leave the category list for good; clearing the local list then
				// lets CheckButton disable the enchant button.
				for (int i = 0; i < this.m_SubEquips.Count; i++)
				{
					this.m_EquipCate.Equipments.Remove(this.m_SubEquips[i]);
				}
				this.m_SubEquips.Clear();
				this.CheckButton();
				ushort cateIndex = (ushort)this.m_EquipInfo.CateIndex();
				// Category indexes above 3 are sent to the server as 3.
				if (cateIndex > 3)
				{
					cateIndex = 3;
				}
				// Unequipped items sync the inventory list only, while an equipped item also sends
				// the category's current ID; both start the effects only when the callback runs.
				if (this.m_EquipInfo.eEquipState != BaseEquipment.EquipState.Equiped)
				{
					LoginManager.Instance.SetPartsInven2(cateIndex, this.m_EquipCate.GetInvenList(), 3, MyUtils.ChangeSHORT(CashManager.GameEnchant), delegate
					{
						this.StartCoroutine("SuperEnchantCoroutine");
					});
				}
				else
				{
					LoginManager.Instance.SetPartsInfo2(cateIndex, this.m_EquipCate.GetCurrentID(), this.m_EquipCate.GetInvenList(), 3, MyUtils.ChangeSHORT(CashManager.GameEnchant), delegate
					{
						this.StartCoroutine("SuperEnchantCoroutine");
					});
				}
			}
		}
	}

	/// <summary>
	/// Plays the burst effects, waits for the final tween to finish, swaps to the result effects,
	/// then unlocks and refreshes the screen.
	/// </summary>
	public IEnumerator SuperEnchantCoroutine()
	{
		if (this.Effects != null)
		{
			for (int i = 0; i < this.Effects.Length; i++)
			{
				if (this.Effects[i] != null)
				{
					this.Effects[i].SetActive(true);
					UITweener[] _tweens = this.Effects[i].GetComponentsInChildren<UITweener>();
					if (_tweens != null)
					{
						foreach (UITweener tween in _tweens)
						{
							tween.Reset();
							tween.Play(true);
						}
					}
				}
			}
		}
		if (this.SubPartsEffects != null)
		{
			// Only the first mNeedCount copy slots get an effect, matching the copies consumed.
			for (int j = 0; j < this.mNeedCount; j++)
			{
				if ((this.SubPartsEffects.Length > j) && (this.SubPartsEffects[j] != null))
				{
					this.SubPartsEffects[j].SetActive(true);
					UITweener[] _tweens = this.SubPartsEffects[j].GetComponentsInChildren<UITweener>();
					if (_tweens != null)
					{
						foreach (UITweener _tweens2 in _tweens)
						{
							_tweens2.Reset();
							_tweens2.Play(true);
						}
					}
				}
			}
		}
		if (this.LastEchantEffect != null)
		{
			// Polls each frame until the tweener turns its own enabled flag off; with no tweener
			// assigned there is no wait.
			while (this.LastEchantEffect.enabled)
			{
				yield return null;
			}
		}
		if (this.Effects != null)
		{
			for (int i = 0; i < this.Effects.Length; i++)
			{
				if (this.Effects[i] != null)
				{
					this.Effects[i].SetActive(false);
				}
			}
		}
		if (this.SubPartsEffects != null)
		{
			for (int j = 0; j < this.mNeedCount; j++)
			{
				if ((this.SubPartsEffects.Length > j) && (this.SubPartsEffects[j] != null))
				{
					this.SubPartsEffects[j].SetActive(false);
				}
			}
		}
		// Result effects are turned on here and left active.
		if (this.ResultEffects != null)
		{
			for (int k = 0; k < this.ResultEffects.Length; k++)
			{
				if (this.ResultEffects[k] != null)
				{
					this.ResultEffects[k].SetActive(true);
					UITweener[] _tweens = this.ResultEffects[k].GetComponentsInChildren<UITweener>();
					if (_tweens != null)
					{
						foreach (UITweener _tweens3 in _tweens)
						{
							_tweens3.Reset();
							_tweens3.Play(true);
						}
					}
				}
			}
		}
		this.EnchantComplete();
		yield return null;
	}

	/// <summary>
	/// Clears the lock before SetUI so CheckButton can re-enable the buttons.
	/// </summary>
	public void EnchantComplete()
	{
		this.isEnchant = false;
		this.SetUI();
	}

	public void Close()
	{
		// Closing is ignored while an enchant is in progress.
		if (this.isEnchant)
		{
			return;
		}
		if (this.mEquipList != null)
		{
			this.mEquipList.ChangeTypeWithIndex();
			this.mEquipList.ShowButtons();
		}
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Displays one piece of equipment: icon, grade badge, grade effect, name, level and ability
	/// text, plus show and hide object groups.
	/// </summary>
	[Serializable]
	public class PartsInfo
	{
		public string GradePrefix = "guide_";

		public UISprite BackSprite;

		public UISprite PartsSprite;

		public UISprite GradeSprite;

		public UILabel PartsName;

		public UILabel PartsLevel;

		public UILabel PartsWeapon;

		public MySpriteAnimation m_GradeEffect;

		public float[] GradeEffectDelay;

		public Vector2[] GradeEffectSize;

		public GameObject[] m_objShow;

		public GameObject[] m_objHide;

		[HideInInspector]
		public bool isNotUse;

		/// <summary>
		/// Per-weapon-type multipliers, indexed by the weapon type minus 1.
		/// </summary>
		private int[] m_nWeaponAbility = new int[]
		{
			4,
			7,
			36,
			24
		};

		private float m_fWeaponPower;

		private float m_fAxSpeed;

		private bool isEnable = true;

		/// <summary>
		/// Setting the flag also redraws the slot through ChangeUI.
		/// </summary>
		public bool isEnabled
		{
			get
			{
				return this.isEnable;
			}
			set
			{
				this.isEnable = value;
				this.ChangeUI(this.isEnable);
			}
		}

		public void SetParts(BaseEquipment _equip, UIAtlas _atlas)
		{
			// Clears the unused mark, so SetSubParts has to set it again afterwards.
			this.isNotUse = false;
			if (this.PartsSprite != null)
			{
				this.PartsSprite.atlas = _atlas;
				this.PartsSprite.spriteName = _equip._ID;
			}
			if (this.GradeSprite != null)
			{
				string text = this.GradePrefix;
				// Grades outside SS to SS3 leave the sprite name as the bare prefix.
				switch (_equip.eEquipGrade)
				{
				case BaseEquipment.EquipGrade.SS:
					text += "ss";
					break;
				case BaseEquipment.EquipGrade.SS1:
					text += "ss1";
					break;
				case BaseEquipment.EquipGrade.SS2:
					text += "ss2";
					break;
				case BaseEquipment.EquipGrade.SS3:
					text += "ss3";
					break;
				}
				this.GradeSprite.spriteName = text;
			}
			if (this.m_GradeEffect != null)
			{
				if (_equip.eEquipGrade <= BaseEquipment.EquipGrade.SS)
				{
					this.m_GradeEffect.gameObject.SetActive(false);
				}
				else
				{
					// SS1 maps to index 0, SS2 to 1 and SS3 to 2; missing delay or size entries
					// keep the effect's current values.
					int gradeIndex = _equip.eEquipGrade - BaseEquipment.EquipGrade.SS1;
					if (this.GradeEffectDelay != null && this.GradeEffectDelay.Length > gradeIndex)
					{
						this.m_GradeEffect.mLoopDelay = this.GradeEffectDelay[gradeIndex];
					}
					if (this.m_GradeEffect.TargetSprite != null && this.GradeEffectSize != null && this.GradeEffectSize.Length > gradeIndex)
					{
						this.m_GradeEffect.TargetSprite.width = (int)this.GradeEffectSize[gradeIndex].x;
						this.m_GradeEffect.TargetSprite.height = (int)this.GradeEffectSize[gradeIndex].y;
					}
					this.m_GradeEffect.gameObject.SetActive(true);
				}
			}
			if (this.PartsName != null)
			{
				this.PartsName.text = Localization.instance.Get(_equip._Name);
			}
			if (this.PartsLevel != null)
			{
				this.PartsLevel.text = string.Format("Lv. {0} / {1}", _equip.GetTotalStep(0), _equip.GetMaxStep());
			}
			if (this.PartsWeapon != null)
			{
				if (_equip.CateIndex() >= 0 && _equip.CateIndex() != 3)
				{
					// Base power is the first extended ability's value times its default step plus
					// its current step.
					this.m_fWeaponPower = _equip._ExtendAbility[0]._value * (float)(_equip._ExtendAbility[0]._DefaultStep + _equip._ExtendAbility[0]._Step);
					if (_equip.CateIndex() == 0)
					{
						this.m_fWeaponPower *= 100f;
						// Category 0 shows power times 100 and then times 5, rounded; for example
						// a value of 0.02 at 10 total steps gives 0.2, then 20, then 100.
						this.PartsWeapon.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_fWeaponPower * 5f).ToString();
					}
					else if (_equip._Weapons.Count > 0)
					{
						this.PartsWeapon.text = string.Empty;
						for (int i = 0; i < _equip._Weapons.Count; i++)
						{
							UILabel partsWeapon = this.PartsWeapon;
							partsWeapon.text = string.Concat(new object[]
							{
								partsWeapon.text,
								Localization.instance.Get(_equip._Weapons[i]._Name),
								" +",
								Mathf.Round(this.m_fWeaponPower * (float)this.m_nWeaponAbility[(int)_equip._Weapons[i]._Type - 1])
							});
							if (i < _equip._Weapons.Count - 1)
							{
								this.PartsWeapon.text += "\n\n";
							}
						}
					}
					else if (_equip._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.Magnet)
					{
						this.PartsWeapon.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[2]) + string.Format(" +{0}", Mathf.Round(this.m_fWeaponPower * 100f - 7f));
					}
					else if (_equip._ExtendAbility[0]._type == BaseAbility.eBaseAbilityType.OptionPower)
					{
						// The second line shows 8 minus 0.1 times total step times ability value;
						// for example 10 steps and a value of 2 give 6.
						this.m_fAxSpeed = 8f - 0.1f * (float)_equip.GetTotalStep(0) * _equip._ExtendAbility[0]._value;
						this.PartsWeapon.text = Localization.instance.Get(MyEquipList.Instance.m_strPowerName[0]) + " +" + Mathf.Round(this.m_fWeaponPower * 125f) + "\n\n" + Localization.instance.Get(MyEquipList.Instance.m_strPowerName[1]) + "  " + this.m_fAxSpeed + Localization.instance.Get("SHOP_POWER_NAME_TITLE_04");
					}
				}
				else
				{
					// Categories below 0 and category 3 get no ability text.
					Debug.LogError("Hangar item do not Super Enchant.");
				}
			}
			// Assigning isEnabled always runs ChangeUI; a slot without a back sprite ends up
			// disabled.
			if (this.BackSprite != null)
			{
				this.isEnabled = true;
				return;
			}
			this.isEnabled = false;
		}

		/// <summary>
		/// A slot in use toggles the show group on and the hide group off (or the reverse) and
		/// draws the back sprite fully opaque. An unused slot only fades the back sprite to partial
		/// alpha.
		/// </summary>
		public void ChangeUI(bool isShow)
		{
			if (!this.isNotUse)
			{
				if (this.m_objShow != null)
				{
					for (int i = 0; i < this.m_objShow.Length; i++)
					{
						this.m_objShow[i].SetActive(isShow);
					}
				}
				if (this.m_objHide != null)
				{
					for (int j = 0; j < this.m_objHide.Length; j++)
					{
						this.m_objHide[j].SetActive(!isShow);
					}
				}
				if (this.BackSprite != null)
				{
					this.BackSprite.color = new Color(this.BackSprite.color.r, this.BackSprite.color.g, this.BackSprite.color.b, 1f);
					return;
				}
			}
			else if (this.BackSprite != null)
			{
				this.BackSprite.color = new Color(this.BackSprite.color.r, this.BackSprite.color.g, this.BackSprite.color.b, 0.3137255f);
			}
		}
	}

	[Serializable]
	public class SubPartsInfo : MySuperEnchant.PartsInfo
	{
		public Transform parent;

		/// <summary>
		/// Children under parent are turned off for unused slots and on for used ones.
		/// </summary>
		public void SetSubParts(BaseEquipment _equip, UIAtlas _atlas, bool _isNotUse)
		{
			this.SetParts(_equip, _atlas);
			this.isNotUse = _isNotUse;
			if (this.parent != null)
			{
				for (int i = 0; i < this.parent.childCount; i++)
				{
					this.parent.GetChild(i).gameObject.SetActive(!_isNotUse);
				}
			}
		}
	}
}
