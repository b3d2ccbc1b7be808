using UnityEngine;

/// <summary>
/// The bonus box popup of the race result (BonusManager.ShowPopup): a click on the box spends one,
/// draws its reward (paid and saved by BonusManager) and shows it; Close ends the popup.
/// </summary>
public class BonusPopup : MonoBehaviour
{
	public UISprite m_uiReward;

	public void OpenBox()
	{
		if (BonusManager.Instance != null && BonusManager.Instance.SpendBonus())
		{
			Bonus _bonus = BonusManager.Instance.GetBonusReward(BonusManager.Instance.SetBonusReward());
			if (m_uiReward != null)
				m_uiReward.spriteName = _bonus._SpriteName;
		}
	}

	public void Close()
	{
		BonusManager.Instance.ButtonCheck();
		Destroy(gameObject);
	}
}
