/*
 * Tracks an enemy's health and applies collision damage by tag and bullet type. Lasers and power
 * shots start a timed drain instead, which FixedUpdate applies every m_dwHPDecreaseTime until
 * OnCollisionExit ends it through PowerShotDamage. FixedUpdate also handles death: it adds score
 * and combo, asks an ItemCreator on the same object for a drop, records the kill and destroys the
 * enemy. With m_bUseCrashCheck the enemy gets its own material copy so a hit can tint just this
 * enemy red for a moment.
 */
using UnityEngine;

public class EnemyInfo : MonoBehaviour
{
	public float m_nHealthPoint = 100;
	public int m_nScore = 10;
	public GameObject m_objExplosion;

	public bool m_bDecreaseParticle;
	public float m_dwHPDecreaseTime = 0.1f;
	public bool m_bUseCrashCheck;

	/// <summary>
	/// The large start value makes the first drain tick land on the first FixedUpdate; after that
	/// the timer resets to 0, and every later drain waits a full interval.
	/// </summary>
	private float m_dwHPDecreaseDelay = 100000;
	private bool m_bCrashPlayer = false;
	private bool m_bHPDecrease = false;
	private float m_dDecreaseValue = 0;
	private GameObject m_objDecreaseParticle;

	private Material _mat;
	private Color _color;
	private GameObject _particle;
	private BaseBullet _infoBullet = null;
	private ItemCreator _ItemCreator;
	private Ani_Player _ani = null;

	void Start ()
	{
		if(m_bUseCrashCheck)
		{
			// The shared material is copied so the red tint changes only this enemy, and the
			// per-renderer material is destroyed before the copy replaces it.
			_mat = Instantiate(renderer.sharedMaterial) as Material;
			if(_mat != null)
			{
				_color = _mat.color;
				Destroy(renderer.material);
				renderer.material = _mat;
			}
		}
	}

	void FixedUpdate()
	{
		if(m_bHPDecrease)
		{
			m_dwHPDecreaseDelay += Time.deltaTime;
			if(m_dwHPDecreaseDelay >= m_dwHPDecreaseTime )
			{
				// Example: power 5 with the default 0.1 s interval drains about 50 HP per second.
				m_nHealthPoint -= m_dDecreaseValue;
				if(m_bDecreaseParticle && m_objDecreaseParticle != null)
				{
					_particle = Instantiate(m_objDecreaseParticle, gameObject.transform.position, m_objDecreaseParticle.transform.rotation) as GameObject;
					_particle.transform.parent = gameObject.transform;
					_particle = null;
				}
				m_dwHPDecreaseDelay = 0f;
			}
		}
		// Disabling the component stops FixedUpdate, so the score and drop are not granted again
		// before the deferred Destroy takes effect.
		if(m_nHealthPoint <= 0)
		{
			GameManager.Instance.AddScore(m_nScore);
			GameManager.Instance.AddEnemyCombo();
			_ItemCreator = GetComponent(typeof(ItemCreator)) as ItemCreator;
			if(_ItemCreator != null)
			{
				_ItemCreator.CreateItem(gameObject.transform.position);
			}
			MyCharacterManager.Instance.m_recordInfo.UpdateEnemyKill(1);
			DestroySelf(true);
			enabled = false;
		}
	}

