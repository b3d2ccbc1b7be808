// Replacement for NGUI's RealTime, written from its callers in src/: time that ignores Time.timeScale.
using UnityEngine;

public static class RealTime
{
	public static float time { get { return Time.unscaledTime; } }

	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
