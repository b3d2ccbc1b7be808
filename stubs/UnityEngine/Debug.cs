// Stand-in for the Unity engine: Debug (log lines to the console with a prefix; drawing does nothing).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored here, while Unity links the Console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		/// <summary>
		/// Draws nothing in this stub, whereas Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Action<LogType, string> h = EngineHost.LogHandler;
			if (h != null) h(type, text);
			else lock (typeof(Debug)) Console.WriteLine("[unity " + type + "] " + text);
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
