// Replacement for NGUI's UICamera, written from its callers in src/: the event camera, the last hit and the current touch (input devices are host events).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 delta;
	}

	static List<UICamera> mList = new List<UICamera>();

	public static UICamera current;
	public static RaycastHit lastHit;
	public static MouseOrTouch currentTouch;

	public bool allowMultiTouch = true;

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	// The enabled UI camera whose camera draws the given layer.
	public static UICamera FindCameraForLayer(int layer)
	{
		if (layer < 0 || layer > 31) return null;
		foreach (UICamera uc in mList)
		{
			Camera cam = uc.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0) return uc;
		}
		return null;
	}
}
