/*
 * On click, opens the assigned NewLoginForm via ShowWithInit, and does nothing when none is
 * assigned.
 */
using UnityEngine;
using Facebook.MiniJSON;

public class LoginButtonCN : MonoBehaviour
{
    public NewLoginForm	loginForm;

    void OnClick()
    {
        if( loginForm != null )
        {
            loginForm.ShowWithInit();
        }
    }
}
