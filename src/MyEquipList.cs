/*
 * Drives an equipment screen that switches between a shop catalog, the player's inventory, a merge
 * view and a lottery view, each filtered by a category such as Body, Wing, Option, Hangar or
 * Special. Button handlers call ChangeCategoryAndType or ChangeTypeWithIndexA. That method checks
 * the request, sets up the preview models, counters, bottom mesh and camera colour, then starts
 * the ChangeList coroutine. ChangeList hides the panels, takes the equipment list from
 * DataManager, sorts it, hands it to the infinite list and shows the panels again. The category
 * name, shop state, previous state and selected list are shared fields that Refresh,
 * ExpandInvenCheck and the inventory expansion purchase read later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene component that Awake publishes through the static Instance field, so only the most
/// recently awakened copy is reachable there.
/// </summary>
public class MyEquipList : MonoBehaviour
{
    /// <summary>
    /// The values double as type indexes: Shop 0, Inventory 1, Mix 2, Lottery 3. These match the
    /// integers passed to ChangeTypeWithIndexA and cast back with (eShopListType).
    /// </summary>
    public enum eShopListType
    {
        Shop,
        Inventory,
        Mix,
        Lottery
    }

    #region Variables

    /// <summary>
    /// When true, the next Start opens the Inventory view instead of the Shop. Start then clears
    /// the flag, so later loads open the Shop again.
    /// </summary>
    public static bool g_bStartInven = false;

	public static MyEquipList Instance = null;

    /// <summary>
    /// Returns 0 to 4 for Body, Wing, Option, Hangar and Special, but only when a category with the
    /// current name exists in the player's inventory. Any other name gives -1. A name missing from
    /// the inventory also gives -1 and logs "Cate Error".
    /// </summary>
    public int GetCategory()
    {
        var retEquip = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(m_strCateName));
        if (retEquip != null)
        {
            if (m_strCateName.Equals("Body"))
            {
                return 0;
            }
            else if (m_strCateName.Equals("Wing"))
            {
                return 1;
            }
            else if (m_strCateName.Equals("Option"))
            {
                return 2;
            }
            else if (m_strCateName.Equals("Hangar"))
            {
                return 3;
            }
            else if (m_strCateName.Equals("Special"))
            {
                return 4;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            Debug.LogError("Cate Error");
            return -1;
        }
    }

    public MyInfiniteList m_InfiniteItem;   // 무한 리스트
    public UIPanel m_uiPanel;
    public UIGrid m_uiGrid;
    public GameObject m_objListItem;    // 재활용 리스트 아이템
    public GameObject m_objCenter;
    public GameObject m_objEnchantPopup;
    public Camera m_objModelCamera;
    public GameObject m_objShopButton;  // 상점 버튼
    public GameObject m_objInvenButton;    // 인벤 버튼
    public GameObject m_objLotteryCheck;
    public UILabel m_uiChangeLabel;
    public string m_strInvenWord;
    public string[] m_strShowWord;
    public MyUIButton[] m_uiButton;
    public UIButton m_uiExpandInven;
    public MyPopupInfo ExpandInvenPop;
    public UILabel m_uiBodyCount;
    public UILabel m_uiWingCount;
    public UILabel m_uiOptionCount;
    public UILabel m_uiSpecialCount;
    public UILabel m_uiHangarCount;
    public UILabel m_uiBodyMax;
    public UILabel m_uiWingMax;
    public UILabel m_uiOptionMax;
    public UILabel m_uiSpecialMax;
    public UILabel m_uiHangarMax;
    public MyTutorial m_myTutorial;
    public HelpWindow m_HelpWindow;

    public MyUITab m_objCateGroup;
    public PanelAction m_objShopGroup;
    public PanelAction m_objMixGroup;
    public PanelAction[] m_objButtonGroup;
    public PanelAction m_objTipGroup;
    public GameObject m_objLottery;
    public MySuperEnchant m_objSuperEnchant;
    public eShopListType m_eShopState;
    public string m_strEnchantLv = string.Empty;
    public string[] m_strEnchantLv2 = new string[2];
    public string[] m_strPowerName = new string[4];
    public PurchasePopup m_PurchasePop;
    public MyUnion m_MyUnion;
    public MyUnionMenu m_UnionMenu;
    /// <summary>
    /// Diamond price of each inventory expansion step, indexed by the current slot count minus 10.
    /// For example, 12 slots gives index 2 and a price of 300.
    /// </summary>
    public int[] ExpandPay = new int[] { 100, 200, 300, 400, 500 };
    public string m_strWingCate = string.Empty;
    private int _reuseCount = 5;	// 한번에 생성할 아이템 갯수
    private int _index;
    private int _maxCount;
    private int _maxItemCount;
    public PlayerManager m_Airplane;
    public RobotManager m_Robot;
    public MyHangarPreview m_Hangar;
    public List<MyErrorPopupInfo> m_ErrorPop;
    public GameObject m_objBottom;
    public Mesh m_BottomShop;
    public Material m_BottomMatShop;
    public Mesh m_BottomInventory;
    public Material m_BottomMatInventory;
    public Color m_ShopColor;
    public Color m_InventoryColor;

    public Vector3 CameraPosition;
    public Vector3 CameraRotation;
    /// <summary>
    /// Current category name, read by almost every method here. It starts at "Body" and is replaced
    /// on every category change.
    /// </summary>
    private string m_strCateName = "Body";
    /// <summary>
    /// Category whose list is on screen. ChangeList sets it to null before each switch, so it stays
    /// null in Lottery or when the name is not found.
    /// </summary>
    private BaseEquipCategory m_Category;
    /// <summary>
    /// List handed to the infinite list. In Shop and Inventory it is the category's own list, so
    /// sorting it reorders the category data; in Mix it is a new filtered copy.
    /// </summary>
    private List<BaseEquipment> m_Equipments;
    /// <summary>
    /// View to return to. It is saved when the type changes, when the union menu opens or when
    /// super enchant opens, and the parameterless ChangeTypeWithIndex reads it.
    /// </summary>
    private eShopListType m_ePrevState;
    /// <summary>
    /// Vertical position of the list panel, captured at the start of every Refresh.
    /// </summary>
    private float m_dwListY;

    #endregion
    /// <summary>
    /// Runs before Start, so other objects can reach this screen through Instance from their own
    /// Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        MyAndroidBackKey.isInactive = false;
    }

    // Init
    private void Start()
    {
        // The tutorial object is switched on before any list is built.
        if (m_myTutorial != null)
            m_myTutorial.gameObject.SetActive(true);

        UICamera _UIcamera = UICamera.current;
        if (_UIcamera != null) _UIcamera.allowMultiTouch = false;

        // Nothing is initialised when the catalog is empty, because the first category name comes
        // from AllEquipments[0], which would throw on an empty list.
        if (DataManager.Instance.AllEquipments != null && DataManager.Instance.AllEquipments.Count > 0)
        {
            // The purchase popup is shared through DataManager only if none is registered yet, so
            // an earlier registration is kept.
            if (DataManager.Instance.m_PurchasePop == null && m_PurchasePop != null)
                DataManager.Instance.m_PurchasePop = m_PurchasePop;

            // Type 1 opens the Inventory. The false argument skips the hide and show panel
            // animations in ChangeList.
            if (g_bStartInven)
            {
                ChangeCategoryAndType(1, DataManager.Instance.AllEquipments[0].Name, false);
                g_bStartInven = false;
            }
            else
            {
                ChangeCategoryAndType(0, DataManager.Instance.AllEquipments[0].Name, false);
            }
            // Registers this screen's centre anchor with CashManager, but only when the catalog
            // check above passed.
            if (m_objCenter != null)
                CashManager.Instance.m_objAnchorCenter = m_objCenter;
        }
    }
    /// <summary>
    /// Returns true only when at least one non-hangar inventory category exists and none of them
    /// reports CheckMax as true. It returns false when DataManager is missing, when the list is
    /// empty, or as soon as one category reports true.
    /// </summary>
    public bool CheckInventory()
    {
        if (DataManager.Instance != null)
        {
            var temp = DataManager.Instance.MyEquipInventory.FindAll(c => c.isHangar == false);
            if (temp != null && temp.Count > 0)
            {
                foreach (BaseEquipCategory _cate in temp)
                {
                    if (_cate.CheckMax() == true)
                        return false;
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Probes card slots 0 through 7 and returns true on the first slot CashManager reports for.
    /// The result drives the lottery check mark in ChangeList.
    /// </summary>
    public bool CheckCardCount()
    {
        for (int i = 0; i < 8; i++)
        {
            if (CashManager.Instance.CheckCard(i))
                return true;
        }
        return false;
    }

    #region ButtonFunctions
    /// <summary>
    /// The equipment description is a localization key. The window opens only when the window, the
    /// equipment and a non-empty key are all present.
    /// </summary>
    public void ShowHelpWindow(BaseEquipment _equip)
    {
        if (m_HelpWindow != null && _equip != null && !string.IsNullOrEmpty(_equip._Description))
        {
            m_HelpWindow.Init(Localization.instance.Get(_equip._Description));
            m_HelpWindow.gameObject.SetActive(true);
        }

    }

    public void HideHelpWindow()
    {
        if (m_HelpWindow != null)
            m_HelpWindow.gameObject.SetActive(false);
    }


    // 정비소로
    public void GoHangar()
    {
        Application.LoadLevel("Scene_home");
    }
    #endregion

    #region DataFunctions
    /// <summary>
    /// Sets local values, so the position and rotation are relative to the camera's parent. A
    /// missing camera is ignored.
    /// </summary>
    public void ChangeCameraPosition(Vector3 _pos, Quaternion _rot)
    {
        if(m_objModelCamera != null)
        {
            m_objModelCamera.transform.localPosition = _pos;
            m_objModelCamera.transform.localRotation = _rot;
        }
    }
    /// <summary>
    /// Finds the first popup entry whose ErrorCode equals the code. If there is no list or no
    /// match, nothing is shown and the callbacks are never called. Prefixes are applied after
    /// SetInfo has created the dialog.
    /// </summary>
    public void ShowErrorMessage(string _code, string[] _strPrefix = null, MyPopupDialog.delegateDialogResult _Ok = null,
        MyPopupDialog.delegateDialogResult _Cancel = null)
    {
        if (m_ErrorPop != null && m_ErrorPop.Count > 0)
        { 
            MyErrorPopupInfo _info = m_ErrorPop.Find(pop => pop.ErrorCode.Equals(_code));
            if (_info != null)
            {
                MyPopupDialog _pop = _info.SetInfo(m_objCenter, _Ok, _Cancel);
                if (_strPrefix != null)
                    _pop.SetPrefixes(_strPrefix);
            }
        }
    }

    /// <summary>
    /// Restores the inspector position and converts the Euler angles in CameraRotation to a
    /// rotation.
    /// </summary>
    public void CameraReset()
    {
        if(m_objModelCamera != null)
        {
            m_objModelCamera.transform.localPosition = CameraPosition;
            m_objModelCamera.transform.localRotation = Quaternion.Euler(CameraRotation);
        }
    }

    /// <summary>
    /// Calls Reset on the MyEquipListItem of every row the infinite list currently holds.
    /// </summary>
    public void ListButtonReset()
    {
        if (m_InfiniteItem != null)
        {
            foreach (MyInfiniteItem _item in m_InfiniteItem.getList)
            {
                _item.GetComponent<MyEquipListItem>().Reset();
            }
        }

    }

    // 카테고리 변경에 따른 내부 변수 재할당
    public void ChangeCategoryWithIndex(int _cateIndex)
    {
        // The index is a position in DataManager.AllEquipments, not the enum order used by
        // GetCategory.
        ChangeCategoryWithName(DataManager.Instance.AllEquipments[_cateIndex].Name);
    }
    // 카테고리 변경에 따른 내부 변수 재할당
    public void ChangeCategoryWithName(string _cateName)
    {
        // Keeps the current shop state and passes false, so the list is rebuilt without the panel
        // animations.
        m_strCateName = _cateName;

        ChangeCategoryAndType((int)m_eShopState, _cateName, false);
    }

    // 카테고리 & 타입 변경
    public void ChangeCategoryAndType(int _typeIndex, string _cateName, bool _isMove = true)
    {
        // The name must be stored first, because ChangeTypeWithIndexA and the coroutine it starts
        // both read m_strCateName.
        m_strCateName = _cateName;
        ChangeTypeWithIndexA(_typeIndex, _isMove);
    }

    // 타입 변경에 따른 내부 변수 재할당
    public void ChangeTypeWithIndex(int _typeIndex)
    {
        // Always animates the panels, unlike the category change methods.
        ChangeTypeWithIndexA(_typeIndex, true);
    }
    public void ChangeTypeWithIndex()
    {
        // Goes back to the view saved in m_ePrevState, for example the one active before
        // ShowSuperEnchant or the union menu hid the list.
        ChangeTypeWithIndexA((int)m_ePrevState, true);
    }

    // 타입 변경에 따른 내부 변수 재할당
    public void ChangeTypeWithIndexA(int _typeIndex, bool _isMove = true)
    {
        // Any index outside 0 to 3 falls through every branch below and ends up as Shop.
        eShopListType _type = eShopListType.Shop;

        // Merge is refused before any preview model or saved state is changed.
        if (_typeIndex.Equals(2))
        {
            // Example: a Wing category with one item gives WING_TWO_MORE and the view stays
            // unchanged. If the category is missing from the inventory, both checks pass and the
            // Mix branch below logs the error instead.
            var _mixCate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(m_strCateName));
            if (_mixCate != null && m_strCateName.Equals("Hangar"))
            {
                ShowErrorMessage("HANGAR_NOT_UNION");
                return;
            }
            if (_mixCate != null && _mixCate.Equipments.Count <= 1)
            {
                ShowErrorMessage("WING_TWO_MORE");
                return;
            }
        }

        // Compares against the state before this switch, because m_eShopState is only updated
        // later inside ChangeList. Selecting the same type again keeps the older saved state.
        if (m_eShopState != (eShopListType)_typeIndex)
            m_ePrevState = m_eShopState;

        // Airplane / Robot View
        if (m_strCateName.Equals("Hangar"))
        {
            // In Hangar with Shop selected, the models are left as they are. Every other
            // combination shows the airplane and hides the robot and hangar preview. These three
            // fields are used without null checks, so they must be assigned.
            if (!_typeIndex.Equals(0))
            {
                m_Airplane.gameObject.SetActive(true);
                m_Robot.gameObject.SetActive(false);
                m_Hangar.gameObject.SetActive(false);
            }
        }
        else
        {
            m_Airplane.gameObject.SetActive(true);
            m_Robot.gameObject.SetActive(false);
            m_Hangar.gameObject.SetActive(false);
        }


        // Equipped data is refreshed through DataManager before the counters below are written.
        if (DataManager.Instance != null)
            DataManager.Instance.EquipedUpdate();

        if (_typeIndex.Equals(0))
        {
            // 상점 버튼으로 바꿨을 때는 구매탭으로 넘어간다.
            _type = eShopListType.Shop;
            // Category Button off
            if (m_objCateGroup != null)
            {
                // The shop view turns the category sprites off and hides every count and max
                // label.
                m_objCateGroup.RefreshSprite(false);
                if (m_uiBodyCount != null)
                    m_uiBodyCount.gameObject.SetActive(false);
                if (m_uiWingCount != null)
                    m_uiWingCount.gameObject.SetActive(false);
                if (m_uiOptionCount != null)
                    m_uiOptionCount.gameObject.SetActive(false);
                if (m_uiSpecialCount != null)
                    m_uiSpecialCount.gameObject.SetActive(false);
                if (m_uiHangarCount != null)
                    m_uiHangarCount.gameObject.SetActive(false);
                if (m_uiBodyMax != null)
                    m_uiBodyMax.gameObject.SetActive(false);
                if (m_uiWingMax != null)
                    m_uiWingMax.gameObject.SetActive(false);
                if (m_uiOptionMax != null)
                    m_uiOptionMax.gameObject.SetActive(false);
                if (m_uiSpecialMax != null)
                    m_uiSpecialMax.gameObject.SetActive(false);
                if (m_uiHangarMax != null)
                    m_uiHangarMax.gameObject.SetActive(false);

            }
            // Bottom
            if (m_objBottom != null)
            {
                // The mesh is swapped only when the bottom object has a MeshFilter and a shop mesh
                // is assigned. The material is swapped on its own condition.
                MeshFilter _filter = m_objBottom.GetComponent<MeshFilter>();
                if (_filter != null)
                {
                    if (m_BottomShop != null)
                        _filter.mesh = m_BottomShop;
                }
                if (m_BottomMatShop != null)
                    m_objBottom.renderer.material = m_BottomMatShop;
            }
            // Model Background Shop
            if (m_objModelCamera != null && m_objModelCamera.clearFlags != CameraClearFlags.Skybox && m_objModelCamera.clearFlags != CameraClearFlags.Depth)
                m_objModelCamera.backgroundColor = m_ShopColor;

        }
        else if (_typeIndex.Equals(1))
        {
            // 인벤 버튼일 때는 인벤토리로 바꾼다.
            _type = eShopListType.Inventory;
            // Category Button on
            if (m_objCateGroup != null)
            {
                // Each counter shows GetInvenCount for its category name; the max labels are
                // filled by ExpandInvenCheck.
                m_objCateGroup.RefreshSprite(true);
                if (m_uiBodyCount != null)
                {
                    m_uiBodyCount.gameObject.SetActive(true);
                    m_uiBodyCount.text = DataManager.Instance.GetInvenCount("Body").ToString();
                }
                if (m_uiWingCount != null)
                {
                    m_uiWingCount.gameObject.SetActive(true);
                    m_uiWingCount.text = DataManager.Instance.GetInvenCount("Wing").ToString();
                }
                if (m_uiOptionCount != null)
                {
                    m_uiOptionCount.gameObject.SetActive(true);
                    m_uiOptionCount.text = DataManager.Instance.GetInvenCount("Option").ToString();
                }
                if (m_uiSpecialCount != null)
                {
                    m_uiSpecialCount.gameObject.SetActive(true);
                    m_uiSpecialCount.text = DataManager.Instance.GetInvenCount("Special").ToString();
                }
                if (m_uiHangarCount != null)
                {
                    m_uiHangarCount.gameObject.SetActive(true);
                    m_uiHangarCount.text = DataManager.Instance.GetInvenCount("Hangar").ToString();
                }
                if (m_uiBodyMax != null)
                    m_uiBodyMax.gameObject.SetActive(true);
                if (m_uiWingMax != null)
                    m_uiWingMax.gameObject.SetActive(true);
                if (m_uiOptionMax != null)
                    m_uiOptionMax.gameObject.SetActive(true);
                if (m_uiSpecialMax != null)
                    m_uiSpecialMax.gameObject.SetActive(true);
                if (m_uiHangarMax != null)
                    m_uiHangarMax.gameObject.SetActive(true);
            }
            // Bottom
            if (m_objBottom != null)
            {
                MeshFilter _filter = m_objBottom.GetComponent<MeshFilter>();
                if (_filter != null)
                {
                    if (m_BottomInventory != null)
                        _filter.mesh = m_BottomInventory;
                }
                if (m_BottomMatInventory != null)
                    m_objBottom.renderer.material = m_BottomMatInventory;
            }
            // Model Background Inventory
            if (m_objModelCamera != null && m_objModelCamera.clearFlags != CameraClearFlags.Skybox && m_objModelCamera.clearFlags != CameraClearFlags.Depth)
                m_objModelCamera.backgroundColor = m_InventoryColor;
        }
        else if (_typeIndex.Equals(2))
        {
            // The Mix checks run again here. An unknown category logs an error and returns before
            // the coroutine starts, so the view does not change.
            _type = eShopListType.Mix;
            var _curCate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(m_strCateName));
            if (_curCate != null)
            {
                if (m_strCateName.Equals("Hangar"))
                {
                    ShowErrorMessage("HANGAR_NOT_UNION");
                    return;
                }
                if (_curCate.Equipments.Count <= 1)
                {
                    ShowErrorMessage("WING_TWO_MORE");
                    return;
                }


                // Selects the category button only when the group is assigned, and only for Body,
                // Wing or Option. Special gets no button call.
                if (m_objCateGroup != null)
                if (_curCate.Name.Equals("Body"))
                {
                    m_objCateGroup.ShowButton(0);
                }
                else if (_curCate.Name.Equals("Wing"))
                {
                    m_objCateGroup.ShowButton(1);
                }
                else if (_curCate.Name.Equals("Option"))
                {
                    m_objCateGroup.ShowButton(2);
                }
            }
            else
            {
                Debug.LogError("Cate Error");
                return;
            }

            // Category Button on
            if (m_objCateGroup != null)
            {
                // Mix shows the same counters, bottom mesh and background as the Inventory view.
                m_objCateGroup.RefreshSprite(true);
                if (m_uiBodyCount != null)
                {
                    m_uiBodyCount.gameObject.SetActive(true);
                    m_uiBodyCount.text = DataManager.Instance.GetInvenCount("Body").ToString();
                }
                if (m_uiWingCount != null)
                {
                    m_uiWingCount.gameObject.SetActive(true);
                    m_uiWingCount.text = DataManager.Instance.GetInvenCount("Wing").ToString();
                }
                if (m_uiOptionCount != null)
                {
                    m_uiOptionCount.gameObject.SetActive(true);
                    m_uiOptionCount.text = DataManager.Instance.GetInvenCount("Option").ToString();
                }
                if (m_uiSpecialCount != null)
                {
                    m_uiSpecialCount.gameObject.SetActive(true);
                    m_uiSpecialCount.text = DataManager.Instance.GetInvenCount("Special").ToString();
                }
                if (m_uiHangarCount != null)
                {
                    m_uiHangarCount.gameObject.SetActive(true);
                    m_uiHangarCount.text = DataManager.Instance.GetInvenCount("Hangar").ToString();
                }
                if (m_uiBodyMax != null)
                    m_uiBodyMax.gameObject.SetActive(true);
                if (m_uiWingMax != null)
                    m_uiWingMax.gameObject.SetActive(true);
                if (m_uiOptionMax != null)
                    m_uiOptionMax.gameObject.SetActive(true);
                if (m_uiSpecialMax != null)
                    m_uiSpecialMax.gameObject.SetActive(true);
                if (m_uiHangarMax != null)
                    m_uiHangarMax.gameObject.SetActive(true);
            }
            Debug.Log("Cate Name : " + m_strCateName);
            // Bottom
            if (m_objBottom != null)
            {
                MeshFilter _filter = m_objBottom.GetComponent<MeshFilter>();
                if (_filter != null)
                {
                    if (m_BottomInventory != null)
                        _filter.mesh = m_BottomInventory;
                }
                if (m_BottomMatInventory != null)
                    m_objBottom.renderer.material = m_BottomMatInventory;
            }
            // Model Background Inventory
            if (m_objModelCamera != null && m_objModelCamera.clearFlags != CameraClearFlags.Skybox && m_objModelCamera.clearFlags != CameraClearFlags.Depth)
                m_objModelCamera.backgroundColor = m_InventoryColor;
        }
        else if (_typeIndex.Equals(3))
        {
            // Only the type is set here; ChangeList turns on the lottery object.
            _type = eShopListType.Lottery;
        }

        // The switch finishes asynchronously, so m_eShopState and the list still show the old view
        // until the coroutine reaches its state assignment.
        StartCoroutine(ChangeList(_type, m_strCateName, _isMove));
    }

    /// <summary>
    /// The argument is passed to ChangeTypeWithIndex as a type index. Hangar and single-item
    /// categories are refused with the same error codes used for Mix.
    /// </summary>
    public void ShowUnionSelector(int _cateIndex)
    {
        if (m_UnionMenu != null)
        {
            var _curCate = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(m_strCateName));
            if (_curCate != null)
            {
                if (m_strCateName.Equals("Hangar"))
                {
                    ShowErrorMessage("HANGAR_NOT_UNION");
                    return;
                }
                if (_curCate.Equipments.Count <= 1)
                {
                    ShowErrorMessage("WING_TWO_MORE");
                    return;
                }
                if (m_strCateName.Equals("Wing"))
                {
                    // Wing does not change the type here. It saves the current view, hides the
                    // list with its buttons and tip, and opens the union menu.
                    m_ePrevState = m_eShopState;
                    HideList(false, true, true);
                    m_UnionMenu.gameObject.SetActive(true);
                }
                else
                {
                    // Other categories set the union type to Grade before switching the view.
                    if (m_MyUnion != null)
                        m_MyUnion.eType = MyUnion.eUnionType.Grade;
                    ChangeTypeWithIndex(_cateIndex);
                }
            }
            else
            {
                Debug.LogError("Cate Error");
                return;
            }
        }
        else
        {
            // Without a union menu the switch happens directly, and only ChangeTypeWithIndexA's
            // own Mix checks apply.
            ChangeTypeWithIndex(_cateIndex);
        }
    }

    /// <summary>
    /// The equipment is handed to Init before the list is hidden. The current view is saved so the
    /// parameterless ChangeTypeWithIndex can return to it.
    /// </summary>
    public void ShowSuperEnchant(BaseEquipment _equip)
    {
        if (m_objSuperEnchant != null)
        {
            m_objSuperEnchant.Init(_equip);
            m_ePrevState = m_eShopState;
            HideList(false, true, true);
            m_objSuperEnchant.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the expand button only in the Inventory view for Body, Wing, Option or Special, and
    /// only when CheckInvenCount returns a value above -1. It also rewrites all five max labels.
    /// </summary>
    public void ExpandInvenCheck()
    {
        int _index = -1;
        Debug.Log("Cate name : " + m_strCateName + "Shop Type : " + m_eShopState);
        if (m_strCateName == "Body") _index = 0;
        else if (m_strCateName == "Wing") _index = 1;
        else if (m_strCateName == "Option") _index = 2;
        else if (m_strCateName == "Special") _index = 3;
        else _index = -1;

        if(m_uiExpandInven != null)
        {
            if (m_eShopState == eShopListType.Inventory)
            {
                if (_index > -1)
                {
                    // A result of -1 or less hides and disables the button; any other value shows
                    // and enables it.
                    if (DataManager.Instance.CheckInvenCount(_index) > -1)
                    {
                        m_uiExpandInven.isEnabled = true;
                        m_uiExpandInven.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_uiExpandInven.isEnabled = false;
                        m_uiExpandInven.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_uiExpandInven.isEnabled = false;
                    m_uiExpandInven.gameObject.SetActive(false);
                }
            }
            else
            {
                m_uiExpandInven.isEnabled = false;
                m_uiExpandInven.gameObject.SetActive(false);
            }
        }

        // GetInvenMaxCount is called with 4 for Special and 3 for Hangar, unlike the 0 to 3 index
        // used for CheckInvenCount above.
        if (m_uiBodyMax != null)
            m_uiBodyMax.text = "/ " + DataManager.Instance.GetInvenMaxCount(0).ToString();
        if (m_uiWingMax != null)
            m_uiWingMax.text = "/ " + DataManager.Instance.GetInvenMaxCount(1).ToString();
        if (m_uiOptionMax != null)
            m_uiOptionMax.text = "/ " + DataManager.Instance.GetInvenMaxCount(2).ToString();
        if (m_uiSpecialMax != null)
            m_uiSpecialMax.text = "/ " + DataManager.Instance.GetInvenMaxCount(4).ToString();
        if (m_uiHangarMax != null)
            m_uiHangarMax.text = "/ " + DataManager.Instance.GetInvenMaxCount(3).ToString();
    }

    /// <summary>
    /// Opens the confirmation popup for one more slot; confirming calls ExpandInventory. Hangar and
    /// unknown categories do nothing.
    /// </summary>
    public void ExpandRequest()
    {
        int _index = -1;
        if (m_strCateName == "Body") _index = 0;
        else if (m_strCateName == "Wing") _index = 1;
        else if (m_strCateName == "Option") _index = 2;
        else if (m_strCateName == "Special") _index = 3;
        else _index = -1;

        if (_index > -1 && ExpandInvenPop != null)
        {
            int _currCount = DataManager.Instance.CheckInvenCount(_index);
            if (_currCount > -1)
            {
                // Example: a current count of 11 gives pay index 1, a price of 200 and a new count
                // of 12.
                int _payIndex = _currCount - 10;

                if (ExpandInvenPop.Popup != null)
                {
                    MyPopupDialog _pop = ExpandInvenPop.SetInfo(m_objCenter, ExpandInventory);
                    // The three prefixes are the price with thousands separators, the localized
                    // category name plus a space, and the new count. The name key uses two digits:
                    // Body 01, Wing 02, Option 03, and Special maps to 05.
                    _pop.SetPrefixes(new string[] { 
                        ExpandPay[_payIndex].ToString("#,##0"), 
                        Localization.instance.Get(string.Format("SHOP_CATE_NAME_{0:00}", (_index) == 3 ? 5 : _index + 1)) + " ",
                        (_currCount + 1).ToString() 
                    });
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the category index and price exactly as ExpandRequest does. When CheckDiamond
    /// fails, nothing happens here.
    /// </summary>
    public void ExpandInventory()
    {
        int _index = -1;
        if (m_strCateName == "Body") _index = 0;
        else if (m_strCateName == "Wing") _index = 1;
        else if (m_strCateName == "Option") _index = 2;
        else if (m_strCateName == "Special") _index = 3;
        else _index = -1;
        if (_index > -1)
        {
            int _currCount = DataManager.Instance.CheckInvenCount(_index);
            if (_currCount > -1)
            {
                int _payIndex = _currCount - 10;

                if (CashManager.Instance.CheckDiamond(ExpandPay[_payIndex]))
                {
                    // 인벤토리 확장 
                    LoginManager.Instance.ExpandInventory((short)_index, (short)(_currCount + 1),
                        LoginManager.Instance.setRubyCount((ushort)(CashManager.GameDiamond - ExpandPay[_payIndex])),
                            () =>
                            {
                                // The local slot count and diamond balance change only in this
                                // callback, after LoginManager's request reports back. Example:
                                // with 500 diamonds and a count of 11, the request carries the
                                // balance after paying 200 (300), and on return the count becomes
                                // 12.
                                DataManager.Instance.ChangeInvenCount(_index, _currCount + 1);
                                CashManager.Instance.SpendDiamond(ExpandPay[_payIndex]);
                                ExpandInvenCheck();
                                ShowErrorMessage("EXPAND_RESULT");
                            }
                        );
                }

            }
        }
    }
    #endregion

    #region DisplayFunctions
    /// <summary>
    /// Rebuilds the visible list for a type and category. It must run as a coroutine because it
    /// waits for the list components and for the panel animations to finish.
    /// </summary>
    public IEnumerator ChangeList(eShopListType _type, string _cateName, bool isMove)
    {
        // Waits frame by frame until the infinite list's drag panel and grid exist, which can be
        // later than Start.
        while (m_InfiniteItem.m_DragPanel.panel == null || m_InfiniteItem.m_Grid == null)
        {
            yield return null;
        }

        if (isMove)
        {
            // Mix and Lottery also hide the button group; every type hides the tip.
            if (_type == eShopListType.Mix || _type == eShopListType.Lottery)
            {
                HideList(false, true, true);
            }
            else
            {
                HideList(false, false, true);
            }

            if (_type != eShopListType.Mix)
            {
                // The union panel is hidden when leaving for any view other than Mix, but only
                // while its action has not ended.
                if (m_MyUnion != null)
                {
                    PanelAction _action = m_MyUnion.GetComponent<PanelAction>();
                    if (_action != null && _action.GetActionEnd == false)
                    {
                        _action.HidePanel();
                    }
                }
            }
            // Waits until the hide animation of the shop group ends before the content is swapped.
            if (m_objShopGroup != null)
                while (!m_objShopGroup.GetActionEnd)
                {
                    yield return null;
                }
        }

        // Lottery
        if (m_objLotteryCheck != null)
        {
            // The lottery check mark is shown whenever any card slot is reported.
            m_objLotteryCheck.SetActive(CheckCardCount());
        }
        // An empty name falls back to the first catalog category.
        if (string.IsNullOrEmpty(_cateName)) _cateName = DataManager.Instance.AllEquipments[0].Name;
        // Category Init
        m_Category = null;
        // Clearing both first means a Lottery view or an unknown category leaves them null, which
        // skips the item setup below.
        m_Equipments = null;

        // The new state is stored only here, after the waits above.
        m_eShopState = _type;
        switch (m_eShopState)
        {
            case MyEquipList.eShopListType.Shop:
                if (m_objCateGroup != null)
                    m_objCateGroup.ShowAll();
                if (m_objShopButton != null)
                    m_objShopButton.SetActive(false);
                if (m_objInvenButton != null)
                    m_objInvenButton.SetActive(true);
                if (m_uiChangeLabel != null)
                {
                    // m_strShowWord must hold five keys in the order Body, Wing, Option, Hangar,
                    // Special.
                    if (_cateName == "Body")
                        m_uiChangeLabel.text = Localization.instance.Get(m_strShowWord[0]);
                    if (_cateName == "Wing")
                        m_uiChangeLabel.text = Localization.instance.Get(m_strShowWord[1]);
                    if (_cateName == "Option")
                        m_uiChangeLabel.text = Localization.instance.Get(m_strShowWord[2]);
                    if (_cateName == "Hangar")
                        m_uiChangeLabel.text = Localization.instance.Get(m_strShowWord[3]);
                    if (_cateName == "Special")
                        m_uiChangeLabel.text = Localization.instance.Get(m_strShowWord[4]);
                }

                // Shop reads the full catalog from AllEquipments, while Inventory and Mix read
                // MyEquipInventory.
                m_Category = DataManager.Instance.AllEquipments.Find(a => a.Name.Equals(_cateName));
                if (m_Category != null)
                {
                    m_Equipments = m_Category.Equipments;
                }
                
                break;
            case MyEquipList.eShopListType.Inventory:
                if (m_objCateGroup != null)
                    m_objCateGroup.ShowAll();
                if (m_objShopButton != null)
                    m_objShopButton.SetActive(true);
                if (m_objInvenButton != null)
                    m_objInvenButton.SetActive(false);
                if (m_uiChangeLabel != null)
                    m_uiChangeLabel.text = Localization.instance.Get(m_strInvenWord);

                m_Category = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_cateName));
                if (m_Category != null)
                {
                    m_Equipments = m_Category.Equipments;
                }
                break;
            case MyEquipList.eShopListType.Mix:
                // The union panel is switched on and told the category before the list is
                // filtered.
                if (m_MyUnion != null)
                {
                    m_MyUnion.gameObject.SetActive(true);
                    m_MyUnion.ChangeCate(_cateName);
                }
                m_Category = DataManager.Instance.MyEquipInventory.Find(a => a.Name.Equals(_cateName));
                if (m_Category != null)
                {
                    // Items marked hidden are left out of the Mix list. This filter builds a new
                    // list, so the category's own list is not reordered.
                    List<BaseEquipment> _mixList = new List<BaseEquipment>();
                    foreach (BaseEquipment _equip in m_Category.Equipments)
                    {
                        if (_equip._isHidden == false)
                        {
                            _mixList.Add(_equip);
                        }
                    }
                    m_Equipments = _mixList;
                }

                break;
            case MyEquipList.eShopListType.Lottery:
                if (m_objLottery != null)
                {
                    m_objLottery.SetActive(true);
                }
                break;
        }

        // Item Init
        if (m_Category != null && m_Equipments != null)
        {
            Debug.Log("List Type : " + m_eShopState.ToString() + ", Category Name : " + m_Category.Name + ", Atlas : " + m_Category.EquipAtlas);
            ExpandInvenCheck();
            // Stores the item count and refreshes the expand button and max labels before sorting.
            _maxItemCount = m_Equipments.Count;

            bool _isActive = true;

            // A Mix list with one item or none does not initialise the infinite list.
            if (m_eShopState == eShopListType.Mix)
            {
                if (m_Equipments.Count <= 1)
                    _isActive = false;
            }
            else if (m_eShopState == eShopListType.Shop)
            {
                // Sorting is in place on the category's list, so the catalog order itself changes.
                // Hangar keeps its stored order, and Mix is not sorted.
                if (_cateName != "Hangar")
                    m_Equipments.Sort(SortShop);
            }
            else if (m_eShopState == eShopListType.Inventory)
                m_Equipments.Sort(SortInven);

            // The list starts at index 0 and receives the category's atlas and this screen as its
            // owner.
            if (_isActive && m_InfiniteItem != null)
                m_InfiniteItem.Init(_maxItemCount, 0, m_Equipments, m_eShopState, m_Category.EquipAtlas, this);
        }

        if (isMove)
        {
            // Mix shows only the shop group, Lottery shows nothing, and Shop and Inventory also
            // bring back the tip.
            if (m_eShopState == eShopListType.Mix)
                ShowList(false, false, false);
            else if (m_eShopState == eShopListType.Lottery)
            {
            }
            else
                ShowList(false, false, true);

            // Waits for the show animation, so the coroutine ends only after the panel is settled.
            if (m_objShopGroup != null)
                while (!m_objShopGroup.GetActionEnd)
                {
                    yield return null;
                }
        }
    }
    /// <summary>
    /// Re-reads the current category's items without sorting them, updates the counters, and then
    /// calls OnActivate with the given flag. The Lottery state keeps the previous list.
    /// </summary>
    public void Refresh(bool _isNewList)
    {
        m_dwListY = m_uiPanel.cachedTransform.localPosition.y;
        switch (m_eShopState)
        {
            case eShopListType.Shop:
                if (m_Category != null)
                {
                    m_Equipments = m_Category.Equipments;
                }
                break;
            case eShopListType.Inventory:
                if (m_Category != null)
                {
                    m_Equipments = m_Category.Equipments;
                }
                break;
            case eShopListType.Mix:
                if (m_Category != null)
                {
                    List<BaseEquipment> _mixList = new List<BaseEquipment>();
                    foreach (BaseEquipment _equip in m_Category.Equipments)
                    {
                        if (_equip._isHidden == false)
                        {
                            _mixList.Add(_equip);
                        }
                    }
                    m_Equipments = _mixList;
                }
                break;
        }
        if (m_uiBodyCount != null)
            m_uiBodyCount.text = DataManager.Instance.GetInvenCount("Body").ToString();
        if (m_uiWingCount != null)
            m_uiWingCount.text = DataManager.Instance.GetInvenCount("Wing").ToString();
        if (m_uiOptionCount != null)
            m_uiOptionCount.text = DataManager.Instance.GetInvenCount("Option").ToString();
        if (m_uiSpecialCount != null)
            m_uiSpecialCount.text = DataManager.Instance.GetInvenCount("Special").ToString();
        if (m_uiHangarCount != null)
            m_uiHangarCount.text = DataManager.Instance.GetInvenCount("Hangar").ToString();
        if (m_Equipments != null)
            OnActivate(true, _isNewList);
    }

    /// <summary>
    /// The pingpong flag chooses the panel's pingpong animation over the plain one. The tip gets a
    /// new random text before it appears.
    /// </summary>
    public void ShowList(bool _bPingpong, bool _bWithButton, bool _bWithTip)
    {
        if (m_objShopGroup != null)
        {
            if (!_bPingpong)
                m_objShopGroup.ShowPanel();
            else
                m_objShopGroup.ShowPanelWithPingpong();
        }
        if (_bWithTip)
        {
            if (m_objTipGroup != null)
            {
                RandomLabel _label = m_objTipGroup.GetComponentInChildren<RandomLabel>();
                if (_label != null)
                    _label.ChangeLabel();
                if (!_bPingpong)
                    m_objTipGroup.ShowPanel();
                else
                    m_objTipGroup.ShowPanelWithPingpong();
            }
        }
        if (_bWithButton)
        {
            if (m_objButtonGroup != null)
            {
                ShowButtons();
            }
        }
    }
    /// <summary>
    /// Calls ShowPanel on every button group; an empty array returns early.
    /// </summary>
    public void ShowButtons()
    {
        if (m_objButtonGroup != null)
        {
            if (m_objButtonGroup.Length < 1)
                return;

            for (int i = 0; i < m_objButtonGroup.Length; i++)
            {
                m_objButtonGroup[i].ShowPanel();
            }
        }
    }
    /// <summary>
    /// Mirror of ShowButtons using HidePanel.
    /// </summary>
    public void HideButtons()
    {
        if (m_objButtonGroup != null)
        {
            if (m_objButtonGroup.Length < 1)
                return;

            for (int i = 0; i < m_objButtonGroup.Length; i++)
            {
                m_objButtonGroup[i].HidePanel();
            }
        }
    }
    /// <summary>
    /// Mirror of ShowList, except that the tip text is not changed when hiding.
    /// </summary>
    public void HideList(bool _bPingpong, bool _bWithButton, bool _bWithTip)
    {
        if (m_objShopGroup != null)
        {
            if (!_bPingpong)
                m_objShopGroup.HidePanel();
            else
                m_objShopGroup.HidePanelWithPingpong();
        }
        if (_bWithTip == true)
        {
            if (m_objTipGroup != null)
            {
                if (!_bPingpong)
                    m_objTipGroup.HidePanel();
                else
                    m_objTipGroup.HidePanelWithPingpong();
            }
        }
        if (_bWithButton)
        {
            if (m_objButtonGroup != null)
            {
                HideButtons();
            }
        }
    }
    /// <summary>
    /// Does nothing without a list item prefab. A new list rebuilds the rows through ReInit, which
    /// needs m_Category set; otherwise each existing row only refreshes its buttons. The expand
    /// button and max labels are updated in both cases.
    /// </summary>
    public void OnActivate(bool _isRefresh, bool _newList, GameObject sender = null)
    {
        if (m_objListItem == null)
            return;
        if (_newList)   // new Panel List & Setting
        {
            if (m_InfiniteItem != null)
            {
                _maxItemCount = m_Equipments.Count;
                // Passes the inverse of _isRefresh as the first argument, so Refresh's call passes
                // false.
                m_InfiniteItem.ReInit(!_isRefresh, _maxItemCount, 0, m_Equipments, m_eShopState, m_Category.EquipAtlas, this);
            }
        }
        else
        {
            if (m_InfiniteItem != null)
                foreach (MyInfiniteItem _item in m_InfiniteItem.getList)
                {
                    _item.GetComponent<MyEquipListItem>().ShowButtons();

                }
        }

        ExpandInvenCheck();
    }

    /// <summary>
    /// Inventory order puts the higher equip state first, then the higher grade, then the item with
    /// more weapons; full ties return 0. Example: two items in the same state with grades 3 and 2
    /// put grade 3 first.
    /// </summary>
    public int SortInven(BaseEquipment _equip1, BaseEquipment _equip2)
    {
        if (_equip1.eEquipState > _equip2.eEquipState)
            return -1;
        else if (_equip1.eEquipState < _equip2.eEquipState)
            return 1;
        else
        {
            if (_equip1.eEquipGrade > _equip2.eEquipGrade)
                return -1;
            else if (_equip1.eEquipGrade < _equip2.eEquipGrade)
                return 1;
        }

        if (_equip1._Weapons.Count > _equip2._Weapons.Count)
            return -1;
        else if (_equip1._Weapons.Count < _equip2._Weapons.Count)
            return 1;

        return 0;
    }

    /// <summary>
    /// Shop order is ascending: lower grade first, then fewer weapons, then the first weapon's
    /// type, then pay type, and finally string.Compare on _ID.
    /// </summary>
    public int SortShop(BaseEquipment _equip1, BaseEquipment _equip2)
    {
        if (_equip1.eEquipGrade < _equip2.eEquipGrade)
            return -1;
        else if (_equip1.eEquipGrade > _equip2.eEquipGrade)
            return 1;
        else if (_equip1._Weapons.Count < _equip2._Weapons.Count)
            return -1;
        else if (_equip1._Weapons.Count > _equip2._Weapons.Count)
            return 1;

        // The weapon type is compared only when both items have weapons. The counts were already
        // equal, so this means both have at least one.
        if (_equip1._Weapons.Count > 0 && _equip2._Weapons.Count > 0)
        {
            if (_equip1._Weapons[0]._Type < _equip2._Weapons[0]._Type)
                return -1;
            else if (_equip1._Weapons[0]._Type > _equip2._Weapons[0]._Type)
                return 1;
        }

        if (_equip1._PayType < _equip2._PayType)
            return -1;
        else if (_equip1._PayType > _equip2._PayType)
            return 1;

        return string.Compare(_equip1._ID, _equip2._ID);
    }
    #endregion
}
