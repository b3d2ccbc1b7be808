/*
 * Drives the player's main gun and the power-shot beam. Start registers this object as the main
 * shooter. It then takes the main and sub bullet prefabs and an added shoot speed from the
 * character data, and primes the timer. FixedUpdate fires the main bullet after each interval and
 * re-reads the prefab after every shot. It also fires the sub bullet every 3 seconds and keeps the
 * shared g_bPowerShot flag in line with the game manager's laser counts, shrinking the beam when
 * the lasers run out or the player crashes. ShootPowerBullet spawns and grows the beam,
 * PowerBulletScale tweens it, and CallbackScale destroys it once it has shrunk.
 */
using UnityEngine;

public class ShootLevelBullet : MonoBehaviour {
	
	public GameObject m_objTestBullet;
	public GameObject m_objTestSubBullet;	
	
	public GameObject m_objPowerBullet;
	public Vector3 m_vPowerPosition;
	public Vector3 m_vPowerMinSize;
	public Vector3 m_vPowerMaxSize;
	public float m_dwTestPower = 1f;
	public float m_dwBulletGap = 28f;
	public float m_dwShootSpeed = 2.0f;
	public float m_dwPowerDelay = 1f;
	public float m_dwPowerSpeed = 1f;
	public float m_dwPowerDuration = 2f;
	
	GameObject m_objTmpPower;
	float m_dwDelay;
	float m_dwSubDelay;

	GameObject m_objBullet;
	GameObject m_objSubBullet;

	LevelBullet m_tmpLevelBullet;
	
	/// <summary>
	/// Static, so every instance shares it; Start clears it so a new scene starts without a stale
	/// value.
	/// </summary>
	public static bool g_bPowerShot = false;

	// Use this for initialization
	void Start () {		
		
		g_bPowerShot = false;
		if(Ani_Player.Instance != null)
		{
			Ani_Player.Instance.m_objMainShooter = this.gameObject;
		}
		
		// Without the character manager no prefab is loaded, so FixedUpdate fires nothing.
		if(MyCharacterManager.Instance == null)
		{
			return;
		}
		
        //CharacterInfo = 아바타 데이터
        //_BulletInfo = 현재 취득한 무기의 정보
		if(MyCharacterManager.Instance.m_CharacterInfo != null)
		{
			m_objBullet = MyCharacterManager.Instance.m_CharacterInfo._BulletInfo.GetBullet();
			m_objSubBullet = MyCharacterManager.Instance.m_CharacterInfo._objSubBullet;
			
			// The value is added to the interval, so a positive value slows the rate of fire.
			m_dwShootSpeed += MyCharacterManager.Instance.m_CharacterInfo._BulletInfo.GetShootSpeed();
		}
	
		m_dwDelay = m_dwShootSpeed;
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		if(Controller.instance != null && Controller.instance.m_bEnable == false)
			return;


		if(NewGameManager.Instance != null && NewGameManager.Instance.isShootBullet == false)
			return;

		if(NewPlayer.Instance != null && NewPlayer.Instance.isShootStop)
			return;


		if(m_objBullet != null)
		{
			m_dwDelay += Time.fixedDeltaTime;
			if(m_dwDelay > m_dwShootSpeed)
			{
				m_tmpLevelBullet = ((GameObject)Instantiate(m_objBullet, transform.position, Quaternion.identity)).GetComponent<LevelBullet>();
				// Re-read after each shot so that a weapon change shows up on the next bullet.
				m_objBullet = MyCharacterManager.Instance.m_CharacterInfo._BulletInfo.GetBullet();
				m_dwDelay = 0;
			}
		}
		
		if(m_objSubBullet != null)
		{
			m_dwSubDelay += Time.fixedDeltaTime;
			if(m_dwSubDelay > 3f)
			{
				Instantiate(m_objSubBullet, transform.position, Quaternion.identity);
				m_dwSubDelay = 0;
			}
		}
		
		//파워샷	
		if(GameManager.Instance != null)
		{
			if(!Ani_Player.g_bCrash)
			{
				// The power shot ends only when its duration is spent and no used count remains;
				// while lasers remain and the flag is off, it is switched back on.
				if(g_bPowerShot && GameManager.Instance.GetLaserCount() > 0)
				{
					if(GameManager.Instance.GetLaserDuration() <= 0f && GameManager.Instance.GetUsedLaserCount() <= 0)
					{
						g_bPowerShot = false;
						PowerBulletScale(false,0f);									
					}
				}
				else if(!g_bPowerShot && GameManager.Instance.GetLaserCount() > 0)
				{
					g_bPowerShot = true;
					PowerBulletScale(true,0f);
				}				
			}
			else
			{
				// A crash ends the power shot and resets the laser item count.
				if(g_bPowerShot)
				{
					g_bPowerShot = false;
					PowerBulletScale(false,0f);	
					GameManager.Instance.GetLaserItemInfo().ResetCount();	
				}
			}
		}
	}
	
	//레이저발사시 레이저 생성하기
	public void ShootPowerBullet()
	{
		Debug.Log("PowerShot duration : "+m_dwPowerDuration);
		GameManager.Instance.PlayLaserAction(m_dwPowerDuration);
		
		// The laser action above runs on every call, but the beam starts only if no power shot is
		// running; an existing beam is reused, and it is parented so that it moves with the
		// shooter.
		if(!g_bPowerShot && m_objPowerBullet != null)
		{
			if(m_objTmpPower == null)
			{		
				m_objTmpPower = Instantiate(m_objPowerBullet,transform.position+m_vPowerPosition, m_objPowerBullet.transform.rotation) as GameObject;
			}
			m_objTmpPower.transform.parent = transform;
		
			g_bPowerShot = true;
			PowerBulletScale(true,m_dwPowerDelay);
		}		
	}
	
	//파워샷 스케일 조절
	public void PowerBulletScale(bool _bScaleUP,float Delay)
	{
		if(m_objTmpPower != null)
		{
			// Stopping running tweens first keeps a grow and a shrink from acting on the beam at
			// the same time.
			iTween.Stop(m_objTmpPower);
                        
			if(!_bScaleUP)
			{
				// Only the shrink calls CallbackScale on this object when it finishes, which
				// destroys the beam; growing leaves the beam alive.
				iTween.ScaleTo(m_objTmpPower,iTween.Hash("scale", m_vPowerMinSize,
				                                         "time", m_dwPowerSpeed,
				                                         "delay", Delay,
				                                         "oncomplete", "CallbackScale",
				                                         "oncompletetarget", this.gameObject));
			}
			else
			{		
				iTween.ScaleTo(m_objTmpPower,iTween.Hash("scale", m_vPowerMaxSize,
				                                        "time", m_dwPowerSpeed,
				                                        "delay", Delay));
			}			
		}
	}
	
	public void CallbackScale()
	{
		Debug.Log("Power Shot Destroy!");
		if(m_objTmpPower != null)
		{
			// After Destroy the reference compares equal to null, so ShootPowerBullet creates a
			// new beam.
			Destroy(m_objTmpPower);			
		}
	}

	

}
