/*
 * Fills the friend-request and recommended-friend scrolling lists each time the object is enabled.
 * A coroutine waits until each list's panel and grid exist. It then reuses the lists cached in
 * FriendManager, or asks LoginManager for fresh ones when the cache is empty or the tab reports a
 * change, and waits for the callback before moving on. Last, it sets the count labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MakeFriends : MonoBehaviour {
	public MyUITab 			m_uiTab;
	
	public MyInfiniteList 	RequestList;
	public MyInfiniteList 	RecommentList;

	public UILabel			uiAcceptCount;
	public UILabel			uiRecommendCount;

	public GameObject		m_objCenterTarget;

	bool					isRefresh = false;

	void OnEnable()
	{
		GetData();
	}

	void GetData()
	{
		StartCoroutine("GetListData");
	}

	public IEnumerator GetListData()
	{
		// A tab change forces both lists to be fetched again instead of read from the cache.
		if(m_uiTab != null)
			isRefresh = m_uiTab.isChange;

		if(RecommentList != null)
		{
			while(RecommentList.m_DragPanel.panel == null || RecommentList.m_Grid == null)	yield return null;

			bool	_getRecomment = false;
			// The flag is set inside the callback even when _info is null, so the wait below ends
			// either way. On null, the list is simply not initialized.
			if(isRefresh || FriendManager.Instance.m_listRecomment == null || FriendManager.Instance.m_listRecomment.Count < 1)
			{
				LoginManager.Instance.GetRecommentFriends((_info)=>{
					if(_info != null)
					{
						Debug.LogWarning("Recommend List Count : " + _info.Count);

						FriendManager.Instance.m_listRecomment = _info;
						RecommentList.Init(_info.Count, 0, _info, m_objCenterTarget, this);
					}
					
					_getRecomment = true;
				});
				while(_getRecomment == false)		yield return null;
			}
			else
			{
				Debug.LogWarning("Recommend List Count : " + FriendManager.Instance.m_listRecomment.Count);
				List<_GAME_GT_INFO> _info = FriendManager.Instance.m_listRecomment;
				RecommentList.Init(_info.Count, 0, _info, m_objCenterTarget, this);
			}
		}
		
		if(RequestList != null)
		{
			while(RequestList.m_DragPanel.panel == null || RequestList.m_Grid == null)	yield return null;

			bool	_getRequest = false;
			if(isRefresh || FriendManager.Instance.m_listRequested == null || FriendManager.Instance.m_listRequested.Count < 1)
			{
				LoginManager.Instance.GetMyFriendshipList2((_info)=>{
					if(_info != null)
					{
						FriendManager.Instance.m_listRequested = _info;
						RequestList.Init(_info.Count, 0, _info, m_objCenterTarget, this);

						// The count is shown in two digits, so 7 requests give "07 / 30".
						if(uiAcceptCount != null)
							uiAcceptCount.text = string.Format("{0:00} / 30", _info.Count);
					}

					_getRequest = true;
				});
				while(_getRequest == false)		yield return null;
			}
			else
			{
				Debug.LogWarning("Request List Count : " + FriendManager.Instance.m_listRequested.Count);
				List<_FRIENDSHIP_INFO_2> _info = FriendManager.Instance.m_listRequested;
				RequestList.Init(_info.Count, 0, _info, m_objCenterTarget, this);
			}
		}
		yield return null;
		// Reset after both lists have loaded, so that a later enable reads from the cache unless
		// the tab changes again.
		isRefresh = false;

		RequestLabel();
	}

	public void RequestLabel()
	{
		// The recommend label uses m_sRequestFriendCount, so 5 gives "05/50". The accept label is
		// overwritten with RequestList.getMaxCount after the loads.
		if(uiRecommendCount != null)		uiRecommendCount.text = string.Format("{0:00}/50", FriendManager.Instance.m_sRequestFriendCount);
		if(uiAcceptCount != null)			uiAcceptCount.text = string.Format("{0:00} / 30", RequestList.getMaxCount);
	}

	void OnDisable() {
		// Stopping by the same string name used in StartCoroutine ends the load in progress when
		// the panel closes.
		StopCoroutine("GetListData");
	}
}
