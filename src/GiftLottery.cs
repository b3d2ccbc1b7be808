using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equipment gift box of the mail box: draws one item (a random one for a box type, a fixed item
/// code, or the best item of a category) and shows it. Taking it reports status 1 with the item,
/// closing reports status 0, so the gift stays in the mail box. The caller stores the item.
/// </summary>
public class GiftLottery : MonoBehaviour
{
	public delegate void Callback(int _status, BaseEquipment _equip);

	public UILabel m_uiNameLabel;

	/// <summary>
	/// One row per grade from D up; RateTable holds the weight of each box type, as in MyLottery.
	/// A type without weights keeps the catalogue grade.
	/// </summary>
	public MyLottery.RateInfo[] m_GradeRates;

	BaseEquipment m_Equip = null;
	Callback m_Callback = null;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
	}

	/// <summary>
	/// A random body, wing or option item, graded by the box type's weights.
	/// </summary>
	public void InitRandomItem(int _nType, Callback _callback)
	{
		m_Equip = null;

		if (DataManager.Instance != null && DataManager.Instance.AllEquipments.Count > 2)
		{
			m_Equip = Pick(DataManager.Instance.AllEquipments[Random.Range(0, 3)].Equipments);
			RollGrade(_nType);
		}

		Show(_callback);
	}

	/// <summary>
	/// A full item code (id, grade, colour, abilities) or a bare catalogue id.
	/// </summary>
	public void InitFixedItem(string _partsId, Callback _callback)
	{
		m_Equip = null;

		if (DataManager.Instance != null)
		{
			m_Equip = DataManager.Instance.GetEquipWithID(_partsId);

			if (m_Equip == null)
				m_Equip = DataManager.Instance.GetCloneEquip(DataManager.Instance.AllEquipments, _partsId);
		}

		Show(_callback);
	}

	/// <summary>
	/// One of the category's items with the highest lottery flag, graded by the box type's weights.
	/// </summary>
	public void InitBestItem(int _nType, int _nCateIndex, Callback _callback)
	{
		m_Equip = null;

		if (DataManager.Instance != null && _nCateIndex >= 0 && _nCateIndex < DataManager.Instance.AllEquipments.Count)
		{
			List<BaseEquipment> _list = DataManager.Instance.AllEquipments[_nCateIndex].Equipments;
			int _best = int.MinValue;

			for (int i = 0; i < _list.Count; i++)
			{
				if (_list[i]._SpecialFlag > _best)
					_best = _list[i]._SpecialFlag;
			}

			m_Equip = Pick(_list.FindAll(a => a._SpecialFlag == _best));
			RollGrade(_nType);
		}

		Show(_callback);
	}

	/// <summary>
	/// Take button.
	/// </summary>
	public void Receive()
	{
		Finish(1);
	}

	public void Close()
	{
		Finish(0);
	}

	BaseEquipment Pick(List<BaseEquipment> _list)
	{
		if (_list == null || _list.Count < 1)
			return null;

		// A clone, so the catalogue entry stays untouched.
		return _list[Random.Range(0, _list.Count)].Clone();
	}

	void RollGrade(int _nType)
	{
		if (m_Equip == null || m_GradeRates == null)
			return;

		float _total = 0f;
		for (int i = 0; i < m_GradeRates.Length; i++)
		{
			if (m_GradeRates[i].RateTable.Length > _nType)
				_total += m_GradeRates[i].RateTable[_nType];
		}

		float _rate = Random.value * _total;

		for (int i = 0; i < m_GradeRates.Length && _total > 0f; i++)
		{
			if (m_GradeRates[i].RateTable.Length <= _nType || m_GradeRates[i].RateTable[_nType] <= 0f)
				continue;

			_rate -= m_GradeRates[i].RateTable[_nType];

			if (_rate < 0f)
			{
				m_Equip.eEquipGrade = (BaseEquipment.EquipGrade)(i + 1);
				m_Equip.RandomStep();
				return;
			}
		}
	}

	void Show(Callback _callback)
	{
		m_Callback = _callback;

		// Nothing could be drawn: the gift stays in the mail box.
		if (m_Equip == null)
		{
			Finish(0);
			return;
		}

		m_Equip.eEquipState = BaseEquipment.EquipState.Purchased;

		if (m_uiNameLabel != null)
			m_uiNameLabel.text = string.Format("{1} ({0})", m_Equip.eEquipGrade.ToString(), Localization.instance.Get(m_Equip._Name));

		gameObject.SetActive(true);

		UITweener[] tweens = GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].Reset();
			tweens[i].enabled = true;
			tweens[i].Play(true);
		}
	}

	void Finish(int _status)
	{
		if (m_Callback == null)
			return;

		Callback _callback = m_Callback;
		m_Callback = null;

		gameObject.SetActive(false);

		if (MainMenu.Instance != null)
			MainMenu.Instance.CheckPopup(false);

		_callback(_status, (_status == 1) ? m_Equip : null);
	}
}
