// Stand-in for the Unity engine: the host's part (scene table, frames, settings), used by player/ and tests.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_NextFrameAt;

		// Folder behind Application.persistentDataPath (PlayerPrefs file, the game's files).
		public static string PersistentDataPath { get { return s_PersistentDataPath; } set { s_PersistentDataPath = value; PlayerPrefs.Forget(); } }
		// Game seconds per frame (before Time.timeScale).
		public static float FrameDeltaTime { get; set; } = 1f / 30f;
		// When true, RunFrame waits so that frames run no faster than FrameDeltaTime of real time (network replies, real-time timeouts).
		public static bool RealTimePacing { get; set; } = true;
		// Folder that Resources.Load reads text assets from ("<path>.txt" etc.); null: none.
		public static string ResourcesPath { get; set; } = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		// Folder of the inspector data: "<TypeName>.json" is applied to a scene root script of that type before Awake; null: none.
		public static string SceneDataPath { get; set; } = Environment.GetEnvironmentVariable("UNITY_SCENE_DATA_PATH") ?? (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") : null);
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Set by Application.Quit.
		public static bool QuitRequested { get; set; }
		// Receives every Debug.Log* line instead of the console, when set.
		public static Action<LogType, string> LogHandler { get; set; }

		public static void RegisterScene(string name, int buildIndex, params Type[] rootScripts) { Scenes.Register(name, buildIndex, rootScripts); }
		// Called with the scene's name once its root scripts exist and before they wake: the host arranges what the scene file would.
		public static Action<string> SceneBuilt { get; set; }
		// Adds a script as a scene or prefab holds it: its inspector data ("<TypeName>.json") and blank content for its unset fields; it wakes once its object is active.
		public static T AddScript<T>(GameObject go) where T : Component { T c = (T)Scenes.AddOnDemand(go, typeof(T)); Engine.Activate(c); return c; }

		public static void RunFrame()
		{
			if (RealTimePacing)
			{
				double now = s_Clock.Elapsed.TotalSeconds;
				if (now < s_NextFrameAt) Thread.Sleep(TimeSpan.FromSeconds(s_NextFrameAt - now));
				s_NextFrameAt = Math.Max(now, s_NextFrameAt) + FrameDeltaTime;
			}
			Engine.RunFrame();
		}
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
		public static void RunSeconds(float s) { float end = Time.unscaledTime + s; while (Time.unscaledTime < end - 1e-4f) RunFrame(); }
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!done())
			{
				if (Time.unscaledTime >= end) return false;
				RunFrame();
			}
			return true;
		}

		// A blank object of the scene (a placeholder for an unset reference, at the top of the placeholders): no content that a scene shows by itself.
		public static bool IsBlank(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			Transform p = go != null && go.m_Placeholder ? go.transform.parent : null;
			return p != null && p.parent == null && p.name.StartsWith("placeholders:");
		}

		// Sends a message (e.g. OnApplicationPause(true), OnApplicationFocus, OnApplicationQuit) to every active script.
		public static void SendMessageToAll(string message, object arg = null) { Engine.Broadcast(message, arg); }

		// Destroys every object, forgets scenes, invokes, coroutines, the host's key press and touches and PlayerPrefs in memory (the file stays), resets time.
		public static void Reset()
		{
			Engine.Reset();
			Scenes.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			QuitRequested = false;
			s_NextFrameAt = 0;
		}
	}
}
