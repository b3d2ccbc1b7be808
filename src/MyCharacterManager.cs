/*
 * Keeps the selected character's level and experience, turns game scores into experience, and
 * animates the result screen's experience gauge and labels. A persistent singleton holds the
 * character array. ChangeCharacter switches to an owned character or opens a purchase popup whose
 * confirmation runs PurchaseWithDia. After a round, Update_Exp_Level adds the earned experience to
 * the character, then UpdateThisExp lets Update step the shown experience toward it each frame.
 * Each level crossed pauses the animation and runs LevelUp, which pays the level reward and shows
 * a popup, and SubmitLevelUp resumes it. Experience is capped so the level stops at 30, and
 * per-type ability values are cached statically by AbilityUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyCharacterManager : MonoBehaviour{
	public int m_nID;

	public MyCharacterInfo m_CharacterInfo;
	public MyCharacterInfo[] m_Characters;

	public UILabel m_uiLevelLabel;
	public UILabel m_uiNextLevelLabel;
	public UILabel m_uiExpLabel;

	public RecordInfo m_recordInfo = null;

	public ProfilePanel m_ProfilePanel;
	
	public MyPopupInfo m_PurchasePop;

	public UISlider			m_uiExpGage;
	
	/// <summary>
	/// Set by the first Awake; any later copy destroys its own GameObject.
	/// </summary>
	static MyCharacterManager instance = null;
	
	public GameObject m_objCenter;

	public GameObject m_objLevelUpPop;

    public LevelReward[] m_LevelReward;

    public UISprite m_uiMaxSprite;

	/// <summary>
	/// Cached ability values read through getAbilities. It holds two zero slots until AbilityUpdate
	/// swaps in the four-slot array from getAbility, and slot 3 is read as the experience bonus.
	/// </summary>
	static float[] g_dwAbility = new float[2];

	public static MyCharacterManager Instance
    {
        get { return instance; }
    }

	public int GetThisLevel()
	{
		return m_nThisLevel;
	}

	/// <summary>
	/// Zeros every equipment bonus and the level and experience state; m_dwGetRate, the labels and
	/// the character data are left as they are.
	/// </summary>
	public void ResetValue()
	{
		m_dwAddedPowerRate = 0;
		m_dwAddedLaserPowerRate = 0;
		m_dwAddedNitroDropRate = 0;
		m_dwAddedLaserDropRate = 0;
		m_dwAddedMagnetDropRate = 0;
		m_dwAddedBonusDropRate = 0;
		m_dwAddedExpAlphaRate = 0;
		m_nAddedAssassineCount = 0;
		
		m_nThisLevel = 0;
		m_nNextLevel = 0;
		m_nThisExp = 0;
		m_nNextExp = 0;
		m_nAddedExp = 0;
		m_dwGageValue = 0;
	}
	/// <summary>
	/// Builds four slots indexed by each ability's type; a slot with no ability, or all slots when
	/// _ability is null, stays 0. With level scaling on, a value of 0.1 at level 5 with increase
	/// 0.02 gives 0.1 + 5 * 0.02 = 0.2. It reads the singleton, so Awake must have run first.
	/// </summary>
	public static float[] getAbility()
	{
		float[] dwAbility = new float[4];

		AddedAbility[] ability;
		if(instance.m_Characters[instance.m_nID]._ability != null)
		{
			int nLength = 0;
			ability = instance.m_Characters[instance.m_nID]._ability;
			nLength = ability.Length;

			if(nLength > 0)
			{
				for(int i=0; i<nLength; i++)
				{
					if(instance.m_Characters[instance.m_nID]._bLevelAbility == true)
					{
						dwAbility[(int)ability[i]._type] 
							= (ability[i]._value + (instance.m_Characters[instance.m_nID]._level * instance.m_Characters[instance.m_nID]._dwIncreaseAbility));
					}
					else
					{
						dwAbility[(int)ability[i]._type] = ability[i]._value;
					}
				}
			}

		}

		return dwAbility;
	}

	public static void AbilityUpdate()
	{
		g_dwAbility = getAbility();
	}

	public static float[] getAbilities
    {
        get { return g_dwAbility; }
    }

	
    private void Awake()
    {
        // creates singleton
        //lets (do not destroy)
        if (instance != null && instance != this)
        {
            // A second copy removes its whole GameObject so the first instance stays the one
            // returned by Instance.
            Destroy(this.gameObject);

        }
        else
        {
            instance = this;
            
            if (m_recordInfo != null)
            {
            }
        }
        DontDestroyOnLoad(this.gameObject);
    }
	
	
	/// <summary>
	/// Levels are recomputed for all characters first; the current level then comes from
	/// ExpToLevel, which only counts upward from m_nThisLevel.
	/// </summary>
	public void CheckLevel()
	{
		CharacterUpdate();
		
		if(m_Characters != null && m_Characters.Length > m_nID)
		{
			m_CharacterInfo = m_Characters[m_nID];
			m_nThisLevel = ExpToLevel(m_Characters[m_nID]._exp);
			m_nThisExp = m_Characters[m_nID]._exp;
		}
	}
	
	/// <summary>
	/// Returns the highest stored _level among all characters, or 0 for an empty array; values are
	/// only as fresh as the last CharacterUpdate or Update_Exp_Level.
	/// </summary>
	public int GetMaxLevel()
	{
		int nLevel = 0;
		for(int i=0; i<m_Characters.Length; i++)
		{
			if(nLevel < m_Characters[i]._level)
			{
				nLevel = m_Characters[i]._level;
			}
		}
		return nLevel;
	}
	
	/// <summary>
	/// LevelCheck starts from 0, so each character's level depends only on its own experience.
	/// </summary>
	public void CharacterUpdate()
	{
		for(int i=0; i<m_Characters.Length; i++)
		{
			m_Characters[i]._level = LevelCheck(m_Characters[i]._exp);
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////////
	public void setLevelLabel(UILabel _label, UILabel _Next)
	{
		// Keeps the labels for later initExp and SubmitLevelUp calls; with no current character
		// they are stored but not filled.
		m_uiLevelLabel 		= _label;
		m_uiNextLevelLabel 	= _Next;
		
		
		if(m_CharacterInfo != null)
		{
			m_uiLevelLabel.text = m_CharacterInfo._level.ToString() ;
			
			if(m_uiNextLevelLabel != null)
			{
				m_uiNextLevelLabel.text = (m_nThisLevel + 1).ToString();
			}
		}
	}
	
    /// <summary>
    /// Index of the character awaiting purchase confirmation, with -1 meaning none; ChangeCharacter
    /// sets it before the popup opens and the purchase path resets it.
    /// </summary>
    int _purchaseId = -1;


	/// <summary>
	/// Confirm callback of the purchase popup: marks the pending character owned with 1 experience
	/// and deducts its price through SpendDiamond. It then waits for the BuyCharacter reply through
	/// PurchaseResult, or updates the profile at once when no LoginManager exists. ChangeCharacter
	/// must have set _purchaseId first.
	/// </summary>
	public void PurchaseWithDia(){
		if(!m_Characters[_purchaseId]._Purchase){
			m_Characters[_purchaseId]._Purchase = true;
			m_Characters[_purchaseId]._exp = 1;
		}

		CashManager.Instance.SpendDiamond(m_Characters[_purchaseId]._price);

        if (LoginManager.Instance != null)
        {
            LoginManager.Instance.BuyCharacter((ushort)_purchaseId, (ushort)_purchaseId, PurchaseResult);
        }
        else
        {
            m_ProfilePanel.ChangeCharacter(_purchaseId, false);
            _purchaseId = -1;
        }
	}    

    public void PurchaseResult()
    {
        m_ProfilePanel.ChangeCharacter(_purchaseId, false);
        _purchaseId = -1;
    }

    /// <summary>
    /// Returns true only when the character is already owned and becomes current, and the server is
    /// told only if the id differs from the current one. An unowned character instead records the
    /// pending id and, if CheckCoin or CheckDiamond approves the price for its pay type, opens the
    /// purchase popup; this path returns false.
    /// </summary>
    public bool ChangeCharacter(int _id)
    {
        if (m_Characters != null && m_Characters.Length > _id)
        {
            bool bChange = false;
            if (m_Characters[_id]._Purchase)
            {
                bChange = true;
                if (LoginManager.Instance != null && m_nID != _id)
                    LoginManager.Instance.ChangeCharacter((ushort)_id, null);
            }
            else if (m_Characters[_id]._payType == eStorePayType.Gold)
            {
                _purchaseId = _id;
                if (CashManager.Instance.CheckCoin(m_Characters[_id]._price))
                {
                    if (m_PurchasePop != null)
                        m_PurchasePop.SetInfo(m_objCenter, PurchaseWithDia, null);
                }
            }
            else
            {
                _purchaseId = _id;
                if (CashManager.Instance.CheckDiamond(m_Characters[_id]._price))
                {
                    if (m_PurchasePop != null)
                        m_PurchasePop.SetInfo(m_objCenter, PurchaseWithDia, null);
                }
            }

            // Switching refreshes level, experience display and the cached abilities for the new
            // character.
            if (bChange)
            {
                m_nID = _id;
                if (!m_Characters[_id]._Purchase)
                {
                    m_Characters[_id]._Purchase = true;
                }
                m_CharacterInfo = m_Characters[_id];

                m_nThisLevel = m_Characters[m_nID]._level;
                m_nThisExp = m_Characters[m_nID]._exp;
                initExp();

                AbilityUpdate();

                return true;
            }
        }

        return false;
    }
	// Use this for initialization
	void Start () 
	{
		initExp();
	}
	
	//////////////////////////////////////////////////////////////////
	
	public float m_dwGetRate = 0.001f;
	/// <summary>
	/// Equipment bonuses set through the Get... properties; in this class only the experience rate
	/// is read, by ScoreToExp and AddExpLabel.
	/// </summary>
	float m_dwAddedPowerRate = 0;
	float m_dwAddedLaserPowerRate = 0;
	float m_dwAddedNitroDropRate = 0;
	float m_dwAddedLaserDropRate = 0;
	float m_dwAddedMagnetDropRate = 0;
	float m_dwAddedBonusDropRate = 0;
	float m_dwAddedExpAlphaRate = 0;
	
	int m_nAddedAssassineCount = 0;
	
	/// <summary>
	/// Shown level and experience during the gauge animation; they can lag behind m_CharacterInfo,
	/// which holds the real totals.
	/// </summary>
	int m_nThisLevel 	= 0;
	int m_nNextLevel 	= 0;	
	int m_nThisExp 		= 0;
	int m_nNextExp 		= 0;
	int m_nAddedExp 	= 0;
	
	float m_dwGageValue = 0;
	
	/// <summary>
	/// Multiplier on IncreaseRate for the per-frame experience step in Update.
	/// </summary>
	public float m_dwExpUpdateTime = 0.05f;
	
	/// <summary>
	/// m_bExpUpdate runs the gauge animation; m_bExpPause halts it during a level-up until
	/// SubmitLevelUp.
	/// </summary>
	bool m_bExpUpdate = false;
	bool m_bExpPause = false;

	public bool GetUpdateState
	{
		get { return m_bExpUpdate; }
	}

	/// <summary>
	/// Total experience needed to reach a level: level 1 needs 0, level 2 needs 105, level 3 needs
	/// 280 and level 30 needs 31465.
	/// </summary>
	public int NeedExpCalc(int _level)
	{
		// 구간형. (30단계)
		return (int)(((_level / 2.0f)*(_level / 2.0f) - 0.25f) * 140.0f);
				
	}
	
	/// <summary>
	/// Experience is score * m_dwGetRate, raised by the equipment rate, the base ExpRate ability
	/// and ability slot 3 added together. A score of 50000 at 0.001 with bonuses summing to 0.2
	/// gives 50 + 10 = 60, truncated to int.
	/// </summary>
	public int ScoreToExp(int _score)
	{
		int nRetExp = 0;
		float dwBaseScore = ((float)_score * m_dwGetRate);
		// ability의 경험치 증가량 + 장착아이템 경험치 증가효과.

		nRetExp = (int)(dwBaseScore + (dwBaseScore * (m_dwAddedExpAlphaRate + DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.ExpRate) + getAbilities[3])));
		
		return nRetExp;
	}
	
	/// <summary>
	/// Chooses the bonus message by whether equipment and the character's ability add experience.
	/// Both give message 0, equipment only gives 1 and character only gives 2; level 30 or more
	/// gives 3 whatever the bonuses, and neither hides the label.
	/// </summary>
	public void AddExpLabel()
	{
		if(ResultManager.Instatnce != null && DataManager.Instance != null && ResultManager.Instatnce.m_uiAddExp != null)
		{
			Debug.LogWarning("Equip State : " + m_dwAddedExpAlphaRate + ", Character State : " + getAbilities[3]
                + ", Character Level : " + m_nThisLevel);
            if (m_dwAddedExpAlphaRate > 0 && getAbilities[3] * 100 > 0 && m_nThisLevel < 30)
			{
                Debug.LogWarning("ex 1) ----- Equiped Exp Item & Equiped Exp Character & Not Max Level");
                
                ResultManager.Instatnce.m_uiAddExp.gameObject.SetActive(true);
				ResultManager.Instatnce.m_uiAddExp.text = Localization.instance.Get(ResultManager.Instatnce.m_strAddExpMent[0]);
			}
            else if (m_dwAddedExpAlphaRate > 0 && getAbilities[3] * 100 <= 0 && m_nThisLevel < 30)
            {
                Debug.LogWarning("ex 2) ----- Equiped Exp Item & None Exp Character & Not Max Level");

                ResultManager.Instatnce.m_uiAddExp.gameObject.SetActive(true);
                ResultManager.Instatnce.m_uiAddExp.text = Localization.instance.Get(ResultManager.Instatnce.m_strAddExpMent[1]);
            }
            else if (m_dwAddedExpAlphaRate <= 0 && getAbilities[3] * 100 > 0 && m_nThisLevel < 30)
            {
                Debug.LogWarning("ex 3) ----- Noew Exp Item & Equiped Exp Character & Not Max Level");

                ResultManager.Instatnce.m_uiAddExp.gameObject.SetActive(true);
                ResultManager.Instatnce.m_uiAddExp.text = Localization.instance.Get(ResultManager.Instatnce.m_strAddExpMent[2]);
            }
            else if (m_nThisLevel >= 30)
            {
                Debug.LogWarning("ex 4) ----- Max Level");
                ResultManager.Instatnce.m_uiAddExp.gameObject.SetActive(true);
                ResultManager.Instatnce.m_uiAddExp.text = Localization.instance.Get(ResultManager.Instatnce.m_strAddExpMent[3]);
            }
			else
			{
                Debug.LogWarning("ex 5) ----- Noew Exp Item & None Exp Character & Not Max Level");
				ResultManager.Instatnce.m_uiAddExp.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Counts up from the current m_nThisLevel, so it can return a higher level than that but never
	/// a lower one.
	/// </summary>
	public int ExpToLevel(int _exp)
	{
		int nLevel = m_nThisLevel;
		
        while (_exp >= NeedExpCalc(nLevel + 1))
        {
            ++nLevel;
        }
        return nLevel;
	}
	/// <summary>
	/// Starts at 0, so any experience of 0 or more gives at least level 1 because NeedExpCalc(1) is
	/// 0; 300 experience gives level 3 because 280 &lt;= 300 &lt; 525.
	/// </summary>
	public int LevelCheck(int _exp)
	{
		int nLevel = 0;
		
		while(_exp >= NeedExpCalc(nLevel + 1))
		{
			++nLevel;
		}

		return nLevel;
	}
	
	/// <summary>
	/// Experience earned inside the current level; ConvertNextExp is the width of that level, taken
	/// from m_nNextExp.
	/// </summary>
	public int ConvertThisExp()
	{
		return m_nThisExp - NeedExpCalc(m_nThisLevel);
	}
	
	public int ConvertNextExp()
	{
		return (m_nNextExp - NeedExpCalc(m_nThisLevel));
	}
	
	/// <summary>
	/// Fraction of the current level filled: at level 2 with 200 experience and the next level at
	/// 280, (200 - 105) / (280 - 105) is about 0.54.
	/// </summary>
	public float ExpToGage()
	{
		return ((float)ConvertThisExp() / (float)ConvertNextExp());
	}
	
	/// <summary>
	/// One hundredth of the current level's width, but at least 1; going from level 2 to 3 gives
	/// (280 - 105) * 0.01 = 1.75.
	/// </summary>
	public float IncreaseRate()
	{
		float tmpRate = (NeedExpCalc(m_nNextLevel) - NeedExpCalc(m_nThisLevel))*0.01f;
		if(tmpRate <= 1) tmpRate = 1;

		return tmpRate;
	}
	
	/// <summary>
	/// Syncs shown level and experience to the current character and redraws the labels, gauge and
	/// max sprite. AddExpLabel runs before m_nThisLevel is reassigned, so it sees the level left
	/// from the previous state. At level 30 or more the labels read 29 and 30 with a full gauge,
	/// and the method ends by refreshing the cached abilities.
	/// </summary>
	public void initExp()
	{
		if (m_CharacterInfo == null)
		{
			Debug.LogError("Character is not found.");
			return;
		}
		AddExpLabel();
		
		m_nThisLevel = m_CharacterInfo._level;
		m_nNextLevel = m_nThisLevel + 1;
		
		m_nThisExp = m_CharacterInfo._exp;
		m_nNextExp = NeedExpCalc(m_nNextLevel);

        if (m_nThisLevel >= 30)
        {
            if (m_uiLevelLabel != null)
            {
                m_uiLevelLabel.text = "29";
            }

            if (m_uiNextLevelLabel != null)
            {
                m_uiNextLevelLabel.text = "30";
            }

            if (m_uiExpLabel != null)
            {
                m_uiExpLabel.text = string.Empty;
            }

            if (m_uiMaxSprite != null)
            {
                m_uiMaxSprite.gameObject.SetActive(true);
            }

            if (m_uiExpGage != null)
            {
                Debug.LogWarning("Init Gage 30 Level");
                m_uiExpGage.sliderValue = 1.0f;
            }
        }
        else
        {
		    if(m_uiLevelLabel != null)
		    {
			    m_uiLevelLabel.text = m_nThisLevel.ToString() ;
		    }
		    
		    if(m_uiNextLevelLabel != null)
		    {
			    m_uiNextLevelLabel.text = m_nNextLevel.ToString();
		    }
		    
		    if(m_uiExpLabel != null)
		    {
			    m_uiExpLabel.text = (ConvertThisExp()).ToString() + " / " + (ConvertNextExp()).ToString();
		    }

            if (m_uiMaxSprite != null)
            {
                m_uiMaxSprite.gameObject.SetActive(false);
            }
		    
		    if(m_uiExpGage != null)
		    {
                Debug.LogWarning("aaaa : " + ExpToGage() );
			    m_uiExpGage.sliderValue = ExpToGage();
		    }
        }

		if(ResultManager.Instatnce  != null && ResultManager.Instatnce.m_uiAlphaRateLabel != null)
		{
			// The alpha rate label shows the character level as a percent.
			ResultManager.Instatnce.m_uiAlphaRateLabel.text = m_CharacterInfo._level.ToString() + "%";
		}
		AbilityUpdate();
	}
	
	/// <summary>
	/// Records the old level and experience as the animation start, then adds the score's
	/// experience to the character. The total is capped at NeedExpCalc(30) + 1 = 31466, which still
	/// maps to level 30 since level 31 would need 33600. Call this before UpdateThisExp.
	/// </summary>
	public void Update_Exp_Level(int _score)
	{
		if (m_CharacterInfo == null)
		{
			Debug.LogError("Character is not found.");
			return;
		}
		
		m_nThisLevel = m_CharacterInfo._level;
		m_nNextLevel = m_nThisLevel + 1;
		
		m_nThisExp = m_CharacterInfo._exp;
		m_nNextExp = NeedExpCalc(m_nNextLevel);
		
		m_nAddedExp = ScoreToExp(_score);
		m_CharacterInfo._exp += m_nAddedExp;

        if (m_CharacterInfo._exp >= NeedExpCalc(30) + 1)
        {
            m_CharacterInfo._exp = NeedExpCalc(30) + 1;
        }

		m_CharacterInfo._level = ExpToLevel(m_CharacterInfo._exp);
	}

	/// <summary>
	/// Advances the shown level by one, pays that level's reward, then adds the level-up popup
	/// under _target with the same reward index, level minus 2; m_bExpPause stays true until
	/// SubmitLevelUp.
	/// </summary>
	public IEnumerator LevelUp(GameObject _target)
	{
		m_bExpPause = true;
		m_nThisLevel++;
		m_nNextLevel = m_nThisLevel + 1;
		
		m_nNextExp = NeedExpCalc(m_nNextLevel);
		yield return StartCoroutine(GetLevelReward(m_nThisLevel));

		if(m_objLevelUpPop != null)
		{
			GameObject _objTmp = NGUITools.AddChild(_target , m_objLevelUpPop);
			_objTmp.GetComponent<PopLevelUp>().ShowReward(m_nThisLevel - 2);
		}
	}

	/// <summary>
	/// The reward row is level - 2, clamped to the last row, so level 2 uses row 0. Within a row
	/// each type keeps its last matching value rather than a sum, and all three amounts go to
	/// UpdateMoney in one call; without a reward table nothing is paid.
	/// </summary>
	public IEnumerator GetLevelReward(int level)
	{
		int _coin = 0;
		int _diamond = 0;
		int _enchant = 0;
		int _index = level - 2;

        if (m_LevelReward != null)
        {
            if (_index > m_LevelReward.Length - 1)
                _index = m_LevelReward.Length - 1;

            for (int i = 0; i < m_LevelReward[_index]._rewards.Length; ++i)
            {
                if (m_LevelReward[_index]._rewards[i]._type == RewardType.Coin)
                {
                    _coin = m_LevelReward[_index]._rewards[i]._value;
                }
                else if (m_LevelReward[_index]._rewards[i]._type == RewardType.Diamond)
                {
                    _diamond = m_LevelReward[_index]._rewards[i]._value;
                }
                else if (m_LevelReward[_index]._rewards[i]._type == RewardType.Enchant)
                {
                    _enchant = m_LevelReward[_index]._rewards[i]._value;
                }
            }

            CashManager.Instance.UpdateMoney(_coin, _diamond, _enchant);
        }
        
		yield return null;
	}
	
	/// <summary>
	/// Clears the pause so Update resumes; the gauge restarts at 0 for the new level, or stays full
	/// at 30 or more.
	/// </summary>
	public void SubmitLevelUp()
	{
		if(m_nThisLevel >= 30 )
		{
			m_dwGageValue = 1.0f;
			if(m_uiLevelLabel != null)
			{
				m_uiLevelLabel.text = "29";
			}
			if(m_uiNextLevelLabel != null)
			{
				m_uiNextLevelLabel.text = "30";
			}
		}
		else
		{
			m_dwGageValue = 0;
			if(m_uiLevelLabel != null)
			{
				m_uiLevelLabel.text = m_nThisLevel.ToString() ;
			}
			if(m_uiNextLevelLabel != null)
			{
				m_uiNextLevelLabel.text = m_nNextLevel.ToString();
			}
		}
		
		m_bExpPause = false;
	}
	
	/// <summary>
	/// Starts the gauge animation; Update_Exp_Level should have set the target experience first.
	/// </summary>
	public void UpdateThisExp()
	{
		m_bExpUpdate = true;
	}

	public float GetAddedPowerRate
	{
		get { return m_dwAddedPowerRate; }
		set { m_dwAddedPowerRate = value; }
	}
	public float GetAddedLaserPowerRate
	{
		get { return m_dwAddedLaserPowerRate; }
		set { m_dwAddedLaserPowerRate = value; }
	}
	
	

	public float GetAddedNitroDropRate
	{
		get { return m_dwAddedNitroDropRate; }
		set { m_dwAddedNitroDropRate = value; }
	}
	public float GetAddedLaserDropRate
	{
		get { return m_dwAddedLaserDropRate; }
		set { m_dwAddedLaserDropRate = value; }
	}
	public float GetAddedMagnetDropRate
	{
		get { return m_dwAddedMagnetDropRate; }
		set { m_dwAddedMagnetDropRate = value; }
	}
	public float GetAddedBonusDropRate
	{
		get { return m_dwAddedBonusDropRate; }
		set { m_dwAddedBonusDropRate = value; }
	}
	public int GetAddedAssassineCount
	{
		get { return m_nAddedAssassineCount; }
		set { m_nAddedAssassineCount = value; }
	}
	public float GetAddedExpAlphaRate
	{
		get { return m_dwAddedExpAlphaRate; }
		set { m_dwAddedExpAlphaRate = value; }
	}

	/// <summary>
	/// Steps the shown experience each frame by IncreaseRate() * m_dwExpUpdateTime truncated to
	/// int, and never past the character's real total.
	/// </summary>
	void Update()
	{
		if(m_bExpUpdate && !m_bExpPause)
		{	
			m_nThisExp += (int)(IncreaseRate() * m_dwExpUpdateTime);
			
			if(m_nThisExp >= m_CharacterInfo._exp)
			{
				m_nThisExp = m_CharacterInfo._exp;
			}
			m_dwGageValue = ExpToGage();
			
			// Crossing the next threshold pauses and hands off to LevelUp; with no m_objCenter no
			// coroutine starts and the pause holds until SubmitLevelUp.
			if(m_nThisExp >= NeedExpCalc(m_nNextLevel))
			{
				m_bExpPause = true;
				if(m_uiExpLabel != null)
				{
					m_uiExpLabel.text = (ConvertNextExp()).ToString() + " / " + (ConvertNextExp()).ToString();
				}
				if(m_objCenter != null)
				{
					StartCoroutine(LevelUp(m_objCenter));
				}
				return;
			}
			else if(m_nThisExp >= m_CharacterInfo._exp)
			{
				m_bExpUpdate = false;
				initExp();
			}
		
			// Below level 30 the labels and gauge follow the animated value; at 30 or more they
			// are left as initExp or SubmitLevelUp drew them.
			if(m_nThisLevel < 30)
			{
				if(m_uiExpLabel != null)
				{
					m_uiExpLabel.text = (ConvertThisExp()).ToString() + " / " + (ConvertNextExp()).ToString();
				}
				if(m_uiExpGage != null)
				{
					m_uiExpGage.sliderValue = m_dwGageValue;
				}
			}
		}
	}

	void OnDestroy()
	{
		// Drops the popup parent reference when the manager is destroyed.
		m_objCenter = null;
	}
}
