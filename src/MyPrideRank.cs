/*
 * Shows a rank comparison between the local player and one chosen friend, and lets the player send
 * that friend a boast message. Init looks up both players in FriendManager and fills the two
 * MyUIFriend panels. OnEnable builds the rank-change text from those panels' labels, replays the
 * child tweens and restarts CheckPicture to load any missing profile pictures. Pride opens a
 * confirmation dialog whose OK action is PrideOK, which asks LoginManager for the friend's receive
 * state before sending through FacebookManager. Every exit path ends in Close, which advances the
 * ResultManager and hides this object.
 */
using UnityEngine;
using System.Collections;
using System;

public class MyPrideRank : MonoBehaviour {
	[Serializable]
	public class MyUIFriend
	{
		public UILabel _Name;           // 이름
		public UILabel _Rank;           // 등수
		public UILabel _Score;          // 점수
		public UITexture _Profile;      // 프로필
		public UISprite _RankSprite;    //Rank Sprite
		
		public string _RankPrefix = "rank_";
		
		int _RankNumber;
		FriendInfo _info;
		
		public void SetFriendUI(FriendInfo _friendInfo)
		{
			if(_friendInfo != null)
			{
				this._info = _friendInfo;
				if (FriendManager.Instance != null)
				{
					// GetIndex is zero-based, so index 0 becomes rank 1; if FriendManager is
					// missing, _RankNumber keeps its earlier value.
					_RankNumber = FriendManager.Instance.GetIndex(_friendInfo, true) + 1;
				}

				if (_Name != null)
				{
					this._Name.text = _friendInfo._strName;
				}
				if (_Rank != null)
				{
					this._Rank.text = _RankNumber.ToString();
				}
				if (_Score != null)
				{
					this._Score.text = _friendInfo.score.ToString();
				}
				// Only an already cached texture is shown here; GetPicture fills the texture in
				// later when it is missing.
				if (_Profile != null && _friendInfo._texProfile != null)
				{
					this._Profile.mainTexture = _friendInfo._texProfile;
				}
			}
		}
		
		public FriendInfo GetInfo
		{
			get
			{
				return _info;
			}
		}
		
