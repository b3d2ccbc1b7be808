/*
 * Confirms one pending purchase. A Set*Info call stores the type, payment currency, price and
 * value and writes the prompt. SubmitButton then charges, and the StartPurchase coroutine grants
 * the item before CancelButton resets and hides the popup. For every type except Ticket the price
 * is spent in SubmitButton. Ticket purchases skip that step and spend inside the coroutine,
 * granting only if that spend succeeds. isActive blocks repeated submits until the reset, and
 * OnEnable restarts the open tween each time the popup is shown.
 */
using System.Collections;
using UnityEngine;

public class PurchasePopup : MonoBehaviour
{
	public enum ePurchase
	{
		None,
		Equip,
		Hangar,
		Coin,
		Ticket,
		Pilot,
		Enchant,
	}
	
	public UILabel m_uiDescription;
	public TweenScale m_tween;
	
	ePurchase m_eType = ePurchase.None;
	ePayType m_ePayType = ePayType.Coin;
	int m_nPrice = 0;
	int m_nValue = 0;
	
	bool isActive = false;
	public void OnEnable()
	{
		//트윈 플레이 리셋
		if(m_tween != null)
		{
			m_tween.Reset();	
			m_tween.Play(true);
		}
	}
	
	
	
	/// <summary>
	/// Resets the pending purchase and hides the popup. m_nValue is left as it is, and the next
	/// Set*Info call overwrites it.
	/// </summary>
	public void CancelButton()
	{
		m_eType = ePurchase.None;
		isActive = false;
		m_ePayType = ePayType.Coin;
		m_nPrice = 0;
		
		gameObject.SetActive(false);
	}
	
	public void SubmitButton()
	{
		// Once a purchase has started, further presses are ignored until CancelButton runs.
		if(isActive)
		{
			return;
		}
		// A failed spend returns with isActive still false, so the player can press again.
		if(m_eType != ePurchase.Ticket)
		{
			if(m_ePayType == ePayType.Coin)
			{
				if(!CashManager.Instance.SpendCoin(m_nPrice))
					return;	
			}
			else
			{
				if(!CashManager.Instance.SpendDiamond(m_nPrice))
					return;					
			}
		}
		
		isActive = true;
		
		StartCoroutine(StartPurchase());
	}
	
	public IEnumerator StartPurchase()
	{
		if(m_eType == ePurchase.Coin)
		{
			CashManager.Instance.EarnCoin(m_nValue);
		}
		else if(m_eType == ePurchase.Ticket)
		{
			// A value of 0 or less means fill up. The price is spent and the count maxed only
			// while TicketCheck.getTicket is below m_nLimited; otherwise nothing is charged.
			if(m_nValue <= 0)
			{
				if(TicketCheck.getTicket < TicketCheck.instance.m_nLimited)
				{
					if(m_ePayType == ePayType.Coin)
					{
						if(CashManager.Instance.SpendCoin(m_nPrice))
						{
							TicketCheck.MaxPlayCount();	
						}
					}
					else
					{
						if(CashManager.Instance.SpendDiamond(m_nPrice))
						{
							TicketCheck.MaxPlayCount();	
						}
					}
				}
			}
			else
			{
				// A positive value adds exactly that many plays, but only after the spend
				// succeeds.
				if(m_ePayType == ePayType.Coin)
				{
					if(CashManager.Instance.SpendCoin(m_nPrice))
					{
						TicketCheck.AddPlayCount(m_nValue);	
					}
				}
				else
				{
					if(CashManager.Instance.SpendDiamond(m_nPrice))
					{
						TicketCheck.AddPlayCount(m_nValue);		
					}
				}
			}
		}
		else if(m_eType == ePurchase.Pilot)
		{
			// Marks the pilot at that index as bought and active, then refreshes it through the
			// panel registered with MyCharacterManager. Passing false there also closes the
			// profile menu.
			MyCharacterManager.Instance.m_nID = m_nValue;
			MyCharacterManager.Instance.m_Characters[m_nValue]._Purchase = true;
			
			MyCharacterManager.Instance.m_CharacterInfo = MyCharacterManager.Instance.m_Characters[m_nValue];
			
			MyCharacterManager.Instance.m_ProfilePanel.ChangeCharacter(m_nValue, false);
		}
		else if(m_eType == ePurchase.Enchant)
		{
			CashManager.Instance.EarnEnchant(m_nValue);
		}
		// Waits one frame before closing the popup.
		yield return null;
		
		CancelButton();
	}
	
	public void SetCoinInfo(ePayType _payType, int _price, int _value)
	{
		m_eType = ePurchase.Coin;
		m_ePayType = _payType;
		m_nPrice = _price;
		m_nValue = _value;
		
		if(m_uiDescription != null)
		{
			m_uiDescription.text = string.Format("코인 {0}개를 구매하시겠습니까?", _value);
		}
	}
	
	public void SetEnchantInfo(ePayType _payType, int _price, int _value)
	{
		m_eType = ePurchase.Enchant;
		m_ePayType = _payType;
		m_nPrice = _price;
		m_nValue = _value;
		
		if(m_uiDescription != null)
		{
			m_uiDescription.text = string.Format("코인 {0}개를 구매하시겠습니까?", _value);
		}
	}
	
	public void SetTicketInfo(ePayType _payType, int _price, int _value)
	{
		m_eType = ePurchase.Ticket;
		m_ePayType = _payType;
		m_nPrice = _price;
		m_nValue = _value;
		
		if(m_uiDescription != null)
		{
			// A value of 0 selects the fill-up prompt, matching the ≤ 0 branch in StartPurchase.
			if(_value == 0)
			{
				m_uiDescription.text = string.Format("기름통을 가득 채우시겠습니까?");
			}
			else
			{
				m_uiDescription.text = string.Format("기름통 {0}개를 구매하시겠습니까?", _value);
			}
		}
	}
	
	public void SetCharacterInfo(ePayType _payType, int _price, int _index)
	{
		m_eType = ePurchase.Pilot;
		m_ePayType = _payType;
		m_nPrice = _price;
		m_nValue = _index;
		
		if(m_uiDescription != null)
		{
			m_uiDescription.text = "선택하신 캐릭터를 구매하시겠습니까?";
		}
	}
	
	void OnDestory()
	{
		m_tween = null;
	}
}
