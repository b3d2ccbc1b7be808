using UnityEngine;

/// <summary>
/// The fighter model: the slots that equipment parts go into (body, wings, weapon), and whether
/// it flies in a game or stands in a menu.
/// </summary>
public class PlayerManager : MonoBehaviour {
	public GameObject	m_objBody;
	public GameObject	m_objWings;
	public GameObject	m_objWeapon;

	public bool			m_bInGame = false;

	public bool isTest;
	public bool isTestPlayerRandom = true;
	public int nTestPlayerBodyIndex;
	public int nTestPlayerWingIndex;
	public int nTestPlayerGradeIndex;

	private static PlayerManager instance = null;
	public static PlayerManager Instance {
		get { return instance; }
	}

	void Awake () {
		instance = this;
		// A fighter under a game controller is in a game.
		if(Controller.instance != null || NewController.Instance != null)
			m_bInGame = true;
	}

	/// <summary>
	/// Removes the parts of one equipment type (the index of eEquipType) from its slot; specials
	/// sit in the weapon slot.
	/// </summary>
	public void EquipClear(int _index) {
		GameObject _slot = m_objWeapon;
		if(_index == (int)eEquipType.Body)			_slot = m_objBody;
		else if(_index == (int)eEquipType.Wings)	_slot = m_objWings;

		if(_slot == null)	return;

		EquipInfo[] _parts = _slot.GetComponentsInChildren<EquipInfo>();
		for(int i = 0; i < _parts.Length; i++) {
			if((int)_parts[i].m_eType == _index)
				Destroy(_parts[i].gameObject);
		}
	}

	void OnDestroy() {
		if(instance == this)
			instance = null;
	}
}
