// Stand-in for the native web view plugin's WebViewObject: keeps the page state and logs; no page is shown.
// A page's message reaches the game's callback only when the host calls CallFromJS, as the native view would.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;

	public string Url { get; private set; }
	public bool Visibility { get; private set; }
	public Vector4 Margins { get; private set; }

	public void Init(Action<string> cb) { m_Callback = cb; Debug.Log("WebViewObject.Init"); }
	public void LoadURL(string url) { Url = url; Debug.Log("WebViewObject.LoadURL " + url); }
	public void SetMargins(int left, int top, int right, int bottom) { Margins = new Vector4(left, top, right, bottom); }
	public void SetVisibility(bool v) { Visibility = v; Debug.Log("WebViewObject.SetVisibility " + v); }
	public void EvaluateJS(string js) { Debug.Log("WebViewObject.EvaluateJS " + js); }
	public void CallFromJS(string message) { if (m_Callback != null) m_Callback(message); }
}
