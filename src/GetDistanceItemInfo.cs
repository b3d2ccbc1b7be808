using UnityEngine;

/// <summary>
/// Get distance item info. 거리제한 아이템 정보를 받을 때 사용하는 스크립트
/// </summary>
public class GetDistanceItemInfo : MonoBehaviour {

	public UISlider m_uiSlider;						// 게이지
	public TweenAlpha[] m_tweenAlpha;				// 트윈알파
	public float	m_dwBlinkRate = 0.2f;			// 깜박거리는 비율

	float 	m_dwDistance;							// 거리는?
	float	m_dwMaxDistance;						// 최대 거리
	bool	m_bUsed;								// 사용 중?
	bool	m_bBlink;								// 깜박거림?

	// Update is called once per frame
	void Update () {
		if (m_bUsed == true)
		{
			// The gauge is the share of the span still left. Starting at 100 with _max 600 gives a
			// span of 500; at distance 350 the gauge is (500-250)/500 = 0.5.
			m_uiSlider.sliderValue = (m_dwMaxDistance - (GameManager.GetDistance - m_dwDistance)) / m_dwMaxDistance;

			// 깜박거림
			if (false == m_bBlink && m_uiSlider.sliderValue <= m_dwBlinkRate)
			{
				m_bBlink = true;
				if (m_tweenAlpha.Length != 0)
				{
					for (int i = 0; i < m_tweenAlpha.Length; ++i)
					{
						m_tweenAlpha[i].Play(true);
					}
				}
			}

			// Running out deactivates the object and clears its state, so a new StartGage is
			// needed.
			if (m_uiSlider.sliderValue <= 0.0f)
			{
				gameObject.SetActive (false);
				m_dwDistance = 0.0f;
				m_dwMaxDistance = 0.0f;
				m_bUsed = false;
			}
		}
	}

	/// <summary>
	/// Starts the gage.
	/// </summary>
	/// <param name="_max">Max.</param>
	public void StartGage(float _max)
	{
		m_uiSlider.sliderValue = 1.0f;
		m_dwDistance = GameManager.GetDistance;
		// _max is an absolute distance and must be greater than the current distance, or the gauge
		// divides by zero or a negative span.
		m_dwMaxDistance = _max - m_dwDistance;
		gameObject.SetActive (true);
		m_bBlink = false;
		m_bUsed = true;
	}
}
