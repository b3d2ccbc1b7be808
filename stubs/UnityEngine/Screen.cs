// Stand-in for the Unity engine: Screen (a 720x1280 portrait phone).
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// These values are fixed and never follow a device or window, unlike Unity's.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}
}
