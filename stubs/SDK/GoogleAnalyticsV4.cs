// Stand-in for the Google Analytics plugin's GoogleAnalyticsV4 component: logs what it is asked to report.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession() { Debug.Log("GoogleAnalytics.StartSession"); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log(string.Format("GoogleAnalytics.LogEvent {0}/{1}/{2}/{3}", eventCategory, eventAction, eventLabel, value));
	}
}
