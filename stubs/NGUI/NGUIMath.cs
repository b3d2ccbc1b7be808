// Replacement for NGUI's NGUIMath, written from its callers in src/: bounds of widgets relative to a transform (a widget spans width x height around its position).
using UnityEngine;

public static class NGUIMath
{
	// Bounds, in relativeTo's space, of the widgets under first and last (hidden ones too).
	public static Bounds CalculateRelativeWidgetBounds2(Transform relativeTo, Transform first, Transform last)
	{
		return CalculateBounds(relativeTo, true, first, last);
	}

	// Widgets under each root; a root without widgets counts as a point.
	internal static Bounds CalculateBounds(Transform relativeTo, bool includeInactive, params Transform[] roots)
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		foreach (Transform root in roots)
		{
			if (root == null) continue;
			UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(includeInactive);
			if (widgets.Length == 0) Add(ref b, ref any, relativeTo.InverseTransformPoint(root.position));
			foreach (UIWidget w in widgets)
				for (int i = 0; i < 4; i++)
					Add(ref b, ref any, relativeTo.InverseTransformPoint(w.transform.TransformPoint(new Vector3((i < 2 ? -0.5f : 0.5f) * w.width, ((i & 1) == 0 ? -0.5f : 0.5f) * w.height, 0f))));
		}
		return b;
	}

	static void Add(ref Bounds b, ref bool any, Vector3 p)
	{
		if (any) b.Encapsulate(p); else { b = new Bounds(p, Vector3.zero); any = true; }
	}
}