	void OnCollisionEnter(Collision other) 
	{
		foreach(ContactPoint contact in other.contacts) 
		{
			if(contact.otherCollider.tag.Equals("Player"))
			{
				if(!m_bCrashPlayer)
				{
					m_bCrashPlayer = true;
					_ani = contact.otherCollider.GetComponent(typeof(Ani_Player)) as Ani_Player;
					if(_ani != null)
					{
						_ani.PlayCrashWall(false);
					}
				}
				// Subtracting HP + 1 always leaves -1 (30 becomes -1), so death is handled on the
				// next FixedUpdate with full reward; break handles only the first matching
				// contact.
				m_nHealthPoint -= (m_nHealthPoint + 1);
				break;
			}
			else if(contact.otherCollider.tag.Equals("SpecialSkill") || contact.otherCollider.tag.Equals("AxePower"))
			{
				m_nHealthPoint -= (m_nHealthPoint + 1);
				break;
			}
			else if(contact.otherCollider.tag.Equals("Wall"))
			{
				// Hitting a wall destroys the enemy directly, with no score, combo or drop.
				DestroySelf(true);
				break;
			}
			else if(contact.otherCollider.tag.Equals("Bullet"))
			{
				_infoBullet = contact.otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;
				
				// A laser starts the drain only if none is active, so overlapping beams do not
				// stack.
				if(_infoBullet.m_eType == eBulletType.Laser)
				{
					if( _infoBullet != null && !m_bHPDecrease)
					{
						PowerShotDamage(true,_infoBullet.m_dwPower,_infoBullet.m_objParticle);
						if(_infoBullet.m_objParticle != null)
						{
							_particle = Instantiate(_infoBullet.m_objParticle, 
							                        new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
							_particle.transform.parent = gameObject.transform;
						}
					}
				}
				else if(_infoBullet.m_eType == eBulletType.Character)
				{
					_infoBullet.m_bCrash = true;
					m_nHealthPoint -= _infoBullet.m_dwPower;
					if(_infoBullet.m_objParticle != null)
					{
						_particle = Instantiate(_infoBullet.m_objParticle,
						                        new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
						_particle.transform.parent = gameObject.transform;
					}
					_infoBullet.DestroyNotRoot();
				}
				// 적의 총알
				else if(_infoBullet.m_eType == eBulletType.Tan)
				{
					// Enemy-fired Tan bullets pass through without damage.
					if(!_infoBullet.isEnemy)
					{
						_infoBullet.m_bCrash = true;
						m_nHealthPoint -= _infoBullet.m_dwPower;
						if(_infoBullet.m_objParticle != null)
						{
							_particle = Instantiate(_infoBullet.m_objParticle,
							                        new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
							_particle.transform.parent = gameObject.transform;
						}
						_infoBullet.DestroyNotRoot();
					}
				}
				else if(_infoBullet != null)
				{
					_infoBullet.m_bCrash = true;
					m_nHealthPoint -= _infoBullet.m_dwPower;
					if(_infoBullet.m_objParticle != null)
					{
						_particle = Instantiate(_infoBullet.m_objParticle, 
						                        new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
						_particle.transform.parent = gameObject.transform;
					}
					// Other bullet types also get their per-type reaction, which needs a
					// BulletInfo component on the collider.
					contact.otherCollider.GetComponent<BulletInfo>().BulletAction(_infoBullet.m_eType);
				}
				if(m_bUseCrashCheck && _mat != null)
				{
					// Every bullet branch ends here: the tint goes red and ResetColor restores the
					// saved color 0.1 s later.
					_mat.SetColor("_Color", Color.red);
					Invoke("ResetColor",0.1f);
				}
				break;
			}
			else if(contact.otherCollider.tag.Equals("PowerShot"))
			{
				PowershotInfo _infoPower = contact.otherCollider.GetComponent(typeof(PowershotInfo)) as PowershotInfo;
				
				// Power shots use the same single drain as lasers.
				if(_infoPower != null && !m_bHPDecrease)
				{
					PowerShotDamage(true,_infoPower.m_dwPower,_infoPower.m_objParticle);
					if(_infoPower.m_objParticle != null)
					{
						_particle = Instantiate(_infoPower.m_objParticle, 
						                        new Vector3(contact.point.x, contact.point.y, contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
						_particle.transform.parent = gameObject.transform;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Stops continuous laser or power-shot damage once the beam leaves.
	/// </summary>
	void OnCollisionExit(Collision other) 
	{
		Collider otherCollider = other.collider;
		if(otherCollider != null)
		{
			if(otherCollider.tag.Equals("Bullet"))
			{
				_infoBullet = otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;
				
				if(_infoBullet.m_eType == eBulletType.Laser)
				{
					if(_infoBullet != null && m_bHPDecrease)
					{
						PowerShotDamage(false, _infoBullet.m_dwPower,_infoBullet.m_objParticle);
					}
				}	
			}
			else if(otherCollider.tag.Equals("PowerShot"))
			{
				PowershotInfo _infoPower = otherCollider.GetComponent(typeof(PowershotInfo)) as PowershotInfo;
				
				if(_infoPower != null && m_bHPDecrease)
				{
					PowerShotDamage(false, _infoPower.m_dwPower,_infoPower.m_objParticle);
				}
			}
		}	
	}

	void ResetColor()
	{
		if(m_bUseCrashCheck && _mat != null)
		{
			_mat.SetColor("_Color", _color);
		}
	}

	/// <summary>
	/// Turning the drain on stores the power and particle. Turning it off clears them and zeroes
	/// the timer.
	/// </summary>
	void PowerShotDamage(bool _bSwitch, float _power, GameObject _objParticle)
	{
		if(_bSwitch)
		{
			m_dDecreaseValue = _power;
			m_objDecreaseParticle = _objParticle;
			m_bHPDecrease = true;
		}
		else
		{
			m_bHPDecrease = false;
			m_dwHPDecreaseDelay = 0f;
			m_dDecreaseValue = 0;
			m_objDecreaseParticle = null;
		}
	}
    	
	public void DestroySelf(bool _bParticle)
	{
		// Stops this object's tweens before it is destroyed.
		iTween.Stop(gameObject);
		if(_bParticle && m_objExplosion != null)
		{
			Instantiate(m_objExplosion, transform.position, Quaternion.identity);
		}
		Destroy(_mat);
		Destroy(gameObject);
	}

	/// <summary>
	/// Unlike DestroySelf, this spawns no explosion and resets the combo.
	/// </summary>
	void EndDestroy()
	{
		Destroy(_mat);
		Destroy(gameObject);
		GameManager.Instance.ResetCombo();
	}

	void OnDestroy()
	{
		_ani = null;
		_infoBullet = null;
		_ItemCreator = null;
		_particle = null;
	}
}
