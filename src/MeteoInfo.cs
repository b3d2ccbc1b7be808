/*
 * Moves a meteor forward once PlayAnimationWithDelay is called and reacts to collisions by the tag
 * of the first matching contact. It crashes the player, destroys enemies, explodes and drops items
 * when hit by skills, power shots or lasers, explodes without drops on walls, and consumes other
 * bullets. Each path that removes the meteor goes through HideSelf, which stops the tween and
 * hides the meteor, and DestroySelf runs after m_dwDestroyDelay, leaving time for the explosion
 * and particles.
 */
using System;
using UnityEngine;

public class MeteoInfo : MonoBehaviour
{
	public float m_dwMoveSize = 1000f;

	public float m_dwMoveSpeed = 1f;

	public float m_dwRotation = 360f;

	public float m_dwRotationSpeed = 1f;

	public bool m_bRotate;

	public GameObject m_objExplosion;

	public float m_dwDestroyDelay = 0.5f;

	private bool m_bCrashPlayer;

	private ItemCreator _ItemCreator;

	private Ani_Player _ani;

	private BaseBullet _info;

	private GameObject _particle;

	public void PlayAnimationWithDelay(float delay)
	{
		base.GetComponentInChildren<ParticleSystem>().startDelay = delay;
		base.GetComponentInChildren<ParticleSystem>().Play();
		if (this.m_bRotate)
		{
			// RotateBy takes whole turns, so an m_dwRotation of 360 spins once around z; the spin
			// starts at once, while the move and particles wait for delay.
			iTween.RotateBy(base.gameObject, Vector3.forward * (this.m_dwRotation / 360f), this.m_dwRotationSpeed);
		}
		// Completion calls DestroySelf, so a meteor that hits nothing removes itself after
		// travelling m_dwMoveSize units.
		iTween.MoveBy(base.gameObject, iTween.Hash(new object[]
		{
			"amount",
			Vector3.forward * this.m_dwMoveSize,
			"time",
			this.m_dwMoveSpeed,
			"easetype",
			iTween.EaseType.linear,
			"delay",
			delay,
			"oncomplete",
			"DestroySelf",
			"oncompletetarget",
			base.gameObject
		}));
	}

