using UnityEngine;

/// <summary>
/// Message box made from a popup prefab (see MyPopupInfo): title, text and window size, an OK and
/// an optional Cancel delegate. Each button runs its delegate once and closes the dialog.
/// </summary>
public class MyPopupDialog : MonoBehaviour
{
	public delegate void delegateDialogResult();

	public UILabel m_uiTitle;
	public UILabel m_uiDescription;
	public UISprite m_uiWindow;

	delegateDialogResult m_delegateOK = null;
	delegateDialogResult m_delegateCancel = null;
	string m_strDescription = string.Empty;
	bool m_bClose = false;

	/// <summary>
	/// Title and text are localisation keys; a text already localised comes back unchanged. A zero
	/// size keeps the prefab's window.
	/// </summary>
	public void InitDialog(Vector3 _size, string _title, string _text, delegateDialogResult _ok, delegateDialogResult _cancel = null)
	{
		m_delegateOK = _ok;
		m_delegateCancel = _cancel;
		m_bClose = false;

		if (m_uiTitle != null)
			m_uiTitle.text = Localization.instance.Get(_title);

		m_strDescription = Localization.instance.Get(_text);
		if (m_uiDescription != null)
			m_uiDescription.text = m_strDescription;

		if (m_uiWindow != null && _size.x > 0f && _size.y > 0f)
			m_uiWindow.transform.localScale = new Vector3(_size.x, _size.y, 1f);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Fills the {0}, {1}... of the text given to InitDialog.
	/// </summary>
	public void SetPrefixes(string[] _prefixes)
	{
		if (m_uiDescription != null && _prefixes != null)
			m_uiDescription.text = string.Format(m_strDescription, (object[])_prefixes);
	}

	public void OK()
	{
		Close(m_delegateOK);
	}

	public void Cancel()
	{
		Close(m_delegateCancel);
	}

	void Close(delegateDialogResult _result)
	{
		// A second press while the destroy is pending runs nothing.
		if (m_bClose)
			return;
		m_bClose = true;

		Destroy(gameObject);

		if (_result != null)
			_result();
	}
}
