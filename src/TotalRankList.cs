using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The global ranking list: fills the infinite list with FriendManager's top ranks each time it is
/// shown, starting at the row left for a hangar visit.
/// </summary>
public class TotalRankList : MonoBehaviour
{
	/// <summary>
	/// Row to start at on the next build; used once, then reset to 0.
	/// </summary>
	public static int nStartIndex = 0;

	public MyInfiniteList m_InfiniteItem;

	void OnEnable()
	{
		StopCoroutine("InitList");
		StartCoroutine("InitList");
	}

	public IEnumerator InitList()
	{
		if (m_InfiniteItem == null || FriendManager.Instance == null)
			yield break;

		// The infinite list cannot be filled until NGUI has created its panel and grid.
		while (m_InfiniteItem.m_DragPanel.panel == null || m_InfiniteItem.m_Grid == null)
		{
			yield return null;
		}

		List<TopRankInfo> _list = FriendManager.Instance.m_listTopRank;

		m_InfiniteItem.Init(_list.Count, nStartIndex, _list);
		nStartIndex = 0;
	}
}
