// Replacement for NGUI's NGUITools, written from its callers in src/: child creation, activation and widget colliders.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at its local origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = prefab.transform.localScale;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	// A box collider around the widgets of go.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		Bounds b = NGUIMath.CalculateBounds(go.transform, false, go.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
		return box;
	}
}
