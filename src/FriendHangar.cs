/*
 * Shows a visited friend's hangar from the data held in FriendHangarInfo.Instance. On Start it
 * registers itself there, fills the name, score, distance, level and experience widgets, previews
 * the friend's four equipment parts and shows the highest trophy earned in each of two mission
 * ranges. Escape either closes the equipment panel or leaves the scene, unless a popup has blocked
 * it through Popup. Leaving fades in a cover, and the tween's finish callback calls MoveScene,
 * which frees memory and loads the home scene.
 */
using UnityEngine;
using DataTable;

public class FriendHangar : MonoBehaviour {
	/// <summary>
	/// The character sprite name is this prefix plus the one-based character id in two digits, so
	/// id 0 gives "my_cha_01".
	/// </summary>
	public string m_strCharacterPrefix = "my_cha_";

	// Character info
	public UISprite m_uiMaxSprite;
	/// <summary>
	/// The text each label starts with is used as a localization key, and the friend's name is put
	/// into the {0} slot of the localized string.
	/// </summary>
	public UILabel[] m_uiPlayerName;
	public UILabel	m_uiScoreLabel;
	public UILabel	m_uiDistanceLabel;
	public UISprite m_uiCharacter;
	public UILabel	m_uiCharacterLevel;
	public UISprite m_uiExpGage;

	// Tropy Label
	public MyChangeMesh m_meshDistTropy;
	public MyChangeMesh m_meshEnemyTropy;

	// slide bar mode
	public bool m_bProfileToggle = false;

	// scene cover
	public GameObject m_objUICover;
	public GameObject m_objUILoading;

	public GameObject m_objUIEquip;
	public GameObject m_objProfilePanel;

	/// <summary>
	/// While true, Update ignores Escape so that an open popup handles it instead.
	/// </summary>
	private bool isPopup = false;
	/// <summary>
	/// True while the equipment panel is open, so Escape closes that panel instead of leaving the
	/// hangar.
	/// </summary>
	private bool isInfo = false;
	
	// Use this for initialization
	void Start () {
		UICamera cameras = UICamera.current;
		if (cameras != null) {
			cameras.allowMultiTouch = false;
		}

		MyAndroidBackKey.isInactive = false;

		// GoMyHangar sets this back to null before leaving the scene.
		FriendHangarInfo.Instance.hangar = this;
		
		LoadCharacterInfo();
		LoadFighter();
		HideCover();

		CheckMissionTropy();
	}

