/*
 * Shows how many uses of the selected special-skill item remain, spends one per click, and then
 * runs a cooldown. Start finds the item in ItemManager, hides the button when there is none or its
 * value is not positive (unless isTest), and caps the shown count at 99. OnClick takes the
 * GameManager/Controller path when those exist, otherwise the NewController path. StartCoolTime
 * only sets a flag; Update drains m_dwTempTime, fills the slider and label, and pulses the label
 * each whole second. At zero it re-enables the button.
 */
using UnityEngine;
using System.Collections;

public class SpecialSkillButton : MonoBehaviour {

	public bool		isTest = false;
	public UISprite	m_uiTriSprite;
	public float	m_fScaleDelay;
	public Vector3[] m_vCoolTimeScale;
	public UILabel	m_uiSkillCounter;
	public UILabel	m_uiCoolTimeLabel;
	public UISlider m_uiCoolTimeSlider;

	UIButton 		_uiButton;
	EffectItem		m_SpecialSkillItem = null;
	bool			m_bCoolTime = false;
	/// <summary>
	/// Last whole second reached, so the label pulse fires once per second and not every frame.
	/// </summary>
	int				m_nCoolTime = 21;
	public float	m_dwCoolTime = 10;
	/// <summary>
	/// Remaining cooldown seconds, counted down from m_dwCoolTime.
	/// </summary>
	float			m_dwTempTime = 0;

	public int 		skillCount = 0;

	void Start () {

		if (_uiButton == null) {
			_uiButton = GetComponent<UIButton> ();
		}
		m_nCoolTime = (int)m_dwCoolTime;
		m_dwTempTime = m_dwCoolTime;
	
		if (ItemManager.Instance != null)
		{
			m_SpecialSkillItem = ItemManager.Instance.SelectedItem.Find (a => a._type == eItemType.SpecialSkill);

			if (m_SpecialSkillItem == null) {
				if(!isTest)
				{
					NGUITools.SetActive(gameObject, false);
				}
			} else {
				if(!isTest)
				{
					if(m_SpecialSkillItem.value <= 0)
					{
						NGUITools.SetActive(gameObject, false);
					}
					else
					{
						NGUITools.SetActive(gameObject, true);
					}
				}
				// Values of 100 or more show as 99; for example, 150 displays "99".
				if(m_SpecialSkillItem.value < 100)
				{
					skillCount = (int)m_SpecialSkillItem.value;
				}
				else
				{
					skillCount = 99;
				}
				if(m_uiSkillCounter !=null)
				{
					m_uiSkillCounter.text = skillCount.ToString ();
				}
			}
		}
		else if (m_uiSkillCounter != null && m_SpecialSkillItem != null) {

			m_uiSkillCounter.text = m_SpecialSkillItem._value.ToString ();
		} else if (m_uiSkillCounter != null) {
			m_uiSkillCounter.text = "0";
		}
	}
	public void LockButton()
	{

		if (_uiButton != null) {
			_uiButton.isEnabled = false;
		}
	}
	public void UnlockButton()
	{
		if (_uiButton != null) {
			_uiButton.isEnabled = true;
		}
	}
	void OnClick()
	{
		// The button is disabled during cooldown, so clicks then do nothing.
		if (_uiButton != null && !_uiButton.isEnabled) {
			return;
		}
		if (GameManager.Instance != null && Controller.instance != null && Ani_Player.Instance) {
			if (!GameManager.Instance.GetGameOverState () && Controller.instance.CameraState == true && Ani_Player.Instance.getCrashState () == false &&
			m_bCoolTime == false && Ani_Player.Instance.GetSpecialSkillState () == false) {

				// The && short-circuits, so UseItem is never called when skillCount is already 0.
				if (skillCount > 0 && ItemManager.Instance.UseItem (ItemManager.Instance.GetItemInfo (eItemType.SpecialSkill))) {

					Ani_Player.Instance.PlaySpecialSkill ();
					skillCount--;
					if (m_uiSkillCounter != null) {
						m_uiSkillCounter.text = skillCount.ToString ();
					}
					if (skillCount <= 0 || m_SpecialSkillItem.value <= 0) {
						// Hides the button after 0.2 seconds once no uses remain.
						Invoke ("HideButton", 0.2f);
					} else {
						NGUITools.SetActive (gameObject, true);
				
						StartCoolTime ();
					}

					GetComponent<UIButton>().isEnabled = false;
				} else {
					if (skillCount <= 0 || m_SpecialSkillItem.value <= 0) {
						Invoke ("HideButton", 0.2f);
					} else {
						NGUITools.SetActive (gameObject, true);
						StartCoolTime ();
					}
				}
			}
		} else if (NewController.Instance != null) {

			if(NewController.Instance.isTest == false)
			{
				// Here an item is spent only outside test mode; in test mode the click just starts
				// a cooldown.
				if (skillCount > 0 && ItemManager.Instance.UseItem (m_SpecialSkillItem)) {
					
					if (m_SpecialSkillItem.value <= 0) {
						Invoke ("HideButton", 0.2f);
					} else {
						NGUITools.SetActive (gameObject, true);
						StartCoolTime ();
					}
					skillCount--;
					NewController.Instance.UseSkill ();
				}
			}
			else
			{
				StartCoolTime ();
			}
			if (skillCount <= 0 || m_SpecialSkillItem.value <= 0) {
				Invoke ("HideButton", 0.2f);
				return;
			} else {

				if(m_uiSkillCounter !=null && m_SpecialSkillItem != null)
				{
					m_uiSkillCounter.text = skillCount.ToString ();
				}
			}
			GetComponent<UIButton>().isEnabled = false;
		
		}
	}
	void HideButton()
	{
		m_bCoolTime = false;
		GetComponent<UIButton>().isEnabled = true;
		m_dwTempTime = m_dwCoolTime;
		NGUITools.SetActive (gameObject, false);
	}

