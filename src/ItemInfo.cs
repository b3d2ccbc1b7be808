/*
 * Drives a dropped pickup from spawn to collection. Start gives its rigidbody a random sideways
 * kick, and FixedUpdate keeps pushing it toward +z, bounces it off the side limits and removes it
 * past m_dwDestroyPositionZ. A magnet calls setMagnetic, and after the delay the item stops being
 * pushed by forces and is moved straight toward the target instead. When the player's trigger
 * touches it, OnTriggerEnter grants the reward by m_eType, spawns the particle and UI effect, then
 * destroys the item. isShmup switches between the Ani_Player/Controller/GameManager set and the
 * NewController/NewGameManager set.
 */
using System;
using System.Collections;
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
	public enum eItemType
	{
		None,
		Coin,
		HyperFlight,
		Magnetic,
		PowerShot,
		BonusBox,
		Diamond,
		RandomCard,
		BodyCard,
		WingCard,
		OptionCard,
		RandomCardA,
		BodyCardA,
		WingCardA,
		OptionCardA
	}

	public ItemInfo.eItemType m_eType = ItemInfo.eItemType.Coin;

	public float m_dwDropSpeed = 1f;

	public float m_dwDestroyPositionZ = 100f;

	public int m_nValue = 1;

	public GameObject m_objParticle;

	public GameObject m_objEffect;

	public Vector3 m_vCreateForce;

	public bool isShmup;

	private bool m_bMagnetic;

	/// <summary>
	/// Per-step distance cap for MoveTowards, not a duration, although it is set from setMagnetic's
	/// time argument.
	/// </summary>
	private float m_dwMagneticSpeed = 1f;

	private GameObject m_bMagneticTarget;

	private void Start()
	{
		// Only x is randomised. With m_vCreateForce (0.01, 0.2, 0.5) and drop speed 1, the x force
		// lies between -10 and 10, y is 200 and z is -500, so the item first heads toward -z
		// against FixedUpdate's +z push.
		float num = UnityEngine.Random.Range(-1000f, 1000f);
		base.rigidbody.AddForce(this.m_vCreateForce.x * num, this.m_vCreateForce.y * 1000f, -this.m_vCreateForce.z * this.m_dwDropSpeed * 1000f);
	}

	private void FixedUpdate()
	{
		// Force builds up every step, so items speed up toward +z; with drop speed 1 and a 0.02 s
		// step, each step adds a force of 20.
		if (!this.m_bMagnetic)
		{
			base.rigidbody.AddForce(0f, 0f, Time.deltaTime * this.m_dwDropSpeed * 1000f);
		}
		else if (!this.isShmup)
		{
			// In the main mode a player crash stops the pull and the item drifts again, but it
			// stays magnetic, so the pull resumes once g_bCrash clears.
			if (this.m_bMagneticTarget != null && !Ani_Player.g_bCrash)
			{
				base.transform.position = Vector3.MoveTowards(base.transform.position, this.m_bMagneticTarget.transform.position, this.m_dwMagneticSpeed);
			}
			else
			{
				base.rigidbody.AddForce(0f, 0f, Time.deltaTime * this.m_dwDropSpeed * 1000f);
			}
		}
		else if (this.m_bMagneticTarget != null)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, this.m_bMagneticTarget.transform.position, this.m_dwMagneticSpeed);
		}
		else
		{
			base.rigidbody.AddForce(0f, 0f, Time.deltaTime * this.m_dwDropSpeed * 1000f);
		}
		// Reversing the x velocity makes the item bounce off the side limits: with limit 5, an
		// item at x 5.3 moving at +2 is placed at 5 moving at -2.
		if (!this.isShmup)
		{
			if (Controller.g_dwLimitMoveSize <= base.transform.position.x)
			{
				base.transform.position = new Vector3(Controller.g_dwLimitMoveSize, base.transform.position.y, base.transform.position.z);
				base.rigidbody.velocity = new Vector3(-base.rigidbody.velocity.x, base.rigidbody.velocity.y, base.rigidbody.velocity.z);
			}
			else if (-Controller.g_dwLimitMoveSize >= base.transform.position.x)
			{
				base.transform.position = new Vector3(-Controller.g_dwLimitMoveSize, base.transform.position.y, base.transform.position.z);
				base.rigidbody.velocity = new Vector3(-base.rigidbody.velocity.x, base.rigidbody.velocity.y, base.rigidbody.velocity.z);
			}
		}
		else if (NewController.Instance != null)
		{
			// Shmup mode clamps with NewController's limit and does no clamping when there is no
			// NewController instance.
			if (NewController.Instance.m_dwLimitMoveSize <= base.transform.position.x)
			{
				base.transform.position = new Vector3(NewController.Instance.m_dwLimitMoveSize, base.transform.position.y, base.transform.position.z);
				base.rigidbody.velocity = new Vector3(-base.rigidbody.velocity.x, base.rigidbody.velocity.y, base.rigidbody.velocity.z);
			}
			else if (-NewController.Instance.m_dwLimitMoveSize >= base.transform.position.x)
			{
				base.transform.position = new Vector3(-NewController.Instance.m_dwLimitMoveSize, base.transform.position.y, base.transform.position.z);
				base.rigidbody.velocity = new Vector3(-base.rigidbody.velocity.x, base.rigidbody.velocity.y, base.rigidbody.velocity.z);
			}
		}
		if (base.transform.position.z >= this.m_dwDestroyPositionZ)
		{
			this.DestroySelf();
		}
	}

	public IEnumerator setMagneticDelay(GameObject target, float time, float delay)
	{
		// Zeroing velocity after the delay stops leftover physics momentum from carrying the item
		// while MoveTowards sets its position.
		yield return new WaitForSeconds(delay);
		base.rigidbody.velocity = Vector3.zero;
		this.m_bMagneticTarget = target;
		this.m_dwMagneticSpeed = time;
		this.m_bMagnetic = true;
		yield break;
	}

	/// <summary>
	/// Each call starts its own coroutine, so repeated calls each apply when their delay ends, and
	/// the last to finish sets the target and speed.
	/// </summary>
	public void setMagnetic(GameObject target, float time, float delay)
	{
		base.StartCoroutine(this.setMagneticDelay(target, time, delay));
	}

	/// <summary>
	/// Only the flag is cleared; a setMagnetic coroutine still waiting will set it again.
	/// </summary>
	public void setUnMagnetic()
	{
		this.m_bMagnetic = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			int nType = -1;
			int nSubType = -1;
			if (!this.isShmup)
			{
				// A crashed player collects nothing and the item is not destroyed, so it can still
				// be picked up after the crash.
				if (Ani_Player.Instance != null && Ani_Player.Instance.getCrashState())
				{
					return;
				}
				switch (this.m_eType)
				{
				case ItemInfo.eItemType.Coin:
					GameManager.Instance.AddCoin(this.m_nValue);
					break;
				case ItemInfo.eItemType.HyperFlight:
					if (Ani_Player.Instance != null && !Ani_Player.Instance.GetSuperNitroState)
					{
						Ani_Player.Instance.PlayNitroJet(this.m_nValue);
					}
					MyCharacterManager.Instance.m_recordInfo.UpdateGetNitroItem(1);
					break;
				case ItemInfo.eItemType.Magnetic:
					other.GetComponentInChildren<Magnetic>().AddMagneticSize((float)this.m_nValue);
					MyCharacterManager.Instance.m_recordInfo.UpdateGetMagnetItem(1);
					break;
				case ItemInfo.eItemType.PowerShot:
					Ani_Player.Instance.m_objMainShooter.GetComponent<ShootLevelBullet>().ShootPowerBullet();
					MyCharacterManager.Instance.m_recordInfo.UpdateGetLaserItem(1);
					break;
				case ItemInfo.eItemType.BonusBox:
					GameManager.Instance.AddBonus(this.m_nValue);
					MyCharacterManager.Instance.m_recordInfo.UpdateGetTreasure(this.m_nValue);
					break;
				case ItemInfo.eItemType.Diamond:
					GameManager.Instance.AddDiamond(this.m_nValue);
					break;
				// Card cases pass nType 0 for plain cards and 1 for the A variants, with nSubType
				// equal to the AddCard index 0 to 7; every other type leaves both at -1 for
				// GetItemEffect.Init.
				case ItemInfo.eItemType.RandomCard:
					nType = 0;
					nSubType = 0;
					GameManager.Instance.AddCard(0);
					break;
				case ItemInfo.eItemType.BodyCard:
					nType = 0;
					nSubType = 1;
					GameManager.Instance.AddCard(1);
					break;
				case ItemInfo.eItemType.WingCard:
					nType = 0;
					nSubType = 2;
					GameManager.Instance.AddCard(2);
					break;
				case ItemInfo.eItemType.OptionCard:
					nType = 0;
					nSubType = 3;
					GameManager.Instance.AddCard(3);
					break;
				case ItemInfo.eItemType.RandomCardA:
					nType = 1;
					nSubType = 4;
					GameManager.Instance.AddCard(4);
					break;
				case ItemInfo.eItemType.BodyCardA:
					nType = 1;
					nSubType = 5;
					GameManager.Instance.AddCard(5);
					break;
				case ItemInfo.eItemType.WingCardA:
					nType = 1;
					nSubType = 6;
					GameManager.Instance.AddCard(6);
					break;
				case ItemInfo.eItemType.OptionCardA:
					nType = 1;
					nSubType = 7;
					GameManager.Instance.AddCard(7);
					break;
				}
			}
			else if (NewGameManager.Instance != null)
			{
				// In shmup mode only coins grant anything, yet every type still plays its effects
				// and is destroyed.
				if (this.m_eType == ItemInfo.eItemType.Coin)
				{
					NewGameManager.Instance.AddGold(this.m_nValue);
				}
			}
			if (this.m_objParticle != null)
			{
				UnityEngine.Object.Instantiate(this.m_objParticle, base.transform.position, Quaternion.identity);
			}
			// The UI effect needs GameManager's center panel even in shmup mode; without it only
			// the particle plays.
			if (this.m_objEffect != null && GameManager.Instance != null && GameManager.Instance.m_objCenterPanel != null)
			{
				GameObject gameObject = NGUITools.AddChild(GameManager.Instance.m_objCenterPanel, this.m_objEffect);
				GetItemEffect component = gameObject.GetComponent<GetItemEffect>();
				if (component != null)
				{
					component.Init(nType, nSubType);
				}
			}
			this.DestroySelf();
		}
	}

	public void DestroySelf()
	{
		if (base.gameObject != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
