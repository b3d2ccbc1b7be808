// Stand-in for the Unity engine: SystemInfo, Handheld, Gizmos (a plain phone; nothing visible).
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// Made once per persistentDataPath and kept in a file there.
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Makes a random id and keeps it in a file under persistentDataPath, whereas Unity
				// takes the identifier from the device.
				string path = Path.Combine(Application.persistentDataPath, ".device_id");
				if (File.Exists(path)) return File.ReadAllText(path).Trim();
				string id = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N").Substring(0, 8);
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(path, id);
				return id;
			}
		}
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
		public static bool PlayFullScreenMovie(string path) { Debug.Log("Handheld.PlayFullScreenMovie " + path); return true; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
