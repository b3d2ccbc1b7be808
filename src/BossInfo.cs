/*
 * Drives a boss from spawn to removal. Start scales health and score by player level and map,
 * picks this level's move and exit path sets, and spawns companion objects; the MoveStart
 * coroutine waits, plays an optional intro clip, then starts attacks and the first move.
 * RandomMove chains iTween moves along random paths until the move count reaches m_nRandCount,
 * then MoveEnd plays an exit path whose completion calls DestroySelf. Collisions lower health only
 * between intro end and death, and reaching zero drops items, shows the score and schedules
 * DestroySelf. OnDestroy either resumes spawning or shows the clear screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One level band's path set; Start indexes lists of these by player level divided by 10.
/// </summary>
[System.Serializable]
public class LevelPath
{
	public string PathName;
	public BossPath[] bossPath;
}

/// <summary>
/// One iTween path: the points, duration and easing passed to iTween.MoveTo as "path", "time" and
/// "easetype".
/// </summary>
[System.Serializable]
public class BossPath
{
	public string pathName;		
	public Vector3[] path;
	public float time;
	public iTween.EaseType easeType = iTween.EaseType.linear;
}

public class BossInfo : MonoBehaviour
{
	int m_nPathCount = 0;
	/// <summary>
	/// Moves started so far; RandomMove compares it with m_nRandCount to choose whether the next
	/// completion continues or exits.
	/// </summary>
	int m_nMoveCount = 0;
	int m_nRandNum = 0;

	int m_nLevel = 1;
	
	float m_dwMaxHP = 360.0f;
	/// <summary>
	/// The inspector value is the level-1 base health; Start overwrites it with the scaled maximum.
	/// </summary>
	public float m_dwHealth = 360.0f;
	public float m_dwIncreaseHP = 70.0f;
	public int m_nScore = 1000;
	
	/// <summary>
	/// Random moves before the exit path; Start multiplies it by map band, and MoveStart also sets
	/// the boss timer to this times 5 seconds.
	/// </summary>
	public int m_nRandCount = 5;

	public BossItem m_ItemInfo;
	/// <summary>
	/// Minimum seconds between crash and weak particle spawns, checked against _dwCrashTime and
	/// _dwWeakTime.
	/// </summary>
	public float m_dwCrashPartcleT = 0.3f;
	public float m_dwWeakPartcleT = 0.3f;
	/// <summary>
	/// Fractions of max HP removed by one special-skill hit and by one AxePower hit on a weak
	/// collider.
	/// </summary>
	public float m_dwSpecialDamageRate = 0.2f;
	public float m_dwPowerDamageRate = 0.5f;

	public bool isEvent = false;
	/// <summary>
	/// Slot in MapManager.m_bBossState set to true when this boss is killed.
	/// </summary>
	public int m_nIndex = 0;
	public BossAttack m_BossAtaack;
	public BossAttack[] m_BossAttacks;
	public BossEnemySummon m_BossSummon;
	public BossEnemySummon[] m_BossSummons;

	public float m_dwStartDelay = 0.0f;
	/// <summary>
	/// Prefabs instantiated in Start and destroyed once the intro ends.
	/// </summary>
	public GameObject[] m_objWithCreate = null;
	public List<AnimationClip> m_aniStartClips = null;

	/// <summary>
	/// Indexed by level/10 and clamped to the last entry, so each list needs at least one entry.
	/// </summary>
	public List<LevelPath> pathList = null;

	BossPath m_PathInfo = null;
	Hashtable m_Hash = null;
	/// <summary>
	/// Set once health reaches zero so that the death handling runs only once and later hits are
	/// ignored.
	/// </summary>
	bool m_bDestroy = false;
	/// <summary>
	/// Per-instance material copy so the red hit flash leaves the shared material untouched;
	/// destroyed in OnDestroy.
	/// </summary>
	Material _mat = null;

	BossPath[] m_pathTempList;

	Color m_colorDefault = Color.white;

	public List<LevelPath> endPathList = null;
	BossPath[] m_vEndPath = null;

	public float m_dwDestroyDelay = 0.0f;
	public GameObject m_objBossParticle;
	
	public GameObject m_objCrashParticle;
	public GameObject m_objWeakParticle;

	/// <summary>
	/// Blocks repeated special-skill damage until CheckSpecialSkill sees the player's skill end.
	/// </summary>
	bool m_bSpecialSkill = false;
	
	List<GameObject> m_objWithObjects = null;

	//for clear check
	bool m_bInit = false;
	/// <summary>
	/// OnDestroy compares the current map with the last map index to choose between resuming spawns
	/// and showing clear.
	/// </summary>
	int m_nCurMap = 0;
	int m_nLastMap = 0;

	void Start()
	{
		// Reading renderer.material makes a Unity instance; it is destroyed and replaced by this
		// copy so colour changes affect only this boss.
		_mat = Instantiate(this.renderer.sharedMaterial) as Material;
		m_colorDefault = _mat.color;

		Destroy(this.renderer.material);
		this.renderer.material = _mat;

		if (MyCharacterManager.Instance != null)
		{
			m_nLevel = MyCharacterManager.Instance.m_CharacterInfo._level;
		}
		
		// Example: base 360, increase 70, level 12 gives 360 + 11 × 70 = 1130 HP, and score 1000
		// becomes 12000.
		m_dwMaxHP = m_dwHealth + (m_nLevel - 1) * m_dwIncreaseHP;
		m_dwHealth = m_dwMaxHP;
		m_nScore = m_nLevel * m_nScore;
		
		if (m_objWithCreate != null)
		{
			//create and add list
			m_objWithObjects = new List<GameObject>();
			
			GameObject objTmp = null;
			
			for (int i = 0; i < m_objWithCreate.Length; i++)
			{
				objTmp = Instantiate(m_objWithCreate[i]) as GameObject;
				m_objWithObjects.Add(objTmp);
				objTmp = null;
			}			
		}
		
		// StartCoroutine runs MoveStart only up to its first yield, so the path arrays assigned
		// below are ready before RandomMove runs.
		StartCoroutine(MoveStart(m_dwStartDelay));
		
		// Levels 1–9 pick entry 0 and levels 10–19 entry 1; levels beyond the list use the last
		// entry.
		if (m_nLevel/10 < pathList.Count)
		{
			m_pathTempList = pathList[m_nLevel/10].bossPath;
		}
		else 
		{
			m_pathTempList = pathList[pathList.Count-1].bossPath;
		}
		
		if (m_nLevel/10 < endPathList.Count)
		{
			m_vEndPath = endPathList[m_nLevel/10].bossPath;
		}
		else 
		{
			m_vEndPath = endPathList[endPathList.Count-1].bossPath;
		}

		if (MapController.Instance != null)
		{
			// Without MapController, m_nCurMap stays 0 and no map multiplier applies.
			m_nCurMap = MapController.Instance.m_nMap;
		}
		
		if (MapManager.Instance != null)
		{
			m_nLastMap = MapManager.Instance.m_Maps.Count - 1;
		}
		
		// Example: on map 10 a 1130 HP boss with 5 moves gets 3390 HP and 10 moves; maps 0–3 and
		// maps above 20 keep the base values.
		if (m_nCurMap >= 4 && m_nCurMap <= 8)
		{
			m_dwHealth = m_dwHealth * 2.0f;
			m_dwMaxHP = m_dwMaxHP * 2.0f;
		}
		else if (m_nCurMap >= 9 && m_nCurMap <= 14)
		{
			m_dwHealth = m_dwHealth * 3.0f;
			m_dwMaxHP = m_dwMaxHP * 3.0f;
			
			m_nRandCount = m_nRandCount * 2;
		}
		else if (m_nCurMap >= 15 && m_nCurMap <= 19)
		{
			m_dwHealth = m_dwHealth * 5.0f;
			m_dwMaxHP = m_dwMaxHP * 5.0f;
			
			m_nRandCount = m_nRandCount * 3;
		}
		else if (m_nCurMap == 20)
		{
			m_dwHealth = m_dwHealth * 8.0f;
			m_dwMaxHP = m_dwMaxHP * 8.0f;
			
			m_nRandCount = m_nRandCount * 4;
		}
	}
	
	IEnumerator MoveStart(float _delay)
	{		
		yield return new WaitForSeconds(_delay);
		
		// The intro clip plays fully before the boss can be hit (m_bInit) and before attacks
		// start. With no start clips, the boss starts at once.
		if (m_aniStartClips != null && m_aniStartClips.Count > 0)
		{
			// One clip is chosen at random and added under its own name if missing, so Play by
			// name finds it.
			int _nRandIndex = Random.Range(0, m_aniStartClips.Count);
			
			if (GetComponent<Animation>() == null)
			{
				this.gameObject.AddComponent<Animation> ();
				animation.AddClip(m_aniStartClips[_nRandIndex], m_aniStartClips[_nRandIndex].name);
			}
			else if (animation.GetClip(m_aniStartClips[_nRandIndex].name) == null)
			{
				animation.AddClip(m_aniStartClips[_nRandIndex], m_aniStartClips[_nRandIndex].name);
			}
			animation.Play(m_aniStartClips[_nRandIndex].name);
			
			// Waits frame by frame until the clip has finished.
			while(animation.isPlaying)
			{
				yield return null;
			}
		}
		
		m_bInit = true;
		
		// Companion objects live only through the intro.
		if (m_objWithObjects != null)
		{
			foreach (GameObject _objTmp in m_objWithObjects)
			{
				Destroy(_objTmp);
			}
			
			m_objWithObjects.Clear();
			m_objWithObjects = null;
		}
		
		if (GameManager.Instance.m_objBossUI != null)
		{
			// Five seconds per planned move, e.g. 10 moves give a 50 second timer.
			GameManager.Instance.m_objBossUI.StartBossTime(m_nRandCount * 5.0f);
		}
		
		// Both branches start every assigned attack and summon.
		if (isEvent == false && MyCharacterManager.Instance != null)
		{
			if (m_BossAtaack != null)		m_BossAtaack.StartAttack();
			if (m_BossSummon != null)		m_BossSummon.RandomSummon();
			if (m_BossAttacks != null)
			{
				for (int i = 0; i < m_BossAttacks.Length; i++)
				{
					m_BossAttacks[i].StartAttack();
				}
			}
			if (m_BossSummons != null)
			{
				for (int i = 0; i < m_BossSummons.Length; i++)
				{
					m_BossSummons[i].RandomSummon();
				}
			}				
		}
		else
		{
			if (m_BossAtaack != null)		m_BossAtaack.StartAttack();
			if (m_BossSummon != null)		m_BossSummon.RandomSummon();
			if (m_BossAttacks != null)
			{
				for (int i = 0; i < m_BossAttacks.Length; i++)
				{
					m_BossAttacks[i].StartAttack();
				}
			}
			if (m_BossSummons != null)
			{
				for (int i = 0; i < m_BossSummons.Length; i++)
				{
					m_BossSummons[i].RandomSummon();
				}
			}
		}
		
		// Starts the move chain; later moves come from iTween oncomplete callbacks.
		RandomMove();
		
		yield return null;
	}
	
	//random node, call MoveEnd()
	public void RandomMove()
	{	
		//check move count
		m_nPathCount = m_pathTempList.Length;
		// The integer Random.Range excludes its upper bound, so the index is valid; with an empty
		// array no tween starts and the chain ends.
		m_nRandNum = Random.Range(0, m_nPathCount);
		
		if (m_nPathCount > 0)
		{
			//path			
			m_PathInfo = m_pathTempList[m_nRandNum];
		
			m_Hash = new Hashtable();
			m_Hash.Add("path", m_PathInfo.path);
			m_Hash.Add("time", m_PathInfo.time);
			m_Hash.Add("easetype", m_PathInfo.easeType);
			
			// With m_nRandCount 5, moves started at counts 0–4 chain to RandomMove and the move at
			// count 5 ends in MoveEnd, giving six random moves before the exit.
			if (m_nRandCount <= m_nMoveCount)
			{
				m_Hash.Add("oncomplete", "MoveEnd");
			}
			else 
			{
				m_Hash.Add("oncomplete", "RandomMove");
			}
			
			// iTween sends the oncomplete method name as a message to this object when the tween
			// finishes.
			m_Hash.Add("oncompletetarget", this.gameObject);
			
			iTween.MoveTo(this.gameObject, m_Hash);
			
			m_nMoveCount ++;
		}
		
		m_Hash = null;
	}
	
	public void MoveEnd()
	{
		// There is no empty check here, so m_vEndPath must hold at least one path; finishing it
		// calls DestroySelf while health is still positive.
		m_nPathCount = m_vEndPath.Length;
		m_nRandNum = Random.Range(0, m_nPathCount);
		
		m_Hash = new Hashtable();
		m_Hash.Add("path", m_vEndPath[m_nRandNum].path);
		m_Hash.Add("time", m_vEndPath[m_nRandNum].time);
		m_Hash.Add("easetype", m_vEndPath[m_nRandNum].easeType);
		
		m_Hash.Add("oncomplete", "DestroySelf");
		
		m_Hash.Add("oncompletetarget", this.gameObject);
		
		iTween.MoveTo(this.gameObject, m_Hash);

		m_Hash = null;
	}
	
	public void MoveStop()
	{
		// Setting the limit to the current count keeps any later RandomMove from chaining further.
		// Stopping the live tween and calling MoveEnd sends the boss straight into the
		// exit path.
		m_nRandCount = m_nMoveCount;
		
		// Without a running tween, for example during the intro, only the limit changes, so the
		// next RandomMove goes straight to MoveEnd.
		if (this.GetComponent<iTween>() != null)
		{
			iTween.Stop(this.gameObject);
			MoveEnd();
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Hits are ignored after death and until the intro has finished.
		if (m_bDestroy)
		{
			return;
		}

		if (m_bInit == false)
		{
			return;
		}

		// Only the first contact with a handled tag is processed, because every handled branch
		// breaks the loop; contacts with other tags are skipped.
		foreach(ContactPoint contact in col.contacts)
		{
			if (contact.otherCollider.tag.Equals("Player") && Ani_Player.Instance != null)
			{
				Ani_Player.Instance.PlayCrashWall(true);
				break;
			}
			else if (contact.otherCollider.tag.Equals("SpecialSkill"))
			{
				// Only colliders whose tag contains "BossWeak" take damage. Special-skill damage
				// is applied once per skill use, but the HP bar is refreshed on every contact.
				if (contact.thisCollider.tag.Contains("BossWeak") == true)
				{
					Debug.LogError("Boss:Special Skill Check!!!");
					
					if (m_bSpecialSkill == false)
					{
						m_bSpecialSkill = true;
						m_dwHealth -= m_dwMaxHP * m_dwSpecialDamageRate;
						
						StartCoroutine(CheckSpecialSkill());
					}
					
					GameManager.Instance.m_objBossUI.ChangeHP((float)m_dwHealth/m_dwMaxHP);
	
					// On death, mark the boss slot, block further hits, drop items, show the
					// score, stop moving, spawn the death particle and remove the boss after
					// m_dwDestroyDelay.
					if (m_dwHealth <= 0)
					{
						if (MapManager.Instance != null)
						{
							MapManager.Instance.m_bBossState[m_nIndex] = true;
						}
						
						m_bDestroy = true;
	
						if (m_ItemInfo != null)
						{	m_ItemInfo.DropStart();		}
	
						GameManager.Instance.m_objBossUI.ShowScore(m_nScore);

						if (GetComponent<iTween>() != null)
						{
							iTween.Stop(this.gameObject);
						}
						
						if (m_objBossParticle != null)
						{
							Instantiate(m_objBossParticle, contact.point, Quaternion.identity);
						}
						
						//daily mission
						DailyMissionManager.TmpBoss += 1;
						
						Invoke("DestroySelf", m_dwDestroyDelay);
					}
					break;
				}
				break;
			}
			else if (contact.otherCollider.tag.Equals("AxePower"))
			{
				if (contact.thisCollider.tag.Contains("BossWeak") == true)
				{
					Debug.LogError("Boss:AxePower Check!!!");
					
					// Example: 0.5 of 3390 max HP is 1695, so two axe hits kill a boss at full
					// health.
					m_dwHealth -= m_dwMaxHP * m_dwPowerDamageRate;
					
					GameManager.Instance.m_objBossUI.ChangeHP((float)m_dwHealth/m_dwMaxHP);
					
					if (m_dwHealth <= 0)
					{
						if (MapManager.Instance != null)
						{
							MapManager.Instance.m_bBossState[m_nIndex] = true;
						}
						
						m_bDestroy = true;
						
						if (m_ItemInfo != null)
						{	m_ItemInfo.DropStart();		}
						
						GameManager.Instance.m_objBossUI.ShowScore(m_nScore);
						
						if (GetComponent<iTween>() != null)
						{
							iTween.Stop(this.gameObject);
						}
						
						if (m_objBossParticle != null)
						{
							Instantiate(m_objBossParticle, contact.point, Quaternion.identity);
						}
						
						//daily mission
						DailyMissionManager.TmpBoss += 1;
						
						Invoke("DestroySelf", m_dwDestroyDelay);
					}
					break;
				}
				break;
			}
			else if (contact.otherCollider.tag.Equals("Bullet"))
			{
				// Laser and other bullet types deal a tenth of their power; Character bullets deal
				// full power and are destroyed on hit.
				_infoBullet = contact.otherCollider.GetComponent(typeof(BaseBullet)) as BaseBullet;

				if (contact.thisCollider.tag.Contains("BossWeak") == true)
				{
					if (_mat != null)
					{
						_mat.SetColor("_Color", Color.red);
						// The red flash lasts 0.1 s, after which ResetColor restores the colour
						// read in Start.
						Invoke("ResetColor", 0.1f);
					}
					
					//Partical
					if (m_objWeakParticle != null && Time.time - _dwWeakTime >= m_dwWeakPartcleT)
					{
						_dwWeakTime = Time.time;
						Instantiate(m_objWeakParticle, contact.point, Quaternion.identity);
					}
					
					if (_infoBullet.m_eType == eBulletType.Laser)
					{
						m_dwHealth -= _infoBullet.m_dwPower/10.0f;
					}
					else if (_infoBullet.m_eType == eBulletType.Character)
					{
						m_dwHealth -= _infoBullet.m_dwPower;
						
						_nBaseCount ++;
						_dwBaseDamage += _infoBullet.m_dwPower;
						
						Debug.Log("Base Count : " + _nBaseCount + ", Base Damage : " + _dwBaseDamage);
						
						_infoBullet.DestroyNotRoot();
					}
					else
					{
						m_dwHealth -= _infoBullet.m_dwPower/10.0f;
						
						contact.otherCollider.GetComponent<BulletInfo>().BulletAction(_infoBullet.m_eType);
					}
										
					GameManager.Instance.m_objBossUI.ChangeHP((float)m_dwHealth/m_dwMaxHP);
	
					if (m_dwHealth <= 0)
					{
						if (MapManager.Instance != null)
						{
							MapManager.Instance.m_bBossState[m_nIndex] = true;
						}
						
						m_bDestroy = true;
	
						if (m_ItemInfo != null)
						{	m_ItemInfo.DropStart();		}
	
						GameManager.Instance.m_objBossUI.ShowScore(m_nScore);

						if (GetComponent<iTween>() != null)
						{
							iTween.Stop(this.gameObject);
						}
						
						if (m_objBossParticle != null)
						{
							Instantiate(m_objBossParticle, contact.point, Quaternion.identity);
						}
						
						//daily mission
						DailyMissionManager.TmpBoss += 1;

						Invoke("DestroySelf", m_dwDestroyDelay);
					}
					break;
				}
				else
				{
					// Hits on non-weak colliders cost no health; they only spawn a throttled crash
					// particle and remove or trigger the bullet.
					if (m_objCrashParticle != null && Time.time - _dwCrashTime >= m_dwCrashPartcleT)
					{
						_dwCrashTime = Time.time;
						Instantiate(m_objCrashParticle, contact.point, Quaternion.identity);
					}
					
					if (_infoBullet.m_eType == eBulletType.Laser)
					{
						
					}
					else if (_infoBullet.m_eType == eBulletType.Character)
					{
						_infoBullet.DestroyNotRoot();
					}
					else
					{
						contact.otherCollider.GetComponent<BulletInfo>().BulletAction(_infoBullet.m_eType);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Polls once per frame, keeps waiting while Ani_Player is absent, and clears m_bSpecialSkill
	/// once the player's special-skill state is false.
	/// </summary>
	IEnumerator CheckSpecialSkill()
	{
		while (true)
		{
			if (Ani_Player.Instance != null && Ani_Player.Instance.GetSpecialSkillState() == false)
			{
				break;
			}
			
			yield return null;
		}
		
		Debug.Log("Boss : Special skill one time damage.");
		m_bSpecialSkill = false;
		
		yield return null;
	}

	/// <summary>
	/// The two times hold the last particle spawn per kind; the count and damage totals only feed
	/// the log.
	/// </summary>
	BaseBullet _infoBullet = null;
	float _dwWeakTime = 0.0f;
	float _dwCrashTime = 0.0f;
	int _nBaseCount = 0;
	float _dwBaseDamage = 0.0f;

	void ResetColor()
	{
		if (_mat != null)
		{
			_mat.SetColor("_Color", m_colorDefault);
		}
	}
	
	public void DestroySelf()
	{
		// Positive health means the boss left by its exit path rather than dying, so the boss UI
		// is hidden here.
		if (m_dwHealth > 0)
		{
			GameManager.Instance.m_objBossUI.HideUI();
		}

		// Attack components are stopped and removed before the boss object itself.
		if (m_BossAtaack != null)
		{
			m_BossAtaack.StopAllCoroutines();
			Destroy(m_BossAtaack);
		}

		if (m_BossAttacks != null)
		{
			for (int i = 0; i < m_BossAttacks.Length; i++)
			{
				m_BossAttacks[i].StopAllCoroutines();
				Destroy(m_BossAttacks[i]);
			}
		}
		
		Destroy(this.gameObject);
	}
	
	void OnDestroy()
	{
		// Runs on death and on exit alike. Spawns resume after three seconds unless this is the
		// last map; with m_nLastMap 0 the clear screen is shown instead.
		BossManager.g_bShowBoss = false;
		
		if (GameManager.Instance != null)
		{
			GameManager.Instance.PlayBGSound();
			
			if (m_nLastMap != 0 && m_nCurMap < m_nLastMap)
			{
				if (GameManager.Instance.m_EnemyController != null)
				{
					GameManager.Instance.m_EnemyController.CreateStart(3.0f);
				}
				
				if (GameManager.Instance.m_MeteoController != null)
				{
					GameManager.Instance.m_MeteoController.CreateStart(3.0f);
				}
			}
			else
			{
				GameManager.Instance.ShowClearDelay(3.0f);
			}
		}
		
		// Frees the per-instance material copy made in Start.
		if (_mat != null)
		{
			Destroy(_mat);
		}
		_mat = null;
	}
}
