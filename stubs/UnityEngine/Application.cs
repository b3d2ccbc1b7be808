// Stand-in for the Unity engine: Application (paths from the host's setting, level loading, platform facts, Quit/OpenURL logged).
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
		/// <summary>
		/// Always Android here, whatever the host runs on, where Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static int loadedLevel { get { return Scenes.LoadedLevel; } }
		public static string loadedLevelName { get { return Scenes.LoadedLevelName; } }
		public static int levelCount { get { return Scenes.LevelCount; } }

		public static void LoadLevel(string name) { Scenes.Request(name, -1); }
		public static void LoadLevel(int index) { Scenes.Request(null, index); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Scenes.Request(levelName, -1); }
		public static AsyncOperation LoadLevelAsync(int index) { return Scenes.Request(null, index); }
		public static void Quit() { Debug.Log("Application.Quit"); EngineHost.QuitRequested = true; }
		/// <summary>
		/// Only logged here; Unity opens the URL in the device's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
}
