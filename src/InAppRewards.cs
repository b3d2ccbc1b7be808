using UnityEngine;

/// <summary>
/// Package reward box of the mail box: the player picks one of m_Rewards (InAppRewardSelect
/// buttons). The pick is paid, its new total sent to the server, then the result callback receives
/// the gift and closes the popup through the callback it is handed.
/// </summary>
public class InAppRewards : MonoBehaviour
{
	public delegate void ResultCallback(LoginManager.ReceiveCallback _callback);

	public RewardSet[] m_Rewards;

	ResultCallback m_Callback = null;
	bool isProccess = false;

	public void Show(ResultCallback _callback)
	{
		m_Callback = _callback;
		isProccess = false;

		gameObject.SetActive(true);

		InAppRewardSelect[] _selects = GetComponentsInChildren<InAppRewardSelect>();
		for (int i = 0; i < _selects.Length; i++)
			_selects[i].isProccessing = false;

		if (MainMenu.Instance != null)
			MainMenu.Instance.CheckPopup(true);
	}

	public void SeletItem(int _index)
	{
		if (isProccess)
			return;
		isProccess = true;

		LoginManager.ReceiveCallback _next = delegate()
		{
			if (m_Callback != null)
				m_Callback(Close);
		};

		if (m_Rewards == null || _index < 0 || _index >= m_Rewards.Length || CashManager.Instance == null || LoginManager.Instance == null)
		{
			_next();
			return;
		}

		int _value = m_Rewards[_index]._value;

		// Gift type codes as in GiftListItem: 2 ruby, 3 gold, 5 enchant, 6 random card, 1010
		// advanced random card.
		switch (m_Rewards[_index]._type)
		{
		case RewardType.Coin:
			CashManager.Instance.EarnCoin(_value);
			LoginManager.Instance.SetRGWC(3, LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin)), _next);
			break;
		case RewardType.Diamond:
			CashManager.Instance.EarnDiamond(_value);
			LoginManager.Instance.SetRGWC(2, LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond)), _next);
			break;
		case RewardType.Enchant:
			CashManager.Instance.EarnEnchant(_value);
			LoginManager.Instance.SetRGWC(5, MyUtils.ChangeSHORT(CashManager.GameEnchant), _next);
			break;
		case RewardType.RandomCard:
			CashManager.Instance.EarnCard(0, _value);
			LoginManager.Instance.SetRGWC(6, MyUtils.ChangeSHORT(CashManager.RandomCard), _next);
			break;
		case RewardType.RandomCardA:
			CashManager.Instance.EarnCard(4, _value);
			LoginManager.Instance.SetRGWC(1010, MyUtils.ChangeSHORT(CashManager.RandomCardA), _next);
			break;
		default:
			_next();
			break;
		}
	}

	void Close()
	{
		m_Callback = null;
		gameObject.SetActive(false);

		if (MainMenu.Instance != null)
			MainMenu.Instance.CheckPopup(false);
	}
}
