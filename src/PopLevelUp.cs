using UnityEngine;

/// <summary>
/// Level-up popup: shows the new level and the reward row that MyCharacterManager.GetLevelReward
/// has paid. Confirming resumes the experience gauge and destroys the popup.
/// </summary>
public class PopLevelUp : MonoBehaviour
{
	public UILabel m_uiLevelLabel;
	public UILabel m_uiCoinLabel;
	public UILabel m_uiDiamondLabel;
	public UILabel m_uiEnchantLabel;

	bool m_bClose = false;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SubmitButton();
		}
	}

	/// <summary>
	/// _index is the new level minus 2, the row of m_LevelReward; rows past the table use its last
	/// one, as GetLevelReward does.
	/// </summary>
	public void ShowReward(int _index)
	{
		if (m_uiLevelLabel != null)
			m_uiLevelLabel.text = (_index + 2).ToString();

		LevelReward[] _table = MyCharacterManager.Instance.m_LevelReward;
		if (_table == null || _table.Length < 1)
			return;

		if (_index > _table.Length - 1)
			_index = _table.Length - 1;

		for (int i = 0; i < _table[_index]._rewards.Length; i++)
		{
			RewardSet _reward = _table[_index]._rewards[i];
			UILabel _label = null;

			if (_reward._type == RewardType.Coin)
				_label = m_uiCoinLabel;
			else if (_reward._type == RewardType.Diamond)
				_label = m_uiDiamondLabel;
			else if (_reward._type == RewardType.Enchant)
				_label = m_uiEnchantLabel;

			if (_label != null)
				_label.text = _reward._value.ToString("#,##0");
		}
	}

	public void SubmitButton()
	{
		if (m_bClose)
			return;
		m_bClose = true;

		if (MyCharacterManager.Instance != null)
			MyCharacterManager.Instance.SubmitLevelUp();

		Destroy(gameObject);
	}
}
