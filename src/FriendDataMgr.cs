/*
 * Data shapes for a friend-list request and its friend info reply.
 */
using UnityEngine;
using LitJson;

public class _FRIEND_REQ
{
	public ushort m_sFriendContentSize;
	public string m_strFriendList;
}

public class _FRIEND_GET_ACK
{	
	public ushort m_sFriendCount;
	public _FRIEND_INFO[] m_arrFriendInfo;	
}
