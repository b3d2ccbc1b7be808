/*
 * Fills the map with coins once at Start. It spawns m_nSetCount rows of m_nCount coins as
 * children, puts each row on one of five lanes across the move limit, and gives one random coin in
 * each row a special prefab.
 */
using UnityEngine;

public class CoinInMap : MonoBehaviour
{
	public int 		m_nSetCount = 10;	
	public float 	m_dwSetGap = 650f;

	public int 		m_nCount = 5;
	public float 	m_dwHeight = 27f;
	public float 	m_dwStartZ = 1000f;
	public float 	m_dwCoinGap = 40f;

	public GameObject[] m_objCoinPrefab;
	private float	m_dwStartX;
	private int 	m_nLineNum;
	private int 	m_nRandNum;

	private GameObject m_objCoinClone;

	void Start ()
	{
		if(m_objCoinPrefab == null || Controller.instance == null)
		{
			return;
		}
		m_dwStartX = Controller.instance.m_dwLimitMoveSize;
		for(int i = 0;i < m_nSetCount;i ++)
		{
			// The lane index is 0 to 4, and the lane x is -S + n*S/2; with S = 100 the lanes sit
			// at -100, -50, 0, 50 and 100.
			m_nLineNum = Random.Range(0, 5);
			m_nRandNum = Random.Range(0, m_nCount);
			for(int j = 0; j < m_nCount; j ++)
			{
				if(j == m_nRandNum)
				{
					// The special coin comes from index 1 onward, so the array needs at least two
					// prefabs.
					m_objCoinClone = Instantiate(m_objCoinPrefab[Random.Range(1, m_objCoinPrefab.Length)]) as GameObject;
				}
				else
				{
					m_objCoinClone = Instantiate(m_objCoinPrefab[0]) as GameObject;
				}
				m_objCoinClone.transform.parent = transform;
				// With the defaults, row 1 coin 2 lands at z = -1000 - 650 - 80 = -1730.
				m_objCoinClone.transform.localPosition = new Vector3(-m_dwStartX + (m_nLineNum * (m_dwStartX/2)) , m_dwHeight, -m_dwStartZ + (i*-m_dwSetGap) + (j*-m_dwCoinGap));
			}
			m_objCoinClone = null;
		}
	}
}
