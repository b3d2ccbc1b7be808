/*
 * Fires a bullet prefab on a fixed timer. Start picks one prefab from m_objBullet. For an equipped
 * special weapon it uses the equip grade; otherwise it uses the grade that GetGrade derives from
 * the enhancement steps. In test mode it uses the equip grade directly, and any index past the end
 * falls back to the last prefab. Screw bullets also get a shorter interval from ability values.
 * FixedUpdate then accumulates time and, after each interval, spawns m_nBulletCount bullets,
 * scaling each bullet's power by the ability that matches the equipment type and giving lasers
 * capped lifetimes.
 */
using UnityEngine;

public class ShootBullet : MonoBehaviour {

	public EquipInfo m_PartsInfo;
	public GameObject[] m_objBullet;
	public int m_nBulletCount = 1;
	public float m_dwBulletGap = 28f;
	public float m_dwShootSpeed = 2.0f;
	public bool m_bSpecialWeapon = false;
	public bool m_bOption = false;
	public bool m_bTest = false;
	
	/// <summary>
	/// Starts equal to the interval, so the first shot fires on the first FixedUpdate that gets
	/// past the gates.
	/// </summary>
	float m_dwDelay;
	GameObject SelectedBullet;
	GameObject m_objBulletTmp;
	BulletInfo _infoBullet;
	BaseAbility.eBaseAbilityType _abillityType;

	// Use this for initialization
	void Start () {

		if(m_objBullet == null)
		{
			Debug.LogError("Bullet is not found.");
		}

		if(m_bSpecialWeapon)
		{	//특수무기 탭
			if(!m_bTest)
			{
				// Here the equip grade is 1-based: grade 1 picks index 0.
				if(m_PartsInfo.m_nEquipGrade > 0)
				{
					//장착중일시 무기의 등급으로 장착중인 무기 결정
					if(m_objBullet.Length > m_PartsInfo.m_nEquipGrade-1)
					{
						SelectedBullet = m_objBullet[m_PartsInfo.m_nEquipGrade-1];
					}
					else 
					{
						SelectedBullet = m_objBullet[m_objBullet.Length-1];
					}
				}
				else
				{
					//장착이 아닐시 강화횟수로 계산하여 무기 결정
					int nLevel = GetGrade(m_PartsInfo.m_nTotalStep);
					// The grade indexes directly; step 20 gives grade 3, the fourth prefab, or the
					// last one if fewer exist.
					if(nLevel < m_objBullet.Length)
					{
						SelectedBullet = m_objBullet[nLevel];
					}
					else
					{
						SelectedBullet = m_objBullet[m_objBullet.Length-1];
					}
				}
			}
			else
			{
				// In test mode the grade is used as a 0-based index, unlike the equipped branch
				// above.
				if(m_PartsInfo.m_nEquipGrade < m_objBullet.Length)
				{
					SelectedBullet = m_objBullet[m_PartsInfo.m_nEquipGrade];
				}
				else
				{
					SelectedBullet = m_objBullet[m_objBullet.Length-1];
				}
			}
		}
		else
		{	//special 무기가 아닐시
			if(!m_bTest)
			{
				//강화횟수로 계산하여 무기 결정
				int nLevel = GetGrade(m_PartsInfo.m_nTotalStep);
				if(nLevel < m_objBullet.Length)
				{
					SelectedBullet = m_objBullet[nLevel];
				}
				else
				{
					SelectedBullet = m_objBullet[m_objBullet.Length-1];
				}
			}
			else
			{   //Test
				if(m_PartsInfo.m_nEquipGrade < m_objBullet.Length)
				{
					SelectedBullet = m_objBullet[m_PartsInfo.m_nEquipGrade];
				}
				else
				{
					SelectedBullet = m_objBullet[m_objBullet.Length-1];
				}
			}
		}
		
		//속도 보정(레이저 제외)
		if(SelectedBullet != null)
		{
			BulletInfo _infoBullet = SelectedBullet.GetComponent<BulletInfo>();
			if(_infoBullet != null && _infoBullet.m_eType == eBulletType.Screw)
			{
				if(DataManager.Instance != null && !m_bTest)
				{
					if(m_PartsInfo.m_eType == eEquipType.Wings)
					{
						// Each ability point cuts the interval by 0.1: an interval of 2.0 with
						// ability 5 becomes 1.5.
						m_dwShootSpeed -= 0.1f * DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.WingPower);
					}
					else if(m_PartsInfo.m_eType == eEquipType.Weapon)
					{
						m_dwShootSpeed -= 0.1f * DataManager.Instance.getAbility(BaseAbility.eBaseAbilityType.OptionPower);
					}
				}
			}
		}
		
