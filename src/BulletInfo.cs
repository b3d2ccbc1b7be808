/*
 * Runs one projectile through a chain of iTween tweens. Start picks the first step from m_eType,
 * and each tween's oncomplete names the next method. The chain ends in CallbackMoveEnd, which
 * schedules DestroySelf after m_dwDestroyDelay. Explosion and Chase bullets first move by m_vReady
 * and then launch backward by m_dwDistance from CallbakcMoveStart. A Chase bullet instead homes on
 * a random enemy in FixedUpdate. A Laser is parented to the player, then scaled up and back down.
 * EnemyInfo calls BulletAction on impact, and m_bBulletAction makes the type-specific reaction run
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletInfo : BaseBullet
{
	/// <summary>
	/// Duration of the laser's shrink in ScaleDown.
	/// </summary>
	public float m_dwDestroyTime = 0.3f;	

	/// <summary>
	/// Used both as the Invoke delay in CallbackMoveEnd and as the tween delay before the laser
	/// shrinks.
	/// </summary>
	public float	m_dwDestroyDelay;
	public float	m_dwReadySpeed = 1f;
	public Vector3	m_vReady;
	
	public iTween.EaseType m_eReadyType;
	public iTween.EaseType m_eShootType;

	public float m_dwChaseSpeed = 3f;
	/// <summary>
	/// An enemy is a chase candidate only when its z is more than this below the bullet's z; with
	/// the default 100, a bullet at z 500 accepts enemies below z 400.
	/// </summary>
	public float m_dwScanFrom = 100f;

	public Vector3 m_vLaserScale = Vector3.zero;

	public bool m_bOption;
	public bool m_bLookAt = true;

	/// <summary>
	/// Direction of shot travel, (0,0,-1), scaled by m_dwDistance in every launch.
	/// </summary>
	private Vector3 _back = Vector3.back;
	
	private GameObject 				m_objTarget;			
	private GameObject[]			m_objTargets;	
	/// <summary>
	/// Set by the first chase scan or the first impact, so later impacts skip the per-type switch
	/// in BulletAction.
	/// </summary>
	private bool					m_bBulletAction;	
	private bool					m_bChase;

	private List<GameObject> _objList;

	void Start ()
	{
		// 충돌판정체크
		if(collider != null && !collider.enabled)
		{
			// A disabled collider is switched back on so the bullet can register hits from its
			// first frame.
			collider.enabled = true;
		}
		if(SoundManager.Instance != null && m_audioClip != null)
		{
			SoundManager.Instance.PlayEffectSound( m_audioClip, false);
		}

		switch(m_eType)
		{
		case eBulletType.None:
			// None type never moves; destruction is scheduled at once.
			CallbackMoveEnd();
			break;
		case eBulletType.Speed:
		case eBulletType.Screw:
			CallbakcMoveStart();
			break;
		case eBulletType.Explosion:
		case eBulletType.Chase:
			// The ready move's oncomplete calls CallbakcMoveStart, which launches the bullet or
			// starts the chase.
			MoveStart(m_vReady);
			break;
		case eBulletType.Laser:
			// Ani_Player is tried before NewPlayer, and the laser then follows whichever parent it
			// got.
			if(Ani_Player.Instance != null)
				transform.parent = Ani_Player.Instance.transform;
			else if(NewPlayer.Instance != null)
				transform.parent = NewPlayer.Instance.transform;
			ScaleUp();
			break;
		}
	}

	public void MoveStart()
	{
		MoveStart(m_vReady);
	}

	public void MoveStart(Vector3 amount)
	{
		// iTween calls the oncomplete method by name on oncompletetarget, so the string must match
		// a method on this object.
		iTween.MoveBy(gameObject,
			iTween.Hash("amount", amount,
				"time", m_dwReadySpeed,
				"easetype", m_eReadyType,
				"oncomplete", "CallbakcMoveStart",
				"oncompletetarget", gameObject));
	}

	void FixedUpdate()
	{
		if(m_bChase)
		{
			if(m_objTarget != null)
			{
				if(m_bLookAt)
				{
					transform.LookAt(m_objTarget.transform);
					// LookAt aims +z at the target, and the 180 degree turn about Y leaves -z, the
					// travel side, facing it.
					transform.Rotate(0f,180f,0f,Space.Self);
				}
				// The step is m_dwChaseSpeed * 2 per physics step, not scaled by time; with the
				// default 3 the bullet closes 6 units each FixedUpdate.
				transform.position = Vector3.MoveTowards(
						transform.position, m_objTarget.transform.position
						, m_dwChaseSpeed * 2f);
			}
			else
			{
				// Once the target is destroyed, homing stops and the bullet flies straight back by
				// m_dwDistance; here m_dwChaseSpeed serves as the tween time.
				m_bChase = false;
				iTween.MoveBy(gameObject,
					iTween.Hash("amount", Vector3.back * m_dwDistance,
						"time", m_dwChaseSpeed,
						"easetype", m_eShootType,
						"oncomplete", "CallbackMoveEnd",
						"oncompletetarget", gameObject,
						"oncompleteparams", m_eType));
			}
		}
		if(m_bCrash)
		{
			iTween.Stop(gameObject,"MoveTo");
			m_bCrash = false;
		}
	}

	public void CallbakcMoveStart()
	{
		CallbakcMoveStart(Vector3.zero);
	}

	public void CallbakcMoveStart(Vector3 amount)
	{
		if(collider != null)
		{
			collider.enabled = true;
		}

		// On its first launch a Chase bullet scans for a target, and if one is found it returns
		// without a tween so FixedUpdate does the homing.
		if(m_eType == eBulletType.Chase && !m_bBulletAction)
		{
			m_bBulletAction = true;
			m_bChase = ChaseTargetBullet();
			if(m_bChase)
			{
				return;
			}
		}

		if(m_bLookAt)
		{
			// Faces the bullet along the same vector it is about to move by.
			transform.LookAt(transform.position + amount + _back * m_dwDistance);
			transform.Rotate(0f,180f,0f,Space.Self);
		}
		if(gameObject != null)
		{
			iTween.MoveBy(gameObject,
				iTween.Hash("amount", amount + _back * m_dwDistance,
					"time", m_dwSpeed,
					"easetype", m_eShootType,
					"oncomplete", "CallbackMoveEnd",
					"oncompletetarget", gameObject));
		}
	}

	public void CallbackMoveEnd()
	{
		Invoke("DestroySelf",m_dwDestroyDelay);
	}

	bool ChaseTargetBullet()
	{
		//리스트 안에 있는(m_objTarget)적 찾아서 그것들 중 랜덤으로 추격
		_objList = new List<GameObject>();
		m_objTargets = GameObject.FindGameObjectsWithTag("Enemy");
		if(m_objTargets != null && m_objTargets.Length > 0)
		{
			foreach(GameObject _obj in m_objTargets)
			{
				// Example: a bullet at z 300 with the default scan of 100 accepts an enemy at z
				// 150 but not one at z 250.
				if((transform.position.z - m_dwScanFrom) > _obj.transform.position.z)
				{
					_objList.Add(_obj);					
				}
			}

			if(_objList.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so any index from 0 to
				// Count-1 can be picked.
				m_objTarget = _objList[Random.Range(0,_objList.Count)];
				_objList.Clear();
				_objList = null;
				return true;
			}
		}
		return false;
	}

	public void BulletAction(eBulletType _type)
	{
		// Only the first call reacts by type; Screw bullets do nothing and keep flying.
		if(!m_bBulletAction)
		{
			m_bBulletAction = true;
			switch(m_eType)
			{
			case eBulletType.Speed:
				CallbackMoveEnd();
				break;
			case eBulletType.Screw:
				break;
			case eBulletType.Explosion:
				ExplosionBullet();
				CallbackMoveEnd();
				break;
			case eBulletType.Chase:
				CallbackMoveEnd();
				break;
			}
		}
		else if(m_eType == eBulletType.Chase)
		{
			// A Chase bullet already set the flag when it launched, so its impacts end it through
			// this branch.
			CallbackMoveEnd();
		}
	}

	void ExplosionBullet()
	{
		if(m_objExplosion != null)
		{
			Instantiate(m_objExplosion,transform.position,Quaternion.identity);
		}
		else
		{
			// With no explosion prefab, the bullet hides itself and grows 20x, so a scale of 1
			// becomes 20 and its collider covers that much more area until it is destroyed.
			renderer.enabled = false;
			transform.localScale *= 20f;
		}

	}

	public void ScaleUp()
	{
		// The scale starts at zero so the beam grows out of nothing to m_vLaserScale over
		// m_dwSpeed.
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject,
			iTween.Hash("scale", m_vLaserScale,
				"islocal", true,
				"time", m_dwSpeed,	// 레이저가 솟아나는 연출을 위하여 m_dwSpeed로
				"oncomplete", "ScaleDown",
				"oncompletetarget", gameObject));
	}

	void ScaleDown()
	{
		// Only x shrinks to zero while y and z stay, so the beam thins out after m_dwDestroyDelay
		// before DestroyNotRoot runs.
		iTween.ScaleTo(gameObject,
			iTween.Hash("scale", new Vector3(0,m_vLaserScale.y, m_vLaserScale.z),
				"islocal", true,
		        "time", m_dwDestroyTime,
		        "delay", m_dwDestroyDelay,
				"oncomplete", "DestroyNotRoot",
				"oncompletetarget", gameObject));
	}

	void OnDestroy()
	{
		// Releases the scan list if the object is destroyed before ChaseTargetBullet has cleared
		// it.
		if(_objList != null)
			_objList.Clear();
		_objList = null;
	}
}
