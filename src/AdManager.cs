using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Loads the AdMob ads ahead of time, one per kind (0 after a map choice, 1 free wings, 2 free
/// rubies), and tells whether one may be shown: loaded, and for the reward kinds the day's count
/// below the maximum the server set.
/// </summary>
public class AdManager
{
	private static AdManager instance;

	static readonly string[] g_strCountKeys = { string.Empty, "GameCountForWAD", "GameCountForRAD" };
	static readonly string[] g_strMaxKeys = { string.Empty, "MaxForWAD", "MaxForRAD" };
	static readonly int[] g_nMaxDefaults = { 0, 100, 5 };

	InterstitialAd[] m_Ads = new InterstitialAd[3];
	bool[] m_bLoaded = new bool[3];

	public static AdManager GetInstance()
	{
		if (instance == null)
			instance = new AdManager();

		return instance;
	}

	public bool IsReadyShowAD(int _type)
	{
		if (!m_bLoaded[_type])
			return false;

		return _type == 0 || PlayerPrefs.GetInt(g_strCountKeys[_type], 0) < PlayerPrefs.GetInt(g_strMaxKeys[_type], g_nMaxDefaults[_type]);
	}

	/// <summary>
	/// Starts loading an ad of this kind unless one is loaded or loading.
	/// </summary>
	public void IsReadyShowAD_Download(int _type)
	{
		if (m_bLoaded[_type] || m_Ads[_type] != null)
			return;

		m_Ads[_type] = new InterstitialAd(LoginManager.Instance != null ? LoginManager.Instance.m_strAdMobID : string.Empty);
		m_Ads[_type].AdLoaded += (sender, args) => m_bLoaded[_type] = true;
		m_Ads[_type].AdFailedToLoad += (sender, args) => m_Ads[_type] = null;
		m_Ads[_type].LoadAd(new AdRequest.Builder().Build());
	}
}
