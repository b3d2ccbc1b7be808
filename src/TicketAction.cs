/*
 * Plays a ticket animation as a chain of tween callbacks. Start spawns the ticket prefab as a
 * child and tweens it from the prefab's transform to m_trsPivotTo. That tween's finish calls
 * HideTicket to scale the ticket to zero, and that finish calls ShowLabel. ShowLabel destroys the
 * spawned ticket, shows the wink object for m_dwWinkDuration, and shows the label only when
 * TicketCheck.SpendPlayCount returns true.
 */
using UnityEngine;

public class TicketAction : MonoBehaviour {	
	public GameObject m_objTicketPrefab;
	public UILabel m_uiLabel;
	
	public float m_dwDuration = 1.0f;
	public float m_dwRotationSpeed;
	public AnimationCurve m_aniCurve;
	public float m_dwDelay;
	public UITweener.Method m_Method;
	
	public Transform m_trsPivotTo;
	public float m_dwHideDuration = 1.0f;
	public AnimationCurve m_aniHideCurve;
	public float m_dwHideDelay;
	public UITweener.Method m_HideMethod;
	
	public GameObject m_objWink;
	public float m_dwWinkDuration;
		
	GameObject m_objTemp;
	// Use this for initialization
	void Start () {
		StartTicketAction();
	}

	void StartTicketAction() {
		
		m_objTemp = NGUITools.AddChild(this.gameObject, m_objTicketPrefab);
		
		// Spin speed is applied only when the prefab carries an ObjectRotator.
		if(m_objTemp.GetComponent<ObjectRotator>() != null) {
			m_objTemp.GetComponent<ObjectRotator>().rotationSpeed = m_dwRotationSpeed;
		}
		
		TweenTransform _turenTrs = TweenTransform.Begin (m_objTemp, m_dwDuration, m_trsPivotTo);
		// Starts from the prefab asset's own transform, so the motion begins at its authored pose.
		_turenTrs.from = m_objTicketPrefab.transform;
		_turenTrs.animationCurve = m_aniCurve;		
		_turenTrs.delay = m_dwDelay;
		_turenTrs.method = m_Method;
		
		_turenTrs.eventReceiver = this.gameObject;
		// The callback is looked up by method name on this object, so renaming HideTicket breaks
		// the chain.
		_turenTrs.callWhenFinished = "HideTicket";
	}
	
	void HideTicket() {
		
		TweenScale _turenScale = TweenScale.Begin(m_objTemp, m_dwHideDuration, Vector3.zero);
		_turenScale.animationCurve = m_aniHideCurve;
		_turenScale.delay = m_dwHideDelay;
		_turenScale.method = m_HideMethod;
		
		_turenScale.eventReceiver = this.gameObject;
		_turenScale.callWhenFinished = "ShowLabel";
	}
	
	
	void ShowLabel() {
		
		if(m_objTemp != null)
			Destroy(m_objTemp);
		
		if(m_objWink != null) {
			m_objWink.SetActive(true);
			Invoke ("HideWink", m_dwWinkDuration);
		}

		
		// A play is spent only at the end of the animation; a false result leaves the label
		// hidden.
		if(TicketCheck.SpendPlayCount() == true) {			
			if(m_uiLabel != null)
				m_uiLabel.gameObject.SetActive(true);
			
		} else {
			Debug.LogError("NO!!!!!!!!!!!!!!!!!!!");
		}
	}
	
	void HideWink() {
		m_objWink.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	}
}
