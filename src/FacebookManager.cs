/*
 * Wraps the Facebook SDK for the game's social features as a scene singleton. It initializes and
 * logs in, reads the player's own profile and the friend list into shared lists, and sends app
 * requests used as invites, brags and gifts. Initialization must finish before login, and
 * CallFBLogin calls CallFBInit itself when needed. Profile and friend data arrive asynchronously
 * through FB.API callbacks, which fill _userId, _userName, _profileImageUrl and Facebookfriends
 * before reporting success through an FBCallback. Each send stores the requesting UI object in
 * m_RankItem or m_MyPrideRank so that its callback can notify that object, and then forgets it.
 */
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;



public class FacebookManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake. Later copies destroy their GameObject, so Instance stays null until
	/// some FacebookManager has woken.
	/// </summary>
	private static FacebookManager instance;
	public static Texture FriendTexture;
	//My
	public string _userId = string.Empty;
	public string _userName = string.Empty;
	public string _profileImageUrl = string.Empty;

	//Appfriends
	public List<Friend> appFriends = new List<Friend> ();
	/// <summary>
	/// Cleared by CallAPI_Friend, but the friend response is written only to Facebookfriends.
	/// </summary>
	public List<Friend> nonAppFriends = new List<Friend> ();
	/// <summary>
	/// CallAPI_Friend fills this with every returned friend, each marked isAppFriend. CallAPI_Me
	/// can add the player's own entry, and GetFriend searches it by userid.
	/// </summary>
	public List<Friend> Facebookfriends = new List<Friend> ();

	/// <summary>
	/// Holds the requester between sendInvite or sendWing and the matching callback. A second send
	/// before the reply arrives replaces it.
	/// </summary>
	public RankItem m_RankItem;
	public MyPrideRank m_MyPrideRank;

	/// <summary>
	/// Holds a readable summary of the last login or request result, used here only for debug
	/// logging.
	/// </summary>
	private string lastResponse = string.Empty;

	public delegate void FBCallback (bool _isSuccess);
	public delegate void FBLoginCallback (int _Result);

	/// <summary>
	/// Graph API paths for FB.API. The friend query asks for up to 295 entries, and only the
	/// returned data array is read; no further pages are requested.
	/// </summary>
	private static string API_Friend_Score = "v2.2/me/friends?fields=id,picture.type(small),name&limit=295";
	private static string API_Me = "v2.2/me?fields=scores,picture,name";
	private static string API_SendScore = "v2.2/me/scores";

	public class Friend {

		public Friend (string _userid, string _nickname, string _profileImageUrl) {
			this.nickname = _nickname;
			this.userid = _userid;
			this.profileImageUrl = _profileImageUrl;
			this.isAppFriend = false;
			this.messageBlocked = false;
		}

		public string nickname { get; private set; }
		public string userid { get; private set; }
		/// <summary>
		/// The constructor does not set uID, so it is null until assigned.
		/// </summary>
		public string uID { get; set; }
		public string profileImageUrl { get; private set; }
		//For gifting, achievements
		public bool isAppFriend { get; set; }
		public bool messageBlocked { get; private set; }
	}

	public bool messageBlocked {
		get;
		private set;
	}

	public static FacebookManager Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		Debug.Log ("FacebookManager Awake");

		// Keeps the first instance. A duplicate destroys its whole GameObject and returns before
		// it can replace the reference.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			instance = this;
		}
	}

	public void CallFBInit (FBCallback _callback) {
		Debug.Log ("FacebookManager CallFBInit");

		// On first use FB.Init runs asynchronously and the callback fires from its completion
		// handler; if FB.IsInitialized is still false there, _callback is never invoked. When the
		// SDK is already initialized, the callback runs synchronously. Both paths call
		// FB.ActivateApp first and pass the login state, not the init result.
		if (!FB.IsInitialized) {
			FB.Init (
				() => {
					if (FB.IsInitialized) {
						Debug.Log ("OnInitComplete Invoke -> isLogin : " + FB.IsLoggedIn);
						FB.ActivateApp();
						if (_callback != null) {
							_callback (FB.IsLoggedIn);
						}
					}
				},
				OnHideUnity
			);
		} else {
			FB.ActivateApp();
			if (_callback != null) {
				_callback (FB.IsLoggedIn);
			}
		}
	}

	/// <summary>
	/// Passed to FB.Init as the hide-Unity handler. It only logs whether the game is showing.
	/// </summary>
	private void OnHideUnity (bool isGameShown) {
		Debug.Log ("Is game showing? " + isGameShown);
	}

	public void CallFBLogin (FBCallback _callback) {
		Debug.Log ("FacebookManager CallFBLogin -> " + FB.IsLoggedIn);

		// Without initialization, this defers to CallFBInit and re-enters once the SDK is
		// initialized.
		if (!FB.IsInitialized) {
			Debug.Log ("FacebookManager CallFBLogin -> No Init");
			CallFBInit (
				(bool _isSuccess) => {
					if (FB.IsInitialized) {
						CallFBLogin (_callback);
					} else {
						if (_callback != null) {
							_callback (false);
						}
					}
				}
			);
			return;
		}

		if (!FB.IsLoggedIn) {
			// Asks for the publish, friend-list and email permissions in one dialog.
			FB.Login ("publish_actions,user_friends,email", (FBResult result) => {
				// There are three outcomes. An SDK error reports false and leaves the isTryLoginFB
				// key. A dialog closed without a session reports false. A session reports true.
				// The last two outcomes delete isTryLoginFB and save PlayerPrefs at once.
				if (result.Error != null) {
					lastResponse = "Error Response:\n" + result.Error;

					if (_callback != null) {
						_callback (false);
					}
				}
				else if (!FB.IsLoggedIn) {
					PlayerPrefs.DeleteKey("isTryLoginFB");
					PlayerPrefs.Save();

					lastResponse = "Login cancelled by Player\n " + result.Text;

					if (_callback != null) {
						_callback (false);
					}
				}
				else {
					PlayerPrefs.DeleteKey("isTryLoginFB");
					PlayerPrefs.Save();

					lastResponse = "Login was successful!\n " + result.Text;

					if (_callback != null) {
						_callback (FB.IsLoggedIn);
					}
				}

				Debug.Log("LoginCallBack : " + lastResponse);
			});
		} else {
			// Already logged in: reports true synchronously without showing a dialog.
			if (_callback != null) {
				_callback (FB.IsLoggedIn);
			}
		}
	}

	//페이스북 로그 아웃
	public void CallFBLogout () {
		Debug.Log ("FacebookManager CallFBLogout");

		FB.Logout ();
		// Logout is not awaited; LoginManager is notified as soon as FB.Logout returns.
		LoginManager.Instance.onLogoutComplete ();
	}

	//페이스북 탈퇴
	public void CallFBLogout_UnReg () {
		Debug.Log ("FacebookManager CallFBLogout");

		// Same as CallFBLogout, but reports unregistration to LoginManager instead.
		FB.Logout ();
		LoginManager.Instance.onUnregisterComplete ();
	}

	private void SendScore () {
		if (FB.IsLoggedIn) {
			var query = new Dictionary<string, string> ();
			// Posts a fixed score string. SendScoreCallback only logs the result.
			query ["score"] = "500";

			FB.API (API_SendScore, HttpMethod.POST, SendScoreCallback, query);
		}
	}

	private void SendScoreCallback (FBResult result) {
		Debug.Log ("SendScoreCallback");

		if (!String.IsNullOrEmpty (result.Error)) {
			Debug.Log ("SendScoreCallback Error Respon : " + result.Error);
		} else {
			Debug.Log ("SendScoreCallback Success Response : " + result.Text);
		}
	}

	public void CallAPI_Me (bool isFriendList, FBCallback _callback = null) {
		FB.API (API_Me, HttpMethod.GET, (result) => {
			if (!string.IsNullOrEmpty (result.Error)) {
				lastResponse = "Error Response:\n" + result.Error;

				if (_callback != null) {
					_callback (false);
				}
			} else {
				// Expects a top-level id and name plus picture.data.url. A missing key or a value
				// of another type throws inside this callback, and _callback is then never called.
				var dictionary = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize (result.Text);
				var dataObj = (Dictionary<string, object>)dictionary ["picture"];						
				var data = (Dictionary<string, object>)dataObj ["data"];

				string my_userid = (string)dictionary ["id"];
				string name = (string)dictionary ["name"];
				string my_imgURL = (string)data ["url"];

				Debug.Log("1. My : " + my_userid + " , name : " + name + " URL :" + my_imgURL);

				_userId = my_userid;
				_userName = name;
				_profileImageUrl = my_imgURL;

				// With isFriendList, the player is appended to Facebookfriends as an app friend,
				// so GetFriend can also find the player's own id.
				if (isFriendList) {
					Friend me = new Friend(my_userid, name, my_imgURL);
					me.isAppFriend = true;
					Facebookfriends.Add (me);
				}

				if (_callback != null) {
					_callback (true);
				}
			}
		});
	}

	//Gets a list of user's friends
	public void CallAPI_Friend (FBCallback _callback = null) {
		// All three lists are reset synchronously, before the request is sent. This drops an entry
		// added earlier by CallAPI_Me, so call CallAPI_Me(true) afterwards to keep the player in
		// the list.
		if (Facebookfriends == null) {
			Facebookfriends = new List<Friend> ();
		} else {
			Facebookfriends.Clear ();
		}

		if (appFriends == null) {
			appFriends = new List<Friend> ();
		} else {
			appFriends.Clear ();
		}

		if (nonAppFriends == null) {
			nonAppFriends = new List<Friend> ();
		} else {
			nonAppFriends.Clear ();
		}

		FB.API (API_Friend_Score, HttpMethod.GET, (result) => {
			if (!String.IsNullOrEmpty (result.Error)) {
				lastResponse = "Error Response:\n" + result.Error;
				
				if (_callback != null) {
					_callback (false);
				}
			} else {
				object score = null;
				var r = new List<object>();

				var result_dict = Json.Deserialize(result.Text) as Dictionary<string, object>;

				// A response without a data key leaves r empty. The callback still reports true,
				// with no friends added.
				if(result_dict.TryGetValue("data", out score))
				{
					r = (List<object>) score;
				}
				
				// Each entry must carry id, name and picture.data.url. A missing key throws and
				// stops the loop, which leaves the list partly filled and skips the callback.
				foreach(object _data in r) {
					var dictionary = (Dictionary<string, object>)_data;
					var dataObj = (Dictionary<string, object>)dictionary ["picture"];						
					var data = (Dictionary<string, object>)dataObj ["data"];

					string my_userid = (string)dictionary ["id"];
					string my_name = (string)dictionary ["name"];
					string my_imgURL = (string)data ["url"];
					
					Debug.Log("3. App Friend : " + my_userid + " Name :" + my_name + " URL :" + my_imgURL);

					Friend m_Friend = new Friend(my_userid, my_name, my_imgURL);
					m_Friend.isAppFriend = true;
					Facebookfriends.Add (m_Friend);
				}

				if (_callback != null) {
					_callback (true);
				}
			}
		});
	}

	#region INVITE
	/// <summary>
	/// 특정 친구들에게 초대.
	/// </summary>
	public void InviteRequest (string message, Action callback = null) {
		// No recipient list is passed (to is null). callback runs after every outcome, error or
		// not, and does not receive the result.
		FacebookDelegate t_Callback = (FBResult result) => {
			if (result.Error != null) {
				lastResponse = "sendInviteCallback Error Response:\n" + result.Error;
			} else {
				lastResponse = "sendInviteCallback successful!\n " + result.Text;
			}

			if (callback != null)
				callback ();
		};

		FB.AppRequest (message, null, null, null, null, string.Empty, string.Empty, t_Callback);
	}
	
	/// <summary>
	/// 일반 친구들에게 초대하는 함수.
	/// </summary>
	public void sendInvite (string userid, RankItem _m_RankItem, string message) {
		m_RankItem = _m_RankItem;

		// userid is a comma-separated id list: "11,22" becomes two recipients. Nothing is trimmed,
		// so in "11, 22" the second id keeps its space.
		string[] IDs = userid.Split (',');

		FacebookDelegate t_Callback = sendInviteCallback;

		FB.AppRequest (
			message,
			IDs,
			null,
			null, null,
			string.Empty, string.Empty,
			t_Callback
		);
	}

	private void sendInviteCallback (FBResult result) {
		if (result.Error != null) {
			lastResponse = "sendInviteCallback Error Response:\n" + result.Error;
		} else {
			lastResponse = "sendInviteCallback successful!\n " + result.Text;
			
			// The response JSON is checked in this order: error, request, cancelled, anything
			// else. Only a request id counts as sent and notifies m_RankItem. A cancel or an
			// unrecognized reply shows LoginManager's error with code "-1".
			var dict = SimpleJSON.JSON.Parse(result.Text);
			if (dict["error"] != null) {
				Debug.Log ("sendInviteCallback1 " + dict["error"]);
			} else if (dict["request"] != null) {
				Debug.Log ("sendInviteCallback2 " + dict["request"]);
				
				if (m_RankItem != null) {
					m_RankItem.InviteComplete ();
				}
			} else if (dict["cancelled"] != null) {
				Debug.Log ("sendInviteCallback3 " + dict["cancelled"]);

				LoginManager.Instance.ShowErrorMessage ("-1");
			} else {
				Debug.Log ("sendInviteCallback4 " + dict);

				LoginManager.Instance.ShowErrorMessage ("-1");
			}
			
			// Cleared after any non-error response. On an SDK error it stays set until the next
			// send.
			m_RankItem = null;
		}

		Debug.Log ("sendInviteCallback : " + lastResponse);
	}
	#endregion
	

	/// <summary>
	/// 자랑하기.
	/// </summary>
	public void sendBoast (string userid, MyPrideRank _MyPrideRank, string message) {
		// Same flow as sendInvite, but tracks a MyPrideRank in its own field, so a brag and an
		// invite can be pending together.
		m_MyPrideRank = _MyPrideRank;
		
		string[] IDs = userid.Split (',');
		
		FacebookDelegate t_Callback = sendBoastCallback;
		
		FB.AppRequest (
			message,
			IDs,
			null,
			null, null,
			string.Empty, string.Empty,
			t_Callback
			);
	}

	private void sendBoastCallback (FBResult result) {
		if (result.Error != null) {
			lastResponse = "sendBoastCallback Error Response:\n" + result.Error;
		} else {
			lastResponse = "sendBoastCallback successful!\n " + result.Text;
			
			// Same response handling as sendInviteCallback, except that a request id calls
			// SendComplete on the stored MyPrideRank.
			var dict = SimpleJSON.JSON.Parse(result.Text);
			if (dict["error"] != null) {
				Debug.Log ("sendBoastCallback1 " + dict["error"]);
			} else if (dict["request"] != null) {
				Debug.Log ("sendBoastCallback2 " + dict["request"]);
				
				if (m_MyPrideRank != null) {
					m_MyPrideRank.SendComplete ();
				}
			} else if (dict["cancelled"] != null) {
				Debug.Log ("sendBoastCallback3 " + dict["cancelled"]);
				
				LoginManager.Instance.ShowErrorMessage ("-1");
			} else {
				Debug.Log ("sendBoastCallback4 " + dict);
				
				LoginManager.Instance.ShowErrorMessage ("-1");
			}
			
			m_MyPrideRank = null;
		}

		Debug.Log ("sendBoastCallback : " + lastResponse);
	}

	/// <summary>
	/// 선물보내기.
	/// </summary>
	public void sendWing (string userid, RankItem _m_RankItem, string message) {
		// Shares m_RankItem with sendInvite. Whichever of the two callbacks arrives first notifies
		// the most recently stored item and then clears it.
		m_RankItem = _m_RankItem;
		
		string[] IDs = userid.Split (',');
		
		FacebookDelegate t_Callback = sendWingCallback;
		
		FB.AppRequest (
			message,
			IDs,
			null,
			null, null,
			string.Empty, string.Empty,
			t_Callback
			);
	}

	private void sendWingCallback (FBResult result) {
		if (result.Error != null) {
			lastResponse = "sendWing Error Response:\n" + result.Error;
		} else {
			lastResponse = "sendWing successful!\n " + result.Text;
			
			// A request id calls GiftSendComplete on the stored item. The other branches match
			// sendInviteCallback.
			var dict = SimpleJSON.JSON.Parse(result.Text);
			if (dict["error"] != null) {
				Debug.Log ("sendWingCallback1 " + dict["error"]);
			} else if (dict["request"] != null) {
				Debug.Log ("sendWingCallback2 " + dict["request"]);
				
				if (m_RankItem != null) {
					m_RankItem.GiftSendComplete ();
				}
			} else if (dict["cancelled"] != null) {
				Debug.Log ("sendWingCallback3 " + dict["cancelled"]);
				
				LoginManager.Instance.ShowErrorMessage ("-1");
			} else {
				Debug.Log ("sendWingCallback4 " + dict);
				
				LoginManager.Instance.ShowErrorMessage ("-1");
			}
			
			m_RankItem = null;
		}

		Debug.Log ("sendWing : " + lastResponse);
	}

	public Friend GetFriend (string _id) {
		// Returns null for an empty list or when nothing matches. Matching is an exact,
		// case-sensitive comparison on userid, and the first match wins.
		if (Facebookfriends == null || Facebookfriends.Count <= 0) {
			return null;
		}

		return Facebookfriends.Find(a => a.userid.Equals(_id));
	}
}