	void Update () {
		if(!isPopup)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(isInfo)
					BackButton();
				else
					GoMyHangar();
			}
		}
	}

	public void Popup(bool value)
	{
		isPopup = value;
	}
	
	void HideCover()
	{
		if (m_objUICover != null)
		{
			if(m_objUILoading != null)			m_objUILoading.SetActive(false);
			m_objUICover.SetActive(false);
		}
	}

	public void LoadCharacterInfo()
	{
		if(m_uiPlayerName != null)
		{
			Debug.Log("PlayerName : " + FriendHangarInfo.Instance.m_strUserName);
			for(int i=0; i<m_uiPlayerName.Length; i++)
				m_uiPlayerName[i].text = string.Format(Localization.instance.Get(m_uiPlayerName[i].text), FriendHangarInfo.Instance.m_strUserName);
		}

		if(m_uiScoreLabel != null)
			m_uiScoreLabel.text = FriendHangarInfo.Instance.m_nMaxScore.ToString("#,##0");
		
		if(m_uiDistanceLabel != null)
			m_uiDistanceLabel.text = FriendHangarInfo.Instance.m_nMaxDistance.ToString("#,##0") + "m";
		
		// Character
		if(m_uiCharacter != null)
		{
			int _id = FriendHangarInfo.Instance.m_nCharacterID;
			// The id is zero-based but the sprite numbers start at 01, hence the +1.
			m_uiCharacter.spriteName = m_strCharacterPrefix + (_id+1).ToString("00");
		}
		// Level, EXP bar
		if(m_uiCharacterLevel != null)
		{
			int _exp	= FriendHangarInfo.Instance.m_nCharacterEXP;
			// The level comes from total experience, and _nexp is the total needed for the next
			// level. The gauge fills in proportion to the progress within the current level: with
			// NeedExpCalc(level)=100, NeedExpCalc(level+1)=300 and exp=150, the fill is 50/200 =
			// 0.25.
			int _level	= MyCharacterManager.Instance.LevelCheck(_exp);
			int _nexp	= MyCharacterManager.Instance.NeedExpCalc(_level+1);
			Debug.LogWarning("Friend Exp : " + ((float)_exp - (float)MyCharacterManager.Instance.NeedExpCalc(_level)) + ", Level : " + _level + ", Next Exp : " + ((float)_nexp - (float)MyCharacterManager.Instance.NeedExpCalc(_level)));
			
			if(m_uiMaxSprite != null)
			{
				// At level 30 or above the max marker is shown and the gauge is drawn full instead
				// of computed.
				if(_level >= 30)	m_uiMaxSprite.gameObject.SetActive(true);
				else				m_uiMaxSprite.gameObject.SetActive(false);
			}
			m_uiCharacterLevel.text = _level.ToString();
			
			if(m_uiExpGage != null)
			{
				if(_level >= 30)
					m_uiExpGage.fillAmount = 1.0f;
				else
					m_uiExpGage.fillAmount = ((float)_exp - (float)MyCharacterManager.Instance.NeedExpCalc(_level)) / ((float)_nexp - (float)MyCharacterManager.Instance.NeedExpCalc(_level));
			}
		}
	}

	public void CheckMissionTropy()
	{
		if(m_meshDistTropy != null && MissionManager.Instance != null)
		{
			int tIndex = -1;
			// The loop does not stop at the first match, so the highest set slot wins. With slots
			// 3 and 5 set, tIndex ends as 2 and selects mesh index 2. If no slot is set, the
			// trophy is hidden.
			for(int i=3; i<8; i++)
			{
				if(FriendHangarInfo.Instance.m_bMissionState[i])
				{
					tIndex = i-3;
				}
			}
			
			if(tIndex != -1)
			{
				m_meshDistTropy.MeshIndex = tIndex;
				m_meshDistTropy.gameObject.SetActive(true);
			}
			else
			{
				m_meshDistTropy.gameObject.SetActive(false);
			}
		}

		if(m_meshEnemyTropy != null && MissionManager.Instance != null)
		{
			int tIndex = -1;
			// Works the same way for slots 30 to 34, which map to mesh indexes 0 to 4.
			for(int i=30; i<35; i++)
			{
				if(FriendHangarInfo.Instance.m_bMissionState[i])
				{
					tIndex = i - 30;
				}
			}

			if(tIndex != -1)
			{
				m_meshEnemyTropy.MeshIndex = tIndex;
				m_meshEnemyTropy.gameObject.SetActive(true);
			}
			else
			{
				m_meshEnemyTropy.gameObject.SetActive(false);
			}
		}
	}
	
	//여기에 장비 를 입혀보자.
	public void LoadFighter()
	{
		//본체!
		if(DataManager.Instance != null)
		{
			// Each part is previewed only if the friend has one, so a missing part is skipped.
			if(FriendHangarInfo.Instance.m_BodyInfo != null)		DataManager.Instance.PreviewEquipment(FriendHangarInfo.Instance.m_BodyInfo, false);
			if(FriendHangarInfo.Instance.m_WingInfo != null)		DataManager.Instance.PreviewEquipment(FriendHangarInfo.Instance.m_WingInfo, false);
			if(FriendHangarInfo.Instance.m_OptionInfo != null)		DataManager.Instance.PreviewEquipment(FriendHangarInfo.Instance.m_OptionInfo, false);
			if(FriendHangarInfo.Instance.m_SpecialInfo != null)		DataManager.Instance.PreviewEquipment(FriendHangarInfo.Instance.m_SpecialInfo, false);
		}
	}

	void MoveScene()
	{
		// Collecting garbage and unloading unused assets before the async load frees this scene's
		// memory before the home scene arrives.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync("Scene_home");
	}
	
	// ---------------------------
	// 	UI Button Callback Method
	// ---------------------------
	public void GoMyHangar()
	{
		if (m_objUICover != null)
		{
			if(m_objUILoading != null)
			{
				m_objUILoading.SetActive(true);
				TweenAlpha.Begin(m_objUILoading, 0.5f, 1f);
			}

			FriendHangarInfo.Instance.hangar = null;

			m_objUICover.SetActive(true);
			TweenAlpha _t = TweenAlpha.Begin(m_objUICover, 0.5f, 1f);
			_t.eventReceiver = gameObject;
			// NGUI calls this method by name on eventReceiver when the fade ends. If MoveScene is
			// renamed, this string must change with it.
			_t.callWhenFinished = "MoveScene";
		}
	}
	
	public void ProfileButton()
	{
		// Each press flips the state, so the panel opens and closes alternately.
		m_bProfileToggle = !m_bProfileToggle;
		
		if(m_bProfileToggle)	m_objProfilePanel.GetComponent<PanelAction>().ShowPanel();
		else					m_objProfilePanel.GetComponent<PanelAction>().HidePanel();
	}
	
	public void EquipButton()
	{
		isInfo = true;

		Debug.Log("Is Info : " + isInfo);
		if(m_objUIEquip != null)
			m_objUIEquip.SetActive(true);
	}

	public void BackButton()
	{
		isInfo = false;
		
		if(m_objUIEquip != null)
			m_objUIEquip.SetActive(false);
	}
}
namespace DataTable { }
