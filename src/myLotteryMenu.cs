using UnityEngine;

/// <summary>
/// Holds the card buttons of the lottery tab. While a purchase popup of one of them is open, the
/// buttons take no touches; closing it gives each collider back its earlier state.
/// </summary>
public class myLotteryMenu : MonoBehaviour
{
	Collider[] m_Colliders = null;
	bool[] m_bEnabled = null;

	public bool isPopup
	{
		get { return m_Colliders != null; }
	}

	public void Popup(bool _isPopup)
	{
		if (_isPopup && m_Colliders == null)
		{
			m_Colliders = GetComponentsInChildren<Collider>();
			m_bEnabled = new bool[m_Colliders.Length];

			for (int i = 0; i < m_Colliders.Length; i++)
			{
				m_bEnabled[i] = m_Colliders[i].enabled;
				m_Colliders[i].enabled = false;
			}
		}
		else if (!_isPopup && m_Colliders != null)
		{
			for (int i = 0; i < m_Colliders.Length; i++)
			{
				if (m_Colliders[i] != null)
					m_Colliders[i].enabled = m_bEnabled[i];
			}

			m_Colliders = null;
			m_bEnabled = null;
		}
	}
}
