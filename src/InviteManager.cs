using UnityEngine;

/// <summary>
/// How many friends the player has invited, and whether the invite event runs.
/// </summary>
public class InviteManager : MonoBehaviour
{
	private static InviteManager instance;
	public static InviteManager Instance { get { return instance; } }

	public static int m_nInviteCount = 0;
	public static bool isInviteEvent = false;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void AddCount()
	{
		m_nInviteCount++;
	}
}
