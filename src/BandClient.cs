using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BandSDK;
using SimpleJSON;

public class BandClient : MonoBehaviour
{
	static BandManager bandManager = null;
	static BandClient instance = null;

    public AndroidJavaObject activity = null;

    public class BandProfile
    {
        public string UserKey = string.Empty;
        public string ProfileURL = string.Empty;
        public string UserName = string.Empty;
    }
    [System.Serializable]
    public class BandMemberInfo : BandProfile
    {
        public bool isUseApp = false;
        public bool isRecieve = false;
    }
	public delegate void ResultWithProfile(BandProfile _profile);
	public delegate void ResultWithMembers(List<BandMemberInfo> AppMembers, List<BandMemberInfo> NonAppMembers);
    public static BandMemberInfo LocalMember = null;
    public static List<BandMemberInfo> AppMemberList = new List<BandMemberInfo>();
    public static List<BandMemberInfo> NonAppMemberList = new List<BandMemberInfo>();

    public delegate void Result();
    public delegate void ResultWithFlag(string _flag);
    public delegate void ResultWithJson(string _json);

	public ResultWithFlag delegateLoginResult = null;
	public ResultWithFlag delegateLogoutResult = null;
	public ResultWithFlag delegateDisconnectResult = null;
	public ResultWithProfile delegateGetMyProfile = null;
	public ResultWithProfile delegateGetProfileInfo = null;
	public ResultWithMembers delegateGetAllMembers = null;

	public static BandClient Instance
	{
		get
		{
			if(instance == null)
			{
				bandManager = new GameObject().AddComponent<BandManager>();
				instance = new GameObject("BandClient").AddComponent<BandClient>();
				bandManager.transform.parent = instance.transform;
			}
			return instance;
		}
	}

	public bool CheckInitBand()
	{
		return bandManager.isInit;
	}

    public void Login(ResultWithFlag _result = null)
    {
        delegateLoginResult = _result;
        BandBinding.login();
    }

    public void Logout(ResultWithFlag _result = null)
    {
        delegateLogoutResult = _result;
        BandBinding.logout();
    }
    
    public void Disconnect(ResultWithFlag _result = null)
    {
        delegateDisconnectResult = _result;
        BandBinding.disconnect();
    }

    public void GetMyProfile(ResultWithProfile _result)
    {
		if(LocalMember == null)
		{
	        delegateGetMyProfile = _result;
	        BandBinding.getMyProfile();
		}
		else
		{
			if(_result != null)
			{
				_result(LocalMember);
			}
		}
    }

    public void GetProfileInfo(string _userKey, ResultWithProfile _result = null)
    {
        delegateGetProfileInfo = _result;
        BandBinding.getProfile(_userKey);
    }

    public void GetAllMemberList(ResultWithMembers _result = null)
    {
        delegateGetAllMembers = _result;
        StartCoroutine("GetMembersList");
    }

    private bool isMemeberLoad = false;
    private bool isMemeberResult = false;
    public IEnumerator GetMembersList()
    {
        int _page = 0;
        isMemeberLoad = true;
        isMemeberResult = false;
        if(AppMemberList == null)
        {
            AppMemberList = new List<BandMemberInfo>();
        }
        if(NonAppMemberList == null)
        {
            NonAppMemberList = new List<BandMemberInfo>();
        }
        AppMemberList.Clear();
        NonAppMemberList.Clear();
        while(isMemeberLoad)
        {
            _page++;
            BandListOptions listOptions = new BandListOptions.Builder().PageSize(100).Page(_page).OrderBy("name").Order("ASC").Build();
            BandBinding.listBandMembers(listOptions);
            while(!isMemeberResult){yield return null;}
            if(isMemeberLoad == false)
            {
                break;
            }
            Debug.Log("Page : " + _page);
            isMemeberResult = false;
        }
        yield return null;
        if(delegateGetAllMembers != null)
        {
            delegateGetAllMembers(AppMemberList, NonAppMemberList);
        }
    } 

#if UNITY_IPHONE || UNITY_IOS
    [DllImport("__Internal")]
    static extern void SendBandMessage(string _receiver,
                                          string _msg,
                                          string _title,
                                          string _imgUrl);
    [DllImport("__Internal")]
    static extern void SendBandInviteMessage(string _receiver,
                                          string _msg,
                                          string _title,
                                          string _imgUrl);
#endif