	private void OnCollisionEnter(Collision other)
	{
		// Only the first contact with a handled tag is acted on; the rest of the same collision is
		// ignored.
		foreach (ContactPoint contactPoint in other.contacts)
		{
			if (contactPoint.otherCollider.tag.Equals("Player"))
			{
				// m_bCrashPlayer lets a meteor crash the player only once.
				if (!this.m_bCrashPlayer)
				{
					Debug.Log("Crash Player!!!");
					this.m_bCrashPlayer = true;
					this._ani = (contactPoint.otherCollider.GetComponent(typeof(Ani_Player)) as Ani_Player);
					if (this._ani != null)
					{
						this._ani.PlayCrashWall(false);
					}
					if (this.m_objExplosion != null)
					{
						UnityEngine.Object.Instantiate(this.m_objExplosion, base.transform.position, this.m_objExplosion.transform.rotation);
					}
					this._ItemCreator = (base.GetComponent(typeof(ItemCreator)) as ItemCreator);
					if (this._ItemCreator != null)
					{
						this._ItemCreator.CreateItem(base.transform.position);
					}
					// Meteors count toward the daily mission and records when they explode on the
					// player, skills or lasers, but not on walls.
					DailyMissionManager.TmpMeteo++;
					MyCharacterManager.Instance.m_recordInfo.UpdateExplosionMeteo(1);
					this.HideSelf();
				}
				break;
			}
			if (contactPoint.otherCollider.tag.Equals("Enemy"))
			{
				// The enemy is destroyed while the meteor carries on.
				contactPoint.otherCollider.GetComponent<EnemyInfo>().DestroySelf(true);
				break;
			}
			if (contactPoint.otherCollider.tag.Equals("SpecialSkill") || contactPoint.otherCollider.tag.Equals("PowerShot") || contactPoint.otherCollider.tag.Equals("AxePower"))
			{
				if (this.m_objExplosion != null)
				{
					UnityEngine.Object.Instantiate(this.m_objExplosion, base.transform.position, this.m_objExplosion.transform.rotation);
				}
				this._ItemCreator = (base.GetComponent(typeof(ItemCreator)) as ItemCreator);
				if (this._ItemCreator != null)
				{
					this._ItemCreator.CreateItem(base.transform.position);
				}
				DailyMissionManager.TmpMeteo++;
				MyCharacterManager.Instance.m_recordInfo.UpdateExplosionMeteo(1);
				this.HideSelf();
				break;
			}
			if (contactPoint.otherCollider.tag.Equals("Wall"))
			{
				if (this.m_objExplosion != null)
				{
					UnityEngine.Object.Instantiate(this.m_objExplosion, base.transform.position, this.m_objExplosion.transform.rotation);
				}
				this.HideSelf();
				break;
			}
			if (contactPoint.otherCollider.tag.Equals("Bullet"))
			{
				this._info = (contactPoint.otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet);
				if (this._info != null)
				{
					// Lasers destroy the meteor as skills do. Character bullets, and other bullets
					// that have a particle, are consumed and leave a hit particle, while other
					// bullets without one are left alone.
					if (this._info.m_eType == eBulletType.Laser)
					{
						if (this.m_objExplosion != null)
						{
							UnityEngine.Object.Instantiate(this.m_objExplosion, base.transform.position, this.m_objExplosion.transform.rotation);
						}
						this._ItemCreator = (base.GetComponent(typeof(ItemCreator)) as ItemCreator);
						if (this._ItemCreator != null)
						{
							this._ItemCreator.CreateItem(base.transform.position);
						}
						DailyMissionManager.TmpMeteo++;
						MyCharacterManager.Instance.m_recordInfo.UpdateExplosionMeteo(1);
						this.HideSelf();
					}
					else if (this._info.m_eType == eBulletType.Character)
					{
						this._info.m_bCrash = true;
						if (this._info.m_objParticle != null)
						{
							// The hit particle takes the contact's x and y but the bullet's z, and
							// is parented to the meteor so it travels with it.
							this._particle = (UnityEngine.Object.Instantiate(this._info.m_objParticle, new Vector3(contactPoint.point.x, contactPoint.point.y, contactPoint.otherCollider.transform.position.z), Quaternion.identity) as GameObject);
							this._particle.transform.parent = base.gameObject.transform;
						}
						this._info.DestroyNotRoot();
					}
					else if (this._info.m_objParticle != null)
					{
						this._info.m_bCrash = true;
						this._particle = (UnityEngine.Object.Instantiate(this._info.m_objParticle, new Vector3(contactPoint.point.x, contactPoint.point.y, contactPoint.otherCollider.transform.position.z), Quaternion.identity) as GameObject);
						this._particle.transform.parent = base.gameObject.transform;
						contactPoint.otherCollider.GetComponent<BulletInfo>().CallbackMoveEnd();
					}
				}
				break;
			}
		}
	}

	public void HideSelf()
	{
		iTween.Stop(base.gameObject);
		// Disabling the collider stops further contacts during the delay before removal.
		if (base.collider != null)
		{
			base.collider.enabled = false;
		}
		if (base.renderer != null)
		{
			base.renderer.enabled = false;
		}
		base.GetComponentInChildren<ParticleSystem>().Stop();
		base.Invoke("DestroySelf", this.m_dwDestroyDelay);
	}

	private void DestroySelf()
	{
		// With a parent, the whole parent object is destroyed, taking the meteor and any siblings
		// with it.
		if (base.gameObject.transform.parent != null)
		{
			UnityEngine.Object.Destroy(base.transform.parent.gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		this._ani = null;
		this._info = null;
		this._ItemCreator = null;
		this._particle = null;
	}
}
