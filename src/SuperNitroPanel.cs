/*
 * Dismisses a popup in two scale tweens and then destroys it. HideStart waits m_dwDelay seconds,
 * then HidePanel scales m_objPopParent to the first hide scale. Its finish callback, HidePanelEnd,
 * scales it to the second hide scale before DestroySelf removes this object.
 */
using UnityEngine;

public class SuperNitroPanel : MonoBehaviour {

    public GameObject m_objPopParent;

    public Vector3 m_vHideScale_00;
    public Vector3 m_vHideScale_01;

    public float m_dwDelay = 1.0f;
    public UITweener.Method eHideType_00 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_00 = 0.2f;

    public UITweener.Method eHideType_01 = UITweener.Method.EaseOut;
    public float m_dwHideSpeed_01 = 0.2f;

    private void HideStart()
    {
        Invoke("HidePanel", m_dwDelay);
    }

    private void HidePanel()
    {
        TweenScale tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_00, m_vHideScale_00);
        tween.method = eHideType_00;
        tween.eventReceiver = this.gameObject;
        // Callbacks are named by string, so renaming HidePanelEnd or DestroySelf breaks the chain.
        tween.callWhenFinished = "HidePanelEnd";
    }
    private void HidePanelEnd()
    {
        TweenScale tween = TweenScale.Begin(m_objPopParent, m_dwHideSpeed_01, m_vHideScale_01);
        tween.method = eHideType_01;
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "DestroySelf";
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
