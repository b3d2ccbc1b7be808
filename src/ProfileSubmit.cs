/*
 * Runs the pilot selector. A horizontal strip of character cards, m_objCharacterList, is shifted
 * left by m_dwCharacterMove per index, and the left and right buttons step m_nSelectNumber within
 * MyCharacterManager.m_Characters. Start places the strip at the current pilot without animation.
 * CharacterSelectL and CharacterSelectR tween the strip, scale the cards, and refresh the arrows,
 * level, name, select-button text and price for the new index. m_bAction blocks further steps
 * until the position tween calls ActionEnd. The remaining buttons forward to
 * ProfilePanel.Instance; only CharacterSubmit switches the pilot, and the others just close the
 * menu.
 */
using UnityEngine;

public class ProfileSubmit : MonoBehaviour 
{
	/// <summary>
	/// Index into m_Characters of the pilot on display. It starts at the active pilot and changes
	/// by one per accepted click.
	/// </summary>
	public int m_nSelectNumber = 0;
	
	public GameObject m_objCharacterList;
	public GameObject m_objSelectButton;
	
	public GameObject m_objLeftButton;
	public GameObject m_objRightButton;
	public GameObject m_objPrice;
	
	/// <summary>
	/// Strip offset per index. With 175, index 3 places the strip at x = -175 × 3 = -525.
	/// </summary>
	public float m_dwCharacterMove = 175f;
	public float m_dwCharacterDuration = 0.2f;
	public UILabel m_uiLevelLabel;
	public UILabel m_uiNameLabel;
	
	public string m_strSelected = "Selected";
	public string m_strNoSelect = "Select";
	
	/// <summary>
	/// True while a slide tween runs; ActionEnd, the tween's finish callback, sets it back to
	/// false.
	/// </summary>
	bool m_bAction = false;
	/// <summary>
	/// The latest position tween, kept so its finish callback can be hooked.
	/// </summary>
	TweenPosition _tween;
	
	void Start()
	{
		m_nSelectNumber = MyCharacterManager.Instance.m_nID;
		// With a single pilot index 0 is also the last, so this branch shows the right
		// arrow only when another pilot follows.
		if(m_nSelectNumber == 0)
		{
			if(m_objLeftButton != null)
			{
				m_objLeftButton.SetActive(false);
			}
			if(m_objRightButton != null)
			{
				m_objRightButton.SetActive(m_nSelectNumber < MyCharacterManager.Instance.m_Characters.Length-1);
			}
		}
		else if(m_nSelectNumber == MyCharacterManager.Instance.m_Characters.Length-1)
		{
			if(m_objLeftButton != null)
			{
				m_objLeftButton.SetActive(true);
			}
			if(m_objRightButton != null)
			{
				m_objRightButton.SetActive(false);
			}
		}
		else
		{
			if(m_objLeftButton != null)
			{
				m_objLeftButton.SetActive(true);
			}
			if(m_objRightButton != null)
			{
				m_objRightButton.SetActive(true);
			}
		}
		
		if(m_objCharacterList != null)
		{
			// Applies the same offset the tweens use, without animation. For example, index 2 with
			// a move of 175 shifts the strip 350 units to the left.
			m_objCharacterList.transform.localPosition += (-m_dwCharacterMove * m_nSelectNumber * Vector3.right);
		}
		if(m_uiLevelLabel != null)
		{
			m_uiLevelLabel.text = "Lv " + MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._level.ToString();
		}
		if(m_uiNameLabel != null)
		{
			m_uiNameLabel.text = Localization.instance.Get(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._name);
		}
		if(m_objSelectButton != null)
		{
			// Always true here, because the index was just read from m_nID, so the button shows
			// the m_strSelected text.
			if(m_nSelectNumber == MyCharacterManager.Instance.m_nID)
			{
				m_objSelectButton.GetComponentInChildren<UILabel>().text = Localization.instance.Get(m_strSelected);
			}
			else
			{
				// A pilot that is not active shows the m_strNoSelect text if it is owned, and an
				// empty button if it has not been bought.
				m_objSelectButton.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase ? Localization.instance.Get(m_strNoSelect) : string.Empty;
			}
		}
		if(m_objPrice != null)
		{
			// Owned pilots hide the price object; unowned ones show their _price in its child
			// label.
			if(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase)
			{
				m_objPrice.SetActive(false);
			}
			else
			{
				m_objPrice.SetActive(true);	
				m_objPrice.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._price.ToString();
			}
		}
	}
	
	public void CharacterSubmit()
	{
		// Passes false, so ProfilePanel switches to the shown pilot and then closes the menu.
		ProfilePanel.Instance.ChangeCharacter(m_nSelectNumber,false);
		
	}
	public void CloseButton()
	{
		ProfilePanel.Instance.CloseThisMenu(false,false, false, true);
	}	
	
