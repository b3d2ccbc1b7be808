using UnityEngine;

/// <summary>
/// Wings (play tickets): the count, the limit up to which they recharge, and the charge timer.
/// g_nSecond counts down to the next wing; the server sends both values with its replies.
/// </summary>
public class TicketCheck : MonoBehaviour
{
	public static TicketCheck instance = null;

	public static int getTicket = 0;
	public static int g_nSecond = 0;

	public int LimitOrigin = 5;
	public int m_nLimited = 5;
	public int m_nChargeSecond = 480;

	public GameObject m_objPopTicket;

	float m_dwTime = 0f;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		m_nLimited = LimitOrigin;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (getTicket >= m_nLimited)
		{
			m_dwTime = 0f;
			return;
		}

		m_dwTime += Time.deltaTime;
		while (m_dwTime >= 1f)
		{
			m_dwTime -= 1f;
			g_nSecond--;

			if (g_nSecond <= 0)
			{
				getTicket++;
				g_nSecond = getTicket < m_nLimited ? m_nChargeSecond : 0;
			}
		}
	}

	/// <summary>
	/// True when at least _nNeed wings (one at the least) are left; otherwise the wing popup opens.
	/// </summary>
	public static bool CheckWingCount(int _nNeed)
	{
		if (getTicket >= Mathf.Max(_nNeed, 1))
			return true;

		if (instance != null)
			instance.ShowPopup();

		return false;
	}

	public static bool SpendPlayCount()
	{
		if (getTicket <= 0)
			return false;

		if (getTicket-- >= MaxLimit() && g_nSecond <= 0 && instance != null)
			g_nSecond = instance.m_nChargeSecond;

		return true;
	}

	public static void AddPlayCount(int _nCount)
	{
		getTicket = Mathf.Min(getTicket + _nCount, MyDefine.LIMIT_TICKET);
	}

	/// <summary>
	/// Adds wings without the upper bound (wings already granted by the server).
	/// </summary>
	public static void AddPlayCount_Only(int _nCount)
	{
		getTicket += _nCount;
	}

	/// <summary>
	/// Fills the wings up to the limit.
	/// </summary>
	public static void MaxPlayCount()
	{
		if (getTicket < MaxLimit())
			getTicket = MaxLimit();
	}

	public static void ChangeLimitCount(int _nLimit)
	{
		if (instance != null)
			instance.m_nLimited = _nLimit;
	}

	static int MaxLimit()
	{
		return instance != null ? instance.m_nLimited : 5;
	}

	public void ShowPopup()
	{
		if (m_objPopTicket != null && CashManager.Instance != null)
			NGUITools.AddChild(CashManager.Instance.m_objAnchorCenter, m_objPopTicket);
	}
}
