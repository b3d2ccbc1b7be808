/*
 * Drives a gift list panel. Init registers the panel with GiftManager, sizes the list to the gift
 * count, refreshes the receive-all button and restarts InitList, which feeds the gifts to the
 * infinite list once its panel and grid exist. AllReceiveRoutine handles each gift in turn,
 * skipping a fixed set of types: it applies the gift locally, waits for that callback, then asks
 * LoginManager to receive it and waits again. Afterwards it removes the handled gifts and rebuilds
 * the list. The static isAllProccess flag, together with GiftListItem.isReceive, blocks closing
 * and a second receive-all while one is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftList : MonoBehaviour {
    public MyInfiniteList m_InfiniteItem;
    public UIGrid m_uiGrid;

    public GiftButton m_uiGiftButton;
    public UIButton m_uiAllButton;
    public GiftLottery m_uiLottery;

    /// <summary>
    /// Stays false until Start has run, so the first OnEnable, which Unity calls before Start, does
    /// not run Init a second time; later re-enables rebuild the list.
    /// </summary>
    bool m_bInit = false;
    /// <summary>
    /// Static, so it is shared by every GiftList. It is true from the start of AllReceiveRoutine
    /// until the handled gifts have been removed.
    /// </summary>
    public static bool isAllProccess = false;

    // 메뉴 당 페이지에 나타낼 아이템 갯수
    int m_nMaxCount = 10;

    void OnEnable() {
        if (m_bInit) Init();
    }

    // Use this for initialization
    void Start () {
        Init();

        m_bInit = true;
    }
	
    /// <summary>
    /// 메시지창 보여주기
    /// </summary>
    public void ShowList(bool _isInit = false) {
        // With the default false, a following OnEnable skips Init; pass true to have the list
        // rebuilt on the next enable.
        m_bInit = _isInit;

        MainMenu.Instance.CheckPopup(false);
        if (MainMenu.Instance != null)
            MainMenu.Instance.MailButton();
    }

    /// <summary>
    /// 메시지창 숨기기
    /// </summary>
    public void HideList() {
        if (MainMenu.Instance != null)
            MainMenu.Instance.BackButton();
    }

    // 메시지 읽어서 지우기 요청 중일때 ~
    // Close 버튼 막자!
    public void CloseList() {
        // While a single receive or receive-all is pending, the call does nothing and the list
        // stays open.
        if (GiftListItem.isReceive || isAllProccess)
            return;

        // Set so that the next time this object is enabled, OnEnable rebuilds the list from
        // current data.
        m_bInit = true;
        HideList();
    }

    public void Init() {
        GiftManager.Instance.m_uiList = this;

        // This count becomes the item count passed to the infinite list; for example, 7 gifts give
        // Init(7, 0, ...).
        m_nMaxCount = GiftManager.Instance.MyGiftList.Count;

        // 메시지가 없으면 모두 받기 버튼 비활성화
        CheckAllButton();

        // 리스트 초기화
        StopCoroutine("InitList");
        // Starting by name lets the string StopCoroutine cancel an earlier InitList, so repeated
        // Init calls leave only one running.
        StartCoroutine("InitList");
    }

    /// <summary>
    /// Yields one frame at a time until the drag panel's panel and the grid exist, then initializes
    /// the list once.
    /// </summary>
    public IEnumerator InitList() {
        while (m_InfiniteItem.m_DragPanel.panel == null || m_InfiniteItem.m_Grid == null) yield return null;

        if (m_InfiniteItem != null)
        { // 메시지 리스트 초기화!
            // The gift list and this panel are passed together in one object array, so the list's
            // items can reach both.
            m_InfiniteItem.Init(m_nMaxCount, 0, new object[] { GiftManager.Instance.MyGiftList, this });
        }

        yield return null;
    }

    public void AllReceive() {
        // 로딩 창 떠 있거나 받고 있을 때는 실행 안함
        if (GiftListItem.isReceive || isAllProccess)
            return;

        // Started by name like InitList, so it can be stopped by name.
        StartCoroutine("AllReceiveRoutine");
    }

    public IEnumerator AllReceiveRoutine() {
        // Set before the first yield, so a second AllReceive in the same frame is already
        // rejected.
        isAllProccess = true;
        
        // Paired with CheckPopup(false) at the very end of the routine.
        MainMenu.Instance.CheckPopup(true);
        Debug.LogError("[devtester]18");

        if (GiftManager.Instance.MyGiftList != null) {
            bool isReceive = false;

            // 아이템은 따로 처리 --> 상점에서 받을 수 있음 .
            foreach (_GIFT_INFO _gift in GiftManager.Instance.MyGiftList) {
                // Gifts of these types are not applied here, and the RemoveAll predicate below
                // keeps them in the list.
                if ( _gift.m_sGiftType == 1014 || _gift.m_sGiftType == 1015 || _gift.m_sGiftType == 1016 ||
                    _gift.m_sGiftType == 1017 || _gift.m_sGiftType == 1018 || _gift.m_sGiftType == 1019 || _gift.m_sGiftType == 1020 || _gift.m_sGiftType == 1021 ||
                    _gift.m_sGiftType == 1027 || _gift.m_sGiftType == 1028 || _gift.m_sGiftType == 1029 ||
                    _gift.m_sGiftType == 1032 || _gift.m_sGiftType == 1033 || _gift.m_sGiftType == 1034 || _gift.m_sGiftType == 1035 ||
                    _gift.m_sGiftType == 1036 || _gift.m_sGiftType == 1037 || _gift.m_sGiftType == 1038 ||
                    _gift.m_sGiftType == 1039 || _gift.m_sGiftType == 1040 )
                    continue;

                isReceive = LoginManager.Instance != null;

                // A type with no case in ReceiveItemCallback calls back at once; without
                // LoginManager no reply comes, so the loop below does not wait.
                ReceiveItemCallback(_gift, delegate() {
                    isReceive = false;
                });

                while (isReceive) yield return null;

                // Second step for each gift: the receive request goes out only after the local
                // apply's callback has cleared isReceive. The routine waits here until this
                // callback clears it too, and isAllProccess stays true meanwhile.
                if (LoginManager.Instance != null) {
                    isReceive = true;

                    LoginManager.Instance.ReceiveItem(_gift, delegate () {
                        isReceive = false;
                    });

                    while (isReceive) yield return null;
                }
            }

            // 레어 이상 아이템 성공하였을 때 알맹이는 지우지 않기
            GiftManager.Instance.MyGiftList.RemoveAll(delegate (_GIFT_INFO _gift) {
                // True for every type outside the skipped set. For gifts of types 3, 1014 and
                // 1002, only 1014 remains. Removal runs after the foreach because changing a List
                // while enumerating it throws InvalidOperationException.
                return _gift.m_sGiftType != 1014 && _gift.m_sGiftType != 1015 && _gift.m_sGiftType != 1016 &&
                    _gift.m_sGiftType != 1017 && _gift.m_sGiftType != 1018 && _gift.m_sGiftType != 1019 && _gift.m_sGiftType != 1020 && _gift.m_sGiftType != 1021 &&
                    _gift.m_sGiftType != 1027 && _gift.m_sGiftType != 1028 && _gift.m_sGiftType != 1029 &&
                    _gift.m_sGiftType != 1032 && _gift.m_sGiftType != 1033 && _gift.m_sGiftType != 1034 && _gift.m_sGiftType != 1035 &&
                    _gift.m_sGiftType != 1036 && _gift.m_sGiftType != 1037 && _gift.m_sGiftType != 1038 &&
                    _gift.m_sGiftType != 1039 && _gift.m_sGiftType != 1040;
            });

            isAllProccess = false;

            CheckAllButton();
            // Recounts the remaining gifts, refreshes the button again and restarts InitList with
            // the shortened list.
            Init();
        }

        // Waits one frame before the final CheckPopup(false).
        yield return null;
        MainMenu.Instance.CheckPopup(false);
    }

    /// <summary>
    /// Types n and 1000+n share a case for n from 1 to 9, while 1010 to 1013 have only the
    /// four-digit form, so plain 10 to 13 reach default. Each case adds m_sGiftNum to the local
    /// total, then sends the new total through SetRGWC with the callback. For type 3 with amount
    /// 500, EarnCoin(500) runs, then SetRGWC(3, setGoldCount(ChangeINT(GameCoin)), callback). Gold
    /// is converted with ChangeINT and the other totals with ChangeSHORT.
    /// </summary>
    void ReceiveItemCallback(_GIFT_INFO m_GiftInfo, LoginManager.ReceiveCallback _callback = null) {
        switch (m_GiftInfo.m_sGiftType) {
            case 1001: case 1:
                if (TicketCheck.instance != null)
                    TicketCheck.AddPlayCount((int)m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket)), _callback);
                break;
            case 1002: case 2:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnDiamond(m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), _callback);
                break;
            case 1003: case 3:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCoin(m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), _callback);
                break;
            case 1004: case 4:
                if (BonusManager.Instance != null)
                    BonusManager.Instance.AddBonus(m_GiftInfo.m_sGiftNum, true);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(BonusManager.BonusCount), _callback);
                break;
            case 1005: case 5:
                if (BonusManager.Instance != null)
                    CashManager.Instance.EarnEnchant(m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.GameEnchant), _callback);
                break;
            case 1006: case 6:
                // EarnCard's first argument picks the card kind; 0 to 7 match, in order,
                // RandomCard, BodyCard, WingCard, OptionCard and their A variants.
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(0, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.RandomCard), _callback);
                break;
            case 1007: case 7:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(1, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.BodyCard), _callback);
                break;
            case 1008: case 8:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(2, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.WingCard), _callback);
                break;
            case 1009: case 9:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(3, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.OptionCard), _callback);
                break;
            case 1010:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(4, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.RandomCardA), _callback);
                break;
            case 1011:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(5, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.BodyCardA), _callback);
                break;
            case 1012:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(6, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.WingCardA), _callback);
                break;
            case 1013:
                if (CashManager.Instance != null)
                    CashManager.Instance.EarnCard(7, m_GiftInfo.m_sGiftNum);
                if (LoginManager.Instance != null)
                    LoginManager.Instance.SetRGWC(m_GiftInfo.m_sGiftType, MyUtils.ChangeSHORT(CashManager.OptionCardA), _callback);
                break;
            // Calling back here keeps AllReceiveRoutine moving for types this switch does not
            // handle.
            default:
                if (_callback != null)
                    _callback();
                break;
        }
    }

    /// <summary>
    /// Polls the gift button every frame.
    /// </summary>
    public void Update() {
        if (m_uiGiftButton != null)
            m_uiGiftButton.CheckGift();
    }

    // 메시지가 없으면 모두 받기 버튼 비활성화
    void CheckAllButton() {
        if (m_uiAllButton != null) {
            // An empty list disables the receive-all button and gives it the disabled colour; any
            // gift enables it again.
            if (GiftManager.Instance.MyGiftList.Count <= 0) {
                m_uiAllButton.isEnabled = false;
                m_uiAllButton.UpdateColor(false, true);
            } else {
                m_uiAllButton.isEnabled = true;
                m_uiAllButton.UpdateColor(true, false);
            }
        }
    }

    /// <summary>
    /// Opens the lottery in random mode for the given type. It does nothing when no lottery is
    /// assigned.
    /// </summary>
    public void ShowLottery(int _nType, GiftLottery.Callback _callback) {
        if (m_uiLottery != null) {
            MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[devtester]19");
            m_uiLottery.InitRandomItem(_nType, _callback);
        }
    }

    /// <summary>
    /// Opens the lottery showing the fixed item named by the parts id.
    /// </summary>
    public void ShowLottery(string _partsId, GiftLottery.Callback _callback) {
        if (m_uiLottery != null) {
            MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[devtester]20");
            m_uiLottery.InitFixedItem(_partsId, _callback);
        }
    }

    /// <summary>
    /// Opens the lottery in best-item mode for a type and category index.
    /// </summary>
    public void ShowLottery(int _nType, int _nCateIndex, GiftLottery.Callback _callback) {
        if (m_uiLottery != null) {
            MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[devtester]21");
            m_uiLottery.InitBestItem(_nType, _nCateIndex, _callback);
        }
    }
}