    public ResultWithFlag delegateSendMessageResult = null;
    public void SendMessage(string _receiver, string _msg, string _title, string _imgUrl, ResultWithFlag _result = null)
    {
        Dictionary<string, string> DeepLinkKU = new Dictionary<string, string>();
        DeepLinkKU.Add("text", "아스트로윙2 바로가기");
        DeepLinkKU.Add("ios", string.Empty);
        DeepLinkKU.Add("android", string.Empty);
        if(AppMemberList.Find((a) => a.UserKey.Contains(_receiver)) != null)
        {
            BandBinding.sendMessage(_receiver, _msg, _title, _imgUrl, DeepLinkKU);
        }
        else 
        {
            BandBinding.sendInvitation(_receiver, _msg, _title, _imgUrl, DeepLinkKU);
        }
        delegateSendMessageResult = _result;
    }

	void OnEnable()
	{
		BandManager.didLoginEvent += didLoginEvent;
		BandManager.didFailToLoginEvent += didFailToLoginEvent;

		BandManager.didLogoutEvent += didLogoutEvent;
		BandManager.didFailToLogoutEvent += didFailToLogoutEvent;

		BandManager.didDisconnectEvent += didDisconnectEvent;
		BandManager.didFailToDisconnectEvent += didFailToDisconnectEvent;

		BandManager.didFailToCheckProfileEvent += didFailToCheckProfileEvent;
		BandManager.didGetMyProfileEvent += didGetMyProfileEvent;
		BandManager.didFailToGetMyProfileEvent += didFailToGetMyProfileEvent;
		BandManager.didGetProfileEvent += didGetProfileEvent;
		BandManager.didFailToGetProfileEvent += didFailToGetProfileEvent;
		BandManager.didGetQuotaEvent += didGetQuotaEvent;
		BandManager.didFailToGetQuotaEvent += didFailToGetQuotaEvent;

		BandManager.didListBandsEvent += didListBandsEvent;
		BandManager.didFailToListBandsEvent += didFailToListBandsEvent;

		BandManager.didListBandMembersEvent += didListBandMembersEvent;
		BandManager.didFailToListBandMembersEvent += didFailToListBandMembersEvent;

		BandManager.didSendMessageEvent += didSendMessageEnvent;
		BandManager.didFailToSendMessageEvent += didFailToSendMessageEnvent;

		BandManager.didSendInvitationEvent += didSendInvitationEnvent;
		BandManager.didFailToSendInvitationEvent += didFailToSendInvitationEnvent;

		BandManager.didWritePostEvent += didWritePostEvent;
		BandManager.didFailToWritePostEvent += didFailToWritePostEvent;

		BandManager.didCheckIsFanBandMemberEvent += didCheckIsFanBandMemberEvent;
		BandManager.didFailToCheckIsFanBandMemberEvent += didFailToCheckIsFanBandMemberEvent;

		BandManager.didJoinFanBandEvent += didJoinFanBandEvent;
		BandManager.didFailToJoinFanBandEvent += didFailToJoinFanBandEvent;
	}

	void OnDisable()
    {
		BandManager.didLoginEvent -= didLoginEvent;
        BandManager.didFailToLoginEvent -= didFailToLoginEvent;
		
		BandManager.didLogoutEvent -= didLogoutEvent;
		BandManager.didFailToLogoutEvent -= didFailToLogoutEvent;
		
		BandManager.didDisconnectEvent -= didDisconnectEvent;
		BandManager.didFailToDisconnectEvent -= didFailToDisconnectEvent;
		
		BandManager.didFailToCheckProfileEvent -= didFailToCheckProfileEvent;
		BandManager.didGetMyProfileEvent -= didGetMyProfileEvent;
		BandManager.didFailToGetMyProfileEvent -= didFailToGetMyProfileEvent;
		BandManager.didGetProfileEvent -= didGetProfileEvent;
		BandManager.didFailToGetProfileEvent -= didFailToGetProfileEvent;
		BandManager.didGetQuotaEvent -= didGetQuotaEvent;
		BandManager.didFailToGetQuotaEvent -= didFailToGetQuotaEvent;
		
		BandManager.didListBandsEvent -= didListBandsEvent;
		BandManager.didFailToListBandsEvent -= didFailToListBandsEvent;

		BandManager.didListBandMembersEvent -= didListBandMembersEvent;
		BandManager.didFailToListBandMembersEvent -= didFailToListBandMembersEvent;
		
		BandManager.didSendMessageEvent -= didSendMessageEnvent;
		BandManager.didFailToSendMessageEvent -= didFailToSendMessageEnvent;
		
		BandManager.didSendInvitationEvent -= didSendInvitationEnvent;
		BandManager.didFailToSendInvitationEvent -= didFailToSendInvitationEnvent;

		BandManager.didWritePostEvent -= didWritePostEvent;
		BandManager.didFailToWritePostEvent -= didFailToWritePostEvent;
		
		BandManager.didCheckIsFanBandMemberEvent -= didCheckIsFanBandMemberEvent;
		BandManager.didFailToCheckIsFanBandMemberEvent -= didFailToCheckIsFanBandMemberEvent;
		
		BandManager.didJoinFanBandEvent -= didJoinFanBandEvent;
		BandManager.didFailToJoinFanBandEvent -= didFailToJoinFanBandEvent;
    }

