// Replacement for NGUI's UIDraggablePanel, written from its callers in src/ (MyUIScrollView derives from it): moves a clipped panel's content and keeps it within its bounds.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;

	protected Transform mTrans;
	protected bool mCalculatedBounds;
	protected Bounds mBounds;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll;
	protected bool mPressed;
	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) { mPanel = GetComponent<UIPanel>(); if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>(); }
			return mPanel;
		}
	}

	// Bounds of the child widgets in the panel's space.
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateBounds(transform, false, transform);
			}
			return mBounds;
		}
	}

	public virtual void Awake() { mTrans = transform; }

	public virtual void Start() { }

	// 0..1 along each axis: 0,0 shows the content's top-left corner.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// The updateScrollbars argument is ignored because this stub has no scrollbars; NGUI's
		// version moves its scrollbars when it is true.
		Bounds b = bounds;
		Vector4 clip = panel.clipRange;
		float left = b.min.x + clip.z * 0.5f, top = b.max.y - clip.w * 0.5f;
		float right = Mathf.Max(left, b.max.x - clip.z * 0.5f), bottom = Mathf.Min(top, b.min.y + clip.w * 0.5f);
		Move(new Vector3(clip.x - Mathf.Lerp(left, right, x), clip.y - Mathf.Lerp(top, bottom, y), 0f));
	}

	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(0f, 0f, false);
	}

	public virtual void MoveRelative(Vector3 relative) { Move(relative); }

	void Move(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 clip = panel.clipRange;
		clip.x -= relative.x;
		clip.y -= relative.y;
		panel.clipRange = clip;
	}

	public virtual bool RestrictWithinBounds(bool instant)
	{
		Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);
		if (constraint.magnitude <= 0.001f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring) SpringPanel.Begin(panel.gameObject, transform.localPosition + constraint, 13f);
		else { MoveRelative(constraint); mMomentum = Vector3.zero; mScroll = 0f; }
		return true;
	}

	public void Press(bool pressed)
	{
		if (!enabled) return;
		mPressed = pressed;
		mCalculatedBounds = false;
		if (pressed) { mMomentum = Vector3.zero; mScroll = 0f; SpringPanel sp = GetComponent<SpringPanel>(); if (sp != null) sp.enabled = false; }
		else if (dragEffect == DragEffect.None || mMomentum.sqrMagnitude < 0.0001f) RestrictWithinBounds(dragEffect == DragEffect.None);
	}

	// Moves by the current touch's delta; the last step carries on as momentum after release.
	public void Drag()
	{
		if (!enabled || !mPressed || UICamera.currentTouch == null) return;
		Vector3 delta = UICamera.currentTouch.delta;
		MoveRelative(delta);
		mMomentum = dragEffect == DragEffect.None ? Vector3.zero : delta;
	}

	public void Scroll(float delta)
	{
		if (!enabled) return;
		mScroll += delta;
	}

	void LateUpdate()
	{
		if (mPressed) return;
		if (mScroll != 0f) { mMomentum.y -= mScroll * 10f; mScroll = 0f; }
		if (mMomentum.sqrMagnitude < 0.0001f) return;
		MoveRelative(mMomentum);
		// Momentum shrinks by a fixed tenth each frame, not scaled by frame time as in NGUI's
		// dampening.
		mMomentum *= 0.9f;
		if (mMomentum.sqrMagnitude < 0.0001f) { mMomentum = Vector3.zero; RestrictWithinBounds(false); }
	}
}
