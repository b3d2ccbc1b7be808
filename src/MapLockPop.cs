/*
 * Fills a lock popup for map m_nId with its description and its progress as count / target, and
 * closes it with two chained scale tweens before deactivating and destroying the object; m_nId
 * must be a valid index into m_strDescript and both manager lists.
 */
using UnityEngine;

public class MapLockPop : MonoBehaviour
{
    public int m_nId;
    public string[] m_strDescript;
    public UILabel m_uiDescriptLabel;
    public UILabel m_uiCountLabel;
    public GameObject m_objPopParent;

    public Vector3 m_vHideScale_00;
    public Vector3 m_vHideScale_01;

    public UITweener.Method eHideType_00 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_00 = 0.2f;

    public UITweener.Method eHideType_01 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_01 = 0.2f;

    void Start()
    {
        if (m_uiDescriptLabel != null)
        {
            m_uiDescriptLabel.text = m_strDescript[m_nId];
        }
        if (m_uiCountLabel != null)
        {
            // Shows the map's current count against MissionManager's target, e.g. 3 / 10.
            m_uiCountLabel.text = MapManager.Instance.m_Maps[m_nId]._nCount.ToString() + " / " + MissionManager.Instance.m_listMap[m_nId]._value.ToString();
        }
    }

    public void CloseThis()
    {
        // The first tween ends in HidePopup, whose tween ends in ClosePopup, which resets the
        // parent scale and destroys this object.
        TweenScale _tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_00, m_vHideScale_00);
        _tween.method = eHideType_00;
        _tween.eventReceiver = this.gameObject;
        _tween.callWhenFinished = "HidePopup";
    }

    private void HidePopup()
    {
        TweenScale _tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_01, m_vHideScale_01);
        _tween.method = eHideType_01;
        _tween.eventReceiver = this.gameObject;
        _tween.callWhenFinished = "ClosePopup";
    }

    public void ClosePopup()
    {
        this.gameObject.SetActive(false);

        m_objPopParent.transform.localScale = Vector3.one;
        Destroy(this.gameObject);
    }
}