    /**
     * Login callback
     */
    void didLoginEvent()
    {
		Debug.Log("Login SUCCESS:");
		if(delegateLoginResult != null)
		{
			delegateLoginResult("SUCCESS");
		}
    }

    void didFailToLoginEvent(string errorJson)
    { 
		Debug.Log("Login FAIL:" + errorJson);
		if(delegateLoginResult != null)
		{
			string _flag = string.Empty;
			JSONNode _data = JSON.Parse(errorJson);
			if(_data != null)
			{
				if(_data["result_code"].AsInt != 1)
				{
					_flag = string.Format("BAND_ERROR_{0}", _data["result_code"].AsInt);
				}
				else 
				{
					_flag = "SUCCESS";
				}
			}
			else 
			{
				_flag = "FAIL";
			}
			delegateLoginResult(_flag);
		}
    }

    void didLogoutEvent()
    {
        Debug.Log("Logout SUCCESS:");
        if(delegateLogoutResult != null)
		{
			delegateLogoutResult("SUCCESS");
		}
    }

    void didFailToLogoutEvent(string errorJson)
    { 
        Debug.Log("Logout FAIL:" + errorJson);

		string _flag = string.Empty;
		JSONNode _data = JSON.Parse(errorJson);
		if(_data != null)
		{
			if(_data["result_code"].AsInt != 1)
			{
				_flag = string.Format("BAND_ERROR_{0}", _data["result_code"].AsInt);
			}
			else 
			{
				_flag = "SUCCESS";
			}
		}
		else 
		{
			_flag = "FAIL";
		}
		if(delegateLogoutResult != null)
		{
			delegateLogoutResult(_flag);
		}
    }
	
    void didDisconnectEvent(string resultJson)
    {
       	Debug.Log("Disconnect SUCCESS:");
        if(delegateDisconnectResult != null)
		{
			delegateDisconnectResult("SUCCESS");
		}
    }

    void didFailToDisconnectEvent(string errorJson)
    { 
        Debug.Log("Disconnect FAIL:" + errorJson);

		string _flag = string.Empty;
		JSONNode _data = JSON.Parse(errorJson);
		if(_data != null)
		{
			if(_data["result_code"].AsInt != 1)
			{
				_flag = string.Format("BAND_ERROR_{0}", _data["result_code"].AsInt);
			}
			else 
			{
				_flag = "SUCCESS";
			}
		}
		else 
		{
			_flag = "FAIL";
		}
		if(delegateDisconnectResult != null)
		{
			delegateDisconnectResult(_flag);
		}
    }

    void didFailToCheckProfileEvent(string errorJson)
    { 
        Debug.Log("CheckProfile FAIL:" + errorJson);
    }

    void didGetMyProfileEvent(string resultJson)
    { 
        Debug.Log("GetMyProfile SUCCESS:" + resultJson);
		JSONNode _data = JSON.Parse(resultJson);
		JSONNode _resultData = _data["result_data"];
		if(_resultData != null)
		{ 
            LocalMember = new BandMemberInfo();
			LocalMember.UserKey = _resultData["user_key"].Value;
            LocalMember.ProfileURL = _resultData["profile_image_url"].Value;
            LocalMember.UserName = _resultData["name"].Value;
		}
		if(delegateGetMyProfile != null)
		{
			delegateGetMyProfile(LocalMember);
		}
    }

    void didFailToGetMyProfileEvent(string errorJson)
    { 
        Debug.Log("GetMyProfile FAIL:" + errorJson);
		
		if(delegateGetMyProfile != null)
		{
			delegateGetMyProfile(null);
		}
    }

	void didGetProfileEvent(string resultJson)
    { 
        Debug.Log ("GetProfile Success:" + resultJson);
		JSONNode _data = JSON.Parse(resultJson);
		JSONNode _resultData = _data["result_data"];

        BandProfile _profile = new BandProfile();
        if(_resultData != null)
		{ 
			_profile.UserKey = _resultData["user_key"].Value;
            _profile.ProfileURL = _resultData["profile_image_url"].Value;
            _profile.UserName = _resultData["name"].Value;
		}
		if(delegateGetProfileInfo != null)
		{
            delegateGetProfileInfo(_profile);
		}
    }

	void didFailToGetProfileEvent(string errorJson)
    { 
        Debug.Log("GetProfile FAIL:" + errorJson);
		
		if(delegateGetProfileInfo != null)
		{
            delegateGetProfileInfo(null);
		}
    }

