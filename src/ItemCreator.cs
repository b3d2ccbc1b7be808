/*
 * Decides whether a kill drops an item and which one. A first roll against m_dwCreateRate gates
 * the drop. A weighted pick over m_dwMaxRate, with per-kind boosts from MyCharacterManager, then
 * chooses one prefab. m_eTypes, m_objItems and m_dwMaxRate are read as parallel arrays by index.
 */
using UnityEngine;

public class ItemCreator : MonoBehaviour
{
	// 아이템 종류
	public enum eItemKind
	{
		None, Nitro, Laser, Magnet, Bonus
	}

	public eItemKind[]	m_eTypes;
	public GameObject[] m_objItems;
	public float[]		m_dwMaxRate;
	public bool			isShmup;

	public float m_dwCreateRate = 100f;
	public float m_dwMaxRandom = 100f;

	private GameObject _objItem;
		
	public void CreateItem (Vector3 position)
	{
		float	_dwAddedRate = 0.0f;

		// The bonus boost raises the drop chance only when this creator's sole kind is Bonus.
		if(MyCharacterManager.Instance != null && m_eTypes.Length == 1 && m_eTypes[0] == eItemKind.Bonus)
		{
			_dwAddedRate = MyCharacterManager.Instance.GetAddedBonusDropRate;
		}

		// 100 minus a roll in [0,100] is uniform over [0,100]; rate 30 with a 0.5 boost gives 45,
		// about a 45% chance, and 100 or more always drops.
		if( (100.0f - Random.Range(0.0f, 100.0f)) <= (m_dwCreateRate + (m_dwCreateRate * _dwAddedRate)) )
		{				
			float _dwItemRandom = Random.Range(0.0f, m_dwMaxRandom);

			// 아이템 생성 확률 비교
			float _dwCompRate = 0f;

			//합 구하기
			float _dwSum = 0f;
			
			// Holds each weight's share of the total, with the bonus multipliers applied to
			// both the weights and the total.
			float[] _dwMaxRateSort = new float[m_dwMaxRate.Length];

			for(int i = 0;i < m_dwMaxRate.Length;i ++)
			{
				if(MyCharacterManager.Instance != null)
				{
					float _addedDropRate = 0f;
					switch(m_eTypes[i])
					{
					case eItemKind.Nitro:
						_addedDropRate = MyCharacterManager.Instance.GetAddedNitroDropRate;
						break;
					case eItemKind.Magnet:
						_addedDropRate = MyCharacterManager.Instance.GetAddedMagnetDropRate;
						break;
					case eItemKind.Laser:
						// Laser items take the bonus drop-rate boost.
						_addedDropRate = MyCharacterManager.Instance.GetAddedBonusDropRate;
						break;
					}

					_dwMaxRateSort[i] = m_dwMaxRate[i] + (_addedDropRate * m_dwMaxRate[i]);
					_dwSum += _dwMaxRateSort[i];
				}
				else
				{
					_dwMaxRateSort[i] = m_dwMaxRate[i];
					_dwSum += m_dwMaxRate[i];
				}
			}

			// 생성 확률/합 비율 계산
			for(int j = 0;j < m_dwMaxRate.Length;j ++)
			{
				// The shares sum to 1; weights 2, 1 and 1 become 0.5, 0.25 and 0.25.
				_dwMaxRateSort[j] = _dwMaxRateSort[j] / _dwSum;
			}

			for(int i = 0;i < m_objItems.Length;i ++)
			{
				// A length mismatch or a zero weight logs and skips the slot without advancing
				// _dwCompRate.
				if(_dwMaxRateSort.Length != m_objItems.Length || _dwMaxRateSort[i] <= 0f)
				{
					Debug.Log("Error!");
				}
				else
				{
					if(!isShmup)
					{
						if(Ani_Player.Instance != null)
						{
							// During super nitro or a boss, the first valid slot drops item 0
							// whatever the roll.
							if(Ani_Player.Instance.GetSuperNitroState || BossManager.g_bShowBoss)
							{
								_objItem = Instantiate(m_objItems[0],position,Quaternion.identity) as GameObject;
							}
							else if(!Ani_Player.Instance.GetSuperNitroState && !BossManager.g_bShowBoss)
							{
								// A slot wins when the roll falls in (comp, comp + share*max];
								// with max 100 and shares 0.5, 0.25 and 0.25, a roll of 60 picks
								// slot 1.
								if((_dwItemRandom > _dwCompRate) && (_dwItemRandom <= _dwCompRate + (_dwMaxRateSort[i]* m_dwMaxRandom)))
								{
									_objItem = Instantiate(m_objItems[i],position,Quaternion.identity) as GameObject;
								}
							}
							else
							{
								_objItem = Instantiate(m_objItems[0],position,Quaternion.identity) as GameObject;
							}
						}
						else
						{
							if((_dwItemRandom > _dwCompRate) && (_dwItemRandom <= _dwCompRate + (_dwMaxRateSort[i]* m_dwMaxRandom)))
							{
								_objItem = Instantiate(m_objItems[i],position,Quaternion.identity) as GameObject;
							}
						}
					}
					else
					{
						if((_dwItemRandom > _dwCompRate) && (_dwItemRandom <= _dwCompRate + (_dwMaxRateSort[i]* m_dwMaxRandom)))
						{
							_objItem = Instantiate(m_objItems[i],position,Quaternion.identity) as GameObject;
						}
					}

					if(_objItem != null)
					{
						ItemInfo _info = _objItem.GetComponentInChildren<ItemInfo>();
						if(_info != null)
						{
							_info.isShmup = isShmup;
						}
						_objItem = null;
						// Breaking after the first spawn keeps the drop to one item.
						break;
					}
					// Moves the window start past this slot's range for the next slot.
					_dwCompRate += (_dwMaxRateSort[i] * m_dwMaxRandom);
				}
			}
		}
	}
}