		/// <summary>
		/// Ends at once when no FriendInfo is set or its texture is already cached. A successful
		/// download is stored on the FriendInfo, so later calls skip the request.
		/// </summary>
		public IEnumerator GetPicture()
		{
			if(_info == null)		yield break;
			if(_info._texProfile != null)	yield break;
			
			if(!string.IsNullOrEmpty(_info._strImageURL))
			{
				string url = string.Empty;
				url = _info._strImageURL;
				
				Debug.Log("Image URL : " + _info._strImageURL);
				WWW www = new WWW(url);
				
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.Log("Error attempting to load profile image: " + www.error);
					www.Dispose();
				}
				else
				{
					if (www.texture != null)
					{
						_info._texProfile = www.texture;
						_Profile.mainTexture = _info._texProfile;
					}
					www.Dispose();
				}
			}
			else
			{
				yield return null;
			}
		}
	}
	
	public MyUIFriend MyUI = new MyUIFriend();
	public MyUIFriend FriendUI = new MyUIFriend();
	[SerializeField]	public UILabel m_uiChangName;
	[SerializeField] public string m_strRankChange;

	public string m_strMessageTitle = "Astrowings2: Legend of Heroes";
	public string[] m_strMessage;
	public MyPopupInfo _pridePop;
	
	private ResultManager _resultManager;
	private string _selectFriend = string.Empty;
	
	public void Init(ResultManager _result, string _friendId)
	{
		_resultManager = _result;
		_selectFriend = _friendId;
		
		if (FriendManager.Instance != null)
		{
			FriendInfo _friend = FriendManager.Instance.GetFriendInfo(_selectFriend);
			FriendInfo _my = FriendManager.Instance.GetFriendInfo(LoginManager.Instance.m_strMyId);
			if(_friend != null && _my != null)
			{
				this.MyUI.SetFriendUI(_my);
				this.FriendUI.SetFriendUI(_friend);
			}
		}
	}
	
	/// <summary>
	/// The friend's picture starts loading only after the player's own picture has finished.
	/// </summary>
	public IEnumerator CheckPicture()
	{
		// 내 정보 사진을 받아옵니다.
		yield return StartCoroutine(this.MyUI.GetPicture());
		// 친구 정보 사진을 받아옵니다.
		yield return StartCoroutine(this.FriendUI.GetPicture());
	}
	
	void OnEnable()
	{
		if (m_uiChangName != null)
		{
			// Format arguments: {0} is my name, {1} is my score and {2} is the friend's name, all
			// read from labels that Init filled.
			m_uiChangName.text = string.Format(Localization.instance.Get(m_strRankChange), MyUI._Name.text, MyUI._Score.text, FriendUI._Name.text);
		}

		UITweener[] _tween = this.GetComponentsInChildren<UITweener>();
		if(_tween != null)
		{
			for(int i = 0; i < _tween.Length; i++)
			{
				_tween[i].enabled = true;
				_tween[i].Play(true);
			}
		}
		
		// Stopping by name before restarting keeps quick re-enables from running two CheckPicture
		// coroutines at once.
		this.StopCoroutine("CheckPicture");
		this.StartCoroutine("CheckPicture");
	}
	
	void OnDisable()
	{
		UITweener[] _tween = this.GetComponentsInChildren<UITweener>();
		if(_tween != null)
		{
			for(int i = 0; i < _tween.Length; i++)
			{
				// Resetting the tweens here makes the next OnEnable play them from the start.
				_tween[i].Reset();
				_tween[i].enabled = false;
			}
		}
	}
	
	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Close ();
		}
	}
	
	public void Pride()
	{
		if(this._pridePop != null && this._pridePop.Popup != null)
		{
			MyPopupDialog _dialog = NGUITools.AddChild(ResultManager.Instatnce.m_objUICenter, this._pridePop.Popup.gameObject).GetComponent<MyPopupDialog>();
			string _str = string.Format(Localization.instance.Get(this._pridePop.Decription), FriendUI._Name.text);
			_dialog.InitDialog(this._pridePop.WindowSize, Localization.instance.Get(this._pridePop.Title), _str, PrideOK);
		}
	}
	
	public void PrideOK()
	{
		if(LoginManager.Instance != null)
		{
			// With no message list, nothing is sent and the dialog stays open without closing.
			if(this.m_strMessage == null)	return;
			
			LoginManager.Instance.CheckUserReceiveState(this._selectFriend,
				delegate(short _sInfo)
				{
					// State 0 shows error "-17" and closes through its callback. State 1 sends one
					// randomly chosen message, because the integer Random.Range excludes its upper
					// bound. Any other state does nothing.
					if(_sInfo == 0){
						LoginManager.Instance.ShowErrorMessage("-17", Close, null);
					}
					else if(_sInfo == 1){
						string _strSubID = FriendManager.Instance.GetFriendInfo(this._selectFriend)._strSubID;
						FacebookManager.Instance.sendBoast(_strSubID, this, string.Format(Localization.instance.Get(this.m_strMessage[UnityEngine.Random.Range(0, this.m_strMessage.Length)]), MyUI._Name.text, MyUI._Score.text, FriendUI._Name.text));
					}
				});
		}
		else
		{
			Close();
		}
	}
	
	public void SendComplete()
	{
		if(LoginManager.Instance != null)
		{
			// The success popup is looked up by code and gets the friend's name as its prefix.
			MyErrorPopupInfo _info = LoginManager.Instance.m_Errors.Find(a => a.ErrorCode.Equals("MESSAGE_SUCCESS"));
			if(_info != null)
			{
				MyPopupDialog _dialog = _info.SetInfo(LoginManager.Instance.m_objCenter);
				_dialog.SetPrefixes(new string[]{this.FriendUI._Name.text});
			}
		}

		this.Close();
	}
	
	public void SendFailed(string status, string message)
	{
		if(LoginManager.Instance != null)
		{
			LoginManager.Instance.ShowErrorMessage(status, null, null);
		}
		Close();
	}

	public void Close()
	{
		// Close always hides the object, even when no ResultManager was given to Init.
		if (_resultManager != null)
		{
			_resultManager.NextStep();
		}
		
		gameObject.SetActive(false);
	}
}
