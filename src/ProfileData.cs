/*
 * Holds a profile's nickname, thumbnail and show flag, and converts them to and from a
 * semicolon-separated key format. Each entry starts with a one-digit key: 1 for thumbnail, 2 for
 * nickname, 3 for show, where "1" means true. The constructor parses this format, GetStringALL
 * encodes every field, and GetChangeData encodes only the fields that differ from an older
 * profile. Both outputs are Base64 of the bytes from MyUtils.EncodingToBytes.
 */
using UnityEngine;

public class ProfileData
{
	public string _strNickName;
	public string _strThumbnail;
	public bool _bShow;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ProfileData"/> class.
	/// </summary>
	public ProfileData(string _data = null)
	{
		// With null or empty input, all three fields keep their defaults: null strings and false.
		if(!string.IsNullOrEmpty(_data))
		{
			_strNickName = string.Empty;
			_strThumbnail = string.Empty;
			_bShow = true;
			
			string[] _split = _data.Split(';');
			int _key = -1;
			if(_split != null) 
			{
				for(var i=0; i<_split.Length; i++)
				{
					// The first character is the key and the rest is the value, e.g.
					// "1abc.png;2abc;30" gives thumbnail "abc.png", nickname "abc" and show false.
					_key = int.Parse(_split[i].Substring(0, 1));
					if(_key != -1)
					{
						if(_key == 1) _strThumbnail = _split[i].Substring(1, _split[i].Length -1);
						if(_key == 2) _strNickName = _split[i].Substring(1, _split[i].Length -1);
						// Any value other than exactly "1" reads as false, and unknown keys are
						// ignored.
						if(_key == 3) _bShow = _split[i].Substring(1, _split[i].Length -1) == "1" ? true : false;
					}
				}
			}
			
			Debug.Log(string.Format("Init Nick Name : {0}, Image URL : {1}, isShow : {2}", _strNickName, _strThumbnail, _bShow.ToString()));

		}
	}
	
	// 서버로 보낼 데이터 보내기.
	/// <summary>
	/// Gets the string ALL.
	/// </summary>
	/// <returns>The string ALL.</returns>
	public string GetStringALL()
	{
		string _sendStr = string.Empty;
		
		// Empty fields are omitted, but the show entry is always appended last and has no trailing
		// semicolon.
		if(!string.IsNullOrEmpty(_strThumbnail)) _sendStr += string.Format("1{0};", _strThumbnail); 
		if(!string.IsNullOrEmpty(_strNickName)) _sendStr += string.Format("2{0};", _strNickName); 
		_sendStr += string.Format("3{0}", _bShow ? "1" : "0");
		
		return System.Convert.ToBase64String(MyUtils.EncodingToBytes(_sendStr));
	}
	
	/// <summary>
	/// Gets the change profile data to server.
	/// </summary>
	/// <returns>The change data.</returns>
	/// <param name="_oldData">_old data.</param>
	public string GetChangeData(ProfileData _oldData)
	{
		string _changeData = string.Empty;
		
		// A null old profile yields the Base64 of an empty string.
		if(_oldData != null)
		{
			int _cnt = 0;
			
			// Changed entries are written in the order nickname, thumbnail, show; _cnt places a
			// ';' only between entries, e.g. "2abc;30".
			if(!_strNickName.Equals(_oldData._strNickName))
			{
				if(_cnt > 0) _changeData += ";";
				_changeData += string.Format("2{0}", _strNickName);
				_cnt++;
			}
			
			if(!_strThumbnail.Equals(_oldData._strThumbnail))
			{
				if(_cnt > 0) _changeData += ";";
				_changeData += string.Format("1{0}", _strThumbnail);
				_cnt++;
			}
			
			if(!_bShow.Equals(_oldData._bShow))
			{
				if(_cnt > 0) _changeData += ";";
				_changeData += string.Format("3{0}", _bShow ? "1" : "0");
				_cnt++;
			}
			
		}
		
		
		
		return System.Convert.ToBase64String(MyUtils.EncodingToBytes(_changeData));
	}
	
}