    void didListBandsEvent(string resultJson)
    {
        Debug.Log("ListBands SUCCESS:" + resultJson);
    }

    void didFailToListBandsEvent(string errorJson)
    {
        Debug.Log("ListBands FAIL:" + errorJson);
    }

    void didListBandMembersEvent(string resultJson)
    {
        Debug.Log("ListBandMembers SUCCESS:" + resultJson);
		JSONNode _data = JSON.Parse(resultJson);
		JSONArray _resultData = _data["result_data"]["members_of_bands"].AsArray;
		if(_resultData.Count > 0)
		{
			foreach(JSONNode _memberInfo in _resultData)
			{
				JSONArray _members = _memberInfo["members"].AsArray;
				if(_members != null && _members.Count > 0)
				{
					BandMemberInfo _info = null;
					foreach(JSONNode _member in _members)
					{
						_info = new BandMemberInfo();

						_info.UserKey = _member["user_key"].Value;
						_info.ProfileURL = _member["profile_image_url"].Value;
			            _info.UserName = _member["name"].Value;
						_info.isUseApp = _member["is_app_member"].AsBool;
						_info.isRecieve = _member["message_allowed"].AsBool;

						if(_info.isUseApp)
						{
							AppMemberList.Add(_info);
						}
						else 
						{
							NonAppMemberList.Add(_info);
						}
					}
				}
				else 
				{
					Debug.Log("No more friend.");
				}
			}
		}
		else 
		{
			isMemeberLoad = false;
		}
		isMemeberResult = true;
    }

    void didFailToListBandMembersEvent(string errorJson)
    {
        Debug.Log("ListBandMembers FAIL:" + errorJson);
		
		isMemeberLoad = false;
		isMemeberResult = true;
    }

    void didSendMessageEnvent(string resultJson)
    {
        Debug.Log("SendMessage SUCCESS:" + resultJson);
		if(delegateSendMessageResult != null)
		{
			delegateSendMessageResult("SUCCESS");
		}
    }

    void didFailToSendMessageEnvent(string errorJson)
    {
        Debug.Log("SendMessage FAIL:" + errorJson);
		string _flag = string.Empty;
		JSONNode _data = JSON.Parse(errorJson);
		if(_data != null)
		{
			if(_data["result_code"].AsInt != 1)
			{
				_flag = errorJson;
			}
			else 
			{
				_flag = "SUCCESS";
			}
		}
		else 
		{
			_flag = "FAIL";
		}
		if(delegateSendMessageResult != null)
		{
			delegateSendMessageResult(_flag);
            delegateSendMessageResult = null;
		}
    }

    void didSendInvitationEnvent(string resultJson)
    {
        Debug.Log("SendInvitation SUCCESS:" + resultJson);
		if(delegateSendMessageResult != null)
		{
			delegateSendMessageResult("SUCCESS");
		}
    }

    void didFailToSendInvitationEnvent(string errorJson)
    {
        Debug.Log("SendInvitation FAIL:" + errorJson);
		string _flag = string.Empty;
		JSONNode _data = JSON.Parse(errorJson);
		if(_data != null)
		{
			if(_data["result_code"].AsInt != 1)
			{
				_flag = errorJson;
			}
			else 
			{
				_flag = "SUCCESS";
			}
		}
		else 
		{
			_flag = "FAIL";
		}
		if(delegateSendMessageResult != null)
		{
			delegateSendMessageResult(_flag);
            delegateSendMessageResult = null;
		}
    }

    void didWritePostEvent(string resultJson)
    {
        Debug.Log("WritePost SUCCESS:" + resultJson);
    }

    void didFailToWritePostEvent(string errorJson)
    {
        Debug.Log("WritePost FAIL:" + errorJson);
    }

    void didGetQuotaEvent(string resultJson)
    {
        Debug.Log("GetQuota SUCCESS:" + resultJson);
    }

    void didFailToGetQuotaEvent(string errorJson)
    {
        Debug.Log("GetQuota FAIL:" + errorJson);
    }

    void didCheckIsFanBandMemberEvent(string resultJson)
    {
        Debug.Log("CheckIsFanBandMember SUCCESS:" + resultJson);
    }

    void didFailToCheckIsFanBandMemberEvent(string errorJson)
    {
        Debug.Log("CheckIsFanBandMember ERROR:" + errorJson);
    }

    void didJoinFanBandEvent(string resultJson)
    {
        Debug.Log("JoinFanBand SUCCESS:" + resultJson);
    }

    void didFailToJoinFanBandEvent(string errorJson)
    {
        Debug.Log("JoinFanBand FAIL:" + errorJson);
    }
}
