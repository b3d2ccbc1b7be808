using UnityEngine;
using System.Collections.Generic;

public class BossItem : MonoBehaviour
{
	[System.Serializable]
	public class DropItemInfo
	{
		public GameObject _objPrefab = null;			//아이템 프리팹
		public string ItemName = "name";				//아이템 이름 (Drop 시 필요시 사용)
		public bool isRandom = false;
		public int DropCount = 1;						//한 스테이지 당 갯수
		
		/// <summary>
		/// Index is the band of ten player levels. Random.Range with int bounds excludes the
		/// maximum, so 1 and 3 give 1 or 2.
		/// </summary>
		public int[] DropMinCount = new int[3] { 1, 2, 3 };	//구간별 최소
		public int[] DropMaxCount = new int[3] { 3, 4, 5 };	//구간별 최대
		
		/// <summary>
		/// Compared against Random.Range(0, 100), which gives 0 to 99, so 100 always drops and 0
		/// never does.
		/// </summary>
		public int DropRate = 100;						//각각 아이템 마다 확률을 통한 드롭 체크. 100 일 경우 100% 나옴
	}
	
	[System.Serializable]
	public class CoinItemInfo
	{
		public GameObject[] _objPrefab = null;			//아이템 프리팹
		public string ItemName = "name";				//아이템 이름 (Drop 시 필요시 사용)
		
		public int[] DropMinCount = new int[3] { 1, 2, 3 };	//구간별 최소
		public int[] DropMaxCount = new int[3] { 3, 4, 5 };	//구간별 최대
		
		public int DropRate = 100;						//각각 아이템 마다 확률을 통한 드롭 체크. 100 일 경우 100% 나옴
	}
	
	public List<DropItemInfo> m_Items;
	public CoinItemInfo m_CoinItem;
	
	int m_nCount = 0;
	
	int m_nLevel = 1;
	
	void Start()
	{
		// Unlike BossInfo, this does not check whether the manager instance exists.
		m_nLevel = MyCharacterManager.Instance.m_CharacterInfo._level;
	}
	
	public void DropStart()
	{
		if (m_CoinItem != null)
		{
			if (m_CoinItem._objPrefab != null && m_CoinItem._objPrefab.Length > 0)
			{
				//coin
				if (m_CoinItem.DropMinCount.Length > m_nLevel/10)
				{
					m_nCount = Random.Range(m_CoinItem.DropMinCount[m_nLevel/10], m_CoinItem.DropMaxCount[m_nLevel/10]);
				}
				else 
				{
					m_nCount = Random.Range(m_CoinItem.DropMinCount[m_CoinItem.DropMinCount.Length-1], m_CoinItem.DropMaxCount[m_CoinItem.DropMinCount.Length-1]);
				}
			
				for (int i = 0; i < m_nCount; i++)
				{
					Instantiate(m_CoinItem._objPrefab[Random.Range(0, m_CoinItem._objPrefab.Length)], this.gameObject.transform.position, Quaternion.identity);
				}
			}
		}
		
		//other item
		if (m_Items != null && m_Items.Count > 0)
		{
			foreach (DropItemInfo _itemTmp in m_Items)
			{
				if (_itemTmp.DropRate > Random.Range(0, 100))
				{			
					// Only random items use the banded counts. Other items spawn exactly one copy,
					// and DropCount is not read here.
					if (_itemTmp.isRandom)
					{
						if (_itemTmp.DropMinCount.Length > m_nLevel/10)
						{
							m_nCount = Random.Range(_itemTmp.DropMinCount[m_nLevel/10], _itemTmp.DropMaxCount[m_nLevel/10]);
						}
						else 
						{
							m_nCount = Random.Range(_itemTmp.DropMinCount[_itemTmp.DropMinCount.Length-1], _itemTmp.DropMaxCount[_itemTmp.DropMinCount.Length-1]);
						}
						
						for (int i = 0; i < m_nCount; i++)
						{
							Instantiate(_itemTmp._objPrefab, this.gameObject.transform.position, Quaternion.identity);
						}
					}
					else {
						Instantiate(_itemTmp._objPrefab, this.gameObject.transform.position, Quaternion.identity);
					}
				}
			}
		}
	}
}
