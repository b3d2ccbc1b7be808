using UnityEngine;

/// <summary>
/// The cash shop (ticket, enchant, card, coin and diamond tabs), on the root of the shop prefab.
/// CashManager builds it and scrolls it to a tab through MovePanel; closing destroys it, so the next
/// ShowCashShop builds it again.
/// </summary>
public class CashPopup : MonoBehaviour
{
	/// <summary>
	/// Set while a purchase from the shop or a "not enough" popup is under way.
	/// </summary>
	public static bool isPurchasing = false;

	public UIDraggablePanel m_DragPanel;

	void OnEnable()
	{
		if (MainMenu.Instance != null)
			MainMenu.Instance.CheckPopup(true);
	}

	void OnDisable()
	{
		if (MainMenu.Instance != null)
			MainMenu.Instance.CheckPopup(false);
	}

	void Update()
	{
		if (!isPurchasing && Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
	}

	/// <summary>
	/// Scrolls the product strip to _amount (0 for tickets, negative further along), moving the
	/// panel by x and its clip centre by -x as MapButtons does.
	/// </summary>
	public void MovePanel(float _amount)
	{
		if (m_DragPanel != null)
		{
			Vector3 _position = m_DragPanel.transform.localPosition;
			Vector4 _offset = m_DragPanel.panel.clipRange;

			_position.x = _amount;
			_offset.x = -_amount;

			m_DragPanel.transform.localPosition = _position;
			m_DragPanel.panel.clipRange = _offset;
		}

		UpdateNoADButton();
	}

	/// <summary>
	/// Refreshes the free-wing (ad) buttons of the ticket tab.
	/// </summary>
	public void UpdateNoADButton()
	{
		TicketButton[] _buttons = GetComponentsInChildren<TicketButton>();

		for (int i = 0; i < _buttons.Length; i++)
		{
			if (_buttons[i].m_nFreeAD == 1)
				_buttons[i].SendMessage("ButtonUpdate");
		}
	}

	public void Close()
	{
		isPurchasing = false;
		Destroy(gameObject);
	}
}
