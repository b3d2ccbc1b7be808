/*
 * Drives the profile box of the main menu. It registers itself as the static Instance and with
 * MyCharacterManager, opens the character and country sub-popups, and refreshes the shown pilot
 * after a change. Only one sub-popup is tracked, in m_objThisMenu; opening another first destroys
 * the tracked one through CloseThisMenu. ChangeCharacter is the shared path used by ProfileSubmit
 * and PurchasePopup. It asks MyCharacterManager to switch, rewrites the level, name, max badge,
 * thumbnail, sprite and experience gauge, and closes the menu unless _bCheck is true.
 */
using UnityEngine;

public class ProfilePanel : MonoBehaviour 
{
	public static ProfilePanel Instance = null;
	
	public MainMenu m_MainMenu;
	public GameObject m_objCenter;
	public GameObject m_objPopCharacter;
	public GameObject m_objPopCountry;
	
	public UILabel m_uiLevelLabel;
	public UILabel m_uiNameLabel;
	public UISlider m_uiLevelGage;
	public UISprite m_uiMaxSprite;
	
	public GameObject m_objCharacter;
	public GameObject m_objCharacterSprite;
	public string[] m_strCharacterSprite;
	
	 Transform m_trsCharacterParent;
	 Vector3 m_vCharacterPosition;
	 Vector3 m_vCharacterSize;
	 
	private GameObject m_objTempCharacter;
	private GameObject m_objTempCountry;
	private GameObject m_objTempMission;
	
	private GameObject m_objThisMenu;
	private bool m_bCharacter = false;
	private bool m_bCountry = false;
	
	void Awake()
	{
		// ProfileSubmit reaches the panel through this static, so the most recently awakened panel
		// receives its calls.
		Instance = this; 
	}
	
	void Start () 
	{
		// Registered in Start, after every Awake has run; PurchasePopup reaches the panel through
		// this reference.
		MyCharacterManager.Instance.m_ProfilePanel = this;
	}
	 
	public void UpdateProfileLabel()
	{
		
		// GetComponentsInChildren without arguments skips inactive objects, so only labels that
		// are currently active get refreshed.
		ProfileLabel[] _labels = GetComponentsInChildren<ProfileLabel>();
		for(int i = 0 ; i < _labels.Length; ++i)
		{
			_labels[i].UpdateLabel();
		}
		_labels = null;
	}
	
	public void CharacterButton()
	{
		// The character popup is created only when none exists, but the click closes the profile
		// box either way.
		if(m_objTempCharacter == null)
		{
			CloseThisMenu(m_bCharacter,false,false, false);
			m_objTempCharacter = (GameObject)NGUITools.AddChild(m_objCenter, m_objPopCharacter);
			m_objThisMenu = m_objTempCharacter;
		}
		
		CloseProfileBox();
	}
	
	public void CountryButton()
	{
		// Toggles the popup: the first click opens it and the next click destroys it. Unlike the
		// character popup, it is parented to this panel's object instead of m_objCenter.
		m_bCountry = !m_bCountry;
		if(m_bCountry)
		{
			CloseThisMenu(false,m_bCountry,false, false);
			m_objTempCountry = (GameObject)NGUITools.AddChild(gameObject, m_objPopCountry);
			m_objThisMenu = m_objTempCountry;
		}
		else
		{
			Destroy(m_objTempCountry);
		}
		
		CloseProfileBox();
	}
	
	public void CloseProfileBox()
	{
		if(m_MainMenu != null)
		{
			// Hides the profile panel object held by MainMenu; it does not destroy it.
			m_MainMenu.m_objProfilePanel.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Destroys the tracked sub-popup and stores the character and country flags as passed. When
	/// _bClose is set, it also calls MainMenu.ProfileButton.
	/// </summary>
	public void CloseThisMenu(bool _bCharacter, bool _bCountry, bool _bMission, bool _bClose)
	{
		if(m_objThisMenu != null)
		{
			Destroy(m_objThisMenu);
		}
		
		m_bCharacter = _bCharacter;
		m_bCountry = _bCountry;
		
		if(_bClose && m_MainMenu != null)
			m_MainMenu.ProfileButton();
	}
	
	/// <summary>
	/// Does nothing unless MyCharacterManager.ChangeCharacter(_num) returns true. Every value below
	/// is read from m_CharacterInfo as it stands after that call.
	/// </summary>
	public void ChangeCharacter(int _num, bool _bCheck)
	{
		if(MyCharacterManager.Instance.ChangeCharacter(_num))
		{
			if(m_uiLevelLabel != null)
			{
				m_uiLevelLabel.text = MyCharacterManager.Instance.m_CharacterInfo._level.ToString();
			}
			if(m_uiNameLabel != null)
			{
				m_uiNameLabel.text = Localization.instance.Get(MyCharacterManager.Instance.m_CharacterInfo._name);
			}
			if(m_uiMaxSprite != null)
			{
				// Level 30 or higher shows the max badge: level 30 shows it, level 29 hides it.
				if(MyCharacterManager.Instance.m_CharacterInfo._level >= 30)
				{
					m_uiMaxSprite.gameObject.SetActive(true);	
				}
				else
				{
					m_uiMaxSprite.gameObject.SetActive(false);	
				}
			}
			if(m_objCharacter != null && MyCharacterManager.Instance.m_CharacterInfo._objThumb != null)
			{
				 // The old thumbnail's parent and local position are saved before it is destroyed,
				 // so the new one appears in the same spot with the prefab's own scale.
				 m_trsCharacterParent = m_objCharacter.transform.parent;
				 m_vCharacterPosition = m_objCharacter.transform.localPosition;
				Destroy(m_objCharacter);
				m_objCharacter = (GameObject)NGUITools.AddChild(m_trsCharacterParent.gameObject, MyCharacterManager.Instance.m_CharacterInfo._objThumb);
				m_objCharacter.transform.localPosition = m_vCharacterPosition;
				m_objCharacter.transform.localScale = MyCharacterManager.Instance.m_CharacterInfo._objThumb.transform.localScale;
			}
			
			if(m_objCharacterSprite != null)
			{
				// _num also indexes m_strCharacterSprite, so that array needs an entry for every
				// character index that can be selected.
				m_objCharacterSprite.GetComponent<UISprite>().spriteName = m_strCharacterSprite[_num];
			}
			
			if(m_uiLevelGage != null)
			{
				// At the level cap the gauge is simply filled. Below it, the gauge is handed to
				// MyCharacterManager, and initExp sets its value.
				if(MyCharacterManager.Instance.m_CharacterInfo._level >= 30)
				{
					m_uiLevelGage.value = 1f;	
				}
				else
				{
					MyCharacterManager.Instance.m_uiExpGage = m_uiLevelGage;
					MyCharacterManager.Instance.initExp();
				}
				
			}
			
			// The selector submits with false, so the sub-popup and the profile box close after
			// the change; true keeps them open.
			if(!_bCheck)
			{
				CloseThisMenu(false,false,false,true);	
			}
		}
	}
	void OnDestroy()
	{
		// Clears the reference set in Start so the manager no longer points at this panel.
		MyCharacterManager.Instance.m_ProfilePanel = null;	
	}
}
