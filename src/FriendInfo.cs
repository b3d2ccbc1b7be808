/*
 * Holds one friend's profile and score, storing the score as text converted by MyUtils and
 * exposing it as an int through score; two nested comparers order friend lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FriendInfo
{
	public string	_strID = "a20130325142530";
	public string	_strSubID = string.Empty;
	public string	_strName = "Moon";
	public string	_strImageURL = string.Empty;
	public bool		_bBlockedMessage;
	public string		_nScore = MyUtils.ChangeNumberToAlphabet("0");
	public bool		_isVisit		= false;
	public bool		_isPlayer		= false;
	public bool		_isSentWing		= false;
	public short	_isShow 		= 0;

	public UnityEngine.Texture2D _texProfile = null;

	public int		_nHighDistance;
	public int 		_nTotalHighScore;
	public int		_nMap;

	public int score
	{
		get {
			// Converts the stored text back and parses it, so int.Parse throws if the result is
			// not a plain integer.
			return (int.Parse(MyUtils.ChangeAlphabetToNumber(_nScore)));
		}
		
		set {
			_nScore = MyUtils.ChangeNumberToAlphabet (((int)MyUtils.ChangeINT (value)).ToString ());
		}
	}
	

	
	public class sortByScore : IComparer<FriendInfo>	// 내림차순 정리
	{
		public int Compare (FriendInfo x, FriendInfo y)
		{
			// Higher scores sort first; equal scores fall back to ascending name, so 80 precedes
			// 50.
			if (x.score < y.score)	{
				return 1;
			}
			else if (x.score > y.score) {
				return -1;
			}
			else {
				return string.Compare (x._strName, y._strName);
			}
		}
	}
	
	public class sortByName : IComparer<FriendInfo>	// 한글이름 정리
	{
		public int Compare (FriendInfo x, FriendInfo y)
		{
			return string.Compare (x._strName, y._strName);
		}
	}
}
