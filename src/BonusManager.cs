/*
 * Keeps a count of bonus boxes, saves it to a file under the persistent data path, and turns a box
 * into a weighted random reward. Only the first BonusManager to run Awake stays as the shared
 * instance. The count is a static field, so the static save and load methods work with or without
 * it. AddBonus and SpendBonus change the count, refresh the label or button, and rewrite the file.
 * A reward is drawn with SetBonusReward, which may also set a coin amount in the chosen entry, and
 * is then granted with GetBonusReward using the same index, which credits CashManager or
 * ItemManager and reports the new totals through LoginManager when it is present.
 */
using UnityEngine;
using System;
using System.Text;

public class BonusManager : MonoBehaviour 
{
	/// <summary>
	/// Set by the first object to run Awake and cleared in OnDestroy; until then Instance returns
	/// null.
	/// </summary>
	private static BonusManager instance;
	public static BonusManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// The box count shared by every caller. It is static, so it outlives a destroyed manager and
	/// can be loaded before any scene object exists.
	/// </summary>
	public static int g_nBonusBox;

	public Bonus[] m_Bonus;
	/// <summary>
	/// Only the first entry is read, as a percent chance. With the default 30, about 30% of coin
	/// draws give a low amount.
	/// </summary>
	public float[] m_dwRandomCoinRate = new float[] { 30, 60, 100 };

	public UnityEngine.GameObject m_objBonusBox;
	public UILabel m_uiBonusCount;

	public UnityEngine.GameObject m_objPopParent;
	public UnityEngine.GameObject m_objBonusPopup;		
	private UnityEngine.GameObject popup;

	public string m_strSaveData = "BonusInfo.calvotor";
	/// <summary>
	/// Used by the static save and load methods. Awake replaces it with m_strSaveData, so any call
	/// made before Awake uses this default name.
	/// </summary>
	private static string g_strFileName = "BonusInfo.calvotor";

	/// <summary>
	/// The setter passes the value through MyUtils.ChangeSHORT, as every other write to the count
	/// here does, but it does not save the file.
	/// </summary>
	public static int BonusCount { get { return g_nBonusBox; } set { g_nBonusBox = MyUtils.ChangeSHORT(value); } }

	/// <summary>
	/// BonusCount SaveToFile.
	/// </summary>
	public static void SaveBonusInfo()
	{
		string strPath = Application.persistentDataPath + "/" + g_strFileName; 
		
		System.IO.StreamWriter sw;
		// Opening the writer this way replaces the file, so the file always holds a single line.
		sw = new System.IO.StreamWriter(strPath);
		
		byte[] bytes;
		string strRawData;
		string strEncodedData = string.Empty;
		
		// The line holds a key, a colon and the count, UTF-8 encoded and then Base64 encoded.
		// LoadBonusInfo splits on that colon.
		strEncodedData = "BonusInfo" + ":" + g_nBonusBox.ToString();
		bytes = System.Text.Encoding.UTF8.GetBytes( strEncodedData );
		strRawData = System.Convert.ToBase64String( bytes );
		sw.WriteLine( strRawData );
		strEncodedData = null;
		strRawData = null;
		bytes = null;
		
		sw.Flush();
		sw.Close();
		
		Debug.Log( strPath + " : Saved." );
	}

	/// <summary>
	/// BonusCount LoadFromFile.
	/// </summary>
	public static bool LoadBonusInfo()
	{
		string strPath = Application.persistentDataPath + "/" + g_strFileName;
		
		// A missing file returns false and leaves the current count as it is.
		if( System.IO.File.Exists( strPath ) == false ) 
		{
			Debug.Log( strPath + " : File is not found." );
			return false;
		}
		
		string strRawData = string.Empty;
		System.IO.StreamReader sr = new System.IO.StreamReader( strPath );
		byte[] bytes;
		string strDecodedData;
		String[] result;

		// Every line is decoded and the last matching "BonusInfo" line wins. A line that is not
		// Base64, or that has no ':', throws; the reader is closed all the same.
		try
		{
		while( sr.EndOfStream == false )
		{
			strRawData = sr.ReadLine();
			bytes = Convert.FromBase64String( strRawData );
			strDecodedData = System.Text.Encoding.UTF8.GetString( bytes ); 
			result = strDecodedData.Split(':');
			
			if(result[0].Equals("BonusInfo"))
				g_nBonusBox = int.Parse( result[1] );

		}
		}
		finally
		{
			sr.Close();
		}
		
		Debug.Log( strPath + " : Loaded." );
		return true;
	}


