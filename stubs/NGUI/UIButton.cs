// Replacement for NGUI's UIButton, written from its callers in src/: enabled state (and its collider), the colours of its target widget and the listeners its click calls.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	GameObject mTweenTarget;
	Color mDefaultColor;
	bool mHasDefault;
	bool mEnabled = true;

	public GameObject tweenTarget { get { return mTweenTarget != null ? mTweenTarget : gameObject; } set { mTweenTarget = value; } }

	// Starts as the target widget's own colour.
	public Color defaultColor
	{
		get
		{
			if (!mHasDefault) { UIWidget w = tweenTarget.GetComponent<UIWidget>(); mDefaultColor = w != null ? w.color : Color.white; mHasDefault = true; }
			return mDefaultColor;
		}
		set { mDefaultColor = value; mHasDefault = true; }
	}

	public bool isEnabled
	{
		get { return mEnabled && enabled; }
		set
		{
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			UpdateColor(value, false);
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = shouldBeEnabled ? defaultColor : disabledColor;
	}

	void Awake() { mDefaultColor = defaultColor; }

	void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}
