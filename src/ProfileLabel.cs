/*
 * Fills the UILabel on its own object with one profile statistic chosen by m_eType. It does this
 * once at Start and again whenever UpdateLabel is called; ProfilePanel calls it for every child
 * label. Without m_bFriend the value comes from the local player's record in MyCharacterManager.
 * With it, the value comes from the friend FriendManager has selected, where only best score and
 * distance are shown and any other type blanks the label.
 */
using UnityEngine;

public class ProfileLabel : MonoBehaviour 
{
	/// <summary>
	/// Chooses which statistic UpdateLabel shows. None and Name have no case in either switch, so
	/// they fall to the default and leave the label empty.
	/// </summary>
	public enum eProfileType
	{
		None,
		BestScore,
		Distance,
		PlayCount,
		DieCount,
		KillCount,
		DestroyMeteo,
		GetTreasure,
		UsedPowerShot,
		GetNitroItem,
		GetMagnetItem,
		GetLaserItem,
		Name,
		UsedCash,
	};

	public eProfileType m_eType;
	public bool m_bFriend;

	void Start () 
	{
		UpdateLabel();
	}
	
	public void UpdateLabel()
	{
		// Returns before any record is read when the object has no UILabel, so nothing is written.
		if(GetComponent<UILabel>() == null)
			return;
			
		string _strTmp = string.Empty;
		
		// Local player: each case reads one field of m_recordInfo. Distance alone gets an "m"
		// suffix, for example 1200 becomes "1200m".
		if(!m_bFriend)
		{
			switch(m_eType)
			{
			case eProfileType.BestScore:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nTotalHighScore.ToString();
				break;
			case eProfileType.Distance:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nHighDistance.ToString() + "m";
				break;
			case eProfileType.PlayCount:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nPlayCount.ToString();
				break;
			case eProfileType.DieCount:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nCrashCount.ToString();
				break;
			case eProfileType.KillCount:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nEnemyKill.ToString();
				break;
			case eProfileType.DestroyMeteo:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo.ToString();
				break;
			case eProfileType.GetTreasure:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nGetTreasure.ToString();
				break;
			case eProfileType.UsedPowerShot:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill.ToString();
				break;
			case eProfileType.GetNitroItem:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nGetNitroItem.ToString();
				break;
			case eProfileType.GetMagnetItem:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nGetMagnetItem.ToString();
				break;
			case eProfileType.GetLaserItem:
				_strTmp = MyCharacterManager.Instance.m_recordInfo._nGetLaserItem.ToString();
				break;
			case eProfileType.UsedCash:
				// The whole format string is a custom numeric format, so the dollar sign is
				// emitted as literal text after the number.
				_strTmp = MyCharacterManager.Instance.m_recordInfo._dwUsedCash.ToString("0.00$");
				break;
			// Unhandled types keep the empty string, so the label is cleared rather than left with
			// an old value.
			default:
				
				break;
			}
		}
		else
		{
			
			// For a friend, only BestScore and Distance have values; every other type clears the
			// label.
			switch(m_eType)
			{
			case eProfileType.BestScore:
				_strTmp = FriendManager.Instance.GetSelectInfo()._nTotalHighScore.ToString();
				break;
			case eProfileType.Distance:
				_strTmp = FriendManager.Instance.GetSelectInfo()._nHighDistance.ToString() + "m";
				break;
				default:
				_strTmp = string.Empty;
				break;
			}
			
		}
		// Written on every call, even when the result is empty, so a previous value never stays
		// visible.
		GetComponent<UILabel>().text = _strTmp;
		
	}
}
