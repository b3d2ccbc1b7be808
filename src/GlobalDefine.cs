using UnityEngine;

/// <summary>
/// Game-wide state of a race run and shared helpers.
/// </summary>
public class GlobalDefine
{
	// True while the player may steer the fighter.
	public static bool g_bGameControl = false;

	/// <summary>
	/// Resets the run state before a scene change or a new run.
	/// </summary>
	public static void GameInit()
	{
		g_bGameControl = false;
		Ani_Player.g_bCrash = false;
		BossManager.g_bShowBoss = false;
		Time.timeScale = 1f;
	}

	public static void PlayAnimation(Animation _ani, AnimationClip _clip)
	{
		if (_ani == null || _clip == null)
			return;

		if (_ani.GetClip(_clip.name) == null)
			_ani.AddClip(_clip, _clip.name);

		_ani.Play(_clip.name);
	}
}
