/*
 * Shows a mission's description and the amount and icon of its first reward, then on submit
 * credits every reward to the currency manager, sends the new totals through LoginManager and
 * closes itself. PopupInit must run first, because GetReward and EndPopup read the mission it
 * stores. Control then runs SubmitButton → GetReward → EndPopup (passed as the server callback, or
 * called directly) → HidePopup → ClosePopup. The last three are chained by two scale tweens on
 * m_objPopParent, and the final step destroys the popup's GameObject.
 */
using UnityEngine;

public class MissionDailyPopup : MonoBehaviour {

	public UILabel	m_uiDescription;
	public UILabel	m_uiRewardLabel;
	public UISprite	m_uiRewardSprite;

	public string[]	m_strRewardName;

	/// <summary>
	/// Both hide tweens scale this object; the first scales it to m_vHideScale_00, the second to
	/// m_vHideScale_01.
	/// </summary>
	public GameObject	m_objPopParent;
	public Vector3		m_vHideScale_00;
	public Vector3		m_vHideScale_01;

	public UITweener.Method eHideType_00 = UITweener.Method.EaseOut;
	public float m_dwHideSpeed_00 = 0.2f;
	public UITweener.Method eHideType_01 = UITweener.Method.EaseOut;
	public float m_dwHideSpeed_01 = 0.2f;

	private Mission				m_Mission;
	private MissionReward[]		m_rewards;

	private bool	m_bClose = false;

	public void PopupInit(Mission _mission)
	{
		m_Mission = _mission;
		m_rewards = m_Mission._reward;

		// When the label carries UILocalize, the mission description is set as a localization key
		// rather than as visible text.
		if(m_uiDescription.GetComponent<UILocalize>() != null)
		{
			m_uiDescription.GetComponent<UILocalize>().key = m_Mission._descript;
		}
		else
		{
			m_uiDescription.text = m_Mission._descript;
		}

		if(m_rewards != null)
		{
			if(m_rewards.Length > 0)
			{
				// 지금은 보상이 1개 있다 가정.
				if(!string.IsNullOrEmpty(m_strRewardName[(int)m_rewards[0]._type]) && m_uiRewardSprite != null)
				{
					// The first reward's type, cast to int, indexes m_strRewardName; an empty
					// entry leaves the sprite as it was.
					m_uiRewardSprite.spriteName = m_strRewardName[(int)m_rewards[0]._type];
				}
		
				if(m_uiRewardLabel != null)
				{
					m_uiRewardLabel.text = m_rewards[0]._value.ToString();
				}
			}
		}
	}

	public void SubmitButton()
	{
		// m_bClose turns a second press into a no-op, so the rewards are credited once; it is
		// never reset, so each popup submits once.
		if(m_bClose == true)	return;
		m_bClose = true;
		GetReward ();
	}

	public void GetReward()
	{
		// Every reward is credited, not only the one displayed; types other than Money, Diamond
		// and Enchant add nothing, and so does every type when CashManager.Instance is null.
		for(int i = 0; m_Mission._reward != null && i < m_Mission._reward.Length; i++)
		{
			if(m_Mission._reward[i]._type == RewardType.Money)
			{
				if(CashManager.Instance != null)
				{
					CashManager.Instance.EarnCoin(m_Mission._reward[i]._value);
				}
			}
			else if(m_Mission._reward[i]._type == RewardType.Diamond)
			{
				if(CashManager.Instance != null)
				{
					CashManager.Instance.EarnDiamond(m_Mission._reward[i]._value);
				}
			}
			else if(m_Mission._reward[i]._type == RewardType.Enchant)
			{
				if(CashManager.Instance != null)
				{
					CashManager.Instance.EarnEnchant(m_Mission._reward[i]._value);
				}
			}
			else
			{
			}
		}

		// 보상 보여주고 저장까지만 클라이언트에서 하지만 정상적 처리를 위해 서버에 저장요청.
		if(LoginManager.Instance != null)
		{
			// Totals are read after crediting so the new amounts are sent, narrowed to ushort or
			// uint by the MyUtils helpers.
			ushort shRuby = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond));
			uint shGold = LoginManager.Instance.setGoldCount(MyUtils.ChangeINT(CashManager.GameCoin));
			ushort shWing = LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket));
			ushort shEnchant = MyUtils.ChangeSHORT(CashManager.GameEnchant);
			// EndPopup is handed over as the callback, so the popup closes only when LoginManager
			// invokes it.
			LoginManager.Instance.SetRGWB(shRuby, shGold, shWing, shEnchant, EndPopup);
		}
		else
		{
			EndPopup ();
		}
	}

	private void EndPopup()
	{
		// MissionItem shows a mission as claimed only when this flag and _bComplete are both set.
		m_Mission._bGetReward = true;
		
		TweenScale _anim = TweenScale.Begin( m_objPopParent,  m_dwHideSpeed_00, m_vHideScale_00 );
		_anim.method = eHideType_00;
		_anim.eventReceiver = gameObject;
		// The tween calls HidePopup by name, so renaming that method silently breaks the close
		// chain.
		_anim.callWhenFinished = "HidePopup";
	}
	
	private void HidePopup()
	{
		TweenScale _anim = TweenScale.Begin( m_objPopParent,  m_dwHideSpeed_01, m_vHideScale_01 );
		_anim.method = eHideType_01;
		_anim.eventReceiver = gameObject;
		// The same string-based link applies here: ClosePopup must keep this name.
		_anim.callWhenFinished = "ClosePopup";	
	}
	
	public void ClosePopup()
	{
		Debug.Log ("Mission Submit");
		Destroy (this.gameObject);
	}
}