	void Awake()
	{
		// A second manager destroys its whole GameObject and never changes the instance or the
		// file name.
		if( instance != null && instance != this )
		{
			Destroy( this.gameObject );
			return;
		}
		else
		{
			instance = this;
			g_strFileName = m_strSaveData;
		}
	}
	// Use this for initialization
	void Start () 
	{
		if(m_objBonusBox != null)
		{
			// The button starts disabled. ButtonCheck is the method that enables it once the count
			// is positive.
			m_objBonusBox.GetComponent<UIButton>().isEnabled = false;
		}

		LabelUpdate();
	}

	public bool isShowPopup()
	{
		// Destroyed Unity objects compare equal to null, so this turns false once the spawned
		// popup has been destroyed.
		if(popup != null) return true;
		else return false;
	}

	/// <summary>
	/// Skips ButtonCheck, so the box button keeps its current state, but the label is refreshed and
	/// the file is still saved.
	/// </summary>
	public void AddBonusLabel(int _count)
	{
		AddBonus(_count, false);
		LabelUpdate();
	}

	/// <summary>
	/// A positive count enables the box button and plays its scale tween. Zero or less disables the
	/// button and resets the tween. The object must have both UIButton and TweenScale.
	/// </summary>
	public void ButtonCheck()
	{
		if(g_nBonusBox > 0)
		{
			if(m_objBonusBox != null)
			{
				m_objBonusBox.GetComponent<UIButton>().isEnabled = true;
				m_objBonusBox.GetComponent<TweenScale>().enabled = true;
				m_objBonusBox.GetComponent<TweenScale>().Play(true);
			}
		}
		else
		{
			if(m_objBonusBox != null)
			{
				m_objBonusBox.GetComponent<UIButton>().isEnabled = false;
				m_objBonusBox.GetComponent<TweenScale>().Reset();
				m_objBonusBox.GetComponent<TweenScale>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// With _bCheck true the button and label are also refreshed. The new count is saved and
	/// returned either way.
	/// </summary>
	public int AddBonus(int _count, bool _bCheck)
	{
		g_nBonusBox = MyUtils.ChangeSHORT(g_nBonusBox + _count);
		
		if(_bCheck == true)
		{
			ButtonCheck();
			LabelUpdate();
		}

		SaveBonusInfo();
		
		return g_nBonusBox;
	}
	
	/// <summary>
	/// Returns false and changes nothing when no boxes are left. Otherwise it removes one box,
	/// refreshes the label and saves.
	/// </summary>
	public bool SpendBonus()
	{
		if(g_nBonusBox > 0)
		{
			g_nBonusBox = MyUtils.ChangeSHORT(g_nBonusBox - 1);
			LabelUpdate();
			SaveBonusInfo();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// The label tween plays only while the count is positive. At zero it is reset and disabled so
	/// the label stays still.
	/// </summary>
	public void LabelUpdate()
	{
		if(m_uiBonusCount != null)
		{
			m_uiBonusCount.text = g_nBonusBox.ToString();
			UITweener _scaleTween = m_uiBonusCount.GetComponent<UITweener>();
			if(_scaleTween != null)
			{
				if(g_nBonusBox > 0)
				{
					_scaleTween.Play(true);
				}
				else
				{
					_scaleTween.Reset();
					_scaleTween.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing when the count is zero or less. A parent set in the inspector receives the
	/// popup as an NGUI child; without one, the popup is created at the scene root.
	/// </summary>
	public void ShowPopup()
	{
		if(BonusCount > 0)
		{
			if(m_objBonusPopup != null)
			{
				if(m_objPopParent != null)
				{
					popup = NGUITools.AddChild(m_objPopParent, m_objBonusPopup);
				}
				else
				{
					popup = Instantiate(m_objBonusPopup) as GameObject;
				}
			}
			
			if(g_nBonusBox <= 0)
			{
				if(m_objBonusBox != null)
				{
					m_objBonusBox.GetComponent<UIButton>().isEnabled = false;
					m_objBonusBox.GetComponent<TweenScale>().Reset();
					m_objBonusBox.GetComponent<TweenScale>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns an index into m_Bonus. Entries from 1 up take part in the draw; entry 0 is used only
	/// when no range matches.
	/// </summary>
	public int SetBonusReward()
	{
		int _Bonus = 0;
		float _total = 0;
		// The float overload can return both 0 and 100. A roll of exactly 0 falls in no range, so
		// entry 0 is chosen.
		float _random = UnityEngine.Random.Range (0.0f, 100.0f);
		float _itemRate = 0;
		
		// Each rate is a relative weight. For example, rates 1, 1 and 2 give a total of 4 and
		// shares of 25%, 25% and 50%.
		for (int i = 1; i < m_Bonus.Length; i++)
		{
			_total += m_Bonus[i]._rate;
		}
		
		for (int i = 1; i < m_Bonus.Length; i++)
		{
			// An entry with zero or negative weight is skipped, and the running start of the
			// ranges does not move.
			if(m_Bonus[i]._rate / _total <= 0)
			{
				Debug.Log("Error!");
				continue;
			}
			
			// Each entry covers the range from its start, not included, to its end, included. With
			// shares of 25, 25 and 50, a roll of 60 misses (0,25] and (25,50], then hits (50,100],
			// so entry 3 is chosen.
			if(_random > _itemRate && _random <= _itemRate + m_Bonus[i]._rate / _total * 100)
			{
				Debug.Log ("Random : " + _random + ", Item Range : " + _itemRate + " ~ " + (_itemRate + m_Bonus[i]._rate / _total * 100));
				Debug.Log("Item Create " + i + " !!! , Rate : " + m_Bonus[i]._rate / _total * 100);
				_Bonus = i;
				break;
			}
			else
			{
				_itemRate += m_Bonus[i]._rate / _total * 100;
			}
		}

		// The coin amount is written into the shared entry itself, so GetBonusReward must be
		// called with this same index to pay it.
		if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Coin)
		{
			float _RandCoinrate = UnityEngine.Random.Range (0.0f, 1.0f);
			if(_RandCoinrate <= m_dwRandomCoinRate[0] / 100)
			{
				// The int overload leaves out its upper bound, so this gives 100 to 400 in steps
				// of 100.
				m_Bonus[_Bonus]._Reward._value = UnityEngine.Random.Range (1, 5) * 100;
			}
			else
			{
				// Gives 600 to 900 in steps of 100.
				m_Bonus[_Bonus]._Reward._value = UnityEngine.Random.Range (6, 10) * 100;
			}
			Debug.Log ("Coin Reward : " + m_Bonus[_Bonus]._Reward._value);
		}

		return _Bonus;
	}	

	/// <summary>
	/// Grants the entry's reward and returns that entry. It pays whatever amount is stored there,
	/// so for coins SetBonusReward has to run first.
	/// </summary>
	public Bonus GetBonusReward(int _Bonus)
	{
		// This depends on the enum order: every type listed before NormalRandomCard is a currency
		// or an item, and the card types come after it.
		if(m_Bonus[_Bonus]._Reward._type < eBonusRewardType.NormalRandomCard)
		{
			if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Coin)
			{
				CashManager.Instance.EarnCoin(m_Bonus[_Bonus]._Reward._value);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Diamond)
			{
				CashManager.Instance.EarnDiamond(m_Bonus[_Bonus]._Reward._value);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Enchant)
			{
				CashManager.Instance.EarnEnchant(m_Bonus[_Bonus]._Reward._value);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Coin2x)
			{
				ItemManager.Instance.GiveItem(eItemType.CoinDouble);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Score2x)
			{
				ItemManager.Instance.GiveItem(eItemType.ScoreDouble);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Item2x)
			{
				ItemManager.Instance.GiveItem(eItemType.ItemDouble);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Total2x)
			{
				ItemManager.Instance.GiveItem(eItemType.ExpDouble);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Nitro3000)
			{
				ItemManager.Instance.GiveItem(eItemType.Nitro_3000);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Nitro5000)
			{
				ItemManager.Instance.GiveItem(eItemType.Nitro_5000);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Nitro10000)
			{
				ItemManager.Instance.GiveItem(eItemType.Nitro_10000);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.PowerShot)
			{
				ItemManager.Instance.GiveItem(eItemType.SpecialSkill);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Assassine)
			{
				ItemManager.Instance.GiveItem(eItemType.Assassine);
			}
			else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.Assassine2x)
			{
				ItemManager.Instance.GiveItem(eItemType.Assassine_Double);
			}
			
			// The server report is skipped when LoginManager is missing, and the mission callback
			// is then never passed, so the daily count does not advance. The card branches below
			// apply the same check.
			if(LoginManager.Instance != null)
			{
				// Sends the values of the first five items. If there are fewer items, the
				// remaining slots stay zero.
				ushort[] _itemList = new ushort[5];
				for(int i = 0 ; i<_itemList.Length ; ++i)
				{
					if(i < ItemManager.Instance.items.Length)
					{
						_itemList[i] = (ushort)ItemManager.Instance.items[i].value;
					}
				}
				ushort _setRubyCount = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond));
				uint _setCoinCount = LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin));
				ushort _setEnchantCount = MyUtils.ChangeSHORT(CashManager.GameEnchant);
				
				LoginManager.Instance.SaveDiceReward(MyUtils.ChangeSHORT(BonusCount), _itemList, _setRubyCount, _setCoinCount, _setEnchantCount, SaveBonusMissionCount);
			}
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.NormalRandomCard)
		{
			// Each card type passes its own card index, 0 to 7, together with the matching
			// CashManager card total.
			CashManager.Instance.EarnCard(0, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 0, MyUtils.ChangeSHORT(CashManager.RandomCard), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.NormalBodyCard)
		{
			CashManager.Instance.EarnCard(1, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 1, MyUtils.ChangeSHORT(CashManager.BodyCard), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.NormalWingsCard)
		{
			CashManager.Instance.EarnCard(2, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 2, MyUtils.ChangeSHORT(CashManager.WingCard), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.NormalOptionCard)
		{
			CashManager.Instance.EarnCard(3, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 3, MyUtils.ChangeSHORT(CashManager.OptionCard), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.AdvanceRandomCard)
		{
			CashManager.Instance.EarnCard(4, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 4, MyUtils.ChangeSHORT(CashManager.RandomCardA), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.AdvanceBodyCard)
		{
			CashManager.Instance.EarnCard(5, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 5, MyUtils.ChangeSHORT(CashManager.BodyCardA), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.AdvanceWingsCard)
		{
			CashManager.Instance.EarnCard(6, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 6, MyUtils.ChangeSHORT(CashManager.WingCardA), SaveBonusMissionCount);
		}
		else if(m_Bonus[_Bonus]._Reward._type == eBonusRewardType.AdvanceOptionCard)
		{
			CashManager.Instance.EarnCard(7, m_Bonus[_Bonus]._Reward._value);
			if(LoginManager.Instance != null)
				LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusCount), 7, MyUtils.ChangeSHORT(CashManager.OptionCardA), SaveBonusMissionCount);
		}
		
		return m_Bonus[_Bonus];
	}

	/// <summary>
	/// Passed as the completion callback of each server report. It counts one daily dice use and
	/// sends the new count with no callback.
	/// </summary>
	void SaveBonusMissionCount()
	{
		if(MissionManager.Instance != null && MissionManager.Instance._DailyManager != null)
		{
			MissionManager.Instance._DailyManager.Dice++;
			LoginManager.Instance.DailyDiceCount(MyUtils.ChangeSHORT(MissionManager.Instance._DailyManager.Dice), null);
		}
	}
	
	/// <summary>
	/// This clears the static reference only when it points to this object. A duplicate destroyed
	/// in Awake leaves the surviving instance in place.
	/// </summary>
	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}
}

/// <summary>
/// Serializable so that the m_Bonus array can be edited in the Unity inspector. _rate is a relative
/// weight used by SetBonusReward.
/// </summary>
[System.Serializable]
public class Bonus
{
	public string _SpriteName;
	public BonusReward _Reward;
	public float _rate;
}
