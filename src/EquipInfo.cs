using UnityEngine;

/// <summary>
/// On an equipment part's model: its grade and total ability step (read by ShootBullet for the
/// bullet), its high and low materials, and the player slot it goes into.
/// </summary>
public class EquipInfo : MonoBehaviour
{
	public eEquipType m_eType;
	public int m_nEquipGrade;
	public int m_nTotalStep;

	public Material m_matHigh;
	public Material m_matLow;

	public float m_dwTweenTime = 0.3f;

	/// <summary>
	/// Puts this part into the player's slot for its type (body, wings, or weapon for weapons and
	/// specials), replacing the part of the same type already there. _isTween grows it in.
	/// </summary>
	public void EquipToSlot(bool _isTween)
	{
		if (PlayerManager.Instance == null)
			return;

		GameObject _slot = PlayerManager.Instance.m_objWeapon;
		if (m_eType == eEquipType.Body)
			_slot = PlayerManager.Instance.m_objBody;
		else if (m_eType == eEquipType.Wings)
			_slot = PlayerManager.Instance.m_objWings;

		if (_slot == null)
			return;

		EquipInfo[] _olds = _slot.GetComponentsInChildren<EquipInfo>();
		for (int i = 0; i < _olds.Length; i++)
		{
			if (_olds[i] != this && _olds[i].m_eType == m_eType)
				Destroy(_olds[i].gameObject);
		}

		// The prefab's own transform is kept as its offset in the slot.
		Vector3 _position = transform.localPosition;
		Quaternion _rotation = transform.localRotation;
		Vector3 _scale = transform.localScale;

		transform.parent = _slot.transform;
		transform.localPosition = _position;
		transform.localRotation = _rotation;

		if (_isTween)
		{
			transform.localScale = Vector3.zero;
			TweenScale.Begin(gameObject, m_dwTweenTime, _scale);
		}
		else
		{
			transform.localScale = _scale;
		}
	}
}
