// Replacement for NGUI's TweenTransform, written from its callers in src/: tweens position, rotation and scale from one transform to another.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	Vector3 mPos, mScale;
	Quaternion mRot;
	bool mHaveStart;

	/// <summary>
	/// NGUI's TweenTransform can reparent the object under to when the tween finishes
	/// (parentWhenFinished); this stub never reparents.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (from == null && !mHaveStart) { mPos = t.position; mRot = t.rotation; mScale = t.localScale; mHaveStart = true; }
		Vector3 pos = from != null ? from.position : mPos, scale = from != null ? from.localScale : mScale;
		Quaternion rot = from != null ? from.rotation : mRot;
		t.position = pos * (1f - factor) + to.position * factor;
		t.localScale = scale * (1f - factor) + to.localScale * factor;
		t.rotation = Quaternion.Slerp(rot, to.rotation, factor);
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.from = null;
		comp.mHaveStart = false;
		comp.to = to;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
