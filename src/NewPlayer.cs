/*
 * Player version of the health component, reachable through a static Instance that is set in Awake
 * and cleared on destroy. It ignores physical collisions for two seconds after Start. After that,
 * touching an enemy bullet costs that bullet's power and removes the bullet, and touching an enemy
 * or meteor kills the player unless isNeverDie is set. Particle hits from bullets apply damage
 * through a separate path.
 */
using UnityEngine;
using System.Collections;

public class NewPlayer : NewHealthInfo
{
    private static NewPlayer instance = null;
    public static NewPlayer Instance
    {
        get { return instance; }
    }

    public PlayerManager _playerManager;
    public string m_strSkillAnimation;

    public bool isNeverDie;
    public bool isShootStop;
    private bool isCheckCollision;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        HealthInit();

        // Gives a two-second grace period before collisions count.
        StartCoroutine(CheckCollisionWithDelayTime(2.0f));
    }

    public void FixedUpdate()
    {
        // Waking a sleeping rigidbody keeps contact callbacks coming while the player stands
        // still.
        if (rigidbody != null && rigidbody.IsSleeping())
        {
            rigidbody.WakeUp();
        }
    }

    public void ShootPlay()
    {
        isShootStop = false;
    }

    public void ShootStop()
    {
        isShootStop = true;
    }

    private IEnumerator CheckCollisionWithDelayTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        isCheckCollision = true;
    }

    public void OnCollisionEnter(Collision _col)
    {
        if (isCheckCollision)
        {
            BaseBullet _bullet = null;

            foreach (ContactPoint _contact in _col.contacts)
            {
                if (_contact.otherCollider.tag.Equals("Bullet"))
                {
                    _bullet = _contact.otherCollider.GetComponentInChildren<BaseBullet>();

                    // Only bullets marked as enemy bullets hurt the player. The hit effect and the
                    // bullet removal still happen when isNeverDie is set.
                    if (_bullet != null && _bullet.isEnemy)
                    {
                        if (!isNeverDie)
                        {
                            Damage(_bullet.m_dwPower);
                        }

                        if (_bullet.m_objParticle != null)
                        {
                            // The effect appears at the contact point's x and y, with the bullet's
                            // own z.
                            _particle = Instantiate(_bullet.m_objParticle, new Vector3(_contact.point.x, _contact.point.y, _contact.otherCollider.transform.position.z), Quaternion.identity) as GameObject;
                            _particle.transform.parent = gameObject.transform;
                        }

                        _bullet.DestroyNotRoot();
                        // Only the first enemy bullet in a collision counts. Enemy or meteor tags
                        // are not checked for the contacts that are skipped this way.
                        break;
                    }
                }

                if (_contact.otherCollider.tag.Equals("Enemy") || _contact.otherCollider.tag.Equals("Meteo"))
                {
                    if (!isNeverDie)
                    {
                        // Dealing one more than the current health always brings it below zero;
                        // for example, 3 health takes 4 damage and ends at -1, which triggers Die.
                        Damage(m_dwHealth + 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This path damages the player for any bullet tag, without checking isEnemy, isNeverDie or the
    /// startup grace period.
    /// </summary>
    void OnParticleCollision(GameObject _obj)
    {
        if (_obj != null && _obj.tag.Equals("Bullet"))
        {
            BaseBullet _bullet = _obj.GetComponent<BaseBullet>();

            if (_bullet != null)
            {
                Damage(_bullet.m_dwPower);
            }
        }
    }
	
	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}
}
