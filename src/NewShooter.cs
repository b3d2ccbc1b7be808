using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy gun of the dungeon stage. After AutoShootBullet it fires every m_dwShootSpeed seconds
/// while NewGameManager allows shooting: m_nBulletCount bullets fanned m_dwBulletGap degrees apart.
/// A tan bullet flies its m_dwDistance along the gun's forward (+Z, toward the player) in
/// m_dwSpeed seconds and is then removed; other bullets move by their own scripts.
/// </summary>
public class NewShooter : MonoBehaviour {

	public GameObject m_objBullet;
	public int m_nBulletCount = 1;
	public float m_dwBulletGap = 15f;
	public float m_dwStartDelay = 0f;
	public float m_dwShootSpeed = 2.0f;

	GameObject m_objBulletTmp;
	BaseBullet _bullet;

	public void AutoShootBullet()
	{
		StopCoroutine("AutoShoot");
		StartCoroutine("AutoShoot");
	}

	IEnumerator AutoShoot()
	{
		yield return new WaitForSeconds(m_dwStartDelay);

		while (m_objBullet != null)
		{
			if (NewGameManager.Instance == null || NewGameManager.Instance.isShootBullet)
			{
				ShootBullet();
			}
			yield return new WaitForSeconds(m_dwShootSpeed);
		}
	}

	void ShootBullet()
	{
		for (int i = 0; i < m_nBulletCount; i++)
		{
			Quaternion _rot = transform.rotation * Quaternion.Euler(0f, (i - (m_nBulletCount - 1) * 0.5f) * m_dwBulletGap, 0f);
			m_objBulletTmp = Instantiate(m_objBullet, transform.position, _rot) as GameObject;
			_bullet = m_objBulletTmp.GetComponentInChildren<BaseBullet>();
			if (_bullet != null && _bullet.m_eType == eBulletType.Tan)
			{
				iTween.MoveBy(m_objBulletTmp, iTween.Hash("amount", Vector3.forward * _bullet.m_dwDistance,
					"time", _bullet.m_dwSpeed,
					"easetype", iTween.EaseType.linear,
					"oncomplete", "DestroyNotRoot",
					"oncompletetarget", _bullet.gameObject));
			}
		}
		m_objBulletTmp = null;
		_bullet = null;
	}
}
