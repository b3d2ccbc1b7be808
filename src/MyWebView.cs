/*
 * Hosts an in-game web page: ShowWebView creates a WebViewObject child, loads Url and maps
 * messages from the page to closing, closing with the day flag, quitting or opening an external
 * link. Escape either closes the page or quits the game, depending on serverNotice. CloseWebView
 * stores or clears the "OnlyDay" PlayerPrefs key according to the m_bOnlyDay toggle, destroys the
 * view and deactivates this object. The static g_bWebView follows this component's enabled state.
 */
using UnityEngine;

public class MyWebView : MonoBehaviour
{
	public string Url = "http://";

	WebViewObject webObject;

	/// <summary>
	/// Set by ShowWebView. When true, both Escape and the page's close messages can end the whole
	/// game rather than just the page.
	/// </summary>
	bool serverNotice = false;

    // 하루동안만 띄우지 않도록 설정
    private bool m_bOnlyDay = true; // On, Off

    public int m_nMarginLeft = 0;
    public int m_nMarginTop = 0;
    public int m_nMarginRight = 0;
    public int m_nMarginBottom = 0;

    public static bool g_bWebView = false;
    /// <summary>
    /// True only between ShowWebView creating the view and CloseWebView destroying it.
    /// </summary>
    public bool ShowWebViewState
    {
        get
        {
            if (webObject != null)
            {
                return true;
            }

            return false;
        }
    }

    void OnEnable()
    {
        g_bWebView = true;
    }

    void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// For a normal notice, Escape closes the page only when LoginManager.isLogin is true.
			// For a server notice, Escape quits instead.
			if(!serverNotice)
			{
				if(LoginManager.isLogin)
				{
					CloseWebView();
				}
			}
			else
			{
				QuitGame();
			}
            
		}
    }

    public void ShowWebView(bool isServer = false)
	{
		// 서버 공지일 경우
		serverNotice = isServer;

		gameObject.SetActive( true );

		// A new "Webview_Notice" GameObject is created on every call and parented to this
		// transform.
		webObject = (new GameObject("Webview_Notice")).AddComponent<WebViewObject>();
		webObject.Init((msg) =>
		{
			Debug.Log(string.Format("CallFromJS[{0}] -> Received", msg));
			if(msg.Equals("/close"))
			{
				CloseWebView();
			}
			else if( msg.Equals( "/day_close" ))
			{
				OnlyOneDay();
			}
			else if( msg.Equals("/close_server"))
			{
				QuitGame();
			}
			else if (msg.Contains("http://") || msg.Contains("https://"))
			{
				Application.OpenURL(msg);
			}
		});

		if (webObject != null)
		{
			webObject.transform.parent = transform;
            // Only the bottom margin is scaled, by Screen.height / 640. For example, a margin of
            // 100 on a 1280-pixel-high screen becomes 200.
            webObject.SetMargins(m_nMarginLeft, m_nMarginTop, m_nMarginRight, (int)(m_nMarginBottom * (Screen.height / 640f)));
			webObject.LoadURL(Url);

            webObject.SetVisibility(true);
		}

		// On macOS and iOS this defines window.Unity.call after the page loads. It sends a message
		// by briefly adding an iframe whose src is 'unity:' + msg.
		switch (Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
			{
                webObject.EvaluateJS(@"window.addEventListener('load', function() {" +
                        @"	window.Unity = {" +
                        @"		call:function(msg) {" +
                        @"			var iframe = document.createElement('IFRAME');" +
                        @"			iframe.setAttribute('src', 'unity:' + msg);" +
                        @"			document.documentElement.appendChild(iframe);" +
                        @"			iframe.parentNode.removeChild(iframe);" +
                        @"			iframe = null;" +
                        @"		}" +
                        @"	}" +
                        @"}, false);");
			}
			break;
		}
	}

    // Toggle Button Control
    public void SetOnlyDay()
    {
        m_bOnlyDay = !m_bOnlyDay;

        Debug.Log("Webview Only Day set : " + m_bOnlyDay);
    }

    public void CloseWebView()
    {
        // Closing writes the key whenever m_bOnlyDay is on. Turning the toggle off removes the key
        // on close.
        if (m_bOnlyDay)
        {
            PlayerPrefs.SetInt("OnlyDay", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey("OnlyDay");
            PlayerPrefs.Save();
        }

        if (webObject != null)
        {
            Destroy(webObject.gameObject);
            webObject = null;
        }

        gameObject.SetActive(false);
    }

    // oneDay 막기
    public void OnlyOneDay()
    {
        // CloseWebView then rewrites the key from m_bOnlyDay. As a result, if the toggle is off,
        // the key ends up deleted after all.
        PlayerPrefs.SetInt( "OnlyDay", 1 );
        PlayerPrefs.Save();

        CloseWebView();
    }

	public void QuitGame()
	{
		// isLogin is cleared before CloseWebView runs, and the view is destroyed before
		// LoginManager closes and quits.
		LoginManager.isLogin = false;
		CloseWebView();
		LoginManager.Instance.Close();
		LoginManager.Instance.QuitGame();
	}

    private void OnDisable()
    {
        g_bWebView = false;
    }
}
