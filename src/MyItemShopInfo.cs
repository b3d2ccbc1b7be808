/*
 * Renders one shop entry from ItemManager.Instance.items[_ID] and chooses which of the purchase,
 * use and equipped buttons is visible. InitItem runs on every enable. Each button handler first
 * asks ItemManager to change state, then calls InitItem again, so the display always reflects the
 * state after that change. Every item access uses _ID directly, so _ID must be a valid index into
 * items.
 */
using UnityEngine;

public class MyItemShopInfo : MonoBehaviour
{
    public int _ID = 0;

    public UISprite ItemIcon = null;
    public UILabel CountLabel = null;
    public UILabel PriceLabel = null;

    public UIButton m_objPurchase = null;
	public UIButton m_objUse = null;
	public UIButton m_objEquiped = null;


	void OnEnable()
	{
		InitItem();
	}

    public void InitItem()
    {
        if (ItemManager.Instance != null)
        {
            // A value above zero takes the owned branches. Zero or less takes the unowned branch:
            // dimmed icon, hidden count and a visible purchase button.
            if (ItemManager.Instance.items[_ID].value > 0)
            {
                if (ItemIcon != null)
                {
                    ItemIcon.color = new Color(1, 1, 1, 1);
                }

				// SpecialSkill items use their own layout with a purchase button and a price. All
				// other owned items switch between the equipped and use buttons depending on
				// SelectedCheck.
				if (ItemManager.Instance.items[_ID]._type != eItemType.SpecialSkill)
				{
					if (ItemManager.Instance.SelectedCheck(_ID))
					{
						if (CountLabel != null)
						{
							// When selected, the label shows value minus one. For example, value 3
							// shows "2", while value 1 gives 0 and hides the label.
							if( ItemManager.Instance.items[_ID].value - 1 > 0)
							{
								CountLabel.text = (ItemManager.Instance.items[_ID].value-1).ToString();
								CountLabel.gameObject.SetActive(true);
							}
							else
							{
								CountLabel.gameObject.SetActive(false);
							}
						}

						if (m_objPurchase != null)
						{
							m_objPurchase.gameObject.SetActive(false);

						}
						if (m_objUse != null)
						{
							m_objUse.gameObject.SetActive(false);

						}
						if (m_objEquiped != null)
						{
							m_objEquiped.gameObject.SetActive(true);
						}


					}
					else
					{
						if (CountLabel != null)
						{
							CountLabel.text = ItemManager.Instance.items[_ID]._value.ToString();

							CountLabel.gameObject.SetActive( true );
						}

						if (m_objPurchase != null)
						{
							m_objPurchase.gameObject.SetActive(false);
						}
						if (m_objUse != null)
						{
							m_objUse.gameObject.SetActive(true);
						}
						if (m_objEquiped != null)
						{
							m_objEquiped.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// SelectItem is called for SpecialSkill items on every refresh, so enabling
					// this entry or pressing any of its buttons selects the skill again.
					ItemManager.Instance.SelectItem(_ID);
					if (CountLabel != null)
					{
						CountLabel.text = ItemManager.Instance.items[_ID].value.ToString();

						CountLabel.gameObject.SetActive(true);
					}
					if (PriceLabel != null)
					{
						PriceLabel.text = ItemManager.Instance.items[_ID]._price.ToString();

					}

					if(m_objPurchase != null)
					{
						m_objPurchase.gameObject.SetActive(true);

						// Buying is disabled once value reaches _MaxValue. For example, value 5
						// with _MaxValue 5 greys the button, and value 4 keeps it active.
						if (ItemManager.Instance.items[_ID].value >= ItemManager.Instance.items[_ID]._MaxValue)
						{
							m_objPurchase.isEnabled = false;
							m_objPurchase.UpdateColor(false, true);
						}
						else
						{
							m_objPurchase.isEnabled = true;
							m_objPurchase.UpdateColor(true, false);
						}
					}
					if (m_objUse != null)
					{
						m_objUse.gameObject.SetActive(false);
					}
					if (m_objEquiped != null)
					{
						m_objEquiped.gameObject.SetActive(false);
					}
				}
			}
            else
            {
                if (CountLabel != null)
                {
                    CountLabel.text = ItemManager.Instance.items[_ID].value.ToString();

                    CountLabel.gameObject.SetActive( false );
                }
                if( PriceLabel != null )
                {
                    PriceLabel.text = ItemManager.Instance.items[_ID]._price.ToString();
                }

                if (ItemIcon != null)
                {
                    // Each colour channel is 107/255, about 0.42, which greys the icon of an
                    // unowned item.
                    ItemIcon.color = new Color(107f / 255f, 107f / 255f, 107f / 255f, 1);
                }

				if (m_objPurchase != null)
                {
                    m_objPurchase.gameObject.SetActive(true);
                }

                if (m_objUse != null)
                {
                    m_objUse.gameObject.SetActive(false);
                }

                if (m_objEquiped != null)
                {
                    m_objEquiped.gameObject.SetActive(false);
                }
            }
        }
    }

    public void PurchaseItem()
    {
        if (ItemManager.Instance != null)
        {
            ItemManager.Instance.PurchaseItem(_ID);
        }

        // The entry is refreshed even when ItemManager is missing. In that case InitItem does
        // nothing.
        InitItem();
    }

    public void UseItem()
    {
        if (ItemManager.Instance != null)
        {
            ItemManager.Instance.SelectItem(_ID);
        }

        InitItem();
    }

    public void ReplaceItem()
    {
        if (ItemManager.Instance != null)
        {
            ItemManager.Instance.ReplaceItem(_ID);
        }

        InitItem();
    }

}
