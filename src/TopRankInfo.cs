/*
 * Holds one ranking row, turned into a tab-separated line of five fields and parsed back. The
 * texture is not part of the line.
 */
using UnityEngine;
using System.Collections;

//	전체 랭킹 정보 (로컬 캐시 <fbid>TR.selrarex 에 한 줄씩 저장)
public class TopRankInfo
{
	public string	_strID = string.Empty;
	public uint		_nScore = 0;
	public string	_strNickName = string.Empty;
	public string	_strImageURL = string.Empty;
	public short	_sShow = 0;

	public Texture2D _texture = null;

	public string GetString()
	{
		return string.Join("\t", new string[] { _strID, _nScore.ToString(), _strNickName, _strImageURL, _sShow.ToString() });
	}

	/// <summary>
	/// Expects the five fields in GetString's order. A line with fewer than five fields, or a score
	/// or flag that is not a number, throws.
	/// </summary>
	public void SetData(string _data)
	{
		string[] arrStr = _data.Split('\t');
		_strID = arrStr[0];
		_nScore = uint.Parse(arrStr[1]);
		_strNickName = arrStr[2];
		_strImageURL = arrStr[3];
		_sShow = short.Parse(arrStr[4]);
	}
}
