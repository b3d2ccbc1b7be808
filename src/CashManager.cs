/*
 * Keeps the player's coins, diamonds, enchant points and eight card counts in static fields that
 * every CashManager shares, and exposes them through integer properties. Each value is held as a
 * string made by MyUtils.ChangeNumberToAlphabet and is turned back with ChangeAlphabetToNumber and
 * int.Parse on every read. The Spend, Check and Earn methods read and write through these
 * properties, then refresh the matching label on a successful change or open a shortage popup on
 * failure. Awake makes the first instance the static Instance, and the Show*Shop methods open or
 * reuse one cash shop popup on a chosen tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class CashManager : MonoBehaviour 
{
	/// <summary>
	/// Label objects must carry a CashLabel component, because the Update*Label methods fetch it
	/// with GetComponent and call CashUpdate on it.
	/// </summary>
	public GameObject m_objCoinLabel;
	public GameObject m_objDiamondLabel;
	public GameObject m_objEnchantLabel;
	public GameObject m_objSpecialEnchantLabel;
	/// <summary>
	/// Shortage popup prefabs, added as children of m_objAnchorCenter by the Spend and Check
	/// methods when the balance is too low.
	/// </summary>
	public GameObject m_objPopCoin;
	public GameObject m_objPopDiamond;
	public GameObject m_objPopEnchant;
	public GameObject m_objPopCashShop;
    /// <summary>
    /// Error popups that ShowPopup searches by ErrorCode.
    /// </summary>
    public List<MyErrorPopupInfo> m_Popups;
	public GameObject m_objAnchorCenter;

    /// <summary>
    /// The live cash shop, created by ShowCashShop on first use and reused afterwards;
    /// UpdateNoADButton does nothing while it is null.
    /// </summary>
    private GameObject m_objCashShop = null;

	// External Property

	static string g_nCoin = MyUtils.ChangeNumberToAlphabet("0");
    static string g_nDiamond = MyUtils.ChangeNumberToAlphabet("0");
    static string g_nEnchant = MyUtils.ChangeNumberToAlphabet("0");

    static string g_nRandomCard = MyUtils.ChangeNumberToAlphabet("0"); //0
    static string g_nRandomCardA = MyUtils.ChangeNumberToAlphabet("0"); //4

    static string g_nBodyCard = MyUtils.ChangeNumberToAlphabet("0"); //1
    static string g_nBodyCardA = MyUtils.ChangeNumberToAlphabet("0"); //5

    static string g_nWingCard = MyUtils.ChangeNumberToAlphabet("0"); //2
    static string g_nWingCardA = MyUtils.ChangeNumberToAlphabet("0"); //6

    static string g_nOptionCard = MyUtils.ChangeNumberToAlphabet("0"); //3
    static string g_nOptionCardA = MyUtils.ChangeNumberToAlphabet("0"); //7

	/// <summary>
	/// Set by Awake; the Instance property returns it.
	/// </summary>
	static private CashManager instance = null;

	static public CashManager Instance { get{ return instance; } }

	/// <summary>
	/// Coin is the only value whose setter goes through MyUtils.ChangeINT; the setters of diamonds,
	/// enchant and cards all use ChangeSHORT. Each read converts the stored string back, so
	/// assigning and then reading returns what ChangeINT or ChangeSHORT produced, not the raw
	/// value.
	/// </summary>
	static public int GameCoin
	{
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nCoin)); }
        set { g_nCoin = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeINT(value)).ToString()); }
	}

    static public int GameDiamond
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nDiamond)); }
        set { g_nDiamond = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int GameEnchant
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nEnchant)); }
        set { g_nEnchant = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    /// <summary>
    /// The eight card properties map to the type indices 0 to 7 that SpendCard, CheckCard, EarnCard
    /// and GetCardCount switch on.
    /// </summary>
    static public int RandomCard
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nRandomCard)); }
        set { g_nRandomCard = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int BodyCard
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nBodyCard)); }
        set { g_nBodyCard = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int WingCard
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nWingCard)); }
        set { g_nWingCard = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int OptionCard
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nOptionCard)); }
        set { g_nOptionCard = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int RandomCardA
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nRandomCardA)); }
        set { g_nRandomCardA = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int BodyCardA
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nBodyCardA)); }
        set { g_nBodyCardA = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int WingCardA
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nWingCardA)); }
        set { g_nWingCardA = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    static public int OptionCardA
    {
        get { return int.Parse(MyUtils.ChangeAlphabetToNumber(g_nOptionCardA)); }
        set { g_nOptionCardA = MyUtils.ChangeNumberToAlphabet(((int)MyUtils.ChangeSHORT(value)).ToString()); }
    }

    private GameObject m_objEnchantPop = null;
    /// <summary>
    /// Set by other code. ShowCashShop destroys the object it points to when a StartManager
    /// instance exists.
    /// </summary>
    public GameObject EnchantPop
    {
        get { return m_objEnchantPop; }
        set { m_objEnchantPop = value; }
    }

	/// <summary>
	/// If another instance is already registered, this component's whole GameObject is destroyed,
	/// so only the first CashManager serves as Instance.
	/// </summary>
	void	Awake()
	{
		if (instance != null  &&  instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			instance = this;
		}
	}

	// Use this for initialization
	void Start () 
    {
        // Shows the initial amounts with false; the later changes pass true. The special enchant
        // label is not refreshed here.
        UpdateCoinLabel(false);
        UpdateDiamondLabel(false);
        UpdateEnchantLabel(false);
    }

    /// <summary>
    /// Uses the first entry in m_Popups whose ErrorCode equals _code. An empty or null list, or a
    /// code with no match, shows nothing and calls neither callback. The dialog is placed under
    /// m_objAnchorCenter, and the prefixes go to the dialog SetInfo returns.
    /// </summary>
    public void ShowPopup(string _code, string[] _strPrefix = null,
							MyPopupDialog.delegateDialogResult _Ok = null, MyPopupDialog.delegateDialogResult _Cancel = null)
    {
        if (m_Popups != null && m_Popups.Count > 0)
        {
            MyErrorPopupInfo objPop = m_Popups.Find(delegate(MyErrorPopupInfo pop){ return pop.ErrorCode.Equals(_code); });
            
            if (objPop != null)
            {
                MyPopupDialog popup = objPop.SetInfo(m_objAnchorCenter, _Ok, _Cancel);

                if (_strPrefix != null)
                    popup.SetPrefixes(_strPrefix);
            }
        }
    }

    /// <summary>
    /// These four refreshers skip a label that is not assigned and pass _bCount to
    /// CashLabel.CashUpdate unchanged.
    /// </summary>
    public void UpdateCoinLabel(bool _bCount)
    {
        if (m_objCoinLabel != null)
            m_objCoinLabel.GetComponent<CashLabel>().CashUpdate(_bCount);
    }

    public void UpdateDiamondLabel(bool _bCount)
    {
        if (m_objDiamondLabel != null)
            m_objDiamondLabel.GetComponent<CashLabel>().CashUpdate(_bCount); 
    }

    public void UpdateEnchantLabel(bool _bCount)
    {
        if (m_objEnchantLabel != null)
            m_objEnchantLabel.GetComponent<CashLabel>().CashUpdate(_bCount); 	
    }

    public void UpdateSpecialEnchantLabel(bool _bCount)
    {
        if (m_objSpecialEnchantLabel != null)
            m_objSpecialEnchantLabel.GetComponent<CashLabel>().CashUpdate(_bCount); 	
    }

    /// <summary>
    /// A price equal to the balance succeeds: with 100 coins, SpendCoin(100) leaves 0 and returns
    /// true. With too few coins nothing is deducted, a new copy of the coin popup is added on each
    /// failed call, and the method returns false.
    /// </summary>
    public bool SpendCoin(int _nPrice)
    {
        if (GameCoin < _nPrice)
        {
            Debug.Log("Not enough coin!!!!!");
            if (m_objPopCoin != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopCoin);

            return false;
        }

        GameCoin = (int)MyUtils.ChangeINT(GameCoin - _nPrice);
        UpdateCoinLabel(true);

        return true;
    }

    /// <summary>
    /// Runs the same test and popup as SpendCoin but leaves the balance as it is.
    /// </summary>
    public bool CheckCoin(int _nPrice)
    {
        if (GameCoin < _nPrice)
        {
            Debug.Log("Not enough coin!!!!!");
            if (m_objPopCoin != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopCoin);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds _value without comparing it to the balance and returns the total read back after
    /// ChangeINT, so the caller gets the stored amount.
    /// </summary>
    public int EarnCoin(int _value)
    {
        GameCoin = (int)MyUtils.ChangeINT(GameCoin + _value);
        UpdateCoinLabel(true);
        return GameCoin;
    }

    /// <summary>
    /// Returns the card count left after taking one card, or -1 when CheckCard fails. For example,
    /// with BodyCard at 3, SpendCard(1) stores 2 and returns 2. A type outside 0 to 7 passes
    /// CheckCard, matches no branch and also returns -1, so -1 alone does not tell a missing card
    /// from an unknown type. No label is refreshed for cards.
    /// </summary>
    public int SpendCard(int _type)
    {
        int nCount = -1;
        
        if (CheckCard(_type) == false)
        {
            return -1;
        }

        if (_type == 0)
        {
            RandomCard = MyUtils.ChangeSHORT(RandomCard - 1);
            nCount = RandomCard;
        }
        else if (_type == 1)
        {
            BodyCard = MyUtils.ChangeSHORT(BodyCard - 1);
            nCount = BodyCard;
        }
        else if (_type == 2)
        {
            WingCard = MyUtils.ChangeSHORT(WingCard - 1);
            nCount = WingCard;
        }
        else if (_type == 3)
        {
            OptionCard = MyUtils.ChangeSHORT(OptionCard - 1);
            nCount = OptionCard;
        }
        else if (_type == 4)
        {
            RandomCardA = MyUtils.ChangeSHORT(RandomCardA - 1);
            nCount = RandomCardA;
        }
        else if (_type == 5)
        {
            BodyCardA = MyUtils.ChangeSHORT(BodyCardA - 1);
            nCount = BodyCardA;
        }
        else if (_type == 6)
        {
            WingCardA = MyUtils.ChangeSHORT(WingCardA - 1);
            nCount = WingCardA;
        }
        else if (_type == 7)
        {
            OptionCardA = MyUtils.ChangeSHORT(OptionCardA - 1);
            nCount = OptionCardA;
        }

        return nCount;
    }

    /// <summary>
    /// Returns false only for a type from 0 to 7 whose count is below 1. Any other type returns
    /// true.
    /// </summary>
    public bool CheckCard(int _type)
    {
        if (_type == 0)
        {
            if (RandomCard < 1)
            {
                return false;
            }
        }
        else if (_type == 1)
        {
            if (BodyCard < 1)
            {
                return false;
            }
        }
        else if (_type == 2)
        {
            if (WingCard < 1)
            {
                return false;
            }
        }
        else if (_type == 3)
        {
            if (OptionCard < 1)
            {
                return false;
            }
        }
        else if (_type == 4)
        {
            if (RandomCardA < 1)
            {
                return false;
            }
        }
        else if (_type == 5)
        {
            if (BodyCardA < 1)
            {
                return false;
            }
        }
        else if (_type == 6)
        {
            if (WingCardA < 1)
            {
                return false;
            }
        }
        else if (_type == 7)
        {
            if (OptionCardA < 1)
            {
                return false;
            }
        }

        
        return true;
    }

    /// <summary>
    /// Adds _value, which may be negative, to the card type and returns the new count; an unknown
    /// type changes nothing and returns -1.
    /// </summary>
    public int EarnCard(int _type, int _value)
    {
        int nCount = -1;

        if (_type == 0)
        {
            RandomCard = MyUtils.ChangeSHORT(RandomCard + _value);
            nCount = RandomCard;
        }
        else if (_type == 1)
        {
            BodyCard = MyUtils.ChangeSHORT(BodyCard + _value);
            nCount = BodyCard;
        }
        else if (_type == 2)
        {
            WingCard = MyUtils.ChangeSHORT(WingCard + _value);
            nCount = WingCard;
        }
        else if (_type == 3)
        {
            OptionCard = MyUtils.ChangeSHORT(OptionCard + _value);
            nCount = OptionCard;
        }
        else if (_type == 4)
        {
            RandomCardA = MyUtils.ChangeSHORT(RandomCardA + _value);
            nCount = RandomCardA;
        }
        else if (_type == 5)
        {
            BodyCardA = MyUtils.ChangeSHORT(BodyCardA + _value);
            nCount = BodyCardA;
        }
        else if (_type == 6)
        {
            WingCardA = MyUtils.ChangeSHORT(WingCardA + _value);
            nCount = WingCardA;
        }
        else if (_type == 7)
        {
            OptionCardA = MyUtils.ChangeSHORT(OptionCardA + _value);
            nCount = OptionCardA;
        }

        return nCount;
    }

    /// <summary>
    /// Returns -1 for a type outside 0 to 7, otherwise the current count for that type.
    /// </summary>
    public int GetCardCount(int _type)
    {
        int nCount = -1;

        if (_type == 0)
        {
            nCount = RandomCard;
        }
        else if (_type == 1)
        {
            nCount = BodyCard;
        }
        else if (_type == 2)
        {
            nCount = WingCard;
        }
        else if (_type == 3)
        {
            nCount = OptionCard;
        }
        else if (_type == 4)
        {
            nCount = RandomCardA;
        }
        else if (_type == 5)
        {
            nCount = BodyCardA;
        }
        else if (_type == 6)
        {
            nCount = WingCardA;
        }
        else if (_type == 7)
        {
            nCount = OptionCardA;
        }

        return nCount;
    }

    /// <summary>
    /// Builds the array in type-index order, so entry i is the count GetCardCount(i) would return,
    /// cast to ushort.
    /// </summary>
    public ushort[] GetAllCardCount()
    {
        ushort[] arrnAllCardCount = new ushort[8]{0,0,0,0,0,0,0,0};

        arrnAllCardCount[0] = (ushort)RandomCard; //0
        arrnAllCardCount[1] = (ushort)BodyCard; //1
        arrnAllCardCount[2] = (ushort)WingCard; //2
        arrnAllCardCount[3] = (ushort)OptionCard; //3
        arrnAllCardCount[4] = (ushort)RandomCardA; //4
        arrnAllCardCount[5] = (ushort)BodyCardA; //5
        arrnAllCardCount[6] = (ushort)WingCardA; //6
        arrnAllCardCount[7] = (ushort)OptionCardA; //7

        return arrnAllCardCount;
    }

    /// <summary>
    /// Works like SpendCoin for diamonds, passing the difference through ChangeSHORT and refreshing
    /// the diamond label with true.
    /// </summary>
    public bool SpendDiamond(int _nPrice)
    {
        if (GameDiamond < _nPrice)
        {
            Debug.Log("Not enough diamond!!!!!");
            if (m_objPopDiamond != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopDiamond);

            return false;
        }

        GameDiamond = MyUtils.ChangeSHORT(GameDiamond - _nPrice);
        UpdateDiamondLabel(true);

        return true;
    }

    /// <summary>
    /// Runs the same test and popup as SpendDiamond without deducting anything.
    /// </summary>
    public bool CheckDiamond(int _nPrice)
    {
        if (GameDiamond < _nPrice)
        {
            Debug.Log("Not enough diamond!!!!!");
            if (m_objPopDiamond != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopDiamond);

            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Adds _value with no balance check and returns the total read back after ChangeSHORT.
    /// </summary>
    public int EarnDiamond(int _value)
    {
        GameDiamond = MyUtils.ChangeSHORT(GameDiamond + _value);
        UpdateDiamondLabel(true);

        return GameDiamond;
    }

    /// <summary>
    /// Works like SpendCoin for enchant points: it compares against GameEnchant, uses
    /// m_objPopEnchant as the shortage popup and refreshes the enchant label.
    /// </summary>
    public bool SpendEnchant(int _nPrice)
    {
        if (GameEnchant < _nPrice)
        {
            Debug.Log("Not enough diamond!!!!!");
            if (m_objPopEnchant != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopEnchant);

            return false;
        }

        GameEnchant = MyUtils.ChangeSHORT(GameEnchant - _nPrice);
        UpdateEnchantLabel(true);

        return true;
    }

    /// <summary>
    /// Runs the same test and popup as SpendEnchant without deducting anything.
    /// </summary>
    public bool CheckEnchant(int _nPrice)
    {
        if (GameEnchant < _nPrice)
        {
            Debug.Log("Not enough diamond!!!!!");
            if (m_objPopEnchant != null)
                NGUITools.AddChild(m_objAnchorCenter, m_objPopEnchant);

            return false;
        }

        return true;
    }
   
    /// <summary>
    /// Adds _value with no balance check and returns the total read back after ChangeSHORT.
    /// </summary>
    public int EarnEnchant(int _value)
    {
        GameEnchant = MyUtils.ChangeSHORT(GameEnchant + _value);
        UpdateEnchantLabel(true);

        return GameEnchant;
    }

    /// <summary>
    /// Only acts on a shop already opened by ShowCashShop, and passes the update to the CashPopup
    /// found in its children.
    /// </summary>
    public void UpdateNoADButton()
    {
        if (m_objCashShop == null)
            return;

        Debug.LogError("CashManager:NoAD Button Update");

        CashPopup _cashPop = m_objCashShop.GetComponentInChildren<CashPopup>();

        if (_cashPop == null)
        {
            Debug.LogError("CashManager:_cashPop is null");
            return;
        }

        _cashPop.UpdateNoADButton();
    }

    /// <summary>
    /// Instantiates the shop prefab under m_objAnchorCenter only the first time, then reuses it.
    /// _amount goes to CashPopup.MovePanel and _index selects the MyUITab tab. When a StartManager
    /// instance exists, the object stored in EnchantPop is destroyed at once.
    /// </summary>
    public void ShowCashShop(float _amount, int _index = 0)
    {
        if (m_objCashShop == null && m_objPopCashShop != null)
        {
            m_objCashShop = NGUITools.AddChild(m_objAnchorCenter, m_objPopCashShop);
            Debug.Log(m_objPopCashShop);
        }

        CashPopup _cashPop = m_objCashShop.GetComponentInChildren<CashPopup>();
        MyUITab _uiTab = m_objCashShop.GetComponentInChildren<MyUITab>();

        if (_cashPop != null)
            _cashPop.MovePanel(_amount);

        if (_uiTab != null)
        {
            _uiTab.Select(_index);
        }

		if (StartManager.Instance != null)
        {
            if (m_objEnchantPop != null)
                DestroyImmediate(m_objEnchantPop);
        }
    }

    /// <summary>
    /// Applies only positive amounts; a zero or negative argument leaves that currency and its
    /// label untouched. For example, UpdateMoney(50, 0, -3) adds 50 coins and refreshes only the
    /// coin label.
    /// </summary>
    public void UpdateMoney(int _nCoin, int _nDia, int _nEnchant)
    {
        if (_nCoin > 0)
        {
            GameCoin = (int)MyUtils.ChangeINT(GameCoin + _nCoin);
            UpdateCoinLabel(true);
        }
        if (_nDia > 0)
        {
            GameDiamond = MyUtils.ChangeSHORT(GameDiamond + _nDia);
            UpdateDiamondLabel(true);
        }
        if (_nEnchant > 0)
        {
            GameEnchant = MyUtils.ChangeSHORT(GameEnchant + _nEnchant);
            UpdateEnchantLabel(true);
        }
    }
    /// <summary>
    /// Each Show*Shop wrapper sets CashPopup.isPurchasing to false and then opens the shop on a
    /// fixed tab: ticket 0, enchant 1, card 2, coin 3 and diamond 4.
    /// </summary>
    public void ShowTicketShop(float _amount)
    {
        Debug.LogError("ShowTicketShop");
        CashPopup.isPurchasing = false;
        ShowCashShop(_amount, 0);
    }

    /// <summary>
    /// Opens the shop on tab 3.
    /// </summary>
    public void ShowCoinShop(float _amount)
    {
        Debug.LogError("ShowCoinShop");
        CashPopup.isPurchasing = false;
        ShowCashShop(_amount, 3);
    }

    /// <summary>
    /// Opens the shop on tab 4.
    /// </summary>
    public void ShowDiamondShop(float _amount)
    {
        CashPopup.isPurchasing = false;
        Debug.LogError("ShowDiamondShop");
        ShowCashShop(_amount, 4);
    }

    /// <summary>
    /// Opens the shop on tab 1.
    /// </summary>
    public void ShowEnchantShop(float _amount)
    {
        CashPopup.isPurchasing = false;
        Debug.LogError("ShowEnchantShop");
        ShowCashShop(_amount, 1);
    }

    /// <summary>
    /// Opens the shop on tab 2.
    /// </summary>
    public void ShowCardShop(float _amount)
    {
        CashPopup.isPurchasing = false;
        Debug.LogError("ShowCashShop");
        ShowCashShop(_amount,2);
    }
}
