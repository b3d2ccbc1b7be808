/*
 * Drives a boss encounter's UI panel. Each time the object is enabled, Reset re-shows the boss
 * objects, picks the boss sprite from the index and event flag, restarts every child position,
 * scale and alpha tween, and clears the timer, score and HP gauge. InitUI must store the index and
 * event flag before activation, because Reset reads them. After StartBossTime, Update counts the
 * remaining time down into seconds and hundredths labels. ShowScore stores the score that AddScore
 * later passes to GameManager.
 */
using UnityEngine;

public class BossUI : MonoBehaviour
{
	public GameObject	m_objBoss_00;
	public GameObject	m_objBoss_01;
	public GameObject	m_objBossSprite;
	public GameObject	m_objBossEffect;

	public string	m_strBossPrefix;
	public string	m_strEventBossPrefix;

	public UILabel		m_uiScoreLabel;
	public UILabel		m_uiNameLabel;

	public UILabel		m_uiSecondLabel;
	public UILabel		m_uiMilliSecLabel;

	public UISlider		m_uiHPGage;										// 체력게이지

	public float		m_dwBossTime = 30.0f;							// 보스타임
	public float		m_dwHideName = 2.0f;							// 보스 이름 감추기 시간

	/// <summary>
	/// Stays -1 until InitUI runs, so a Reset before that builds sprite suffix "00".
	/// </summary>
	int					m_nIndex = -1;									// 인덱스
	int					m_nScore;										// 점수

	float				m_dwTime;
	float				m_dwTempTime;



	bool				m_bStartBossTime 	= false;

	TweenPosition[]		_tweenPositions;								// 트윈포지션
	TweenScale[]		_tweenScales;									// 트윈스케일
	TweenAlpha[]		_tweenAlphas;									// 트윈알파

	bool				m_bEvent;
	
	// Use this for initialization
	void OnEnable ()
	{
		Reset ();
	}

	public void InitUI(int _index, bool isEvent)
	{
		// If the object is already active, SetActive(true) does not fire OnEnable again, so Reset
		// will not rerun with these new values.
		m_nIndex = _index;
		m_bEvent = isEvent;

		gameObject.SetActive (true);
	}

	// 값을 리셋
	public void Reset()
	{
		m_bStartBossTime = false;

		if (null != m_objBoss_00)
			m_objBoss_00.SetActive (true);

		if ( null != m_objBoss_01 )
			m_objBoss_01.SetActive (true);

		if (null != m_objBossSprite)
		{
			m_objBossSprite.SetActive(true);

			UISprite _tempUI = m_objBossSprite.GetComponent<UISprite>();
			if (null != _tempUI)
			{ 
				// The suffix is the one-based index as two digits, so index 4 gives prefix + "05".
				if( m_bEvent == false)
					_tempUI.spriteName = m_strBossPrefix + ( m_nIndex + 1 ).ToString("00");
				else
					_tempUI.spriteName = m_strEventBossPrefix + ( m_nIndex + 1 ).ToString("00");
			}
		}

		_tweenPositions = GetComponentsInChildren<TweenPosition>();

		for (int i = 0; i < _tweenPositions.Length; ++i )
		{
			_tweenPositions[i].Reset();
			_tweenPositions[i].enabled = true;
		}

		_tweenPositions = null;

		// 트윈스케일 리셋
		_tweenScales = GetComponentsInChildren< TweenScale >();

		for (int i = 0; i < _tweenScales.Length; ++i )
		{
			_tweenScales[i].Reset();
			_tweenScales[i].enabled = true;
		}

		_tweenScales = null;

		// 트윈알파 리셋
		_tweenAlphas = GetComponentsInChildren< TweenAlpha >();

		for (int i = 0; i < _tweenAlphas.Length; ++i )
		{
			_tweenAlphas[i].Reset();
			_tweenAlphas[i].enabled = true;
		}

		_tweenAlphas = null;

		if (null != m_objBossEffect)
			m_objBossEffect.SetActive (false);

		if (null != m_uiScoreLabel)
			m_uiScoreLabel.gameObject.SetActive(false);

		if (null != m_uiSecondLabel)
			m_uiSecondLabel.text = "00";

		if (null != m_uiMilliSecLabel)
			m_uiMilliSecLabel.text = "00";

		if (null != m_uiHPGage)
		{
			m_uiHPGage.gameObject.SetActive(true);
			m_uiHPGage.sliderValue = 1.0f;
		}
	}

	public void StartBossTime(float _time)
	{
		m_dwBossTime 		= _time;
		// Only the start moment is stored; Update derives the remaining time from how far
		// Time.time has moved since then.
		m_dwTime 			= Time.time;
		m_bStartBossTime 	= true;
	}

	void Update()
	{
		if (m_bStartBossTime == true)
		{
			// 시간 표시
			m_dwTempTime = m_dwBossTime - (Time.time - m_dwTime);

			// Clamped so that an expired timer shows "00" instead of negative digits.
			if (m_dwTempTime < 0.0f)
			{
				m_dwTempTime = 0.0f;
			}

			if (null != m_uiSecondLabel)
				m_uiSecondLabel.text = ((int)m_dwTempTime).ToString("00");

			// Both parts are truncated, not rounded: 12.347 seconds left shows "12" and "34".
			if (null != m_uiMilliSecLabel)
				m_uiMilliSecLabel.text = ((int)((m_dwTempTime - (int)m_dwTempTime) * 100.0f )).ToString("00");
		}
	}

	// 보스 이펙트
	public void ShowBossEffect()
	{
		// 객체를 활성화 시킵니다.
		if (null != m_objBossEffect)
		{
			m_objBossEffect.SetActive(true);
		}

		// 보스 이름을 활성화 시킵니다.
		if (null != m_uiNameLabel)
		{
			m_uiNameLabel.text = Localization.instance.Get(BossManager.g_strBossName);
			m_uiNameLabel.gameObject.SetActive(true);
		}

		// Invoke finds the method by its name string, so renaming HideName breaks the delayed hide
		// without a compile error.
		Invoke( "HideName", m_dwHideName );
	}

	// 보스 보여주기..
	public void HideBoss()
	{
		if (null != m_objBoss_00)
			m_objBoss_00.SetActive (false);

		if ( null != m_objBoss_01 )
			m_objBoss_01.SetActive (false);

		if (null != m_objBossSprite)
		{
			m_objBossSprite.SetActive(false);
		}
	}

	// 보스 이름 감추기
	public void HideName()
	{
		if (null != m_uiNameLabel)
		{
			m_uiNameLabel.gameObject.SetActive(false);
		}
	}

	// 점수 보여주기
	public void ShowScore(int _score)
	{
		// Kept so AddScore can credit this amount later, separately from displaying it.
		m_nScore = _score;

		if (null != m_uiScoreLabel)
		{
			m_uiScoreLabel.text = "+" + _score.ToString();
			m_uiScoreLabel.gameObject.SetActive(true);
		}
	}

	public void AddScore()
	{
		// 점수를 더합니다.
		GameManager.Instance.AddScore(m_nScore);
	}

	// HP 게이지 변경하기
	public void ChangeHP(float _rate)
	{
		if (null != m_uiHPGage)
		{
			m_uiHPGage.sliderValue = _rate;
		}
	}

	// 객체를 숨기기
	public void HideUI()
	{
		if (null != m_uiHPGage)
		{
			m_uiHPGage.gameObject.SetActive(false);
		}
		// Deactivating also stops Update; the next activation runs Reset again through OnEnable.
		gameObject.SetActive (false);
	}
}
