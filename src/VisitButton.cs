using UnityEngine;

/// <summary>
/// A friend's face on a map button; a click visits that friend's hangar.
/// </summary>
public class VisitButton : MonoBehaviour
{
	[System.NonSerialized]
	public FriendInfo _info = null;

	public void OnClick()
	{
		if (_info != null && LoginManager.Instance != null)
		{
			LoginManager.Instance.VisitFriendREQ(_info._strID, null);
		}
	}
}
