// Stand-in for the AdMob plugin's GoogleMobileAds.Api (AdRequest, AdSize, AdPosition, InterstitialAd):
// an ad always loads; a shown interstitial closes at once, so the game's after-ad path runs.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public AdSize(int width, int height) { Width = width; Height = height; }
		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class InterstitialAd
	{
		readonly string m_AdUnitId;
		bool m_Loaded;
		public event EventHandler<EventArgs> AdLoaded, AdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) { m_AdUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			Debug.Log("InterstitialAd.LoadAd " + m_AdUnitId);
			m_Loaded = true;
			// AdLoaded fires inside LoadAd, so a handler added after the call never hears it; the
			// plugin raises it once loading ends.
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return m_Loaded; }

		public void Show()
		{
			Debug.Log("InterstitialAd.Show " + m_AdUnitId);
			if (!m_Loaded) return;
			m_Loaded = false;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { m_Loaded = false; }
	}
}
