using UnityEngine;

/// <summary>
/// Tutorial pages shown once per m_strTutorialName (kept in PlayerPrefs) when this object is
/// enabled, one page per Next. isTutorial is set while a tutorial shows, so the back key leaves it
/// alone. ResetTutorial shows it again and runs the callback when it ends.
/// </summary>
public class MyTutorial : MonoBehaviour
{
	public delegate void Callback();

	public static bool isTutorial = false;

	public string m_strTutorialName = "Tutorial";
	public GameObject[] m_objPages;

	int m_nPage = 0;
	bool m_bStart = false;
	Callback m_Callback = null;

	void OnEnable()
	{
		m_bStart = false;
	}

	void OnDisable()
	{
		isTutorial = false;
	}

	// Started on the first Update, since an object cannot be deactivated while it is being enabled.
	void Update()
	{
		if (m_bStart)
			return;
		m_bStart = true;

		if (PlayerPrefs.GetInt(m_strTutorialName, 0) == 1)
		{
			gameObject.SetActive(false);
			return;
		}

		isTutorial = true;
		ShowPage(0);
	}

	public void ResetTutorial(Callback _callback = null)
	{
		m_Callback = _callback;
		PlayerPrefs.DeleteKey(m_strTutorialName);

		m_bStart = false;
		gameObject.SetActive(true);
	}

	public void Next()
	{
		ShowPage(m_nPage + 1);
	}

	/// <summary>
	/// Ends the tutorial at once (skip button or last page).
	/// </summary>
	public void Close()
	{
		PlayerPrefs.SetInt(m_strTutorialName, 1);
		PlayerPrefs.Save();

		isTutorial = false;
		gameObject.SetActive(false);

		if (m_Callback != null)
		{
			Callback _callback = m_Callback;
			m_Callback = null;
			_callback();
		}
	}

	void ShowPage(int _page)
	{
		m_nPage = _page;

		if (m_objPages == null || m_nPage >= m_objPages.Length)
		{
			Close();
			return;
		}

		for (int i = 0; i < m_objPages.Length; i++)
		{
			if (m_objPages[i] != null)
				m_objPages[i].SetActive(i == m_nPage);
		}
	}
}
