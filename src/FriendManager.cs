/*
 * Holds the player's social data: the app friend list, a merged and score-sorted game friend list,
 * non-friends, top ranks, pending requests and recommended friends, along with several counts. A
 * single instance is kept through a static field that Awake sets. It looks up friends by id and
 * tracks the player's own best score through the entry flagged as the player. VisitFriend stores
 * the chosen friend, then fades the start screen's cover, and the fade's callback loads the friend
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendManager : MonoBehaviour {
	
	/// <summary>
	/// Awake destroys any later copy, so the first instance stays the one that Instance returns.
	/// </summary>
	public static FriendManager instance = null;
	public static FriendManager Instance { get { return instance; } }
	
	public List<FriendInfo> m_listFriends = new List<FriendInfo>();
	public List<FriendInfo> m_listGameFriends = new List<FriendInfo>();
	public List<FriendInfo> m_listNonFriends = new List<FriendInfo>();

	public List<TopRankInfo> m_listTopRank = new List<TopRankInfo>();

	// 친구 신청 리스트 목록
	public List<_FRIENDSHIP_INFO_2> m_listRequested = new List<_FRIENDSHIP_INFO_2>();

	// 추천 친구 리스트 목록
	public List<_GAME_GT_INFO> m_listRecomment = new List<_GAME_GT_INFO>();
	// top rank 정보
	public int m_nMyTotalRank = -1;
	public int m_nTotalRankMainNum = -1;
	public short m_sTotalRankSubNum = -1;

	public short m_sGameFriendCount = -1;
	public short m_sRequestFriendCount = -1;
	public short m_sDeleteFriendCount = -1;
	
	public int m_nMyScore;

	public string m_strFriendSceneName;
	
	// Use this for initialization
	void Awake () {
		if(instance && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
	}// Awake()

	/// <summary>
	/// The result is a fresh copy of m_listFriends plus _addInfo, sorted by score, so m_listFriends
	/// itself is never reordered. The returned list is the field, so it is replaced on the next
	/// call.
	/// </summary>
	public List<FriendInfo> GetTotalFriend(List<FriendInfo> _addInfo)
	{
		if(m_listGameFriends != null)
		{
			m_listGameFriends.Clear();
			m_listGameFriends = null;
		}

		m_listGameFriends = new List<FriendInfo>(m_listFriends);

		if(_addInfo != null)
		{
			m_listGameFriends.AddRange(_addInfo);
		}

		m_listGameFriends.Sort(new FriendInfo.sortByScore());

		return m_listGameFriends;
	}

	public void ListReorder()
	{
		m_listFriends.Sort(new FriendInfo.sortByScore());
	}

	public void ListReorder(List<FriendInfo> _list)
	{
		_list.Sort(new FriendInfo.sortByScore());
	}

	public FriendInfo GetFriendInfo(string _id)
	{
		if(m_listFriends == null || m_listFriends.Count <= 0)
		{
			Debug.LogError("No Friend!");
			return null;
		}
		
		// An entry matches when its _strID appears anywhere inside _id, and Find returns the first
		// such entry in list order.
		FriendInfo _info = m_listFriends.Find(a=> (_id.Contains(a._strID)));
		
		return _info;
	}

	public FriendInfo GetTotalFriendInfo(string _id)
	{
		if(m_listGameFriends == null || m_listGameFriends.Count <= 0)
		{
			Debug.LogError("No Friend!");
			return null;
		}

		FriendInfo _info = m_listGameFriends.Find(a=> (_id.Contains(a._strID)));

		return _info;
	}
	
	/// <summary>
	/// Returns -1 when the entry is not in the chosen list.
	/// </summary>
	public int GetIndex(FriendInfo _info, bool _isApp)
	{
		if(_isApp)
			return m_listFriends.IndexOf(_info);
		else
			return m_listNonFriends.IndexOf(_info);
	}


	FriendInfo m_selectFriend;
	
	public FriendInfo GetSelectInfo() { return m_selectFriend; }
	
	public void SetMyScore(int _score)
	{
		// The score only ever rises: a lower _score is ignored, and nothing happens when no entry
		// is flagged as the player.
		FriendInfo _myinfo = m_listFriends.Find(a=>(true == a._isPlayer));
		
		if(_myinfo != null)
		{
			if(_myinfo.score < _score)
				_myinfo.score = _score;

			if(LoginManager.Instance != null)
				LoginManager.Instance.MyDebug("Set My Score : " + _myinfo.score);
		}
	}
	
	public int GetMyScore()
	{
		FriendInfo _myinfo = m_listFriends.Find(a=>(true == a._isPlayer));

		if(_myinfo != null)
		{
			if(LoginManager.Instance != null)
				LoginManager.Instance.MyDebug("Get My Score : " + _myinfo.score);

			return _myinfo.score;
		}
		else
		{
			// 0 is returned when the list has no player entry.
			return 0;
		}
	}
	
	void MoveScene()
	{
		// The scene loads only if a scene name has been set.
		if(m_strFriendSceneName != null)
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			Application.LoadLevelAsync(m_strFriendSceneName);
		}
	}
	
	public void VisitFriend(FriendInfo _info)
	{
		// The selection is stored before the fade so that the next scene can read it through
		// GetSelectInfo. If the start screen has no cover, the scene never changes.
		m_selectFriend = _info;
		
		if (StartManager.Instance.m_objUICover != null)
		{
			if(StartManager.Instance.m_objUILoading != null)
			{
				StartManager.Instance.m_objUILoading.SetActive(true);
				TweenAlpha.Begin(StartManager.Instance.m_objUILoading, 0.5f, 1f);
			}
			
			StartManager.Instance.m_objUICover.SetActive(true);
			TweenAlpha _t = TweenAlpha.Begin(StartManager.Instance.m_objUICover, 0.5f, 1f);
			_t.eventReceiver = gameObject;
			_t.callWhenFinished = "MoveScene";
		}
	}
}
