/*
 * Shows one CashManager balance on this object's UILabel. CashUpdate reads the target for m_eType
 * and either shows it at once or starts a count that Update lerps from the shown value.
 */
using UnityEngine;

/// <summary>
/// Shows one balance of CashManager; with _bCount the number counts up or down to the new value.
/// </summary>
public class CashLabel : MonoBehaviour
{
	public enum eCashType
	{
		Coin,
		Diamond,
		Enchant,
	}

	public eCashType m_eType;
	public float m_dwCountTime = 0.5f;

	float m_dwValue = 0f;
	float m_dwStart = 0f;
	float m_dwTime = 0f;
	int m_nTarget = 0;
	bool m_bCount = false;
	UILabel m_uiLabel = null;

	void Update()
	{
		if (m_bCount)
		{
			m_dwTime += Time.deltaTime;
			// Lerp clamps to 1, so the last frame lands exactly on the target.
			m_bCount = m_dwTime < m_dwCountTime;
			m_dwValue = Mathf.Lerp(m_dwStart, m_nTarget, m_dwTime / m_dwCountTime);
			ShowValue();
		}
	}

	public void CashUpdate(bool _bCount)
	{
		if (m_eType == eCashType.Coin)
			m_nTarget = CashManager.GameCoin;
		else if (m_eType == eCashType.Diamond)
			m_nTarget = CashManager.GameDiamond;
		else
			m_nTarget = CashManager.GameEnchant;

		// A zero count time shows the value directly and avoids dividing by zero in Update.
		if (_bCount && m_dwCountTime > 0f)
		{
			// Starting from the shown value keeps a mid-count update from jumping.
			m_dwStart = m_dwValue;
			m_dwTime = 0f;
			m_bCount = true;
		}
		else
		{
			m_bCount = false;
			m_dwValue = m_nTarget;
			ShowValue();
		}
	}

	void ShowValue()
	{
		if (m_uiLabel == null)
			m_uiLabel = GetComponent<UILabel>();

		if (m_uiLabel != null)
			m_uiLabel.text = Mathf.RoundToInt(m_dwValue).ToString("#,##0");
	}
}
