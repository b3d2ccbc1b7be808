// Stand-in for the Unity engine: Input (no device: nothing is pressed; a host may set touches, a tap and a key press).
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] s_touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		// Host: the touches of the coming frames.
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		static int s_tapFrame = -2;
		// Host: a tap at the position: the left button goes down in the coming frame and up in the next.
		public static void Tap(Vector3 position) { mousePosition = position; s_tapFrame = Time.frameCount + 1; }
		public static bool GetMouseButton(int button) { return button == 0 && Time.frameCount == s_tapFrame; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_tapFrame + 1; }
		static KeyCode s_key;
		static int s_keyFrame = -1;
		// Host: the key is pressed in the coming frame (GetKey/GetKeyDown true during it).
		public static void PressKey(KeyCode key) { s_key = key; s_keyFrame = Time.frameCount + 1; }
		public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
		public static bool GetKeyDown(KeyCode key) { return key == s_key && Time.frameCount == s_keyFrame; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		// EngineHost.Reset: frames count from 0 again, so a key pressed before must not come back.
		internal static void Reset() { s_key = KeyCode.None; s_keyFrame = -1; s_tapFrame = -2; s_touches = new Touch[0]; }
		// The pressed key reads as not pressed for the rest of the frame.
		public static void ResetInputAxes() { s_key = KeyCode.None; }
		public static float GetAxis(string name) { return 0f; }
	}

	public enum KeyCode { None = 0, Escape = 27 }
}
