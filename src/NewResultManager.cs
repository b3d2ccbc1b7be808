/*
 * Runs the end-of-stage result screen: it shows score, gold and heart bonus, draws a random reward
 * from a weighted table, grants it, reports the new totals through LoginManager.ShmupGameEnd, and
 * then updates an ad counter in PlayerPrefs. Start launches the Result coroutine. Result runs Init
 * once, waits for the intro tweens and the revival-sprite bonuses, and then waits in
 * CheckRandomItem until ShowRandItem is called. CheckRandomItem runs SaveResult first, so the
 * reward is granted and sent before it is shown. Reward choices come from a static pre-drawn index
 * sequence shared by every instance, and special parts use a second static sequence of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewResultManager : MonoBehaviour
{
    /// <summary>
    /// Indices into the current table's RandomRewards, filled by SelectRandomItem with MaxRate
    /// draws. Init reads the entry at _selectIndex, and CheckRandomItem advances the index once the
    /// reward has been revealed.
    /// </summary>
    public static int[] rndValue = null; 
    public static int _selectIndex;
    /// <summary>
    /// Encodes which of the four tables filled rndValue (see Init). It starts at -1, which matches
    /// no key, so the first Init always draws.
    /// </summary>
    protected static int _rndTableKey = -1;

    /// <summary>
    /// Pre-drawn sequence of special-flag values for SpecialParts rewards. Each SpecialParts roll
    /// consumes one entry through _partsRewardIndex, and the sequence is redrawn when it is used up
    /// or when _partsChangeRate changes.
    /// </summary>
    public static int[] PartsReward;
    public static int _partsRewardIndex;
    /// <summary>
    /// Stage shift the parts sequence was drawn with. A different stage shift forces a redraw in
    /// setDetailValue.
    /// </summary>
    public static int _partsChangeRate;

    public UIButton _ButtonOK;
    public UIButton _ButtonRandItem;
    public UISprite _LevelSprite;
    public UISprite _RewardSprite;
    public UISprite _RandomSprite;
    public UISprite _HeartSprite;
    public UILabel _MapNameLabel;
    public UILabel _GoldLabel;
    public UILabel _HeartLabel;
    public UILabel _ScoreLabel;
    public UILabel _DefaultRewardLabel;
    public UILabel _RewardCountLabel;
    public UILabel _RewardResultLabel;
    public UILabel _RandomCountLabel;
    public UILabel _RandomResultLabel;
    public MySpriteAnimation _RandomBlink;
    public AudioClip GoldSound;

    public GameObject _objHighScore;
    public GameObject _objReadyEffect;
    public GameObject _objRandItem;

    /// <summary>
    /// Weights handed to MyUtils.SelectRandomNumber for special parts. setDetailValue edits these
    /// entries in place, moving weight between the first and last entry depending on the stage.
    /// </summary>
    public List<int> SpecialPartsRate;

    /// <summary>
    /// The first pair of tables serves stages below 28 and the second pair serves stage 28 and up.
    /// In each pair, the mid-boss table is used for the Normal stage type and the final table for
    /// any other stage type.
    /// </summary>
    public RandomRewardInfo MidBossReward = new RandomRewardInfo();
    public RandomRewardInfo FinalBossReward = new RandomRewardInfo();
    public RandomRewardInfo MidBossReward2 = new RandomRewardInfo();
    public RandomRewardInfo FinalBossReward2 = new RandomRewardInfo();

    /// <summary>
    /// Formatted with the star level from the map info; with {0:00}, a level of 3 gives
    /// Tan_stars_03.
    /// </summary>
    public string _strLevelFormat = "Tan_stars_{0:00}";

    /// <summary>
    /// Makes Init run at most once per instance.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Set by Init and cleared by ShowRandItem; drives the random-item button's enabled state and
    /// whether Result waits on CheckRandomItem.
    /// </summary>
    private bool isRandomItem = false;
    /// <summary>
    /// Set by ShowRandItem; CheckRandomItem waits until it is true.
    /// </summary>
    private bool isShowRandItem = false;

    /// <summary>
    /// The entry drawn from the table for this result. It is an element of the serialized table, so
    /// setDetailValue overwrites its DetailValue for every later use of that entry.
    /// </summary>
    private ResultRewardInfo _RewardInfo = null;
    private NewGameManager.StageInfo _stageInfo = null;

    /// <summary>
    /// Selects which branch of setDetailValue, SaveResult and the label code applies to a reward.
    /// </summary>
    public enum eResultReward
    {
        Gold,
        Ruby,
        Enchant,
        Dice,
        NormalCard,
        AdvanceCard,
        SpecialParts,
        LegendCard,
    }

    /// <summary>
    /// Running total of heart bonus gold, one GetHeartBonus per visible revival sprite, added to
    /// the gold sent in SaveResult.
    /// </summary>
    private int nHeartBonus;
    /// <summary>
    /// Enchant count taken from the map info in Init; shown as the default reward and added to the
    /// enchant total in SaveResult.
    /// </summary>
    private int nEnchantCount;
    private bool isHighScore = false;
    /// <summary>
    /// Ad counters loaded from PlayerPrefs at the start of Result and evaluated at its end.
    /// </summary>
    private int gameCountAD;
    private int nGameInterval;
    private int nGameMaxCount;

    /// <summary>
    /// Set when the OK button is enabled; until then Update ignores Escape.
    /// </summary>
    private bool isResult = false;

    [Serializable]
    public class ResultRewardInfo
    {
        public eResultReward RewardType;
        public string RewardName = string.Empty;
        /// <summary>
        /// Relative weight against the highest Rate in the same table (see SelectRandomItem). An
        /// entry with Rate 0 is never drawn.
        /// </summary>
        public int Rate = 0;
        /// <summary>
        /// A currency amount is Interval times a value from MinValue up to MaxValue minus one; see
        /// setDetailValue.
        /// </summary>
        public int MinValue = 1;
        public int MaxValue = 2;
        public int Interval = 1;
        /// <summary>
        /// For SpecialParts this is used as a format string, with the rolled part number as its
        /// argument.
        /// </summary>
        public string SpriteName = string.Empty;
        /// <summary>
        /// Localization key whose text is formatted with the amount or name for the result labels.
        /// </summary>
        public string ResultFormat = string.Empty;
        /// <summary>
        /// Localization keys indexed by the card detail value, which runs from 0 to 3, so card
        /// entries need at least four names.
        /// </summary>
        public string[] DetailName;
        public GameObject _EffectObject;

        private int DetailValue = 0;
        public int getDetailValue
        {
            get { return DetailValue; }
        }

        /// <summary>
        /// Rolls and stores the reward's detail: an amount for currency types, a card index for
        /// cards, a part number for special parts, and 0 for LegendCard. SaveResult and
        /// CheckRandomItem read the value back through getDetailValue.
        /// </summary>
        public int setDetailValue(NewResultManager _Result = null)
        {
            // Cleared first so that a skipped branch, such as too few equipment groups, leaves 0
            // rather than the previous roll.
            DetailValue = 0;

            if (RewardType == eResultReward.Gold || RewardType == eResultReward.Ruby || RewardType == eResultReward.Enchant || RewardType == eResultReward.Dice)
            {
                // Random.Range with ints excludes its upper bound, so the multiplier runs from
                // MinValue to MaxValue - 1. For example, Min 1, Max 5 and Interval 10 give nRand
                // 4; Range(0,4) yields 0 to 3, so the amount is 10, 20, 30 or 40.
                int nRand = MaxValue - MinValue;
                
                if (nRand > 1)
                {
                    DetailValue = Interval * (MinValue + UnityEngine.Random.Range(0, nRand));
                }
                else
                {
                    // When Max - Min is 1 or less, the single value Interval * MinValue is used;
                    // the defaults of 1 and 2 land here.
                    DetailValue = Interval * MinValue;
                }
            }
            else if (RewardType == eResultReward.NormalCard || RewardType == eResultReward.AdvanceCard)
            {
                // Card index 0 to 3. SaveResult offsets AdvanceCard by 4, so advanced cards use
                // ids 4 to 7 and normal cards use ids 0 to 3.
                DetailValue = UnityEngine.Random.Range(0, 4);
            }
            else if (RewardType == eResultReward.SpecialParts)
            {
                // Equipment group 4 holds the parts, so at least five groups are needed; otherwise
                // DetailValue stays 0.
                if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                {
                    // _Result is the calling manager, and its SpecialPartsRate list is both read
                    // and modified here.
                    if (_Result.SpecialPartsRate != null)
                    {
                        if (_Result.SpecialPartsRate.Count > 0)
                        {
                            int partsRate = 0;
                            if (NewGameManager.Instance != null)
                            {
                                if (NewGameManager.Instance.m_nStageNum % 2 != 0)
                                {
                                    if (NewGameManager.Instance.m_nStageNum > 1)
                                    {
                                        // Odd stages past 1 move weight to the last entry: 3, plus
                                        // 3 for each full four stages. Stage 9 gives 3 + 2 * 3 =
                                        // 9, stage 3 gives 3, and stage 1 gives 0.
                                        partsRate = 3 + (NewGameManager.Instance.m_nStageNum / 4) * 3;
                                    }
                                    else
                                    {
                                        partsRate = 0;
                                    }
                                }
                                else
                                {
                                    // Even stages fold the last weight back into the first and
                                    // zero the last, undoing any earlier shift on this list.
                                    if (_Result.SpecialPartsRate.Count > 1)
                                    {
                                        _Result.SpecialPartsRate[0] += _Result.SpecialPartsRate[_Result.SpecialPartsRate.Count - 1];
                                        _Result.SpecialPartsRate[_Result.SpecialPartsRate.Count - 1] = 0;
                                    }
                                    partsRate = 0;
                                }
                            }
                            // Redraws when the stage shift differs from the one the sequence was
                            // drawn with, when no sequence exists, or when the sequence has been
                            // used up.
                            if (_partsChangeRate != partsRate || PartsReward == null || _partsRewardIndex > PartsReward.Length - 1)
                            {
                                _partsChangeRate = partsRate;
                                // Resets the list to its unshifted form, then moves partsRate from
                                // the first weight to the last. For example, [90, 10] at stage 9
                                // becomes [100, 0] and then [91, 9].
                                if (_Result.SpecialPartsRate.Count > 1 && partsRate > 0)
                                {
                                    _Result.SpecialPartsRate[0] += _Result.SpecialPartsRate[_Result.SpecialPartsRate.Count - 1];
                                    _Result.SpecialPartsRate[_Result.SpecialPartsRate.Count - 1] = 0;
                                    _Result.SpecialPartsRate[0] -= _partsChangeRate;
                                    _Result.SpecialPartsRate[_Result.SpecialPartsRate.Count - 1] += _partsChangeRate;
                                }
                                // The returned values are compared with each part's _SpecialFlag
                                // below and are read in order starting from index 0.
                                PartsReward = MyUtils.SelectRandomNumber(_Result.SpecialPartsRate.ToArray(), -1);
                                _partsRewardIndex = 0;
                            }

                            if (PartsReward != null)
                            {
                                // Candidate parts whose special flag matches the current sequence
                                // entry.
                                List<BaseEquipment> tmpPartsLists = DataManager.Instance.AllEquipments[4].Equipments.FindAll(a => a._SpecialFlag.Equals(PartsReward[_partsRewardIndex]));
                                if (tmpPartsLists != null)
                                {
                                    int nRewardIndex = UnityEngine.Random.Range(0, tmpPartsLists.Count);
                                    // The detail value is the two characters at positions 5 and 6
                                    // of the chosen part's _ID, parsed as a number. SaveResult
                                    // looks the part up again by item code 900 plus this value.
                                    DetailValue = int.Parse(tmpPartsLists[nRewardIndex]._ID.Substring(5, 2));
                                }
                                // Advanced on every SpecialParts roll, so consecutive results walk
                                // the shared sequence until the redraw check above fires.
                                _partsRewardIndex++;
                            }
                        }
                        else
                        {
                            // With an empty weight list, any index in group 4 is picked uniformly.
                            int nRandCnt = DataManager.Instance.AllEquipments[4].Equipments.Count;
                            DetailValue = UnityEngine.Random.Range(0, nRandCnt);
                        }
                    }
                    else
                    {
                        // The same uniform pick is used when the weight list is absent.
                        int nRandCnt = DataManager.Instance.AllEquipments[4].Equipments.Count;
                        DetailValue = UnityEngine.Random.Range(0, nRandCnt);
                    }
                }
            }
            else if (RewardType == eResultReward.LegendCard)
            {
                // LegendCard carries no detail; SaveResult only passes a legend flag to
                // ShmupGameEnd.
                DetailValue = 0;
            }
            else
            {
                Debug.LogError("This reward type is invaild type.");
            }
            Debug.Log("Detail Value : " + DetailValue + " Interval: " + Interval + " MaxValue: " + MaxValue + "MinValue : " + MinValue);
            return DetailValue;
        }
    }

    [Serializable]
    public class RandomRewardInfo
    {
        /// <summary>
        /// Candidates drawn by SelectRandomItem, each weighted by its Rate.
        /// </summary>
        public List<ResultRewardInfo> RandomRewards;

        /// <summary>
        /// Length of the pre-drawn index sequence, and so the number of results served from one
        /// table before it is redrawn. A value of 0 or less draws nothing.
        /// </summary>
        public int MaxRate = 100;
    }
	/// <summary>
	/// Runs the whole result flow as a coroutine started by name.
	/// </summary>
	public virtual void Start ()
    {
        StartCoroutine( "Result" );
	}
    /// <summary>
    /// Main sequence of the screen. Each yield lets tweens, revival animations and the reward
    /// reveal finish before the next step, and the OK button is enabled after CheckRandomItem
    /// returns when a random item is pending.
    /// </summary>
    IEnumerator Result()
    {
        // When the keys are missing, the defaults apply: counter 0, interval 3, max 5.
        gameCountAD = PlayerPrefs.GetInt("GameCountForAD", 0);
        nGameInterval = PlayerPrefs.GetInt("DayAdInterval", 3);
        nGameMaxCount = PlayerPrefs.GetInt("DayAdMaxCnt", 5);

        // Counts this game before the ad check at the end.
        gameCountAD++;

        // Highest counter value at which an ad may be flagged; the defaults give 3 * 5 = 15. It is
        // computed before the zero-interval guard below, so an interval of 0 leaves the limit at
        // 0.
        int nTmpAdLimit = nGameInterval * nGameMaxCount;

        if (!isInit)
        {
            if (NewGameManager.Instance != null)
            {
                // Non-Normal stage types use the final-boss tables; Normal stages, or a missing
                // game manager, use the mid-boss tables.
                eTanStageType _eStagetype = NewGameManager.Instance.getStageType;
                if (_eStagetype == eTanStageType.Normal)
                {
                    Init(false);
                }
                else
                {
                    Init(true);
                }
            }
            else
            {
                Init(false);
            }
        }

        UITweener[] _tweens = GetComponentsInChildren<UITweener>();
        if (_tweens != null)
        {
            foreach (UITweener _tween in _tweens)
            {
                // Only one-shot tweens are awaited, because looping or ping-pong tweens stay
                // enabled and would hold the wait.
                if (_tween.style != UITweener.Style.Once)
                    continue;
                while (_tween.enabled) yield return null;
            }
        }

        CheckUI();
        if (NewGameManager.Instance != null && NewGameManager.Instance.m_objRevivalSprite != null)
        {
            TweenTransform _tweenTrs = null;
            // Walks the revival sprites from last to first and skips hidden ones. Each visible
            // sprite plays its transform tween, waits for it, is hidden, and adds one heart bonus.
            for (int i=NewGameManager.Instance.m_objRevivalSprite.Length-1; i>=0; i--)
            {
                if (NewGameManager.Instance.m_objRevivalSprite[i] != null)
                {
                    if (NewGameManager.Instance.m_objRevivalSprite[i].activeSelf == false)
                        continue;

                    _tweenTrs = NewGameManager.Instance.m_objRevivalSprite[i].GetComponent<TweenTransform>();

                    if (_tweenTrs != null)
                    {
                        _tweenTrs.Play(true);
                        while (_tweenTrs.enabled) yield return null;
                    }

                    NewGameManager.Instance.m_objRevivalSprite[i].SetActive(false);

                    HeartBonus();
                }
            }
        }

        if (_ButtonRandItem != null)
        {
            // Init has set isRandomItem, so the button becomes usable here unless ShowRandItem has
            // already run.
            _ButtonRandItem.isEnabled = isRandomItem;
            _ButtonRandItem.UpdateColor(_ButtonRandItem.isEnabled, !_ButtonRandItem.isEnabled);
        }

        Debug.LogError(string.Format("isRandomItem:%d",isRandomItem));

        // Blocks until the player reveals the reward and SaveResult has sent the result. If
        // ShowRandItem ran earlier, this step and its save are skipped.
        if (isRandomItem)
        {
            yield return StartCoroutine( "CheckRandomItem" );
        }

        if (_ButtonOK != null)
        {
            // Enables Escape handling in Update.
            isResult = true;
            _ButtonOK.isEnabled = true;
            _ButtonOK.UpdateColor(_ButtonOK.isEnabled, !_ButtonOK.isEnabled);
        }

        Debug.LogError("NewResultManager AD Count : " + gameCountAD);

        // Guards the modulo below against division by zero. Because the limit is already 0, every
        // positive count then falls past it, is clamped to 1, and flags no ad.
        if(nGameInterval == 0)
        {
            nGameInterval = 1;
            nGameMaxCount = 0;
        }

        // Example with interval 3 and max 5: counts 3, 6, 9, 12 and 15 set ShowAdMob. At 18 the
        // count is clamped to 16, after which it alternates 16, 17, 16 and flags no more ads here.
        if (gameCountAD % nGameInterval == 0)
        {
            if (gameCountAD <= nTmpAdLimit)
            {
                // ShowAdMob is only set to 1 in this class; nothing here clears it.
                PlayerPrefs.SetInt("ShowAdMob", 1);

                PlayerPrefs.Save();
                PlayerPrefs.SetInt("GameCountForAD", gameCountAD);
                PlayerPrefs.Save();

            }
            else
            {
                // A negative limit, which comes from negative stored settings, skips the clamp and
                // stores the raw count.
                if(nTmpAdLimit >= 0 && gameCountAD > nTmpAdLimit)
                {
                    gameCountAD = nTmpAdLimit + 1;
                }

                PlayerPrefs.SetInt("GameCountForAD", gameCountAD);
                PlayerPrefs.Save();
            }
        }
        else
        {
            PlayerPrefs.SetInt("GameCountForAD", gameCountAD);
            PlayerPrefs.Save();
        }

        yield return null;
    }

    /// <summary>
    /// Disables both buttons, makes sure a pre-drawn reward sequence exists for the current table,
    /// and records a new high score. It then sets the level sprite, picks this result's reward from
    /// rndValue[_selectIndex], and rolls that reward's detail.
    /// </summary>
    void Init(bool isFinal)
    {
        if (_ButtonOK != null)
        { 
            _ButtonOK.isEnabled = false;
            _ButtonOK.UpdateColor(_ButtonOK.isEnabled, !_ButtonOK.isEnabled);
        }

        if (_ButtonRandItem != null)
        {
            _ButtonRandItem.isEnabled = false;
            _ButtonRandItem.UpdateColor(_ButtonRandItem.isEnabled, !_ButtonRandItem.isEnabled);
        }

        // The static sequence outlives this screen, so consecutive results consume one shared
        // pre-drawn list and redraw only when it is missing, used up or drawn for another table.
        int nTableKey = (NewGameManager.Instance.m_nStageNum < 28 ? 0 : 2) + (isFinal ? 1 : 0);
        // Key examples: stage 30 on a final stage gives 2 + 1 = 3, and stage 12 with a mid boss
        // gives 0.
        if (NewResultManager.rndValue == null || NewResultManager._rndTableKey != nTableKey)
        {
            if (NewGameManager.Instance.m_nStageNum < 28)
                SelectRandomItem(isFinal ? FinalBossReward : MidBossReward);
            else
                SelectRandomItem(isFinal ? FinalBossReward2 : MidBossReward2);

            NewResultManager._selectIndex = 0;
            // Recording the key lets the next result on the same table keep consuming this
            // sequence.
            NewResultManager._rndTableKey = nTableKey;
        }
        else if (NewResultManager._selectIndex > NewResultManager.rndValue.Length - 1)
        {        
            // The sequence is used up, so it is redrawn from the same table; the key already
            // matches.
            if (NewGameManager.Instance.m_nStageNum < 28)
                SelectRandomItem(isFinal ? FinalBossReward : MidBossReward);
            else
                SelectRandomItem(isFinal ? FinalBossReward2 : MidBossReward2);

            NewResultManager._selectIndex = 0;
        }

        if (NewGameManager.Instance != null)
        {
            int nScore = NewGameManager.Instance.GetScore;
            // Only a strictly higher score replaces the stored high score; SaveResult persists the
            // map info when this flag is set.
            if (nScore > NewGameManager.Instance.GetMapInfo.HighScore)
            {
                isHighScore = true;
                NewGameManager.Instance.GetMapInfo.HighScore = nScore;
            }

            nEnchantCount = NewGameManager.Instance.GetMapInfo.EnchantCount;

            if (_LevelSprite != null)
            {
                // The star level is looked up with the key shmup_star_ followed by the stage
                // number.
                int level = NewGameManager.Instance.GetMapInfo.getLevel(string.Format("shmup_star_{0}", NewGameManager.Instance.m_nStageNum));
                
                if (!string.IsNullOrEmpty(_strLevelFormat))
                {
                    _LevelSprite.spriteName = string.Format( _strLevelFormat, level );
                }
            }
        }

        // Must use the same table that filled rndValue, which the key check above keeps in step.
        if (NewGameManager.Instance.m_nStageNum < 28)
            _RewardInfo = isFinal ? FinalBossReward.RandomRewards[rndValue[_selectIndex]] : MidBossReward.RandomRewards[rndValue[_selectIndex]];
        else
            _RewardInfo = isFinal ? FinalBossReward2.RandomRewards[rndValue[_selectIndex]] : MidBossReward2.RandomRewards[rndValue[_selectIndex]];

        // _selectIndex is advanced at the end of CheckRandomItem rather than here, so leaving
        // before the reveal reuses the same slot next time with a fresh detail roll.
        _RewardInfo.setDetailValue(this);

        isRandomItem = true;

        isInit = true;
    }

    /// <summary>
    /// Escape returns to the main screen, but only after the result flow has enabled OK.
    /// </summary>
    void Update()
    {
        if (isResult)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NewGameManager.Instance.MoveMain();
            }
        }
    }

    /// <summary>
    /// Grants the rolled reward, plus the game's gold, heart bonus and enchant count, through
    /// CashManager and BonusManager. It then sends the new totals with ShmupGameEnd and waits for
    /// the callback. CheckRandomItem waits for this coroutine, so the reveal follows the send.
    /// </summary>
    public virtual IEnumerator SaveResult()
    {
        if (isHighScore)
        {
            MapManager.SaveMapInfo();
        }

        // Waits for Init to pick the reward.
        while (_RewardInfo == null)
        {
            yield return null;
        }

        _SHMUP_GAMEEND_DATA _data = new _SHMUP_GAMEEND_DATA();
        _data.bSuccess = true;

        if (NewGameManager.Instance != null)
        {
            // Test logins reset the play count to 0 instead of counting.
            if (!LoginManager.Instance.isTest)
            {
                NewGameManager.Instance.GetMapInfo.PlayCount++;
            }
            else
            {
                NewGameManager.Instance.GetMapInfo.PlayCount = 0;
            }

            // The stage number and play count are narrowed to short for the packet.
            _data.m_sMapNum = (short)NewGameManager.Instance.m_nStageNum;
            _data.m_sGameCount = (short)NewGameManager.Instance.GetMapInfo.PlayCount;
        }

        // If any of these managers is missing, nothing is earned or sent and the coroutine simply
        // ends.
        if (CashManager.Instance != null && DataManager.Instance != null && LoginManager.Instance != null)
        {
            int _getGold = 0;
            int _getRuby = 0;
            int _getBox = 0;
            int _getDice = 0;
            bool isLegend = false;

            // Game gold and the heart bonus always go into the gold total; the rolled reward adds
            // to at most one of the totals below.
            _getGold += NewGameManager.Instance.GetGold + nHeartBonus;
            _getBox += nEnchantCount;

            if (_RewardInfo.RewardType == eResultReward.Gold)
            {
                _getGold += _RewardInfo.getDetailValue;
            }
            else if (_RewardInfo.RewardType == eResultReward.Ruby)
            {
                _getRuby += _RewardInfo.getDetailValue;
            }
            else if (_RewardInfo.RewardType == eResultReward.Enchant)
            {
                _getBox += _RewardInfo.getDetailValue;
            }
            else if (_RewardInfo.RewardType == eResultReward.Dice)
            {
                _getDice += _RewardInfo.getDetailValue;
            }
            else if (_RewardInfo.RewardType == eResultReward.NormalCard)
            {
                _data.isCardChange = true;
                // Normal cards use ids 0 to 3 directly.
                CashManager.Instance.EarnCard(_RewardInfo.getDetailValue, 1);

                _data.m_sCardCount = CashManager.Instance.GetAllCardCount();
            }
            else if (_RewardInfo.RewardType == eResultReward.AdvanceCard)
            {
                _data.isCardChange = true;
                // Advance cards are offset by 4, giving ids 4 to 7.
                CashManager.Instance.EarnCard(4 + _RewardInfo.getDetailValue, 1);

                _data.m_sCardCount = CashManager.Instance.GetAllCardCount();
            }
            else if (_RewardInfo.RewardType == eResultReward.SpecialParts)
            {
                 // The part is found by item code 900 plus the rolled value, so a roll of 12 looks
                 // up item code 912.
                 BaseEquipment _equip = DataManager.Instance.AllEquipments[4].Equipments.Find(a => a._ITEMCODE.Equals(900 + _RewardInfo.getDetailValue)).Clone() as BaseEquipment;
                if (_equip != null)
                {
                    DataManager.Instance.MyEquipInventory[4].AddInventory(_equip);
                    _data.isSpecialParts = true;
                    _data.strPartsInven = _equip.GetItemCode();

                    _data.partsSize = (short)_data.strPartsInven.Length;
                }
            }
            else if(_RewardInfo.RewardType == eResultReward.LegendCard)
            {
                isLegend = true;
            }

            // Each currency is earned only when its total is positive.
            if (_getGold > 0)
            {
                CashManager.Instance.EarnCoin(_getGold);
            }

            if (_getRuby > 0)
            {
                CashManager.Instance.EarnDiamond(_getRuby);
            }
            
            if (_getBox > 0)
            {
                CashManager.Instance.EarnEnchant( _getBox );
            }

            if (_getDice > 0)
            {
                BonusManager.BonusCount += _getDice;
            }

            // The packet carries the totals after earning, not the amounts earned. Gold passes
            // through setGoldCount as uint, and rubies through setRubyCount as ushort.
            _data.m_nGoldCount = LoginManager.Instance.setGoldCount((uint)CashManager.GameCoin);
            _data.m_sRubyCount = LoginManager.Instance.setRubyCount((ushort)CashManager.GameDiamond);
            _data.m_sBoxCount = (ushort)CashManager.GameEnchant;
            _data.m_sDiceCount = (ushort)BonusManager.BonusCount;
            _data.m_sSkillCount = 0;

            if (ItemManager.Instance != null)
            {
                // The skill count is the value of a selected SpecialSkill item, or 0 when none is
                // selected.
                EffectItem m_SpecialSkillItem = ItemManager.Instance.SelectedItem.Find(a => a._type == eItemType.SpecialSkill);

                if (m_SpecialSkillItem != null)
                {
                    _data.m_sSkillCount = (ushort)m_SpecialSkillItem.value;
                }
            }

            bool isSendData = false;

            // isLegend is the only way a LegendCard reward is handled in this class; the callback
            // releases the wait below.
            LoginManager.Instance.ShmupGameEnd(_data, () =>
            {
                isSendData = true;
                Debug.Log("Shmup result data success");
            }, isLegend);

            // Holds the coroutine until the callback runs. If it never runs, CheckRandomItem and
            // the OK button keep waiting too.
            while (!isSendData)
            {
                yield return null;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Adds one heart bonus to the running total, plays the gold sound, and replays the heart
    /// sprite's scale tween. Result calls it once per visible revival sprite.
    /// </summary>
    public void HeartBonus()
    {
        if (NewGameManager.Instance != null)
        {
            if (GoldSound != null && SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayEffectSound(GoldSound, true);
            }

            nHeartBonus += NewGameManager.Instance.GetHeartBonus;
            if (_HeartLabel != null)
            {
                // #,##0 groups thousands, so 12345 shows as 12,345 using the current culture's
                // separator.
                _HeartLabel.text = nHeartBonus.ToString( "#,##0" );
            }
            if (_HeartSprite != null)
            {
                TweenScale _tween = _HeartSprite.GetComponent<TweenScale>();
                if (_tween != null)
                {
                    // Restarted on every call, so each bonus replays the pop.
                    _tween.Reset();
                    _tween.enabled = true;
                    _tween.Play(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Refreshes the map name, score, gold, default reward count and high-score badge from current
    /// state. Result, ShowRandItem and CheckRandomItem each call it, so repeating it must give the
    /// same display.
    /// </summary>
    public virtual void CheckUI()
    {
        if (NewGameManager.Instance != null)
        {
            if (_MapNameLabel != null)
            {
                _MapNameLabel.text = Localization.instance.Get(NewGameManager.Instance.GetMapName);
            }
            if (_ScoreLabel != null)
            {
                _ScoreLabel.text = NewGameManager.Instance.GetScore.ToString( "#,##0" );
            }
            if (_GoldLabel != null)
            {
                _GoldLabel.text = NewGameManager.Instance.GetGold.ToString( "#,##0" );
            }
            if (_DefaultRewardLabel != null)
            {
                _DefaultRewardLabel.text = nEnchantCount.ToString();
            }
            if (isHighScore)
            {
                if (_objHighScore != null)
                {
                    _objHighScore.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Waits for ShowRandItem, then runs SaveResult. It fills the reveal panel (the _Random
    /// widgets) and, after that panel's tweens end, the lasting reward panel (the _Reward widgets)
    /// with the same sprite, count and text. Finally it moves to the next slot of the shared
    /// sequence.
    /// </summary>
    public IEnumerator CheckRandomItem()
    {
        while (!isShowRandItem)
        {
            yield return null;
        }

        // The result is saved and sent before anything is shown.
        yield return StartCoroutine( "SaveResult" );

        if (_objRandItem != null)
        {
            _objRandItem.SetActive(true);

            if (_objReadyEffect != null)
                _objReadyEffect.SetActive(false);

            if (_RandomSprite != null)
            {
                // Part sprites are built by formatting SpriteName with the part number; other
                // types use SpriteName as it is.
                if (_RewardInfo.RewardType != eResultReward.SpecialParts)
                {
                    _RandomSprite.spriteName = _RewardInfo.SpriteName;
                }
                else
                {
                    if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                    {
                        _RandomSprite.spriteName = string.Format( _RewardInfo.SpriteName, _RewardInfo.getDetailValue );
                    }
                }
            }
            if (_RandomCountLabel != null)
            {
                if (_RewardInfo.RewardType == eResultReward.Gold || _RewardInfo.RewardType == eResultReward.Ruby || _RewardInfo.RewardType == eResultReward.Enchant || _RewardInfo.RewardType == eResultReward.Dice)
                {
                    // Currency amounts are shown only when positive; a zero roll hides the count.
                    if (_RewardInfo.getDetailValue > 0)
                    {
                        _RandomCountLabel.gameObject.SetActive(true);
                        _RandomCountLabel.text = _RewardInfo.getDetailValue.ToString();
                    }
                    else
                    {
                        Debug.LogError(string.Format("This reward count is invaild value:%d", _RewardInfo.getDetailValue));
                        _RandomCountLabel.gameObject.SetActive(false);
                    }
                }
                else if (_RewardInfo.RewardType == eResultReward.AdvanceCard || _RewardInfo.RewardType == eResultReward.NormalCard || _RewardInfo.RewardType == eResultReward.SpecialParts || _RewardInfo.RewardType == eResultReward.LegendCard)
                {
                    _RandomCountLabel.gameObject.SetActive(false);
                }
                else
                {
                    Debug.LogError("This reward type is invaild type.");
                }
            }
            if (_RandomResultLabel != null)
            {
                _RandomResultLabel.text = string.Empty;

                if (_RewardInfo.RewardType == eResultReward.AdvanceCard || _RewardInfo.RewardType == eResultReward.NormalCard)
                {
                    if (_RewardInfo.DetailName != null)
                    {
                        // Card text formats the localized ResultFormat with the localized name at
                        // DetailName[detail].
                        _RandomResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), Localization.instance.Get(_RewardInfo.DetailName[_RewardInfo.getDetailValue]));
                    }
                }
                else if (_RewardInfo.RewardType == eResultReward.SpecialParts)
                {
                    if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                    {
                        // Part text takes the name from group 4 at the position given by the
                        // detail value.
                        _RandomResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), Localization.instance.Get(DataManager.Instance.AllEquipments[4].Equipments[_RewardInfo.getDetailValue]._Name));
                    }
                }
                else if (_RewardInfo.RewardType == eResultReward.LegendCard)
                {
                    _RandomResultLabel.text = Localization.instance.Get(_RewardInfo.ResultFormat);
                }
                else
                {
                    // Currencies format the amount into ResultFormat, for example a gold roll of
                    // 40.
                    _RandomResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), _RewardInfo.getDetailValue);
                }
            }

            // Unlike the wait in Result, every tween here is awaited regardless of its style.
            UITweener[] _tweens = _objRandItem.GetComponentsInChildren<UITweener>();
            if (_tweens != null)
            {
                for (int i = 0; i < _tweens.Length; i++)
                {
                    if (_tweens[i] != null)
                    {
                        while (_tweens[i].enabled) yield return null;
                    }
                }
            }
        }

        // Hides the blink once the reveal tweens are done.
        if (_RandomBlink != null)
        {
            _RandomBlink.gameObject.SetActive(false);
        }

        if (_RewardSprite != null)
        {
            // The reward panel mirrors the reveal panel, but logs no error for a zero amount.
            if (_RewardInfo.RewardType != eResultReward.SpecialParts)
            {
                _RewardSprite.spriteName = _RewardInfo.SpriteName;
            }
            else
            {
                if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                {
                    _RewardSprite.spriteName = string.Format(_RewardInfo.SpriteName, _RewardInfo.getDetailValue);
                }
            }
        }
        if (_RewardCountLabel != null)
        {
            if (_RewardInfo.RewardType == eResultReward.Gold || _RewardInfo.RewardType == eResultReward.Ruby || _RewardInfo.RewardType == eResultReward.Enchant || _RewardInfo.RewardType == eResultReward.Dice)
            {
                if (_RewardInfo.getDetailValue > 0)
                {
                    _RewardCountLabel.gameObject.SetActive(true);
                    _RewardCountLabel.text = _RewardInfo.getDetailValue.ToString();
                }
                else
                {
                    _RewardCountLabel.gameObject.SetActive(false);
                }
            }
            else if (_RewardInfo.RewardType == eResultReward.AdvanceCard || _RewardInfo.RewardType == eResultReward.NormalCard || _RewardInfo.RewardType == eResultReward.SpecialParts || _RewardInfo.RewardType == eResultReward.LegendCard)
            {
                _RewardCountLabel.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("This reward type is invaild type.");
            }
        }
        if (_RewardResultLabel != null)
        {
            _RewardResultLabel.text = string.Empty;

            if (_RewardInfo.RewardType == eResultReward.AdvanceCard || _RewardInfo.RewardType == eResultReward.NormalCard)
            {
                if (_RewardInfo.DetailName != null)
                {
                    _RewardResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), Localization.instance.Get(_RewardInfo.DetailName[_RewardInfo.getDetailValue]));
                }
            }
            else if (_RewardInfo.RewardType == eResultReward.SpecialParts)
            {
                if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 4)
                {
                    _RewardResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), Localization.instance.Get(DataManager.Instance.AllEquipments[4].Equipments[_RewardInfo.getDetailValue]._Name));
                }
            }
            else if (_RewardInfo.RewardType == eResultReward.LegendCard)
            {
                _RewardResultLabel.text = Localization.instance.Get(_RewardInfo.ResultFormat);
            }
            else
            {
                _RewardResultLabel.text = string.Format(Localization.instance.Get(_RewardInfo.ResultFormat), _RewardInfo.getDetailValue);
            }
        }
        if (_RewardInfo._EffectObject != null)
        {
            _RewardInfo._EffectObject.SetActive(true);
        }

        yield return null;

        // Advances the shared slot only after the reveal and one more frame.
        _selectIndex++;

        if (_ButtonRandItem != null)
        {
            // ShowRandItem cleared isRandomItem, so this leaves the button disabled.
            _ButtonRandItem.isEnabled = isRandomItem;
        }

        CheckUI();
    }

    /// <summary>
    /// Fills the static rndValue with MaxRate reward indices by rejection sampling and returns the
    /// array. When the table is empty or MaxRate is 0 or less, it returns null and leaves rndValue
    /// as it was. Init ignores the return value and reads rndValue.
    /// </summary>
    public int[] SelectRandomItem(RandomRewardInfo _info)
    {
        if (_info != null && _info.RandomRewards != null && _info.RandomRewards.Count > 0)
        {
            int nIndex = -1;
            int nMaxRate = -1;
            // The highest Rate is the scale that every entry is accepted against.
            for (int i = 0; i < _info.RandomRewards.Count; i++)
            {
                if (_info.RandomRewards[i].Rate > nMaxRate)
                {
                    nMaxRate = _info.RandomRewards[i].Rate;
                }
            }

            if (_info.MaxRate > 0)
            {
                rndValue = new int[_info.MaxRate];

                for (int i = 0; i < _info.MaxRate; i++)
                {
                    // Each draw picks a uniform index and accepts it with chance Rate / nMaxRate,
                    // so the highest-rate entry is always accepted. For example, rates 50, 25 and
                    // 25 give acceptance chances of 1, 1/2 and 1/2, which yields shares of 50%,
                    // 25% and 25%. A draw is accepted only for an entry with a positive Rate, so
                    // the table needs at least one.
                    while (true)
                    {
                        nIndex = UnityEngine.Random.Range(0, _info.RandomRewards.Count);
                        if (UnityEngine.Random.Range(0, nMaxRate) < _info.RandomRewards[nIndex].Rate)
                        {
                            rndValue[i] = nIndex;
                            break;
                        }
                    }
                }

                return rndValue;
            }
        }

        return null;
    }

    /// <summary>
    /// Acts only when the reveal object is assigned. It releases CheckRandomItem and clears
    /// isRandomItem, which keeps the random-item button disabled after the reveal.
    /// </summary>
    public void ShowRandItem()
    {
        if (_objRandItem != null)
        {
            isShowRandItem = true;
            isRandomItem = false;

            CheckUI();
        }
    }
}
