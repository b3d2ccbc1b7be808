// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement, ShowOptions, and its ShowResult codes):
// always ready; a shown ad reports FINISHED, so the game's reward path runs.
using System;
using UnityEngine;

public enum ShowResult { FAILED, SKIPPED, FINISHED }

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady(string zoneId = null) { return true; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Advertisement.Show " + zoneId + " -> FINISHED");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.FINISHED);
		}
	}
}
