using UnityEngine;

/// <summary>
/// On a special skill object: the share of a boss's maximum health that one hit of the skill takes.
/// </summary>
public class NewSkillInfo : MonoBehaviour {
	public float m_dwDamageRate = 1.0f;
}
