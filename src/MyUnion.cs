/*
 * Runs an equipment-merging panel in two modes chosen by eType: Grade, which rolls to raise the
 * main item's grade, and Collabor, which rolls to replace the main item with a catalogue item
 * carrying the combined weapon types of both inputs. Two UnionSlot objects hold the main and sub
 * equipment, and filling either calls back into UpdateSlot, which recomputes the base rate, the
 * bonus rate and the button states. UpRate and DownRate buy extra percentage points from an
 * AddUnionRate price table. UnionButton starts the StartUnion coroutine, which rolls the outcome,
 * rewrites the local inventory, waits for the server callback ProccessOk, and then swaps the
 * visible object groups and plays animations. OnEnable and OnDisable reset the rate state, the
 * slots and the back-key flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MyUnion : MonoBehaviour
{
    /// <summary>
    /// Holds one input position of the merge; the Serializable attribute lets Unity store its
    /// public references from the inspector. Equipment enters through SetSlot, leaves through
    /// RemoveSlot or DestroyEquip, and the owning MyUnion reads it through getEquipment.
    /// </summary>
    [Serializable]
    public class UnionSlot
    {
        /// <summary>
        /// Owner called by UpdateSlot so its rates are recomputed; when null the slot still redraws
        /// but nothing is recalculated.
        /// </summary>
        public MyUnion Union;
        /// <summary>
        /// List item that draws the held equipment; DestroyEquip reads it without a null check, so
        /// it must be assigned before a union result is applied.
        /// </summary>
        public MyEquipListItem _Slot;
        /// <summary>
        /// Placeholder label shown while the slot is empty and hidden while equipment is displayed.
        /// </summary>
        public UILabel _Description;

        /// <summary>
        /// Equipment currently placed here. SetSlot sets its _isHidden flag to true; DestroyEquip,
        /// and RemoveSlot when _Slot is assigned, set it back to false before clearing this field.
        /// </summary>
        private BaseEquipment _EquipInfo;
        /// <summary>
        /// Atlas handed to the list item on each redraw; kept from the last SetSlot call, including
        /// across UnionSuccess, which replaces only the equipment.
        /// </summary>
        private UIAtlas _Atlas;

        public BaseEquipment getEquipment
        {
            get
            {
                return _EquipInfo;
            }
        }

        /// <summary>
        /// Applies a merge result: the old equipment is released without hiding the slot visual,
        /// the equipped-state data is refreshed through DataManager, and the new equipment is
        /// stored and drawn. When DataManager.Instance is null the old equipment is still released
        /// but nothing new is stored, leaving the slot empty.
        /// </summary>
        public void UnionSuccess(BaseEquipment _setEquip, string _cateName, bool isEquip)
        {
            DestroyEquip(_cateName, false);

            if (DataManager.Instance != null)
            {
                DataManager.Instance.EquipedUpdate();
                _EquipInfo = _setEquip;
                // When this runs from UpdateUnion the sub slot is already empty, so the owner's
                // recomputation triggered by UpdateSlot leaves the rates at -1.
                UpdateSlot();
            }
        }

        /// <summary>
        /// Releases the held equipment and, only when _isHide is true, rewinds the slot's tweens
        /// and deactivates the slot object. With _isHide false the visual stays active so a caller
        /// can redraw it straight away, as UnionSuccess does.
        /// </summary>
        public void DestroyEquip(string _cateName, bool _isHide)
        {
            if (_EquipInfo != null)
            {
                _EquipInfo._isHidden = false;

                _EquipInfo = null;
            }

            UITweener[] _tweenList = _Slot.GetComponents<UITweener>();

            if (_isHide)
            {
                if (_tweenList != null && _tweenList.Length > 0)
                {
                    for (int i = 0; i < _tweenList.Length; i++)
                    {
                        // Reset and then disable returns each tween to its starting state so it
                        // does not keep running on the hidden object.
                        _tweenList[i].Reset();
                        _tweenList[i].enabled = false;
                    }
                }

                _Slot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Places new equipment: the previous occupant is released first, then the new one is
        /// stored with its atlas, marked hidden and drawn. Nothing happens when _Slot is not
        /// assigned, so the equipment is neither stored nor marked.
        /// </summary>
        public void SetSlot(BaseEquipment _setEquip, UIAtlas _setAtlas)
        {
            if (_Slot != null)
            {
                RemoveSlot();
                
                _EquipInfo = _setEquip;
                _Atlas = _setAtlas;

                _EquipInfo._isHidden = true;

                UpdateSlot();
            }
        }

        /// <summary>
        /// Empties the slot and shows the description placeholder again. The visual is hidden only
        /// when equipment was present, and _EquipInfo is cleared at the end even when _Slot is
        /// null.
        /// </summary>
        public void RemoveSlot()
        {
            if (_Slot != null)
            {
                if (_EquipInfo != null)
                {
                    _EquipInfo._isHidden = false;
                    UITweener[] _tweenList = _Slot.GetComponents<UITweener>();

                    if (_tweenList != null && _tweenList.Length > 0)
                    {
                        for (int i = 0; i < _tweenList.Length; i++)
                        {
                            _tweenList[i].Reset();
                            _tweenList[i].enabled = false;
                        }
                    }

                    _Slot.gameObject.SetActive(false);
                }

                if (_Description != null)
                {
                    _Description.gameObject.SetActive(true);
                }
            }

            _EquipInfo = null;
        }

        /// <summary>
        /// Draws the list item in the Mix list type, hides the placeholder and asks the owner to
        /// recompute rates; it does nothing unless both the slot visual and the equipment exist.
        /// </summary>
        public void UpdateSlot()
        {
            if (_Slot != null && _EquipInfo != null)
            {
                _Slot.Initialize(MyEquipList.eShopListType.Mix, _EquipInfo, _Atlas);
                _Slot.gameObject.SetActive(true);

                if (_Description != null)
                {
                    _Description.gameObject.SetActive(false);
                }

                if (Union != null)
                {
                    Union.UpdateSlot();
                }
            }
        }
    }

    /// <summary>
    /// Price and increment settings for buying extra success rate: payType picks the currency,
    /// AddRate is the number of points added per purchase step, and the two GetCost methods give
    /// the price for a given step count.
    /// </summary>
    [Serializable]
    public class AddUnionRate
    {
        public ePayType payType;
        public int Cost;
        public int AddRate;

        /// <summary>
        /// Scratch value shared by both lookup methods; it only holds the last looked-up price.
        /// </summary>
        private int nRet;

        /// <summary>
        /// Returns the Grade-mode price for a step count from a fixed ten-step table, e.g. count 3
        /// gives 40000 and count 10 gives 2000000. Zero, negative and counts above ten all return
        /// 0, which the merge routines treat as a free union. The value is the price for the whole
        /// count, not an increment over the previous step.
        /// </summary>
        public int GetCost(int count)
        {
            if (count > 0)
            {
                switch (count)
                {
                    case 1:
                        nRet = 10000;
                        break;
                    case 2:
                        nRet = 20000;
                        break;
                    case 3:
                        nRet = 40000;
                        break;
                    case 4:
                        nRet = 60000;
                        break;
                    case 5:
                        nRet = 100000;
                        break;
                    case 6:
                        nRet = 200000;
                        break;
                    case 7:
                        nRet = 400000;
                        break;
                    case 8:
                        nRet = 600000;
                        break;
                    case 9:
                        nRet = 1000000;
                        break;
                    case 10:
                        nRet = 2000000;
                        break;
                    default:
                        nRet = 0;
                        break;
                }
                return nRet;
            }
            else
            {
                return 0;
            }
            
        }

        /// <summary>
        /// Collabor-mode counterpart with a smaller ten-step table: count 1 gives 15, count 5 gives
        /// 150, count 10 gives 3000. Any count outside 1 to 10, including zero or negative, falls
        /// to the default case and yields 0.
        /// </summary>
        public int GetCost_2(int count)
        {
            switch (count)
            {
                case 1:
                    nRet = 15;
                    break;
                case 2:
                    nRet = 30;
                    break;
                case 3:
                    nRet = 60;
                    break;
                case 4:
                    nRet = 90;
                    break;
                case 5:
                    nRet = 150;
                    break;
                case 6:
                    nRet = 300;
                    break;
                case 7:
                    nRet = 600;
                    break;
                case 8:
                    nRet = 900;
                    break;
                case 9:
                    nRet = 1500;
                    break;
                case 10:
                    nRet = 3000;
                    break;
                default:
                    nRet = 0;
                    break;
            }
            return nRet;
        }
    }

    public enum eUnionType
    {
        Grade,
        Collabor
    }
    /// <summary>
    /// Selects the rate formula, price table, label texts and merge routine; its integer value is
    /// also used as a text index by several labels.
    /// </summary>
    public eUnionType eType;

    /// <summary>
    /// Equipment list next to the panel; its buttons and type are restored on cancel or hide, its
    /// buttons are hidden after a union, and it is refreshed when a union starts.
    /// </summary>
    public MyEquipList m_EquipList;
    /// <summary>
    /// Slot whose item is promoted or replaced by a successful union and removed from the inventory
    /// when a result takes its place.
    /// </summary>
    public UnionSlot MainUnionSlot = new UnionSlot();
    /// <summary>
    /// Slot whose item is removed from the inventory by every union attempt that reaches the
    /// inventory step, whether the roll succeeds or not.
    /// </summary>
    public UnionSlot SubUnionSlot = new UnionSlot();

    /// <summary>
    /// Objects visible before a union; OnEnable activates them and StartUnion deactivates them once
    /// the result is known.
    /// </summary>
    public GameObject[] m_objHide;
    /// <summary>
    /// Objects visible after a union; OnEnable deactivates them and StartUnion activates them.
    /// </summary>
    public GameObject[] m_objShow;
    /// <summary>
    /// Roots whose child tweens ResetAnimation re-enables and plays forward after all of the
    /// panel's child tweens are rewound.
    /// </summary>
    public GameObject[] m_objTweens;
    /// <summary>
    /// Effect turned on only for a successful result in ShowResultPopup and turned off again by
    /// OnEnable.
    /// </summary>
    public GameObject m_objSuccessEffect;
    /// <summary>
    /// Parent passed to every popup; result popups are moved to m_vPopupPosition only when this is
    /// assigned.
    /// </summary>
    public GameObject m_objCenter;

    public MyPopupInfo SuccessPopup;
    public MyPopupInfo FailedPopup;
    /// <summary>
    /// Searched by ErrorCode in ShowErrorPopup; only the first entry with a matching code is shown.
    /// </summary>
    public List<MyErrorPopupInfo> ErrorPopup;
    public Vector3 m_vPopupPosition;

    /// <summary>
    /// Base success percentages indexed by grade gap; GetGradeRate either picks one entry or sums a
    /// prefix, and any gap beyond the last index reuses that index.
    /// </summary>
    public int[] m_nGradeTable = new int[] { 50, 20, 10, 5, 3 };
    public MyExpansionUILabel m_uiTitleLabel;   // 0 = Rank Up, 1 = Collabor
    /// <summary>
    /// Text chosen from m_strIngText by the category's position in
    /// DataManager.Instance.AllEquipments when ChangeCate runs.
    /// </summary>
    public UILabel m_uiIngDescription;

    /// <summary>
    /// Shows the current base success rate, or the label's index-1 text while that rate is -1.
    /// </summary>
    public MyExpansionUILabel m_uiRateLabel;
    public MyExpansionUILabel m_uiAddRateLabel;
    public MyExpansionUILabel[] m_uiChangeLabels;   // 원본 강화 장비 변화
    /// <summary>
    /// Shown when the balance in the current pay currency is below m_nUseMoney.
    /// </summary>
    public UISprite m_uiCostWarning;

    public MyExpansionUIButton m_uiUnionButton;
    /// <summary>
    /// Enabled by UpdateAddRateInfo: up only while the total rate is below 100, down only while at
    /// least one step has been bought, and both only while both slots are filled.
    /// </summary>
    public MyExpansionUIButton m_uiUpRateButton;
    public MyExpansionUIButton m_uiDownRateButton;

    public MyExpansionUILabel m_uiUnionButtonLabel;
    public MyExpansionUILabel m_uiAddRateValueLabel;
    public MyExpansionUILabel m_uiAddRateInfoLabel;
    public MyExpansionUILabel m_uiAddRateCostLabel;
    public MyExpansionUISprite m_uiAddRatePaySprite;

    /// <summary>
    /// Localization keys indexed in the same order as the categories in
    /// DataManager.Instance.AllEquipments.
    /// </summary>
    public string[] m_strIngText;

    /// <summary>
    /// Price for the current number of purchase steps, looked up again on each UpRate or DownRate
    /// rather than accumulated; 0 sends a union through the plain save with no payment.
    /// </summary>
    private int m_nUseMoney = 0;

    /// <summary>
    /// Number of purchase steps bought; never drops below zero, is the index into the price tables,
    /// and is reset to 0 by ResetRate.
    /// </summary>
    private int m_nAddCount = 0;

    public AddUnionRate GradeAddRate;
    public AddUnionRate CollaborAddRate;

    /// <summary>
    /// Half of the sub item's total step, rounded up, set only as a side effect of GetGradeRate; -1
    /// means not computed.
    /// </summary>
    private int m_nBonusRate = -1;
    /// <summary>
    /// Grade-table rate for the current pair; -1 means not computed or a slot is empty.
    /// </summary>
    private int m_nRankUpRate = -1;
    /// <summary>
    /// Weapon-adjusted rate from GetCollaborRate, computed only in the "Wing" category in Collabor
    /// mode; otherwise it stays -1.
    /// </summary>
    private int m_nCollaborRate = -1;
    /// <summary>
    /// Purchased extra rate in the form produced by MyUtils.ChangeNumberToAlphabet; read and
    /// written through the AddRate property apart from resets to "0".
    /// </summary>
    private string m_nAddRate = MyUtils.ChangeNumberToAlphabet("0");

    /// <summary>
    /// Category of the current items, set by ChangeCate and compared against "Wing" to decide
    /// whether Collabor rates and results apply.
    /// </summary>
    private string m_strCateName = string.Empty;
    /// <summary>
    /// Weapon set the Collabor result must match, built by GetCollaborRate and read by
    /// RandomCollabor, so the rate must be computed before a merge rolls.
    /// </summary>
    private List<PartsWeapon> m_WeaponList;
    /// <summary>
    /// Result of the last merge, null on failure; shown by ShowResultPopup and placed in the main
    /// slot by UpdateUnion.
    /// </summary>
    private BaseEquipment m_SelectedEquip;

    /// <summary>
    /// True from the moment a funded union starts until the panel is re-enabled or disabled; it
    /// blocks UnionButton re-entry and Escape handling.
    /// </summary>
    private bool isUnion = false;
    /// <summary>
    /// True while a server save is pending; set by the merge routines and cleared only by
    /// ProccessOk.
    /// </summary>
    private bool isProccess = false;
    /// <summary>
    /// Set only when a merge returned a result; picks the success or failure popup.
    /// </summary>
    private bool isSuccess = false;
    /// <summary>
    /// True while any popup is open, which stops Update from handling Escape.
    /// </summary>
    private bool isShowMessage = false;

    public bool UnionState
    {
        get
        {
            return isUnion;
        }
    }

    /// <summary>
    /// The getter reverses MyUtils.ChangeNumberToAlphabet and parses the digits; the setter passes
    /// the value through MyUtils.ChangeINT, formats it and converts it back. Each UpRate and
    /// DownRate reads and rewrites the whole value through this pair.
    /// </summary>
    public int AddRate
    {
        get
        {
            return int.Parse(MyUtils.ChangeAlphabetToNumber(m_nAddRate));
        }

        set
        {
            m_nAddRate = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeINT(value)).ToString());
        }
    }

    /// <summary>
    /// Prepares the panel each time it is shown: rates and animations are reset first, pre-union
    /// objects are shown and post-union ones hidden, the PanelAction slide-in plays if present, and
    /// labels and buttons are refreshed for the current eType. The union flags are cleared last,
    /// after ChangeUI has run.
    /// </summary>
    public void OnEnable()
    {
        ResetRate();

        ResetAnimation();

        // Re-asserted every frame by Update while idle; OnDisable sets it back to false.
        MyAndroidBackKey.isInactive = true;

        if (m_objHide != null)
        {
            for (int i = 0; i < m_objHide.Length; i++)
            {
                if (m_objHide[i] != null)
                {
                    m_objHide[i].SetActive(true);
                }
            }
        }

        if (m_objShow != null)
        {
            for (int i = 0; i < m_objShow.Length; i++)
            {
                if (m_objShow[i] != null)
                {
                    m_objShow[i].SetActive(false);
                }
            }
        }

        if (m_objSuccessEffect != null)
        {
            m_objSuccessEffect.SetActive(false);
        }

        PanelAction _action = GetComponent<PanelAction>();
        if (_action != null)
        {
            _action.ShowPanel();
        }

        ChangeUI();

        isUnion = false;

        isSuccess = false;
    }

    /// <summary>
    /// Returns both slots' equipment to the list with their hidden flags cleared, zeroes the rates
    /// and drops the last result. CancelButton and OnResultOK deactivate this object, so this is
    /// where a finished or cancelled union is cleaned up.
    /// </summary>
    public void OnDisable()
    {
        if (MainUnionSlot != null)
        {
            MainUnionSlot.RemoveSlot();
        }

        if (SubUnionSlot != null)
        {
            SubUnionSlot.RemoveSlot();
        }

        ResetRate();

        isUnion = false;

        isSuccess = false;
        m_SelectedEquip = null;

        MyAndroidBackKey.isInactive = false;

        Debug.Log(m_nAddRate);
    }

    /// <summary>
    /// While no union runs, re-asserts the back-key flag every frame and maps Escape to
    /// CancelButton. Escape is ignored while a popup is open or a union is in progress, so a merge
    /// cannot be cancelled midway.
    /// </summary>
    private void Update()
    {
        if (!isUnion && gameObject.activeSelf)
        {
            MyAndroidBackKey.isInactive = true;
        }

        if (!isShowMessage && !isUnion && Input.GetKeyDown(KeyCode.Escape))
        {
            CancelButton();
        }
    }

    /// <summary>
    /// Refreshes mode-dependent labels and enables the union button only when both slots hold
    /// equipment, then updates the purchase controls; the rates themselves are left to UpdateSlot.
    /// </summary>
    public void ChangeUI()
    {
        if (m_uiTitleLabel != null)
        {
            m_uiTitleLabel.ChangeWithIndex((int)eType);
        }

        if (MainUnionSlot.getEquipment != null && SubUnionSlot.getEquipment != null)
        {
            if (m_uiUnionButton != null)
            {
                m_uiUnionButton.isEnable = true;
            }
        }
        else
        {
            if (m_uiUnionButton != null)
            {
                m_uiUnionButton.isEnable = false;
            }
        }

        if (m_uiUnionButtonLabel != null)
        {
            m_uiUnionButtonLabel.ChangeWithIndex((int)eType);
        }

        if (m_uiChangeLabels != null)
        {
            for (int i = 0; i < m_uiChangeLabels.Length; i++)
            {
                if (m_uiChangeLabels[i] != null)
                {
                    m_uiChangeLabels[i].ChangeWithIndex((int)eType);
                }
            }
        }
        
        UpdateAddRateInfo();
    }

    /// <summary>
    /// Base grade rate from gap = main grade minus sub grade, as enum values. When the sub's value
    /// is larger (negative gap), entries 0 through |gap| are summed, e.g. gap -2 gives 50+20+10 =
    /// 80; otherwise one entry is taken, e.g. gap 0 gives 50 and gap 2 gives 10. Gaps are clamped
    /// to the last index in both branches. Returns -1 if either item is null.
    /// </summary>
    public int GetGradeRate(BaseEquipment _Main, BaseEquipment _Sub)
    {
        if (_Main == null || _Sub == null)
        {
            return -1;
        }

        int _nRet = -1;
        int _nIndex = (int)_Main.eEquipGrade - (int)_Sub.eEquipGrade;

        if (_nIndex < 0)
        {
            _nIndex = Mathf.Abs(_nIndex);
            if (_nIndex >= m_nGradeTable.Length)
            {
                _nIndex = m_nGradeTable.Length - 1;
            }

            _nRet = 0;
            for (int i = 0; i < _nIndex + 1; i++)
            {
                Debug.Log("_gradeTable Index : " + i + ", Grade : " + _nIndex);
                _nRet += m_nGradeTable[i];
            }
        }
        else
        {
            if (_nIndex >= m_nGradeTable.Length)
            {
                _nIndex = m_nGradeTable.Length - 1;
            }
            _nRet = m_nGradeTable[_nIndex];
        }

        // Callers rely on this side effect: the bonus becomes half of the sub's GetTotalStep(0),
        // rounded up, so 5 gives 3 and 4 gives 2. A null input returns before this line and leaves
        // the previous bonus in place.
        m_nBonusRate = Mathf.CeilToInt((float)_Sub.GetTotalStep(0) / 2.0f);
        Debug.Log("Grade Up Success Rate : " + _nRet + "Bonus Rate :  " + m_nBonusRate);

        return _nRet;
    }

    /// <summary>
    /// Collabor rate. It starts from the cached grade rate, computing and caching it with its bonus
    /// if still -1, adds the bonus, and returns -1 for a negative sum. Only mains with fewer than
    /// four weapons qualify; for them m_WeaponList is rebuilt as the union of both items' weapon
    /// types and the sum is divided by (types - 1) × 2.5, rounded up. Others return -1.
    /// </summary>
    public int GetCollaborRate(BaseEquipment _Main, BaseEquipment _Sub)
    {
        if (_Main == null || _Sub == null)
        {
            return -1;
        }
            
        int _nRet = -1;
        if (m_nRankUpRate < 0)
        {
            m_nRankUpRate = GetGradeRate(_Main, _Sub);
        }

        _nRet = m_nRankUpRate + m_nBonusRate;

        Debug.LogError("Grade Rank : " + _nRet);

        if (_nRet < 0)
        {
            return -1;
        }

        if (_Main._Weapons.Count < 4)
        {
            if (m_WeaponList == null)
            {
                m_WeaponList = new List<PartsWeapon>();
            }
            else
            {
                m_WeaponList.Clear();
            }

            // Each main weapon is added if its type is new, and every sub weapon whose type
            // differs from that main weapon is added if its type is new. With main [A, B] and sub
            // [B, C] this gives A, the sub's B, then C; the main's B is skipped because its type
            // is already present.
            foreach (PartsWeapon _weaponMain in _Main._Weapons)
            {
                if (m_WeaponList.Find(a => a._Type == _weaponMain._Type) == null)
                {
                    m_WeaponList.Add(_weaponMain);
                }

                foreach (PartsWeapon _weaponSub in _Sub._Weapons)
                {
                    if (_weaponSub._Type == _weaponMain._Type)
                    {
                        continue;
                    }

                    if (m_WeaponList.Find(a => a._Type == _weaponSub._Type) == null)
                    {
                        m_WeaponList.Add(_weaponSub);
                    }
                }
            }

            string _strInfo = string.Empty;

            for (int i = 0; i < m_WeaponList.Count; i++)
            {
                _strInfo += m_WeaponList[i]._Type.ToString() + ";";
            }

            Debug.LogWarning("Weapon Count : " + m_WeaponList.Count + ", Change Weapon : " + _strInfo);

            // The main's own weapons then replace any entry of the same type and are appended at
            // the end; in the example the sub's B is removed and the main's B appended, leaving A,
            // C, B.
            foreach (PartsWeapon _weaponMain in _Main._Weapons)
            {
                PartsWeapon _tempWeapon = m_WeaponList.Find(a => a._Type == _weaponMain._Type);
                if (_tempWeapon != null)
                {
                    m_WeaponList.Remove(_tempWeapon);
                }
            }
            foreach (PartsWeapon _weaponMain in _Main._Weapons)
            {
                m_WeaponList.Add(_weaponMain);
            }

            // Three types give a divisor of 5, so a sum of 53 becomes ceil(10.6) = 11; two types
            // give 2.5, so 50 becomes 20. The 1.0f makes the division floating point before
            // CeilToInt.
            _nRet = Mathf.CeilToInt(_nRet / ((m_WeaponList.Count - 1.0f) * 2.5f));

            _strInfo = string.Empty;

            for (int i = 0; i < m_WeaponList.Count; i++)
            {
                _strInfo += m_WeaponList[i]._Type.ToString() + ";";
            }

            Debug.LogWarning("Collarboration Success Rate : " + _nRet + ", Weapon Count : " + m_WeaponList.Count + "\n" + _strInfo);
        }
        else
        {
            _nRet = -1;
        }
       

        return _nRet;
    }

    /// <summary>
    /// Buys one more step: increments the count, looks up that count's price in the mode's table
    /// and adds the per-step AddRate. A null AddUnionRate is created with default values. E.g. in
    /// Grade mode with AddRate 5, a second press leaves count 2, price 20000 and extra rate 10.
    /// </summary>
    public void UpRate()
    {
        AddUnionRate _addRate = null;
        int _useMoney = 0;

        m_nAddCount++;

        if (eType == eUnionType.Grade)
        {
            if (GradeAddRate == null)
            {
                GradeAddRate = new AddUnionRate();
            }

            _addRate = GradeAddRate;

            _useMoney = _addRate.GetCost(m_nAddCount);

            // Replaces the previous price rather than adding to it.
            m_nUseMoney = _useMoney;

            AddRate = AddRate + _addRate.AddRate;
        }
        else if (eType == eUnionType.Collabor)
        {
            if (CollaborAddRate == null)
            {
                CollaborAddRate = new AddUnionRate();
            }

            _addRate = CollaborAddRate;

            _useMoney = _addRate.GetCost_2(m_nAddCount);

            m_nUseMoney = _useMoney;

            AddRate = AddRate + _addRate.AddRate;
        }
        else
        {

        }

        UpdateAddRateInfo();
        UpdateRateLabel();
    }

    /// <summary>
    /// Removes one step: the count never drops below zero, the price is looked up for the new count
    /// (0 at count 0, making the union free again) and AddRate is subtracted. UpdateAddRateInfo
    /// disables the down button once the count is zero.
    /// </summary>
    public void DownRate()
    {
        AddUnionRate _addRate = null;
        int _useMoney = 0;

        if (eType == eUnionType.Grade)
        {
            if (GradeAddRate == null)
            {
                GradeAddRate = new AddUnionRate();
            }

            if (m_nAddCount > 0)
            {
                m_nAddCount--;
            }

            _addRate = GradeAddRate;

            _useMoney = _addRate.GetCost(m_nAddCount);

            m_nUseMoney = _useMoney;

            AddRate = AddRate - _addRate.AddRate;
        }
        else if (eType == eUnionType.Collabor)
        {
            if (CollaborAddRate == null)
            {
                CollaborAddRate = new AddUnionRate();
            }

            if (m_nAddCount > 0)
            {
                m_nAddCount--;
            }

            _addRate = CollaborAddRate;

            _useMoney = _addRate.GetCost_2(m_nAddCount);

            m_nUseMoney = _useMoney;

            AddRate = AddRate - _addRate.AddRate;
        }
        else
        {

        }

        UpdateAddRateInfo();
        UpdateRateLabel();
    }

    /// <summary>
    /// Grade mode shows rank rate plus bonus and Collabor mode shows the collabor rate; a rate of
    /// -1 switches the label to its index-1 text. The extra-rate label is updated only while
    /// AddRate is non-negative.
    /// </summary>
    public void UpdateRateLabel()
    {
      
        if (m_uiRateLabel != null)
        {
            if (eType == eUnionType.Grade)
            {
                if (m_nRankUpRate > -1)
                {
                    // The index is set back to 0 before writing a number, since the -1 case leaves
                    // the label on index 1.
                    m_uiRateLabel.textIndex = 0;
                    m_uiRateLabel.ChangeWithPrefix(m_nRankUpRate + m_nBonusRate);
                }
                else
                {
                    m_uiRateLabel.ChangeWithIndex(1);
                }
            }
            else if (eType == eUnionType.Collabor)
            {
                if (m_nCollaborRate > -1)
                {
                    m_uiRateLabel.textIndex = 0;
                    m_uiRateLabel.ChangeWithPrefix(m_nCollaborRate);
                }
                else
                {
                    m_uiRateLabel.ChangeWithIndex(1);
                }
            }
            else
            {
                
            }
        }

        if (m_uiAddRateLabel != null && AddRate >= 0)
        {
            Debug.LogError("Add Rate : " + AddRate + " m_nRankUpRate:"+ m_nRankUpRate + " Bonus Rate:" + m_nBonusRate);
            m_uiAddRateLabel.ChangeWithPrefix(AddRate);
        }
    }

    /// <summary>
    /// Returns all rates to -1 and purchases to zero, then refreshes labels and purchase controls.
    /// It runs on enable, on disable and at the start of every UpdateSlot, so bought extra rate is
    /// discarded whenever a slot changes.
    /// </summary>
    public void ResetRate()
    {
        m_nRankUpRate = -1;
        m_nCollaborRate = -1;
        m_nBonusRate = -1;
        m_nAddRate = MyUtils.ChangeNumberToAlphabet("0");
        m_nUseMoney = 0;
        m_nAddCount = 0;

        UpdateRateLabel();
        UpdateAddRateInfo();
    }

    /// <summary>
    /// Recomputes rates after a slot change. Outside the "Wing" category the grade rate is used
    /// even in Collabor mode; for "Wing" the mode decides, and in Collabor mode GetCollaborRate
    /// also caches the grade rate in m_nRankUpRate. Either rate is -1 while a slot is empty. The
    /// union button follows the same both-slots rule as ChangeUI.
    /// </summary>
    public void UpdateSlot()
    {
        ResetRate();

        if (!m_strCateName.Equals("Wing"))
        {
            m_nRankUpRate = GetGradeRate(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
        }     
        else if (eType == eUnionType.Grade)
        {
            m_nRankUpRate = GetGradeRate(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
        }
        else if (eType == eUnionType.Collabor)
        {
            m_nCollaborRate = GetCollaborRate(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
        }

        Debug.LogError("Rank Rate : " + m_nRankUpRate + ", Collabor Rate : " + m_nCollaborRate);

        if (MainUnionSlot.getEquipment != null && SubUnionSlot.getEquipment != null)
        {
            if (m_uiUnionButton != null)
            {
                m_uiUnionButton.isEnable = true;
            }
        }
        else
        {
            if (m_uiUnionButton != null)
            {
                m_uiUnionButton.isEnable = false;
            }
        }

        UpdateAddRateInfo();
        UpdateRateLabel();
    }

    /// <summary>
    /// Refreshes the purchase area. The up button is disabled once base rate plus extra reaches
    /// 100, with Grade also counting the bonus: 50 + 3 + 45 = 98 keeps it enabled, one more step of
    /// 5 makes 103 and disables it. The cost warning compares the mode's currency balance with
    /// m_nUseMoney. Nothing here runs unless both rate buttons are assigned.
    /// </summary>
    public void UpdateAddRateInfo()
    {
        if (m_uiUpRateButton != null && m_uiDownRateButton != null)
        {
            bool _bLimit = false;
            // Only a starting value; it is replaced by the mode's payType.
            ePayType _type = ePayType.Coin;

            if (eType == eUnionType.Grade)
            {
                _type = GradeAddRate.payType;

                if (m_nRankUpRate + m_nBonusRate + AddRate >= 100)
                {
                    _bLimit = true;
                }
                else
                {
                    _bLimit = false;
                }

                if (m_uiAddRateValueLabel != null)
                {
                    m_uiAddRateValueLabel.ChangeWithPrefix(GradeAddRate.AddRate.ToString());
                }
            }
            else if (eType == eUnionType.Collabor)
            {
                _type = CollaborAddRate.payType;

                if (m_nCollaborRate + AddRate >= 100)
                {
                    _bLimit = true;
                }
                else
                {
                    _bLimit = false;
                }

                if (m_uiAddRateValueLabel != null)
                {
                    m_uiAddRateValueLabel.ChangeWithPrefix(CollaborAddRate.AddRate.ToString());
                }
            }
            else
            {
            }

            if (m_uiCostWarning != null)
            {
                bool _isWarning = false;
                if (_type == ePayType.Coin)
                {
                    _isWarning = CashManager.GameCoin < m_nUseMoney;
                }
                else if (_type == ePayType.Diamond)
                {
                    _isWarning = CashManager.GameDiamond < m_nUseMoney;
                }
                else if (_type == ePayType.Enchant)
                {
                    _isWarning = CashManager.GameEnchant < m_nUseMoney;
                }

                m_uiCostWarning.gameObject.SetActive(_isWarning);
            }

            if (m_uiAddRateInfoLabel != null)
            {
                // The pay type's integer value selects both the info text and the currency sprite,
                // so their entries follow ePayType's order.
                m_uiAddRateInfoLabel.ChangeWithIndex((int)_type);
            }

            if (m_uiAddRateCostLabel != null)
            {
                // Formatted with group separators, so 1000000 shows as 1,000,000 under a culture
                // using commas.
                m_uiAddRateCostLabel.ChangeValue(m_nUseMoney.ToString("#,##0"));
            }

            if (m_uiAddRatePaySprite != null)
            {
                m_uiAddRatePaySprite.Change((int)_type);
            }

            if (MainUnionSlot.getEquipment != null && SubUnionSlot.getEquipment != null)
            {
                if (_bLimit)
                {
                    m_uiUpRateButton.isEnable = false;
                }
                else
                {
                    m_uiUpRateButton.isEnable =  true;
                }

                if (m_nAddCount > 0)
                {
                    m_uiDownRateButton.isEnable = true;
                }
                else
                {
                    m_uiDownRateButton.isEnable = false;
                }
            }
            else
            {
                m_uiUpRateButton.isEnable = false;
                m_uiDownRateButton.isEnable = false;
            }

            
        }
    }

    /// <summary>
    /// Combined merge that can run both rolls: a grade roll when m_nRankUpRate is positive and a
    /// collaboration roll when m_nCollaborRate is positive. A successful collaboration roll
    /// overwrites the grade result with whatever RandomCollabor returns. The inventory and save
    /// steps that follow match GradeUnionItem.
    /// </summary>
    public BaseEquipment UnionItem(BaseEquipment _Main, BaseEquipment _Sub)
    {
        BaseEquipment _nRet = null;

        if (_Main == null || _Sub == null)
        {
            ShowErrorPopup("UNION_ERROR");
            return null;
        }

        // If either input was equipped, the main is marked equipped before any clone is made, so
        // the result carries that state.
        if (_Main.eEquipState == BaseEquipment.EquipState.Equiped || _Sub.eEquipState == BaseEquipment.EquipState.Equiped)
        {
            _Main.eEquipState = BaseEquipment.EquipState.Equiped;
        }

        if (m_nRankUpRate > 0)
        {
            // Add Rate 처리

            int _addRate = m_nRankUpRate + m_nBonusRate + AddRate;
            // MyUtils.SelectRandomNumber receives the combined rate and its complement to 100 with
            // one pick requested, and a result of 0 counts as success; rank 50, bonus 3 and extra
            // 10 pass 63 and 37.
            int _randomNum = MyUtils.SelectRandomNumber(new int[] { _addRate, 100 - _addRate }, 1)[0];
            if (_randomNum == 0)
            {
                // Promotes one step along D, C, B, A, S, SS; any other grade is left unchanged,
                // yet the roll still counts and a clone is returned. The main object itself is
                // modified.
                switch (_Main.eEquipGrade)
                {
                    case BaseEquipment.EquipGrade.D:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.C;
                        break;
                    case BaseEquipment.EquipGrade.C:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.B;
                        break;
                    case BaseEquipment.EquipGrade.B:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.A;
                        break;
                    case BaseEquipment.EquipGrade.A:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.S;
                        break;
                    case BaseEquipment.EquipGrade.S:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.SS;
                        break;
                    default:
                        break;
                }

                // A clone goes into the inventory while the slot still holds the original
                // reference.
                _nRet = _Main.Clone();

                Debug.LogWarning("Upgrade Success!!");
            }
        }

        if (m_nCollaborRate > 0)
        {
            int _addRate = m_nCollaborRate + AddRate;
            int _randomNum = MyUtils.SelectRandomNumber(new int[] { _addRate, 100 - _addRate }, 1)[0];
            // Collaboration only succeeds in the "Wing" category; elsewhere the roll is made but
            // ignored.
            if (m_strCateName.Equals("Wing") && _randomNum == 0)
            {
                _nRet = RandomCollabor(_Main, _Sub);
                if (_nRet != null)
                {
                    // The new item keeps the main's grade and equipped state and copies the _Step
                    // of its first two extended abilities (indices 0 and 1) from the main,
                    // stopping early if the new item has fewer; the main must have at least as
                    // many as are copied.
                    _nRet.eEquipGrade = _Main.eEquipGrade;
                    _nRet.eEquipState = _Main.eEquipState;

                    for (int i = 0; i < _nRet._ExtendAbility.Count; i++)
                    {
                        if (i > 1)
                        {
                            break;
                        }

                        _nRet._ExtendAbility[i]._Step = (byte)_Main._ExtendAbility[i]._Step;
                    }

                    Debug.LogWarning("Collaboration Success!!");
                }
            }
        }

        if (DataManager.Instance != null)
        {
            BaseEquipCategory _cate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_Main._CateName));
            // The category's position becomes the server type, and any position above 3, such as
            // 5, is sent as 3.
            ushort _type = (ushort)DataManager.Instance.MyEquipInventory.FindIndex(a => a.Name.Equals(_Main._CateName));
            if (_type > 3)
            {
                _type = 3;
            }

            // The sub item is removed on every attempt; the main is removed only when a result
            // takes its place, after the result has been added.
            _cate.Equipments.Remove(_Sub);

            if (_nRet != null)
            {
                isSuccess = true;

                _cate.AddInventory(_nRet);
                _cate.Equipments.Remove(_Main);

                Debug.LogWarning("Item Code" + _nRet.GetItemCode());
            }

            Debug.Log("Use Money : " + m_nUseMoney);

            // A zero price takes the plain save. Otherwise the price is checked and spent in the
            // mode's currency, and the save also carries the pay type's value plus one and the
            // balance read after spending. Every save call gets ProccessOk as its callback.
            if (m_nUseMoney <= 0)
            {
                isProccess = true;
                LoginManager.Instance.SetPartsInfo(_type, _cate.GetCurrentID(), _cate.GetInvenList(), ProccessOk);
            }
            else
            {
                // 따로 서버 처리.. 유료결제 한번 처리  
                isProccess = true;

                if (eType == eUnionType.Grade)
                {
                    if (GradeAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                else if (eType == eUnionType.Collabor)
                {
                    if (CollaborAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                
            }
        }

        return _nRet;
    }

    /// <summary>
    /// Callback handed to every save call; clearing isProccess releases the wait loop in
    /// StartUnion.
    /// </summary>
    public void ProccessOk()
    {
        isProccess = false;
    }

    /// <summary>
    /// Grade-only merge used by StartUnion in Grade mode: one roll at rank rate plus bonus plus
    /// extra, promotion of the main on success, then the inventory update and save. Returns the
    /// promoted clone, or null on a failed roll or a null input, the latter after showing the
    /// UNION_ERROR popup.
    /// </summary>
    public BaseEquipment GradeUnionItem(BaseEquipment _Main, BaseEquipment _Sub)
    {
        BaseEquipment _nRet = null;

        if (_Main == null || _Sub == null)
        {
            ShowErrorPopup("UNION_ERROR");
            return null;
        }

        if (_Main.eEquipState == BaseEquipment.EquipState.Equiped || _Sub.eEquipState == BaseEquipment.EquipState.Equiped)
        {
            _Main.eEquipState = BaseEquipment.EquipState.Equiped;
        }

        // With m_nRankUpRate at -1 or 0 no roll is made and the attempt fails, though the sub item
        // is still removed below.
        if (m_nRankUpRate > 0)
        {
            // Add Rate 처리

            int _addRate = m_nRankUpRate + m_nBonusRate + AddRate;
            int _randomNum = MyUtils.SelectRandomNumber(new int[] { _addRate, 100 - _addRate }, 1)[0];
            if (_randomNum == 0)
            {
                switch (_Main.eEquipGrade)
                {
                    case BaseEquipment.EquipGrade.D:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.C;
                        break;
                    case BaseEquipment.EquipGrade.C:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.B;
                        break;
                    case BaseEquipment.EquipGrade.B:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.A;
                        break;
                    case BaseEquipment.EquipGrade.A:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.S;
                        break;
                    case BaseEquipment.EquipGrade.S:
                        _Main.eEquipGrade = BaseEquipment.EquipGrade.SS;
                        break;
                    default:
                        break;
                }

                _nRet = _Main.Clone();

                Debug.LogWarning("Upgrade Success!!");
            }
        }

        if (DataManager.Instance != null)
        {
            BaseEquipCategory _cate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_Main._CateName));
            ushort _type = (ushort)DataManager.Instance.MyEquipInventory.FindIndex(a => a.Name.Equals(_Main._CateName));
            if (_type > 3)
            {
                _type = 3;
            }

            _cate.Equipments.Remove(_Sub);

            if (_nRet != null)
            {
                isSuccess = true;

                _cate.AddInventory(_nRet);
                _cate.Equipments.Remove(_Main);

                Debug.LogWarning("Item Code" + _nRet.GetItemCode());
            }

            if (m_nUseMoney <= 0)
            {
                isProccess = true;
                LoginManager.Instance.SetPartsInfo(_type, _cate.GetCurrentID(), _cate.GetInvenList(), ProccessOk);
            }
            else
            {
                // 따로 서버 처리.. 유료결제 한번 처리  
                isProccess = true;

                // The payment branch is chosen by eType and the currency's own payType; the spend
                // happens locally through CashManager before the save call is issued.
                if (eType == eUnionType.Grade)
                {
                    if (GradeAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                // The coin balance goes through MyUtils.ChangeINT and
                                // LoginManager.setGoldCount, diamonds through ChangeSHORT and
                                // setRubyCount, and enchant only through ChangeSHORT.
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                else if (eType == eUnionType.Collabor)
                {
                    if (CollaborAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                
            }
        }

        return _nRet;
    }

    /// <summary>
    /// Collabor-only merge used by StartUnion in Collabor mode: one roll at collabor rate plus
    /// extra, success only in the "Wing" category, and RandomCollabor picks the new item, which
    /// takes the main's grade unchanged. Returns null on a failed roll, when no catalogue item
    /// matches, or on a null input.
    /// </summary>
    public BaseEquipment CollaborUnionItem(BaseEquipment _Main, BaseEquipment _Sub)
    {
        BaseEquipment _nRet = null;

        if (_Main == null || _Sub == null)
        {
            ShowErrorPopup("UNION_ERROR");
            return null;
        }

        if (_Main.eEquipState == BaseEquipment.EquipState.Equiped || _Sub.eEquipState == BaseEquipment.EquipState.Equiped)
        {
            _Main.eEquipState = BaseEquipment.EquipState.Equiped;
        }

        // Outside "Wing" UpdateSlot leaves m_nCollaborRate at -1, so no roll is made and the
        // attempt fails while the sub item is still removed.
        if (m_nCollaborRate > 0)
        {
            int _addRate = m_nCollaborRate + AddRate;
            int _randomNum = MyUtils.SelectRandomNumber(new int[] { _addRate, 100 - _addRate }, 1)[0];
            if (m_strCateName.Equals("Wing") && _randomNum == 0)
            {
                _nRet = RandomCollabor(_Main, _Sub);
                if (_nRet != null)
                {
                    _nRet.eEquipGrade = _Main.eEquipGrade;
                    _nRet.eEquipState = _Main.eEquipState;

                    for (int i = 0; i < _nRet._ExtendAbility.Count; i++)
                    {
                        if (i > 1)
                        {
                            break;
                        }

                        _nRet._ExtendAbility[i]._Step = (byte)_Main._ExtendAbility[i]._Step;
                    }

                    Debug.LogWarning("Collaboration Success!!");
                }
            }
        }

        if (DataManager.Instance != null)
        {
            BaseEquipCategory _cate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_Main._CateName));
            ushort _type = (ushort)DataManager.Instance.MyEquipInventory.FindIndex(a => a.Name.Equals(_Main._CateName));
            if (_type > 3)
            {
                _type = 3;
            }

            // Same inventory order as the grade routine: sub removed, result added, then main
            // removed.
            _cate.Equipments.Remove(_Sub);

            if (_nRet != null)
            {
                isSuccess = true;

                _cate.AddInventory(_nRet);
                _cate.Equipments.Remove(_Main);

                Debug.LogWarning("Item Code" + _nRet.GetItemCode());
            }

            if (m_nUseMoney <= 0)
            {
                isProccess = true;
                LoginManager.Instance.SetPartsInfo(_type, _cate.GetCurrentID(), _cate.GetInvenList(), ProccessOk);
            }
            else
            {
                // 따로 서버 처리.. 유료결제 한번 처리  
                isProccess = true;

                if (eType == eUnionType.Grade)
                {
                    if (GradeAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (GradeAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)GradeAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                else if (eType == eUnionType.Collabor)
                {
                    if (CollaborAddRate.payType == ePayType.Coin)
                    {
                        if (CashManager.Instance.CheckCoin(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendCoin(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo1(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Diamond)
                    {
                        if (CashManager.Instance.CheckDiamond(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendDiamond(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), ProccessOk);
                            }
                        }
                    }
                    else if (CollaborAddRate.payType == ePayType.Enchant)
                    {
                        if (CashManager.Instance.CheckEnchant(m_nUseMoney))
                        {
                            if (CashManager.Instance.SpendEnchant(m_nUseMoney))
                            {
                                LoginManager.Instance.SetPartsInfo2(_type, _cate.GetCurrentID(), _cate.GetInvenList(), (short)((int)CollaborAddRate.payType + 1), MyUtils.ChangeSHORT(CashManager.GameEnchant), ProccessOk);
                            }
                        }
                    }
                }
                
            }
        }

        return _nRet;
    }

    /// <summary>
    /// Affordability check for the current price in the mode's currency; any pay type other than
    /// the three handled gives false, and StartUnion then stops before a merge starts.
    /// </summary>
    public bool CheckNeedMoney()
    {
        if (eType == eUnionType.Grade)
        {
            if (GradeAddRate.payType == ePayType.Coin)
            {
                return CashManager.Instance.CheckCoin(m_nUseMoney);
            }
            else if (GradeAddRate.payType == ePayType.Diamond)
            {
                return CashManager.Instance.CheckDiamond(m_nUseMoney);
            }
            else if (GradeAddRate.payType == ePayType.Enchant)
            {
                return CashManager.Instance.CheckEnchant(m_nUseMoney);
            }
        }
        else if (eType == eUnionType.Collabor)
        {
            if (CollaborAddRate.payType == ePayType.Coin)
            {
                return CashManager.Instance.CheckCoin(m_nUseMoney);
            }
            else if (CollaborAddRate.payType == ePayType.Diamond)
            {
                return CashManager.Instance.CheckDiamond(m_nUseMoney);
            }
            else if (CollaborAddRate.payType == ePayType.Enchant)
            {
                return CashManager.Instance.CheckEnchant(m_nUseMoney);
            }
        }

        return false;
    }

    /// <summary>
    /// Counts matching weapon-type pairs and returns true when that count reaches the sub's weapon
    /// count, i.e. the sub brings no new type. Main [A, B] with sub [B] gives 1 ≥ 1, true; sub [B,
    /// C] gives 1 &lt; 2, false; a sub with no weapons gives 0 ≥ 0, true. Duplicate types count
    /// once per pair.
    /// </summary>
    public bool SameWeaponCheck(BaseEquipment _Main, BaseEquipment _Sub)
    {
        int _sameWeapon = 0;
        foreach (PartsWeapon _mainWeapon in _Main._Weapons)
        {
            foreach (PartsWeapon _subWeapon in _Sub._Weapons)
            {
                if (_mainWeapon._Type.Equals(_subWeapon._Type))
                {
                    _sameWeapon++;
                }
            }
        }

        Debug.Log("Same Weapon Count : " + _sameWeapon + ", Main : " + _Main._Weapons.Count + ", Sub :" + _Sub._Weapons.Count);

        if (_Sub._Weapons.Count <= _sameWeapon)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the Collabor result from the category's catalogue in
    /// DataManager.Instance.AllEquipments: items with exactly as many weapons as m_WeaponList,
    /// containing every type in it, and a _SpecialFlag below 4. One is chosen by
    /// UnityEngine.Random.Range, whose integer upper bound is exclusive, and cloned. Returns null
    /// when m_WeaponList is empty or nothing matches.
    /// </summary>
    public BaseEquipment RandomCollabor(BaseEquipment _Main, BaseEquipment _Sub)
    {
        if (m_WeaponList.Count > 0)
        {
            List<BaseEquipment> _WeaponList = DataManager.Instance.AllEquipments.Find(a => a.Name.Equals(_Main._CateName)).Equipments.
                    FindAll(b => b._Weapons.Count == m_WeaponList.Count);

            List<BaseEquipment> _collabor = new List<BaseEquipment>();

            if (_WeaponList != null)
            {
                foreach (BaseEquipment _selectEquip in _WeaponList)
                {
                    bool _same = true;

                    foreach (PartsWeapon _weapon in m_WeaponList)
                    {
                        if (_selectEquip._Weapons.Find(a => a._Type == _weapon._Type) == null)
                        {
                            _same = false;
                            break;
                        }
                    }

                    if (_same && _selectEquip._SpecialFlag < 4)
                    {
                        _collabor.Add(_selectEquip);
                    }
                }

                if (_collabor.Count > 0)
                {
                    return _collabor[UnityEngine.Random.Range(0, _collabor.Count)].Clone();
                }
            }

            
        }

        return null;
    }

    /// <summary>
    /// Shows the first configured popup whose ErrorCode matches; unknown codes show nothing.
    /// OnErrorMessage is always the second handler and also the first when no callback is given, so
    /// closing the popup clears isShowMessage.
    /// </summary>
    public void ShowErrorPopup(string _ErrorCode, MyPopupDialog.delegateDialogResult _callback = null)
    {
        if (ErrorPopup != null)
        {
            foreach (MyErrorPopupInfo data in ErrorPopup)
            {
                if (data.ErrorCode.Equals(_ErrorCode))
                {
                    isShowMessage = true;

                    if (_callback == null)
                    {
                        data.SetInfo(m_objCenter, OnErrorMessage, OnErrorMessage);
                    }
                    else
                    {
                        data.SetInfo(m_objCenter, _callback, OnErrorMessage);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Applies the result to the slots first, then shows the success or failure popup, or goes
    /// straight to OnResultOK when that popup is not configured. The success text is the localized
    /// item name with its grade in parentheses, e.g. "name (S)", followed by the popup's localized
    /// description.
    /// </summary>
    public void ShowResultPopup()
    {
        UpdateUnion();

        if (isSuccess)
        {
            if (m_objSuccessEffect != null)
            {
                m_objSuccessEffect.SetActive(true);
            }

            if (SuccessPopup != null)
            {
                isShowMessage = true;
                MyPopupDialog _dialog = SuccessPopup.SetInfo(m_objCenter, OnResultOK, OnResultOK);

                if (m_objCenter != null && SuccessPopup.Popup != null)
                {
                    _dialog.transform.localPosition = m_vPopupPosition;

                    // isSuccess is set only when a merge returned a result, which StartUnion
                    // stores in m_SelectedEquip, so it holds an item here.
                    _dialog.m_uiDescription.text = string.Format("{0} ({1})", Localization.instance.Get(m_SelectedEquip._Name),
                        m_SelectedEquip.eEquipGrade.ToString()) + Localization.instance.Get(SuccessPopup.Decription);
                }
            }
            else
            {
                OnResultOK();
            }
        }
        else
        {
            if (FailedPopup != null)
            {
                isShowMessage = true;
                MyPopupDialog _dialog = FailedPopup.SetInfo(m_objCenter, OnResultOK, OnResultOK);
                if (m_objCenter != null && FailedPopup.Popup != null)
                {
                    _dialog.transform.localPosition = m_vPopupPosition;
                }
            }
            else
            {
                OnResultOK();
            }
        }
    }

    /// <summary>
    /// Both buttons of each result popup lead here; CancelButton deactivates the panel, so
    /// OnDisable performs the cleanup.
    /// </summary>
    public void OnResultOK()
    {
        CancelButton();

        isShowMessage = false;
    }

    public void OnErrorMessage()
    {
        isShowMessage = false;

        Debug.Log("Error Message Ok");
    }

    /// <summary>
    /// Decides whether equipment may enter the main slot. Grade mode rejects grade SSS and above;
    /// Collabor mode allows up to SSS, rejects items with four or more weapons, and rejects the
    /// pair if the current sub brings no new weapon type. Returns false if either slot object is
    /// null.
    /// </summary>
    public bool MainSlotCheck(BaseEquipment _Equipment)
    {
       

        if (SubUnionSlot == null || MainUnionSlot == null)
        {
            return false;
        }

        if (eType == eUnionType.Grade)
        {
            if (_Equipment.eEquipGrade >= BaseEquipment.EquipGrade.SSS)
            {
                return false;
            }
        }
        else if (eType == eUnionType.Collabor)
        {
            if (_Equipment.eEquipGrade > BaseEquipment.EquipGrade.SSS)
            {
                return false;
            }

            if (_Equipment._Weapons.Count >= 4)
            {
                return false;
            }

            if (SubUnionSlot.getEquipment != null)
            {
                if (SameWeaponCheck(_Equipment, SubUnionSlot.getEquipment))
                {
                    return false;
                }
            }
        }
        

        return true;
    }

    /// <summary>
    /// Sub-slot counterpart: Grade mode accepts any item; Collabor mode rejects it when the current
    /// main has four or more weapons or when it brings no new type to the main. With the main slot
    /// empty anything is accepted.
    /// </summary>
    public bool SubSlotCheck(BaseEquipment _Equipment)
    {
        

        if (SubUnionSlot == null || MainUnionSlot == null)
        {
            return false;
        }

        if (eType == eUnionType.Grade)
        {
            // 등급은 둘 다 만렙 가능
        }
        else if (eType == eUnionType.Collabor)
        {
            if (MainUnionSlot.getEquipment != null)
            {
                if (MainUnionSlot.getEquipment._Weapons.Count >= 4)
                {
                    return false;
                }

                if (SameWeaponCheck(MainUnionSlot.getEquipment, _Equipment))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Puts the outcome into the slots: the sub slot is emptied and hidden, and the main slot
    /// receives the result or, after a failure, is redrawn with its current item.
    /// </summary>
    public void UpdateUnion()
    {
        Debug.Log("Update Union!");

        SubUnionSlot.DestroyEquip(m_strCateName, true);

        if (m_SelectedEquip != null)
        {
            MainUnionSlot.UnionSuccess(m_SelectedEquip, m_strCateName, (m_SelectedEquip.eEquipState == BaseEquipment.EquipState.Equiped) ? true : false);
        }
        else
        {
            MainUnionSlot.UpdateSlot();
        }
    }

    /// <summary>
    /// Plays every child tween forward and triggers child sound effects; those with isAutoPlay set
    /// are skipped here.
    /// </summary>
    public void PlayAnimation()
    {
        UITweener[] _tweenList = GetComponentsInChildren<UITweener>();

        if (_tweenList != null && _tweenList.Length > 0)
        {
            for (int i = 0; i < _tweenList.Length; i++)
            {
                if (_tweenList[i] != null)
                {
                    _tweenList[i].Play(true);
                }

            }
        }

        PlaySoundEffect[] _soundList = GetComponentsInChildren<PlaySoundEffect>();
        if (_soundList != null && _soundList.Length > 0)
        {
            for (int i = 0; i < _soundList.Length; i++)
            {
                if (!_soundList[i].isAutoPlay)
                {
                    _soundList[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Rewinds and disables every child tween, then re-enables and plays forward the tweens under
    /// m_objTweens. If those tweens are also children of this panel, running the second loop after
    /// the first is what leaves them enabled.
    /// </summary>
    public void ResetAnimation()
    {
        UITweener[] _tweenList = GetComponentsInChildren<UITweener>();

        if (_tweenList != null && _tweenList.Length > 0)
        {
            for (int i = 0; i < _tweenList.Length; i++)
            {
                if (_tweenList[i] != null)
                {
                    _tweenList[i].Reset();
                    _tweenList[i].enabled = false;
                }
                
            }
        }

        if (m_objTweens != null)
        {
            UITweener[] _uiTweenList = null;
            for (int i = 0; i < m_objTweens.Length; i++)
            {
                // Entries are used without a null check, so every element of m_objTweens must be
                // assigned.
                _uiTweenList = m_objTweens[i].GetComponentsInChildren<UITweener>();

                if (_uiTweenList != null)
                {
                    for (int j = 0; j < _uiTweenList.Length; j++)
                    {
                        if (_uiTweenList[j] != null)
                        {
                            _uiTweenList[j].enabled = true;
                            _uiTweenList[j].PlayForward();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that slides the panel out through PanelAction, restores the equipment list's
    /// buttons and type, then waits frame by frame until PanelAction reports the action finished.
    /// Without a PanelAction it ends at once and the list is left as it was.
    /// </summary>
    public IEnumerator Hide()
    {
        PanelAction _action = GetComponent<PanelAction>();

        if (_action != null)
        {
            _action.HidePanel();

            if (m_EquipList != null && m_EquipList.m_objButtonGroup != null)
            {
                m_EquipList.ShowButtons();
            }

            if (m_EquipList != null)
            {
                m_EquipList.ChangeTypeWithIndex(1);
            }


            while (!_action.GetActionEnd)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Switches category: stores the name for the "Wing" checks, sets the in-progress description
    /// from m_strIngText by the category's position in AllEquipments when the array is long enough,
    /// and empties both slots.
    /// </summary>
    public void ChangeCate(string _cateName)
    {
        m_strCateName = _cateName;

        if (m_uiIngDescription != null && m_strIngText != null)
        {
            int nIndex = DataManager.Instance.AllEquipments.FindIndex(a => a.Name.Equals(_cateName));

            if (m_strIngText.Length > nIndex)
            {
                m_uiIngDescription.text = Localization.instance.Get(m_strIngText[nIndex]);
            }
        }

        if (MainUnionSlot != null)
        {
            MainUnionSlot.RemoveSlot();
        }

        if (SubUnionSlot != null)
        {
            SubUnionSlot.RemoveSlot();
        }
    }

    /// <summary>
    /// Starts StartUnion by name; ignored while a union is already running.
    /// </summary>
    public void UnionButton()
    {
        if (!isUnion)
        {
            StartCoroutine("StartUnion");
        }
        
    }

    /// <summary>
    /// Returns the equipment list to its buttons and type index 1, then deactivates this panel,
    /// which runs OnDisable.
    /// </summary>
    public void CancelButton()
    {
        if (m_EquipList != null && m_EquipList.m_objButtonGroup != null)
        {
            m_EquipList.ShowButtons();
        }

        if (m_EquipList != null)
        {
            m_EquipList.ChangeTypeWithIndex(1);
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Drives one merge. Without both slots filled and enough currency it ends without starting
    /// one. Otherwise it locks the panel with isUnion, refreshes the list, logs the inputs, runs
    /// the mode's merge routine and waits until ProccessOk clears isProccess. After logging the
    /// outcome and one more frame it swaps the before and after object groups and plays the
    /// animations; isUnion stays true until the panel is re-enabled or disabled.
    /// </summary>
    public IEnumerator StartUnion()
    {
        Debug.Log("Union Start!!!!!");
        if (MainUnionSlot.getEquipment != null && SubUnionSlot.getEquipment != null)
        {
            if (!CheckNeedMoney())
            {
                yield break;
            }

            isUnion = true;

            if (m_EquipList != null)
            {
                m_EquipList.Refresh(true);
            }

            // The before and after logs both read the main category's item count, so their
            // difference shows how the inventory changed.
            Log.log(string.Format("Union Parts -> Main Parts : {0} , Sub Parts : {1} , Pay Type : {2} , Pay : {3} , Before Parts Count : {4}",
                MainUnionSlot.getEquipment.GetItemCode(), SubUnionSlot.getEquipment.GetItemCode(), GradeAddRate.payType.ToString(), m_nUseMoney,
                DataManager.Instance.MyEquipInventory[MainUnionSlot.getEquipment.CateIndex()].Equipments.Count), "L");

            // Result
            if (eType == eUnionType.Grade)
            {
                m_SelectedEquip = GradeUnionItem(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
            }
            else if (eType == eUnionType.Collabor)
            {
                m_SelectedEquip = CollaborUnionItem(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
            }
            else
            {
                m_SelectedEquip = UnionItem(MainUnionSlot.getEquipment, SubUnionSlot.getEquipment);
            }

            // The merge routine set isProccess before its server call; if DataManager.Instance was
            // null it stays false and this loop exits at once.
            while (isProccess)
            {
                yield return null;
            }

            Log.log(string.Format("Union Parts -> Main Parts : {0} , Sub Parts : {1} , Pay Type : {2} , Pay : {3} , Result Parts : {4} , After Parts Count : {5}",
                MainUnionSlot.getEquipment.GetItemCode(), SubUnionSlot.getEquipment.GetItemCode(), GradeAddRate.payType.ToString(), m_nUseMoney,
                ((m_SelectedEquip != null) ? m_SelectedEquip.GetItemCode() : "FAILED"),
                DataManager.Instance.MyEquipInventory[MainUnionSlot.getEquipment.CateIndex()].Equipments.Count), "L");

            yield return null;

            if (m_EquipList != null && m_EquipList.m_objButtonGroup != null)
            {
                m_EquipList.HideButtons();
            }

            if (m_objHide != null)
            {
                for (int i = 0; i < m_objHide.Length; i++)
                {
                    if (m_objHide[i] != null)
                    {
                        m_objHide[i].SetActive(false);
                    }
                }
            }

            if (m_objShow != null)
            {
                for (int i = 0; i < m_objShow.Length; i++)
                {
                    if (m_objShow[i] != null)
                    {
                        m_objShow[i].SetActive(true);
                    }
                }
            }

            PlayAnimation();
        }
        else
        {
            // Clears the lock when the slots are not both filled.
            isUnion = false;
        }

        yield return null;
    }

   
}
