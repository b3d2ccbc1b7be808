using UnityEngine;

/// <summary>
/// Slides a panel between its shown and hidden positions. The ping-pong forms first overshoot the
/// target by m_vPingpong, then settle on it. GetActionEnd is false while a slide runs.
/// </summary>
public class PanelAction : MonoBehaviour
{
	public Vector3 m_vShowPosition;
	public Vector3 m_vHidePosition;
	public Vector3 m_vPingpong;

	public float m_dwDuration = 0.3f;
	public UITweener.Method eMethod = UITweener.Method.EaseOut;

	bool m_bActionEnd = true;
	Vector3 m_vTarget;

	public bool GetActionEnd
	{
		get { return m_bActionEnd; }
	}

	public void ShowPanel()
	{
		Move(m_vShowPosition, false);
	}

	public void HidePanel()
	{
		Move(m_vHidePosition, false);
	}

	public void ShowPanelWithPingpong()
	{
		Move(m_vShowPosition, true);
	}

	public void HidePanelWithPingpong()
	{
		Move(m_vHidePosition, true);
	}

	void Move(Vector3 _target, bool _bPingpong)
	{
		m_bActionEnd = false;
		m_vTarget = _target;

		if (_bPingpong)
			Tween(_target + m_vPingpong, "PingpongEnd");
		else
			Tween(_target, "ActionEnd");
	}

	void Tween(Vector3 _position, string _callback)
	{
		// A zero-length tween ends at once and sends no finish message.
		if (m_dwDuration <= 0f)
		{
			transform.localPosition = _position;
			SendMessage(_callback);
			return;
		}

		TweenPosition tween = TweenPosition.Begin(gameObject, m_dwDuration, _position);
		tween.method = eMethod;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = _callback;
	}

	void PingpongEnd()
	{
		Tween(m_vTarget, "ActionEnd");
	}

	void ActionEnd()
	{
		m_bActionEnd = true;
	}
}
