/*
 * A character bullet that scales its power by ability bonuses at start, then tweens backward by
 * m_dwDistance over m_dwSpeed seconds and removes itself through DestroyNotRoot when the tween
 * completes.
 */
using UnityEngine;

public class LevelBullet : BaseBullet
{
	public iTween.EaseType _eMoveType;

	private void Start()
	{
		// Power becomes power times one plus all bonuses: 10 with bonuses summing 0.25 gives 12.5.
		this.m_dwPower += this.m_dwPower * (MyCharacterManager.Instance.GetAddedPowerRate + DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.BasePower) + MyCharacterManager.getAbilities[0]);
		if (this.m_eType != eBulletType.Character)
		{
			this.m_eType = eBulletType.Character;
		}
		this.MoveBullet();
	}

	public void MoveBullet()
	{
		this.MoveBullet(Vector3.back * this.m_dwDistance);
	}

	public void MoveBullet(Vector3 amount)
	{
		iTween.MoveBy(base.gameObject, iTween.Hash(new object[]
		{
			"amount",
			amount,
			"time",
			this.m_dwSpeed,
			"easetype",
			this._eMoveType,
			"oncomplete",
			"MoveEnd",
			"oncompletetarget",
			base.gameObject
		}));
	}

	public void MoveEnd()
	{
		this.DestroyNotRoot();
	}
}
