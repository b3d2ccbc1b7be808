// Stand-in for the Unity engine: Time (game time advanced by the host's frames, scaled by timeScale).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta, s_FixedTime;
		static bool s_InFixed;

		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			s_UnscaledDelta = dt;
			s_Unscaled += dt;
			// The one-third-second cap equals Unity's default maximumDeltaTime, which this stub
			// fixes rather than exposing.
			s_Delta = Math.Min(dt, 1f / 3f) * timeScale;
			s_Time += s_Delta;
		}
		internal static bool NextFixedStep()
		{
			s_InFixed = fixedDeltaTime > 0f && s_FixedTime + fixedDeltaTime <= s_Time;
			if (s_InFixed) s_FixedTime += fixedDeltaTime;
			return s_InFixed;
		}
		internal static void EndFixed() { s_InFixed = false; }
		internal static void Reset()
		{
			s_Time = s_Delta = s_Unscaled = s_UnscaledDelta = s_FixedTime = 0f;
			s_InFixed = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
