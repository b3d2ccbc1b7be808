using UnityEngine;

/// <summary>
/// Trophy won on the result screen: kind 0 is a distance trophy, 1 an enemy trophy. The mission
/// value is shown with the kind's format, and closing runs the callback once.
/// </summary>
public class TropyPopup : MonoBehaviour
{
	public delegate void Callback();

	public MyChangeMesh m_meshDistTropy;
	public MyChangeMesh m_meshEnemyTropy;
	public UILabel m_uiValueLabel;
	public string[] m_strValueFormat = new string[] { "{0:#,##0}m", "{0:#,##0}" };

	Callback m_Callback = null;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SubmitButton();
		}
	}

	public void Init(int _kind, int _meshIndex, int _value, Callback _callback)
	{
		m_Callback = _callback;

		MyChangeMesh _show = (_kind == 0) ? m_meshDistTropy : m_meshEnemyTropy;
		MyChangeMesh _hide = (_kind == 0) ? m_meshEnemyTropy : m_meshDistTropy;

		if (_hide != null)
			_hide.gameObject.SetActive(false);

		if (_show != null)
		{
			_show.MeshIndex = _meshIndex;
			_show.gameObject.SetActive(true);
		}

		if (m_uiValueLabel != null && m_strValueFormat != null && _kind < m_strValueFormat.Length)
			m_uiValueLabel.text = string.Format(Localization.instance.Get(m_strValueFormat[_kind]), _value);
	}

	public void SubmitButton()
	{
		gameObject.SetActive(false);

		if (m_Callback != null)
		{
			Callback _callback = m_Callback;
			m_Callback = null;
			_callback();
		}
	}
}
