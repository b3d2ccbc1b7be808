// Stand-in for the Unity engine: immediate-mode GUI (nothing is drawn: buttons are never pressed, fields echo their text).
namespace UnityEngine
{
	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUI
	{
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }
		public static string TextField(Rect position, string text) { return text; }
	}
}
