// Replacement for NGUI's UIPanel, written from its callers in src/: alpha, clip range, and the offset that keeps content inside the clip.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	// x, y: clip centre in the panel's local space; z, w: clip size.
	public Vector4 clipRange;

	public Transform cachedTransform { get { return transform; } }

	// How far the content (min..max, panel space) must move to cover the clip area; content smaller than the clip sticks to its top-left.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float hx = clipRange.z * 0.5f, hy = clipRange.w * 0.5f;
		Vector2 cMin = new Vector2(clipRange.x - hx, clipRange.y - hy), cMax = new Vector2(clipRange.x + hx, clipRange.y + hy);
		Vector3 offset = Vector3.zero;

		if (max.x - min.x < cMax.x - cMin.x || min.x > cMin.x) offset.x = cMin.x - min.x;
		else if (max.x < cMax.x) offset.x = cMax.x - max.x;

		if (max.y - min.y < cMax.y - cMin.y || max.y < cMax.y) offset.y = cMax.y - max.y;
		else if (min.y > cMin.y) offset.y = cMin.y - min.y;
		return offset;
	}
}
