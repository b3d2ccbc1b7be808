/*
 * Spawns copies of one randomly chosen prefab from m_SummonInfo at this object's position, either
 * once through Summon or repeatedly through the timed loop RandomSummon starts. Enemy and meteor
 * spawns are set moving at once. When isAutoReverse is set, their reverse flag alternates between
 * copies.
 */
using UnityEngine;
using System.Collections;

public class BossEnemySummon : MonoBehaviour
{
    public enum eSummonType
    {
        None,
        Enemy,
        Meteo,
        Bullet
    }

    [System.Serializable]
    public class SummonInfo
    {
        public eSummonType Type;
        public GameObject Prefab;
        
    }
    public SummonInfo[] m_SummonInfo;
    private GameObject m_objTmp;  
    
    public int m_nSummonCount = 1;
    public float m_dwSummonDelay = 1f;
    public bool isAutoReverse = true;
    
    void Start()
    {
    }

    public void RandomSummon()
    {
        StartCoroutine("StartSummon");
    }

    public void Summon()
    {
        if (m_SummonInfo != null && m_nSummonCount > 0)
        {
            // An empty array returns early, because Random.Range(0, 0) returns 0 and would index
            // past the end.
            if (m_SummonInfo.Length < 1) return;

            // Integer Random.Range excludes the upper bound, so any entry can be picked and none
            // is out of range.
            var summonIndex = Random.Range(0, m_SummonInfo.Length);
            if (m_SummonInfo[summonIndex].Prefab != null)
            {
                for (int i = 0; i < m_nSummonCount; i++)
                {
                    m_objTmp = Instantiate(m_SummonInfo[summonIndex].Prefab, transform.position, Quaternion.identity) as GameObject;
                    if (m_SummonInfo[summonIndex].Type == eSummonType.Enemy)
                    {
                        BossEnemy _enemy = m_objTmp.GetComponent<BossEnemy>();
                        if (_enemy != null)
                        {
                            // Even copies get true and odd copies false: with a count of 3, copies
                            // 0 and 2 get true and copy 1 gets false.
                            if (isAutoReverse) _enemy.isReverse = i % 2 == 0;
                            _enemy.MoveStart();
                        }
                    }
                    else if (m_SummonInfo[summonIndex].Type == eSummonType.Meteo)
                    {
                        BossMeteo _meteo = m_objTmp.GetComponent<BossMeteo>();
                        if (_meteo != null)
                        {
                            if (isAutoReverse) _meteo.isReverse = i % 2 == 0;
                            _meteo.MoveStart();
                        }
                    }
                }
            }
        }
    }

    public IEnumerator StartSummon()
    {
        // Waves repeat in a loop, so summoning continues until coroutines are stopped or the
        // object is destroyed.
        while (true)
        {
            yield return new WaitForSeconds(m_dwSummonDelay);
            Summon();
        }
	}

	void OnDestory()
	{
		// 모든 코루틴을 다 취소시킨다.

		StopAllCoroutines ();
	}


}
