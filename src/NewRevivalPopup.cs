using UnityEngine;

/// <summary>
/// Paid revival of the dungeon stage: ShowWithInit shows the diamond cost, Revival pays it and
/// revives the player, Close gives up. NewGameManager waits while isEnabled.
/// </summary>
public class NewRevivalPopup : MonoBehaviour {
	public UILabel CostLabel;
	public string CostLabelFormat = "x{0}";

	int m_nCost = 0;
	bool isEnable = false;

	/// <summary>
	/// Also false while the offer around it is hidden, e.g. after an ad revival.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (gameObject.activeInHierarchy != isEnable)
				isEnable = gameObject.activeInHierarchy;

			return isEnable;
		}
	}

	void OnEnable()
	{
		isEnable = true;
	}

	void OnDisable()
	{
		isEnable = false;
	}

	public void ShowWithInit(int _nCost)
	{
		m_nCost = _nCost;

		if (CostLabel != null)
			CostLabel.text = string.Format(CostLabelFormat, m_nCost);

		if (!isEnabled)
		{
			gameObject.SetActive(true);

			UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
			for (int i = 0; i < tweens.Length; i++)
			{
				tweens[i].Reset();
				tweens[i].enabled = true;
				tweens[i].Play(true);
			}
		}
	}

	public void Revival()
	{
		if (!isEnabled)
			return;

		if (CashManager.Instance != null && CashManager.Instance.SpendDiamond(m_nCost))
		{
			gameObject.SetActive(false);

			if (NewGameManager.Instance != null)
				NewGameManager.Instance.Revival();
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
