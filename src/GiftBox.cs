/*
 * A clickable gift box reward. In Start it destroys itself when FriendHangarInfo's m_bVisit is
 * true; otherwise it re-parents itself under one random anchor. A left click whose raycast hits
 * this object starts the GetGiftBox coroutine once. That coroutine waits for two LoginManager
 * callbacks in turn, with bInviteStep as the shared signal, and then calls GetRandomReward.
 * GetRandomReward picks a weighted entry from m_GiftItems, grants it locally and saves it through
 * LoginManager with GetRewardResult as the callback. GetRewardResult opens a localized popup under
 * m_objCenter, and closing the popup runs CheckResult, which reports the visit and destroys the
 * box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gift Box
/// </summary>
public class GiftBox : MonoBehaviour
{
    // Main camera for getting gift box.
    public Camera MainCamera;

    // touch or not
    private Ray _ray;
    private RaycastHit _hit;
    /// <summary>
    /// Set on the first accepted hit and never cleared in this class, so one box can start the
    /// reward sequence only once, even if clicked again during the server waits.
    /// </summary>
    private bool _isPresent = false;

    // Random position
    public List<Transform> m_nRandomPosition = new List<Transform>();

    // Items for setting testing drop percent.
    [System.Serializable]
    public class GiftItems
    {
        public string Name = string.Empty;
        public int Value = 1;
        /// <summary>
        /// The weight is relative, not a percent: GetRandomReward divides it by the sum of all Rate
        /// values and truncates the result to a whole percent.
        /// </summary>
        public int Rate;        // Drop rate.
        /// <summary>
        /// In GetRandomReward, a Type whose int value is below 14 goes to the coin, diamond,
        /// enchant and item branch, and any other value goes to the card branch.
        /// </summary>
        public eBonusRewardType Type;
    }

    // Gift Box item.
    public List<GiftItems> m_GiftItems = new List<GiftItems>();

    // Result Popup
    public MyPopupDialog m_uiResultPopup;
    /// <summary>
    /// Size passed unchanged to MyPopupDialog.InitDialog when the result popup is built.
    /// </summary>
    public Vector2 m_vPopSize;

    // Popup Title
    public string m_strPopTitle = string.Empty;
    /// <summary>
    /// A localization key whose text is used as a format string: {0} receives the localized item
    /// Name and {1} receives the item Value.
    /// </summary>
    public string m_strPopDescription = string.Empty;

    // Select Item
    private int selectedItem = -1;

    // Get center object
    public GameObject m_objCenter;

    // GetGiftCount
    private bool bInviteStep = false;

    void Start()
    {

        if(FriendHangarInfo.Instance.m_bVisit == true)
        {
            Destroy(gameObject);
        }
        else
        {
            // Random Setting
            SetRandomPosition();
        }


        if(MissionManager.Instance != null)
        {
            // Gives MissionManager the same UI parent that the result popup is attached to.
            MissionManager.Instance.m_objParentUI = m_objCenter;
        }

        // The string form only stops coroutines started by name, which is how RayCheck starts
        // GetGiftBox.
        StopCoroutine("GetGiftBox");
    }

    void Update()
    {
        #region // Touch Checking ...
        if (MainCamera != null)
        {
            // The click is tested only on the frame button 0 goes down, so holding the button does
            // not fire repeatedly.
            if (Input.GetMouseButtonDown(0))
            {
                _ray = MainCamera.ScreenPointToRay(Input.mousePosition);
                RayCheck(_ray);
            }
        }
        #endregion
    }

    private void RayCheck(Ray ray)
    {
        if (Physics.Raycast(ray, out _hit, Mathf.Infinity))
        {
            Debug.Log("Touched Gift box.");

            // The nearest hit must be this very object, so a click blocked by another collider in
            // front of the box does nothing.
            if (_isPresent == false && _hit.transform.gameObject.Equals(this.gameObject))
            {
                if (LoginManager.Instance != null)
                {
                    // The flag is set before the coroutine starts, so clicks made while the server
                    // calls are pending are ignored.
                    _isPresent = true;

                    if (FriendHangarInfo.Instance.hangar != null)
                    {
                        // Paired with Popup(false) in CheckResult, which runs only after the
                        // result popup is closed.
                        FriendHangarInfo.Instance.hangar.Popup(true);
                    }

                    // Started by name so that the string-based StopCoroutine in Start refers to
                    // the same coroutine.
                    StartCoroutine("GetGiftBox");
                }
            }
        }
    }

    public IEnumerator GetGiftBox()
    {
        // The mission counter rises only inside this callback, so it counts only after
        // LoginManager reports the visit flag as set.
        LoginManager.Instance.SetFriendVisitFlag(FriendHangarInfo.Instance.m_strID, true, () =>
        {
            SaveGiftMissionCount();
            bInviteStep = true;
        });
        // The coroutine polls once per frame; if the callback never fires, it waits here forever
        // and no reward is given.
        while (!bInviteStep)
        {
            yield return null;
        }
        // Cleared before the second request; otherwise the second wait loop would end at once on
        // the value left from the first step.
        bInviteStep = false;

        // 오늘 접속한 최초 Invite 시 이벤트를 받습니다.
        LoginManager.Instance.VisitFriendCount(() =>
        {
            bInviteStep = true;
        });
        while (!bInviteStep)
        {
            yield return null;
        }
        bInviteStep = false;

        // Get Reward
        Debug.LogWarning("GetReward");
        // Runs only after both callbacks have arrived, in the order flag first and then visit
        // count.
        GetRandomReward();
    }

    private void SaveGiftMissionCount()
    {
        if (MissionManager.Instance != null && MissionManager.Instance._DailyManager != null)
        {
            // Only runs when both MissionManager and its _DailyManager exist; otherwise the count
            // is skipped with no error.
            MissionManager.Instance._DailyManager.GiftBox++;
        }
    }

    private void InviteCheck()
    {
        // Setting this ends whichever wait loop GetGiftBox is currently in.
        bInviteStep = true;
    }

    // 친구방문 보상 체크
    private void FriendVisitCount()
    {
        if (LoginManager.Instance != null)
        {
            // Raises the day and week visit counters locally before the server call, then grants
            // the reward from the VisitFriendCount callback.
            MissionManager.Instance.m_nDayVisitFriend += 1;
            MissionManager.Instance.m_nWeekVisitFirend += 1;

            LoginManager.Instance.VisitFriendCount(GetRandomReward);
        }
    }

    // Random Reward result
    private void CheckResult()
    {
        if (FriendHangarInfo.Instance.hangar != null)
        {
            FriendHangarInfo.Instance.hangar.Popup(false);
        }

        // Reports the visit to FriendHangarInfo before the box is destroyed.
        FriendHangarInfo.Instance.VisitPresent();

        Destroy(gameObject);
    }

    private void GetRandomReward()
    {
        Debug.LogError("Present Reward Start");

        // With no items, nothing is granted or saved, so GetRewardResult never runs, no popup
        // appears and the box stays in the scene.
        if (m_GiftItems != null && m_GiftItems.Count > 0)
        {
            Debug.LogError("Present Select Reward Item.");

            // GiftBox Percent setting value = 100
            int _rndIndex = Random.Range(0,100);
            int _totalRate = 0;

            // Getting all rate
            for (int i = 0; i < m_GiftItems.Count; ++i)
            {
                _totalRate += m_GiftItems[i].Rate;
            }

            // 즉 값 range를 어렵게 구하고, 해당 percent에 맞는 index를 구하는 방식...
            int curTotalPer = 0;
            // Random.Range with int bounds excludes the maximum, so the roll is 0 to 99, and each
            // item covers the next slice of truncated percents. Example: Rates 50, 30 and 20 give
            // slices 0-49, 50-79 and 80-99, so a roll of 65 fails 50>65 and passes 80>65,
            // selecting index 1.
            for (int i = 0; i < m_GiftItems.Count; ++i)
            {
                // 해당 아이템의 percent (소수점은 없는걸로)
                int _tempPer = (int)(( (float)m_GiftItems[i].Rate / (float)_totalRate ) * 100);
                
                Debug.LogError("RandomRange : " + ( _tempPer + curTotalPer ) + ", _rndIndex : " + _rndIndex );

                if (_tempPer + curTotalPer > _rndIndex)
                {
                    selectedItem = i;
                    break;
                }
                else
                {
                    // Truncation can leave the percents short of 100. Three items of Rate 1 each
                    // get 33, which covers rolls 0 to 65; this fallback gives every higher roll to
                    // the last item, which ends up with a 34 percent chance.
                    if (i >= m_GiftItems.Count -1)
                    {
                        selectedItem = i;
                        break;
                    }

                    curTotalPer += _tempPer;
                }
            }

            // 코인
            if ((int)m_GiftItems[selectedItem].Type < 14)
            {
                // Coin, Diamond and Enchant add Value to the currency, while the item types give
                // one item each and ignore Value. A type below 14 that matches no branch grants
                // nothing but is still saved and shown.
                if (m_GiftItems[selectedItem].Type == eBonusRewardType.Coin)
                {
                    CashManager.Instance.EarnCoin(m_GiftItems[selectedItem].Value);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Diamond)
                {
                    CashManager.Instance.EarnDiamond(m_GiftItems[selectedItem].Value);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Enchant)
                {
                    CashManager.Instance.EarnEnchant(m_GiftItems[selectedItem].Value);
                }
                // Item
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Coin2x)
                {
                    // Double Coin
                    ItemManager.Instance.GiveItem(eItemType.CoinDouble);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Score2x)
                {
                    // Double Score
                    ItemManager.Instance.GiveItem(eItemType.ScoreDouble);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Item2x)
                {
                    // Double Item
                    ItemManager.Instance.GiveItem(eItemType.ItemDouble);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Total2x)
                {
                    // Double Total
                    ItemManager.Instance.GiveItem(eItemType.ExpDouble);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Nitro3000)
                {
                    // 3000 Nitro
                    ItemManager.Instance.GiveItem(eItemType.Nitro_3000);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Nitro5000)
                {
                    // 5000 Nitro
                    ItemManager.Instance.GiveItem(eItemType.Nitro_5000);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Nitro10000)
                {
                    // 10000 Nitro
                    ItemManager.Instance.GiveItem(eItemType.Nitro_10000);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.PowerShot)
                {
                    ItemManager.Instance.GiveItem(eItemType.SpecialSkill);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Assassine)
                {
                    // Assassine
                    ItemManager.Instance.GiveItem(eItemType.Assassine);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.Assassine2x)
                {
                    // Double Assassine
                    ItemManager.Instance.GiveItem(eItemType.Assassine_Double);
                }
                
                // The local grant has already happened; only the save, and with it the popup,
                // needs LoginManager.
                if (LoginManager.Instance != null)
                {
                    // Records the current counts of the first five items as ushort; slots beyond
                    // ItemManager.items stay 0.
                    ushort[] _itemCount = new ushort[5];
                    for (int i = 0; i < _itemCount.Length; i++)
                    {
                        if (i < ItemManager.Instance.items.Length)
                        {
                            _itemCount[i] = (ushort)ItemManager.Instance.items[i].value;
                        }
                    }

                    // Sends running totals rather than the amount just won, after conversion
                    // through setRubyCount and setGoldCount.
                    ushort _ruby = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond));
                    uint _gold = LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin));
                    ushort _enchant = MyUtils.ChangeSHORT(CashManager.GameEnchant);

                    // GetRewardResult is the save callback, so the popup opens only after the save
                    // reports back.
                    LoginManager.Instance.SaveDiceReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), _itemCount, _ruby, _gold, _enchant, GetRewardResult);
                }
            }
            // Card
            else
            { 
                // Each card type passes its own EarnCard index, from 0 to 7, and then saves that
                // card's new total count. A type matching none of these gets no save and therefore
                // no popup.
                if (m_GiftItems[selectedItem].Type == eBonusRewardType.NormalRandomCard)
                {
                    // Normal
                    CashManager.Instance.EarnCard(0, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 0,
                        MyUtils.ChangeSHORT(CashManager.RandomCard), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.NormalBodyCard)
                {
                    // Body
                    CashManager.Instance.EarnCard(1, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 1,
                        MyUtils.ChangeSHORT(CashManager.BodyCard), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.NormalWingsCard)
                {
                    // Wings
                    CashManager.Instance.EarnCard(2, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 2,
                        MyUtils.ChangeSHORT(CashManager.WingCard), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.NormalOptionCard)
                {
                    // Option
                    CashManager.Instance.EarnCard(3, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 3,
                        MyUtils.ChangeSHORT(CashManager.OptionCard), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.AdvanceRandomCard)
                {
                    // Normal
                    CashManager.Instance.EarnCard(4, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 4,
                        MyUtils.ChangeSHORT(CashManager.RandomCardA), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.AdvanceBodyCard)
                {
                    // Body
                    CashManager.Instance.EarnCard(5, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 5,
                        MyUtils.ChangeSHORT(CashManager.BodyCardA), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.AdvanceWingsCard)
                {
                    // Wings
                    CashManager.Instance.EarnCard(6, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 6,
                        MyUtils.ChangeSHORT(CashManager.WingCardA), GetRewardResult);
                }
                else if (m_GiftItems[selectedItem].Type == eBonusRewardType.AdvanceOptionCard)
                {
                    // Option
                    CashManager.Instance.EarnCard(7, m_GiftItems[selectedItem].Value);
                    LoginManager.Instance.SaveDiceCardReward(MyUtils.ChangeSHORT(BonusManager.BonusCount), 7,
                        MyUtils.ChangeSHORT(CashManager.OptionCardA), GetRewardResult);
                }
            }
        }
    }

    // 보상 정보 획득 시
    private void GetRewardResult()
    {
        Debug.LogError("Present Popup Reward Item.");

        // Both the chosen item and the popup prefab are required; without either, CheckResult
        // never runs and the box is never removed.
        if (selectedItem > -1 && m_uiResultPopup != null)
        {
            // Popup Description
            string _str = string.Format(Localization.instance.Get(m_strPopDescription)
                , Localization.instance.Get(m_GiftItems[selectedItem].Name), m_GiftItems[selectedItem].Value);

            if (m_objCenter != null)
            {
                // A fresh copy of the popup prefab is added as a child of m_objCenter on each
                // call; if m_objCenter is null, nothing is shown.
                MyPopupDialog tempPop =
                    NGUITools.AddChild(m_objCenter, m_uiResultPopup.gameObject).GetComponent<MyPopupDialog>();
                // CheckResult is passed as both button callbacks, so either button ends the visit
                // and destroys the box.
                tempPop.InitDialog(m_vPopSize, Localization.instance.Get(m_strPopTitle), _str, CheckResult, CheckResult);
            }
        }
    }

    private void SetRandomPosition()
    {
        // With no anchors, the box keeps its scene position and parent.
        if (m_nRandomPosition != null && m_nRandomPosition.Count > 0)
        {
            int _index = Random.Range(0, m_nRandomPosition.Count);

            // Assigning transform.parent keeps the current world position, so the box moves with
            // the anchor from now on rather than snapping onto it. The anchor is then activated.
            transform.parent = m_nRandomPosition[_index];

            m_nRandomPosition[_index].gameObject.SetActive(true);
        }
    }

}
