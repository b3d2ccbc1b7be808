using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's mailbox: the gifts the server sent, and the open gift list screen, if any.
/// </summary>
public class GiftManager : MonoBehaviour
{
	private static GiftManager instance;
	public static GiftManager Instance { get { return instance; } }

	public List<_GIFT_INFO> MyGiftList = new List<_GIFT_INFO>();

	[HideInInspector]
	public GiftList m_uiList;

	public int GetGiftCount { get { return MyGiftList.Count; } }

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Replaces the mailbox with the server's list and refreshes the open list screen.
	/// </summary>
	public void SetGiftList(_GIFT_INFO[] _giftList)
	{
		MyGiftList.Clear();
		if (_giftList != null)
			MyGiftList.AddRange(_giftList);

		if (m_uiList != null && m_uiList.gameObject.activeInHierarchy)
			m_uiList.Init();
	}
}
