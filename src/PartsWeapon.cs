/// <summary>
/// One weapon of an equipment part: its name key and kind. The kind's number is the weapon's
/// digit in the part ID (0 for an empty slot) and, minus one, the index of its power factor.
/// </summary>
[System.Serializable]
public class PartsWeapon
{
	public enum WeaponType
	{
		None,
		Single,			//단일탄
		Spread,			//분산탄
		Pierce,			//관통탄
		Homing,			//유도탄
	}

	public string _Name = string.Empty;
	public WeaponType _Type;

	public PartsWeapon Clone()
	{
		return new PartsWeapon()
		{
			_Name = this._Name,
			_Type = this._Type,
		};
	}
}