	public void CharacterSelectL()
	{
		// At index 0 the click is ignored.
		if(m_nSelectNumber > 0)
		{
			// Clicks that arrive while a slide is running are dropped.
			if(!m_bAction)
			{
				m_bAction = true;
				
				m_nSelectNumber--;
				// Reaching index 0 hides the left arrow. After a left step a card always follows,
				// so the right arrow is shown.
				if(m_nSelectNumber == 0)
				{
					if(m_objLeftButton != null)
					{
						m_objLeftButton.SetActive(false);
					}
					if(m_objRightButton != null)
					{
						m_objRightButton.SetActive(true);
					}
				}		
				else
				{
					if(m_objLeftButton != null)
					{
						m_objLeftButton.SetActive(true);
					}
					if(m_objRightButton != null)
					{
						m_objRightButton.SetActive(true);
					}
				}
				
				if(m_objCharacterList != null)
				{
					// The new card grows to full scale and its right neighbour is flattened to
					// zero width on x.
					TweenScale.Begin(m_objCharacterList.GetComponent<CharacterList>().GetCharacter[m_nSelectNumber],m_dwCharacterDuration, new Vector3(1f,1f,1f));
					if(m_nSelectNumber+1 <= MyCharacterManager.Instance.m_Characters.Length-1)
					{
						TweenScale.Begin(m_objCharacterList.GetComponent<CharacterList>().GetCharacter[m_nSelectNumber+1],m_dwCharacterDuration, new Vector3(0f,1f,1f));
					}
				}
				
				if(m_objSelectButton != null)
				{
					if(m_nSelectNumber == MyCharacterManager.Instance.m_nID)
					{
						m_objSelectButton.GetComponentInChildren<UILabel>().text = Localization.instance.Get(m_strSelected);
					}
					else
					{
						m_objSelectButton.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase ? Localization.instance.Get(m_strNoSelect) : string.Empty;
					}
				}
				if(m_objPrice != null)
				{
					if(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase)
					{
						m_objPrice.SetActive(false);
					}
					else
					{
						m_objPrice.SetActive(true);	
						m_objPrice.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._price.ToString();
					}
				}
				
				if(m_objCharacterList != null)
				{
					// Tweens to the absolute x = -m_dwCharacterMove × index; going from 2 to 1
					// with 175 ends at -175. When it finishes it calls ActionEnd by name, which
					// lets input through again.
					_tween = TweenPosition.Begin(m_objCharacterList,m_dwCharacterDuration, -m_dwCharacterMove * m_nSelectNumber * Vector3.right);
					_tween.eventReceiver = gameObject;
					_tween.callWhenFinished = "ActionEnd";
				}
				if(m_uiLevelLabel != null)
				{
					m_uiLevelLabel.text = "Lv " + MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._level.ToString();
				}
				if(m_uiNameLabel != null)
				{
					m_uiNameLabel.text = Localization.instance.Get(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._name);
				}
			}
			
			
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Called by name through callWhenFinished, so renaming this method would leave m_bAction stuck
	/// at true.
	/// </summary>
	public void ActionEnd()
	{
		m_bAction = false;
		
	}
	
	public void CharacterSelectR()
	{
		// At the last index the click is ignored.
		if(m_nSelectNumber < MyCharacterManager.Instance.m_Characters.Length-1)
		{
			if(!m_bAction)
			{
				m_bAction = true;
				
				m_nSelectNumber++;
				// Mirrors the left step: the last index hides the right arrow, and any other index
				// shows both.
				if(m_nSelectNumber == MyCharacterManager.Instance.m_Characters.Length-1)
				{
					if(m_objLeftButton != null)
					{
						m_objLeftButton.SetActive(true);
					}
					if(m_objRightButton != null)
					{
						m_objRightButton.SetActive(false);
					}
				}		
				else
				{
					if(m_objLeftButton != null)
					{
						m_objLeftButton.SetActive(true);
					}
					if(m_objRightButton != null)
					{
						m_objRightButton.SetActive(true);
					}
				}
				
				if(m_objCharacterList != null)
				{
					TweenScale.Begin(m_objCharacterList.GetComponent<CharacterList>().GetCharacter[m_nSelectNumber],m_dwCharacterDuration, new Vector3(1f,1f,1f));
					// Always true, since the index was just incremented from at least 0. It
					// flattens the left neighbour.
					if(m_nSelectNumber-1 >= 0)
					{
						TweenScale.Begin(m_objCharacterList.GetComponent<CharacterList>().GetCharacter[m_nSelectNumber-1],m_dwCharacterDuration, new Vector3(0f,1f,1f));
					}
				}
				
				if(m_objSelectButton != null)
				{
					if(m_nSelectNumber == MyCharacterManager.Instance.m_nID)
					{
						m_objSelectButton.GetComponentInChildren<UILabel>().text = Localization.instance.Get(m_strSelected);
					}
					else
					{
						m_objSelectButton.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase ? Localization.instance.Get(m_strNoSelect) : string.Empty;
					}
				}
				if(m_objPrice != null)
				{
					if(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._Purchase)
					{
						m_objPrice.SetActive(false);
					}
					else
					{
						m_objPrice.SetActive(true);	
						m_objPrice.GetComponentInChildren<UILabel>().text = MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._price.ToString();
					}
				}
				
				if(m_objCharacterList != null)
				{
					_tween = TweenPosition.Begin(m_objCharacterList,m_dwCharacterDuration, -m_dwCharacterMove * m_nSelectNumber * Vector3.right);
					_tween.eventReceiver = gameObject;
					_tween.callWhenFinished = "ActionEnd";
				}
				if(m_uiLevelLabel != null)
				{
					m_uiLevelLabel.text = "Lv " + MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._level.ToString();
				}
				if(m_uiNameLabel != null)
				{
					m_uiNameLabel.text = Localization.instance.Get(MyCharacterManager.Instance.m_Characters[m_nSelectNumber]._name);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Closes the sub-popup and the profile menu without changing anything; MissionSubmit does the
	/// same.
	/// </summary>
	public void CountrySubmit()
	{
		ProfilePanel.Instance.CloseThisMenu(false,false, false, true);
	}
	
	public void MissionSubmit()
	{
		ProfilePanel.Instance.CloseThisMenu(false,false, false, true);
	}
	
}
