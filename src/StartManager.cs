using UnityEngine;

/// <summary>
/// Root of the home scene: the loading cover, the main menu, and the popups shown once after
/// login, one after the other (each calls CheckPopup with its name when it closes).
/// </summary>
public class StartManager : MonoBehaviour
{
	private static StartManager instance;
	public static StartManager Instance { get { return instance; } }

	// Set once the home scene has been entered after login (and by the game scenes when they
	// return here): the start popups are not shown again.
	public static bool g_bReady = false;
	public static bool g_bOpenFacebook = false;
	public static bool g_bOpenTanMap = false;
	public static bool g_bCouponEvent = false;

	public GameObject m_objUICover;
	public GameObject m_objUILoading;
	public MainMenu m_MainMenu;

	public GameObject m_objPopupParent;
	public GameObject[] m_objStartPopups;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Start()
	{
		if (m_objUICover != null)
			m_objUICover.SetActive(false);
		if (m_objUILoading != null)
			m_objUILoading.SetActive(false);

		// Back from a dungeon stage: the map panel opens again.
		if (g_bOpenTanMap && m_MainMenu != null)
			m_MainMenu.ShowMapPopup();

		if (!g_bReady)
		{
			g_bReady = true;
			CheckPopup(string.Empty);
		}
		else
			CheckMission();
	}

	/// <summary>
	/// Shows the start popup that follows the one named _strName (the first for an empty name).
	/// </summary>
	public void CheckPopup(string _strName)
	{
		int _index = -1;
		for (int i = 0; i < m_objStartPopups.Length; i++)
		{
			if (m_objStartPopups[i] != null && m_objStartPopups[i].name.Equals(_strName))
				_index = i;
		}

		for (int i = _index + 1; i < m_objStartPopups.Length; i++)
		{
			if (m_objStartPopups[i] == null)
				continue;
			// The coupon popup only while the server runs the event and the player has not hidden it.
			if (m_objStartPopups[i].GetComponent<CouponEvent>() != null && (!g_bCouponEvent || PlayerPrefs.GetInt("CouponPopup", 0) == 1))
				continue;

			NGUITools.AddChild(m_objPopupParent, m_objStartPopups[i]);
			return;
		}

		CheckMission();
	}

	// Completed daily and weekly missions are offered here once the start popups are done.
	void CheckMission()
	{
		if (MissionManager.Instance == null)
			return;
		MissionManager.Instance.m_objParentUI = m_objPopupParent;
		MissionManager.Instance.CheckMission();
	}
}