		m_dwDelay = m_dwShootSpeed;
	}

	/// <summary>
	/// Maps enhancement steps to a grade: up to 12 gives 0, 13–15 gives 1, 16–19 gives 2, 20–24
	/// gives 3, 25–29 gives 4, 30–39 gives 5, 40–54 gives 6, 55–74 gives 7, and anything above 74
	/// gives 8. Test mode always returns 5.
	/// </summary>
	public int GetGrade(int _Step)
	{
		if(m_bTest)
		{
			return 5;
		}
		
		if(_Step <= 12)
		{
			return 0;
		}
		else if(_Step > 12 && _Step <= 15)
		{
			return 1;
		}
		else if(_Step > 15 && _Step <= 19)
		{
			return 2;
		}
		else if(_Step > 19 && _Step <= 24)
		{
			return 3;
		}
		else if(_Step > 24 && _Step <= 29)
		{
			return 4;
		}
		else if(_Step > 29 && _Step <= 39)
		{
			return 5;
		}
		else if(_Step > 39 && _Step <= 54)
		{
			return 6;
		}
		else if(_Step > 54 && _Step <= 74)
		{
			return 7;
		}
		else if(_Step > 74 && _Step <= 99)
		{
			return 8;
		}

		return 8;
	}
	// Update is called once per frame
	void FixedUpdate () {

		// Each of these gates stops both the firing and the timer from advancing.
		if(Controller.instance != null && Controller.instance.m_bEnable == false)
			return;
		
		if(NewGameManager.Instance != null && NewGameManager.Instance.isShootBullet == false)
			return;

		if(NewPlayer.Instance != null && NewPlayer.Instance.isShootStop)
			return;

		m_dwDelay += Time.fixedDeltaTime;
		if(m_dwDelay > m_dwShootSpeed)
		{
			for(int i=0; i<m_nBulletCount; i++)
			{
				m_objBulletTmp = Instantiate(SelectedBullet, transform.position, Quaternion.identity) as GameObject;
				//bullet prefabs have basic power
				_infoBullet = m_objBulletTmp.GetComponentInChildren<BulletInfo>();
				if(_infoBullet != null && DataManager.Instance != null)
				{
					if(m_PartsInfo.m_eType == eEquipType.Wings)
					{
						_abillityType = BaseAbility.eBaseAbilityType.WingPower;
					}
					else if(m_PartsInfo.m_eType == eEquipType.Weapon)
					{
						_abillityType = BaseAbility.eBaseAbilityType.OptionPower;	
					}
					else if(m_PartsInfo.m_eType == eEquipType.Special)
					{
						_abillityType = BaseAbility.eBaseAbilityType.SpecialPower;	
					}
					else
					{
						_abillityType = BaseAbility.eBaseAbilityType.None;
					}
					
					if(_abillityType != BaseAbility.eBaseAbilityType.None)
					{
						// The multiplication is applied to the new instance, so the prefab keeps
						// its base power for the next shot.
						_infoBullet.m_dwPower *= DataManager.Instance.getAbility(_abillityType);
						if(_infoBullet.m_eType == eBulletType.Laser)
						{
							// The laser rate is added after the ability multiplication: power 10,
							// ability 2 and rate 0.5 give 20 and then 30.
							_infoBullet.m_dwPower += _infoBullet.m_dwPower*MyCharacterManager.Instance.GetAddedLaserPowerRate;
							// Lifetime is 0.1 plus 0.01 per ability point and delay is 0.015 per
							// point; both hit their caps of 0.62 and 0.78 at 52 points.
							_infoBullet.m_dwDestroyTime = 0.1f + 0.01f * DataManager.Instance.getAbility(_abillityType);
							_infoBullet.m_dwDestroyDelay = 0.015f* DataManager.Instance.getAbility(_abillityType);
							
							if(_infoBullet.m_dwDestroyTime > 0.62f)
							{
								_infoBullet.m_dwDestroyTime = 0.62f;
							}
							            
							if(_infoBullet.m_dwDestroyDelay > 0.78f)            
							{
								_infoBullet.m_dwDestroyDelay = 0.78f;
							}
						}
					}
				}
				_infoBullet = null;
				m_objBulletTmp = null;
				// Cleared for each bullet so that a type from the previous bullet never carries
				// over.
				_abillityType = BaseAbility.eBaseAbilityType.None;
			}
			// Resetting to zero, rather than subtracting the interval, drops any overshoot.
			m_dwDelay = 0f;
		}
	}
}
