/*
 * Handles a login button click. In normal mode it starts an SNS login through LoginManager, but if
 * guest data exists it first shows a popup and deletes that data on confirm. In guest mode it
 * starts a guest login instead.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class LoginButton : MonoBehaviour
{
    private bool m_bSession = false;

    public UILabel m_uiLoginInfo = null;

    public GameObject m_objProgress = null;

    /// <summary>
    /// When true, the click starts a guest login, and the button stays enabled even without
    /// internet.
    /// </summary>
    public bool m_bGuest = false;

    public GameObject m_objButtons = null;

    /// <summary>
    /// Static, so it is shared by every button; it is set just before any guest or SNS login
    /// request.
    /// </summary>
    static private bool isClick = false;

    void Start()
    {
        // 인터넷 연결이 안되면 버튼을 비활성화 시킨다.
        if (!m_bGuest && Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIButton btn = GetComponent<UIButton>();
            if (btn != null)
            {
                btn.isEnabled = false;
                btn.UpdateColor(false, true);
            }

            UITweener tweener = GetComponent<UITweener>();
            if (tweener != null)
            {
                tweener.enabled = false;
            }
        }

    }    
     
    void OnClick()
    {
        if (!m_bGuest)
        {
            if (!LoginManager.Instance.CheckGuest()) // 게스트 데이터가 없으면 로그인
            {
                Login();
            }
            else // 게스트 데이터가 있으면 팝업
            {
                // Login only runs from this confirm callback, after DeleteGuest, so the guest data
                // is gone before the SNS login starts.
                LoginManager.Instance.ShowErrorMessage("OFFLINE_DELETE", () =>
                {
                    LoginManager.Instance.DeleteGuest();
                    Login();
                }, null, null);
            }
        }
        else
        {
            isClick = true;
            LoginManager.Instance.GuestLogin();
        }
    }

    void Login()
    {
        isClick = true;
        LoginManager.Instance.SNSLogin();
    }




}
