/*
 * Lays out the map selection strip. It scrolls a draggable panel so the selected map button is in
 * view, raises that button, and moves the start button group and a selection icon onto it. The
 * other buttons drop to a default height. MapManager.Instance.m_nSelectedMapId is the shared
 * selection: it indexes m_Buttons when scrolling and is compared with each button's m_nMapId when
 * laying out. Start sets things up once and is re-run from OnEnable to re-centre; disabling closes
 * the start group's race mode.
 */
using UnityEngine;
using System.Collections;

public class MapButtons : MonoBehaviour 
{
    public TanMapInfoPopup TanInfoPopup;
	public MapSelectButton[] m_Buttons;

	public UISprite m_uiStartSprite;
	public string m_strStartPrefix;

	public UILabel m_uiDescription;
	public string m_strDescription;

    public UIDraggablePanel mDragPanel;
    public float defaultY;

	public float m_Min = 635;
	public float m_Max = 4420;

	public float selectedY = 100;

    public GameObject selectedIcon;

    public StartButtons startButtonGroup;

	/// <summary>
	/// Set after the first Start so that OnEnable can re-run it on later activations; before that,
	/// Unity calls Start itself.
	/// </summary>
	private bool isStart = false;
	/// <summary>
	/// Keeps a second scroll coroutine from starting while one is running.
	/// </summary>
	private bool isProccess = false;

	public void OnEnable() 
	{
		if(isStart) Start();
	}

	private void OnDisable()
	{
		ItemShopClose();		
	}

	public void ChangeSelect()
	{
		if(!isProccess) StartCoroutine("ChangeMapSelect");
	}

	public IEnumerator ChangeMapSelect()
	{
		if(MapManager.Instance != null && mDragPanel != null)
		{
			isProccess = true;
	        // The UIPanel may not exist on the first frames, so the scroll waits for it.
	        while(mDragPanel.panel == null)
	        {
	            yield return null;
	        }
			
			Vector4 _offset = mDragPanel.panel.clipRange;
			Vector3 _postion = mDragPanel.transform.localPosition;

			int _select = MapManager.Instance.m_nSelectedMapId;
			float _deltaX = m_Buttons[_select].transform.localPosition.x;

			Debug.Log("Select Map : " + _select);
			// Button x is clamped to the range m_Min to m_Max: with the defaults, 5000 becomes
			// 4420 and 200 becomes 635. The panel then moves by -x while the clip centre moves to
			// x, keeping the visible area over the button.
			if(_deltaX > m_Max)
				_deltaX = m_Max;
			else if(_deltaX < m_Min)
				_deltaX = m_Min;				

			_postion.x = -_deltaX;
			_offset.x = _deltaX;

			mDragPanel.transform.localPosition = _postion;
			mDragPanel.panel.clipRange = _offset;
			
			isProccess = false;
		}
		yield return null;

	}

    
    public void Start()
	{		
		if(!isStart)
		{
			StartManager.g_bOpenTanMap = false;

			if(m_uiDescription != null)
			{
				m_uiDescription.text = Localization.instance.Get(m_strDescription).Replace("[SNS]", Localization.instance.Get(LoginManager.Instance.GetSNS));
			}
		}
		
		ChangeSelect();
        isStart = true;
    }	
	
    
    public void ButtonUpdate()
    {
		for (int i = 0; i < m_Buttons.Length; ++i)
		{
			m_Buttons[i].GetComponent<MapSelectButton>().m_Parent = this;
			ButtonUpdate(i);
		}
		MapSpriteUpdate();
    }

	public void MapSpriteUpdate()
	{
		if(m_uiStartSprite !=null && MapManager.Instance != null)
		{
			// Appends a two-digit id: selected id 3 gives the prefix followed by 03, and id 12
			// gives 12.
			m_uiStartSprite.spriteName = m_strStartPrefix + MapManager.Instance.m_nSelectedMapId.ToString("00");
		}
	}

	public void ItemShopClose()
	{
		if(startButtonGroup != null)
		{
			startButtonGroup.RaceModeClose();
		}
	}
    
    public void ButtonUpdate(int _id)					//Map Button Select
    {
        MapSelectButton _mButton = null;
        // Ids at or beyond the array length are ignored.
        if (m_Buttons != null && m_Buttons.Length > _id)
        {
            _mButton = m_Buttons[_id].GetComponent<MapSelectButton>();

            if (_mButton != null)
            {
                Vector3 _v3 = _mButton.transform.localPosition;
                if (MapManager.Instance.m_nSelectedMapId == _mButton.m_nMapId)
                {
                    _v3.y = selectedY;
                    _mButton.transform.localPosition = _v3;

                    if (startButtonGroup != null)
                    {
                        Vector3 _lv3 = startButtonGroup.transform.localPosition;
                        _lv3.x = _mButton.transform.localPosition.x;
                        startButtonGroup.transform.localPosition = _lv3;
                        startButtonGroup.Init(MapManager.Instance.m_nSelectedMapId);
                    }

                    if (selectedIcon != null)
                    {
                        if (_mButton.m_objLock != null)
                        {
                            // The icon is reparented under the selected button's lock object
                            // without keeping its world position, then placed at that object's
                            // origin.
                            selectedIcon.transform.SetParent(_mButton.m_objLock.transform, false);
                            selectedIcon.transform.localPosition = Vector3.zero;   
                        }

                        TweenScale _tween = selectedIcon.GetComponentInChildren<TweenScale>();
                        if(_tween != null)
                        {
                            // The tween restarts from its current from value toward unit scale
                            // each time a selection is shown.
                            Vector3 _v = _tween.from;
                            _tween.from = _v;
                            _tween.to = new Vector3(1f,1f,1f);
                            _tween.Reset();
                            _tween.Play(true);
                        }
                    }
                }
                else
                {
                    _v3.y = defaultY;
                    _mButton.transform.localPosition = _v3;
                }
                _mButton.CheckState();
            }
        }
    }

}
