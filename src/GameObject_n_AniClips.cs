using UnityEngine;

/// <summary>
/// A wall object and the animation clips it may play.
/// </summary>
[System.Serializable]
public class GameObject_n_AniClips
{
	public GameObject gameObject;
	public AnimationClip[] clip;
}