	public void StartCoolTime()
	{
		if (m_uiCoolTimeSlider != null) {
			// The flag is set only when a slider exists, because Update writes to the slider on
			// every frame of the cooldown.
			m_bCoolTime = true;
			if (m_uiCoolTimeLabel != null) {
				m_uiCoolTimeLabel.gameObject.SetActive (true);
			}
			GetComponent<UIButton> ().isEnabled = false;
		}
	}

	IEnumerator CoolTimeScale()
	{
		// Bounces the label to m_vCoolTimeScale[0], then after m_fScaleDelay tweens it to [1]; the
		// array needs at least two entries.
		TweenScale _tween = TweenScale.Begin (m_uiCoolTimeLabel.gameObject, m_fScaleDelay, m_vCoolTimeScale [0]);
		_tween.method = UITweener.Method.BounceIn;
		yield return new WaitForSeconds (m_fScaleDelay);
		TweenScale.Begin (m_uiCoolTimeLabel.gameObject, m_fScaleDelay, m_vCoolTimeScale [1]);
		_tween.method = UITweener.Method.EaseIn;
	}
	void Update()
	{
		if(m_bCoolTime)
		{
			m_uiTriSprite.gameObject.SetActive (false);
			m_dwTempTime -= Time.deltaTime;
			m_uiCoolTimeSlider.sliderValue = m_dwTempTime / m_dwCoolTime;
			// Example with a 10-second cooldown: after 0.1 s the remaining time is 9.9, (int)
			// gives 9 < 10, so m_nCoolTime becomes 9 and one pulse starts.
			if(m_nCoolTime > (int)m_dwTempTime)
			{
				m_nCoolTime = (int)m_dwTempTime;
				StartCoroutine("CoolTimeScale");
			}
			if (m_dwTempTime <= 0) {
				m_bCoolTime = false;
				m_uiTriSprite.gameObject.SetActive (true);
				GetComponent<UIButton>().isEnabled = true;
				m_dwTempTime = m_dwCoolTime;
				m_nCoolTime = (int)(m_dwCoolTime);
				if (m_uiCoolTimeLabel != null) {
					m_uiCoolTimeLabel.text = "0";
					m_uiCoolTimeLabel.gameObject.SetActive (false);
				}
				if( m_uiCoolTimeSlider.GetComponent<TweenScale>() != null )
				{
				
					m_uiCoolTimeSlider.GetComponent<TweenScale>().enabled = true;
					m_uiCoolTimeSlider.GetComponent<TweenScale>().Reset ();
					m_uiCoolTimeSlider.GetComponent<TweenScale>().Play (true);
				}
			}else {
				if (m_uiCoolTimeLabel != null) {
					// Rounds up, so 9.2 seconds left shows "10" and the label reads 10 down to 1.
					m_uiCoolTimeLabel.text = Mathf.CeilToInt (m_dwTempTime).ToString ();
				}
			}
		}
	}
	public void ResetCoolTime()
	{
		if (m_bCoolTime) {
			// Zeroing the remaining time makes the next Update finish the cooldown and re-enable
			// the button.
			m_dwTempTime = 0;
		}
	}
}
