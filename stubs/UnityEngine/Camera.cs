// Stand-in for the Unity engine: Camera (nothing is drawn; screen/viewport/world mapping is real, orthographic or perspective).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

		static List<Camera> Active()
		{
			List<Camera> l = new List<Camera>();
			foreach (Object o in FindObjectsOfType(typeof(Camera)))
			{
				Camera c = (Camera)o;
				if (c.enabled && c.gameObject.activeInHierarchy) l.Add(c);
			}
			l.Sort((a, b) => a.depth.CompareTo(b.depth));
			return l;
		}
		public static Camera main { get { foreach (Camera c in Active()) if (c.gameObject.tag == "MainCamera") return c; return null; } }
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Active().ToArray(); } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * halfH * aspect, (v.y - 0.5f) * 2f * halfH, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (Mathf.Abs(halfH) < 1E-09f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (2f * halfH * aspect) + 0.5f, local.y / (2f * halfH) + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.rotation * Vector3.forward);
			// A perspective ray here starts at the camera's position, while Unity starts it on the
			// near clip plane, so ray.origin lies nearer the camera than in Unity.
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}
}
