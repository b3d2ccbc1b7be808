/*
 * Shows the new-gift icon when GiftManager reports at least one gift and hides it otherwise; this
 * runs once at Start, and CheckGift can be called again to refresh.
 */
using UnityEngine;

public class GiftButton : MonoBehaviour
{
    public UISprite m_uiNewIcon;

    // Use this for initialization
    void Start()
    {
        CheckGift();
    }

    public void CheckGift()
    {
        if(m_uiNewIcon != null)
        {
            if(GiftManager.Instance.GetGiftCount > 0)
            {
                m_uiNewIcon.gameObject.SetActive(true);
            }
            else
            {
                m_uiNewIcon.gameObject.SetActive(false);
            }
        }

    }
}
