using UnityEngine;

/// <summary>
/// One ability on an item. Its total is _DefaultStep plus _Step, and that total is what item codes,
/// enchant limits and enchant counts use. Clone copies every field.
/// </summary>
[System.Serializable]
public class BaseAbility
{
	public enum eBaseAbilityType
	{
		None,
        BasePower,				// 기본 공격력 증가율
        ControlSpeed,			// 이동속도 증가율
        Magnet,					// 자동집게 영역 증가
        ExpRate,				// EXP증가율
        WingPower,              // 날개 공격력 증가
        OptionPower,            // 옵션 공격력 증가
        Revival,           		// White Mode
        TicketLimit,            // 티켓 가능수 증가율
        NitroDropRate,			// 니트로획득율
        MagnetDropRate,         // 마그넷획득율
        LaserDropRate,			// 레이져획득율
        BonusDropRate,          // 보너스 획득율
        LaserPowerUp,			// 레이져 파워 추가
        SpecialPower,			// 특수 파우 추가
	}

    public eBaseAbilityType		_type = eBaseAbilityType.None;
	public float				_value = 0.0f;
	public int					_DefaultStep = 1;	// 최소값
	public int					_Step = 1;


	public BaseAbility(){}
	public BaseAbility Clone()
	{
		return new BaseAbility()
		{
			_type = this._type,
			_value = this._value,
			_DefaultStep = this._DefaultStep,
			_Step = this._Step,
		};
	}
}
