/*
 * Closes a popup in response to its buttons, with the Escape key routed to the cancel path. Each
 * shop button first asks the CashManager singleton to open one shop, then destroys the popup. A
 * shared m_bAction flag is set by the first handler that runs and is never reset, so a second
 * press before destruction takes effect does nothing. Destruction targets m_objRootWindow when it
 * is assigned, otherwise this component's own object.
 */
using UnityEngine;

public class PopupAction : MonoBehaviour 
{
	public GameObject m_objRootWindow;
	public GameObject m_objTitleLabel;
	public GameObject m_objContentLabel;

	/// <summary>
	/// Set by the first button handler and never cleared here, so only one action runs per popup
	/// instance.
	/// </summary>
	bool m_bAction = false;
	
	void Start () 
	{
	}

	void Update()
	{
		// On Android the back key also arrives as Escape, so it closes the popup through the same
		// one-shot guard as the cancel button.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			CancelButton();
		}	
	}

	public void AdShowButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
	
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void CoinShopButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		// The shop is opened before the popup is destroyed, so the shop exists while this window
		// goes away.
		CashManager.Instance.ShowCoinShop(-3640f);
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void TicketShopButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		CashManager.Instance.ShowTicketShop(0f);
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void DiamondShopButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		CashManager.Instance.ShowDiamondShop(-4680f);
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void EnchantShopButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		CashManager.Instance.ShowEnchantShop(-780f);
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void CardShopButton()
	{
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		CashManager.Instance.ShowCardShop(-1560f);
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	
	public void CancelButton()
	{
		// Logged before the guard, so the message appears on every call, including repeated ones
		// that then return early.
		Debug.LogError("Cancel Button");
			
		if(m_bAction)
			return;
			
		m_bAction = true;
		
		// Resets the static CashPopup.isPurchasing flag so it does not stay true after this popup
		// closes.
		if(CashPopup.isPurchasing)
		{
			CashPopup.isPurchasing = false;	
		}
		
		if(m_objRootWindow!= null)
		{
			Destroy(m_objRootWindow);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void ChangeTitleLabel(string _text)
	{
		// Does nothing when no title object is assigned. ChangeContentLabel does the same for the
		// content object.
		if(m_objTitleLabel != null)
		{
			m_objTitleLabel.GetComponent<UILabel>().text = _text;
		}
	}
	public void ChangeContentLabel(string _text)
	{
		if(m_objContentLabel != null)
		{
			m_objContentLabel.GetComponent<UILabel>().text = _text;
		}
	}

}
