// Stand-in for the OpenClik ad network's OpenClikManager: always ready; a shown ad plays to its end at once.
using System;
using UnityEngine;

public class OpenClikManager : MonoBehaviour
{
	public enum AdType { Video }

	static OpenClikManager s_Instance;

	public static OpenClikManager instance
	{
		get
		{
			if (s_Instance == null) s_Instance = new GameObject("OpenClikManager").AddComponent<OpenClikManager>();
			return s_Instance;
		}
	}

	public bool IsAdReady { get { return true; } }

	public void Request(AdType type) { Debug.Log("OpenClik.Request " + type); }
	public void Show(AdType type) { Debug.Log("OpenClik.Show " + type + " -> finished"); }
	public void Hide() { Debug.Log("OpenClik.Hide"); }
	public void CallWhenAdIsReady(Action<bool> callback, float timeout) { if (callback != null) callback(IsAdReady); }
}
