/*
 * Runs the login flow. It stores the push-notification setting and token, and registers the device
 * token with a push server. It then moves through a chain of coroutines: choose an identity, send
 * a connect request that carries a friend-list diff, wait for server flags, check the device, load
 * server data and options, and open the home scene. A separate guest path opens a local SQLite
 * database, creates or reads each table and seeds empty ones before loading local data. The
 * coroutines coordinate through shared flags such as isLogin, isServerData and isGetData, which
 * are set elsewhere in the class. StartLogin waits on these flags, so SingleLogin and AccountLogin
 * set their state and call ResetData before they start it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using DeviceType = DeviceManager.DeviceType;

public partial class LoginManager : MonoBehaviour
{
    /// <summary>
    /// Stores the choice under "Notify" as 1 for on or -1 for off. When the native plugin exists,
    /// it gets the same flag along with gcmSenderIDs. The final PlayerPrefs.Save flushes the value
    /// in both branches.
    /// </summary>
    public void SetNotification(bool _isActive)
    {
	if (_isActive) {
	    PlayerPrefs.SetInt("Notify", 1);
	    Debug.Log("Register Notification");
	    if (nativePlugins != null) {
		nativePlugins.SetNotification(_isActive, gcmSenderIDs);
	    }
	}
	else {
	    PlayerPrefs.SetInt("Notify", -1);
	    Debug.Log("Unregister Notification");
	    if (nativePlugins != null) {
		nativePlugins.SetNotification(_isActive, gcmSenderIDs);
	    }
	}

	PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key and a stored -1 both read as false, and only a positive stored value counts as
    /// enabled.
    /// </summary>
    public bool GetNotificationState()
    {
	if (!PlayerPrefs.HasKey("Notify")) {
	    return false;
	}
	else {
	    return (PlayerPrefs.GetInt("Notify") > 0);
	}
    }

    /// <summary>
    /// Null or empty tokens are ignored, so a token that was stored earlier is kept.
    /// </summary>
    public void SetNotifyToken(string token)
    {
	if (!string.IsNullOrEmpty(token)) {
	    tokenNotify = token;
	}
    }

    /// <summary>
    /// Posts the phone id, token, OS type and receive flag to the push host. The port is 8001 when
    /// isIndoVersion is set and 7001 otherwise. Only a completed request with an empty error sets
    /// "RegistNotify" to 1; errors are only logged.
    /// </summary>
    public IEnumerator RegisterDevice(string deviceToken)
    {
	if (string.IsNullOrEmpty(deviceToken))
	    yield break;

	WWWForm form = new WWWForm();
	form.AddField("phone", m_strMyId);
	form.AddField("token", deviceToken);
	form.AddField("os_type", "2"); //2: Android, 4: iOS
	form.AddField("recv_on", "1"); // 1 : ON, 2 : OFF
	string _url = string.Empty;
	if (isIndoVersion) {
	    _url = "http://" + g_strPushHost + ":8001/Register"; // Indo Production
	}
	else {
	    _url = "http://" + g_strPushHost + ":7001/Register";
	}
	WWW _www = new WWW(_url, form);

	// Elapsed time comes from realtimeSinceStartup, so the timeout ignores timeScale. For example,
	// a request started at 10.0 reaches 5.0 seconds at 15.0, is disposed, and the coroutine ends
	// without recording anything.
	float _timeOut = 0.0f;
	float _realTime = Time.realtimeSinceStartup;
	while (!_www.isDone) {
	    _timeOut = Time.realtimeSinceStartup - _realTime;
	    Debug.Log("Notification Resister Time Count : " + _timeOut);
	    if (_timeOut >= 5.0f) {
		_www.Dispose();
		yield break;
	    }

	    yield return null;
	}

	// This point is reached only after the request finished in time; an empty error string is
	// treated as success.
	if (_www.isDone) { 
	    if (string.IsNullOrEmpty(_www.error))
	    {
		MyDebug("Result : " + _www.text);
		PlayerPrefs.SetInt("RegistNotify", 1);
		PlayerPrefs.Save();
	    }
	    else 
	    {
		MyDebug(_www.error);
	    }
	    _www.Dispose();
	}
		
	yield return null;
    }

    /// <summary>
    /// Every stage writes a localized status to m_uiLoginInfo when it exists, replacing "[SNS]"
    /// with the localized SNS name. Messages 0, 2, 1, 3 and 4 are shown in that order as the flow
    /// advances.
    /// </summary>
    public IEnumerator StartLogin()
    {
	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	if(m_uiLoginInfo != null)
	{
	    if(FB.IsLoggedIn)
		m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[0]).Replace("[SNS]",Localization.instance.Get(Instance.GetSNS));
	    else
		m_uiLoginInfo.text = Localization.instance.Get(m_strLocalLoginMsg);
	}

	// Waits until an entry point sets isLogin. SingleLogin and AccountLogin set it before they
	// start this coroutine, so for them the loop exits at once.
	while (!isLogin)
	    yield return null;

	// On a device, a non-test run clears m_strMyId before picking the identity. In non-single mode
	// the id comes from GetLocalUser. In single mode without an account, the device UID becomes
	// the id with the nickname "GamePlayer". In account mode, the id and nickname set by
	// AccountLogin are kept and only the profile URL is cleared. The editor branch does the same
	// steps but never clears the id first.
	if (!Application.isEditor) {
	    if (!isSingle) {
		if (!isTest)
		    m_strMyId = string.Empty;

		yield return StartCoroutine("GetLocalUser");
	    }
	    else {
		if (!isAccount) {
		    if (!isTest)
			m_strMyId = string.Empty;

		    m_strMyId = GetMyUID(); // Get Device ID.
		    m_strMyNickName = "GamePlayer";
		    m_strMyProfileURL = string.Empty;
		}
		else {
		    m_strMyProfileURL = string.Empty;
		}
	    }
	    Debug.LogError("MyID : " + m_strMyId);
	}
	else {
	    if (!isSingle) {
		yield return StartCoroutine("GetLocalUser");
	    }
	    else {
		if (!isAccount) {
		    m_strMyId = GetMyUID(); // Get Device ID.
		    m_strMyProfileURL = string.Empty;
		    m_strMyNickName = "GamePlayer";
		}
		else {
		    m_strMyProfileURL = string.Empty;
		}
	    }
	    Debug.LogError("MyID : " + m_strMyId);
	}

        yield return new WaitForSeconds(0.5f); // 0.5 second delay

	// Friend info is fetched only in non-single mode, so single and account players connect with
	// whatever appFriends already holds.
	if (!isSingle) {
	    if(m_uiLoginInfo != null)
		m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[2]).Replace("[SNS]", Localization.instance.Get(Instance.GetSNS));
	    yield return StartCoroutine("GetFriendsInfo");
            yield return new WaitForSeconds(0.5f); // 0.5 second delay
	}

	if(m_uiLoginInfo != null)
	    m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[1]).Replace("[SNS]", Localization.instance.Get(Instance.GetSNS));

        // Server DB Check & Send My Data to Server
	ConnectDataSend();

	// ConnectDataSend only sends the request. Completion is signalled through isServerData and
	// then isGetData, so the coroutine stays here until both are set by the response handling.
	while (!isServerData)
	    yield return null;

	while (!isGetData)
	    yield return null;

        // Root Check.
        bool checkRoot = false;
	bool errorRoot = false;

	// Codes of zero or below, or codes that match neither enabled check, set checkRoot and let
	// login continue. A positive code is tested against ROOT or ALL only while isRootDevice is
	// set, which shows ROOT_USER with QuitGame on both buttons. It is tested against HACKTOOL or
	// ALL only while isHackApp is set, which shows HACK_USER with the id and the tool name from
	// the native plugin. In both error cases checkRoot stays false, so the wait below keeps the
	// coroutine parked behind the dialog.
	CheckRootProtocol((short resultCode) => {
	    if (resultCode > 0) {
		if (isRootDevice) {
		    if ((resultCode == (short)CheckRootError.ROOT) || 
			(resultCode == (short)CheckRootError.ALL)) {
			ShowErrorMessage("ROOT_USER", QuitGame, QuitGame, null);
			return;
		    }
		}

		if (isHackApp) {
		    if ((resultCode == (short)CheckRootError.HACKTOOL) ||
			(resultCode == (short)CheckRootError.ALL)) {
			string[] value = new string[2];
			value[0] = m_strMyId;
			value[1] = nativePlugins.GetHackToolName();
			ShowErrorMessage("HACK_USER", QuitGame, QuitGame, value);
			return;
		    }
		}
	    }
		
	    checkRoot = true;
	    return;
	});
	
	while (!checkRoot && !errorRoot)
	    yield return null;

	if (errorRoot)
	    yield break;

	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	if(m_uiLoginInfo != null)
	    m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[3]).Replace("[SNS]", Localization.instance.Get(Instance.GetSNS));
	// isGetData was already true from the earlier wait, so this loop passes at once unless
	// LoadServerData clears the flag.
	yield return StartCoroutine("LoadServerData");
	while (!isGetData)
	    yield return null;

	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	if(m_uiLoginInfo != null)
	    m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[4]).Replace("[SNS]", Localization.instance.Get(Instance.GetSNS));

	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	bool isGetOption = false;
	// The callback's bool is ignored, so option loading that fails still lets login continue.
	GetOptionSetting((bool _flag) => {
	    isGetOption = true;
	    return;
	});

	while (!isGetOption)
	    yield return null;

	// InitInApp runs only outside the editor.
	if (!Application.isEditor) {
	    yield return StartCoroutine("InitInApp");
	}

	// With no error, it runs garbage collection and unloads unused assets before loading
	// "Scene_home". With an error, it shows ERROR in red color markup and stays on this scene.
	if (!_bError) {
	    GC.Collect();
	    Resources.UnloadUnusedAssets();
	    Application.LoadLevel("Scene_home");
	}
	else {
	    Debug.Log("isError : " + _bError);
	    if(m_uiLoginInfo != null)
		m_uiLoginInfo.text = "[ff0000]ERROR[-]";
	}
    }

    /// <summary>
    /// Builds the connect request from the OS code, the version (30000 in test mode) and the player
    /// id. It adds a diff between the stored friend list and FacebookManager.Instance.appFriends.
    /// The diff picks one of five protocol codes and sets the header size to match.
    /// </summary>
    public void ConnectDataSend()
    {
	_CONNECT_MULTIV_REQ req = new _CONNECT_MULTIV_REQ();

	req._header = new _PROTOCOL_HEADER();

	// Connect Intro Data.
	req.m_sOS = GetOSCode();
	Debug.Log("OS : " + req.m_sOS);

	if (!isTest) {
	    req.m_sVersion = m_sVersion;
	}
	else {
	    req.m_sVersion = 30000;
	}


	req.m_sCurLogNum = 0;
	req.m_sCurEventNum = 0;


	req.m_strMyID = m_strMyId;

	req.m_strFriendList = string.Empty;
	int addedCount = 0, removedCount = 0;
	string strAddFriendsID = string.Empty, strRemoveFriendsID = string.Empty;

	int friendsCount = 0;

	// A null result means there is no stored list, and the last branch below then counts every app
	// friend as added.
	List<string> newFriendIDList = LoadFriendList();
	friendsCount = FacebookManager.Instance.appFriends.Count;

	// With no app friends the request is a plain CONNECT_MULTIV with no friend content. Both
	// counts stay 0, so the later chain lands on the same protocol.
	if (FacebookManager.Instance.appFriends.Count < 1) {
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV;
	    req.m_sFriendContentSize = 0;
	    MyDebug("Protocol : " + req._header.protocol + ", No Friend");
	}
	else if (newFriendIDList != null) {
	    // Added Friends.
	    if (newFriendIDList.Count < 295) {
		// Added friends are collected only while the stored list has fewer than 295 entries.
		// Collection stops once stored plus added reaches 295; for example, with 290 stored it
		// stops after 5 additions.
		FacebookManager.Friend friend;
		foreach (FacebookManager.Friend f in FacebookManager.Instance.appFriends) {
		    friend = f;
		    // The player's own entry and entries with empty ids are skipped.
		    if (friend.uID.Contains(m_strMyId) || string.IsNullOrEmpty(friend.uID)) {
			continue;
		    }

		    // Stored ids are trimmed of '\0' characters and matched by substring containment, not
		    // equality.
		    if (newFriendIDList.Find( delegate(string a) { return (a.Trim('\0').Contains(friend.uID));})== null) {
			addedCount++;
			strAddFriendsID += friend.uID + ";";
			if (newFriendIDList.Count + addedCount >= 295) {
			    break;
			}

			if (addedCount >= 295) {
			    break;
			}
		    }
		}
	    }

	    // Removed Friends.
	    string friendID;
	    // A stored id, other than the player's own, counts as removed when no app friend's uID is
	    // a substring of it. This loop runs whatever the 295 limit did.
	    for (int f = 0; f < newFriendIDList.Count; f++) {
		friendID = newFriendIDList[f];
		if (friendID.Contains(m_strMyId)) {
		    continue;
		}

		if (FacebookManager.Instance.appFriends.Find( delegate(FacebookManager.Friend a) { return (friendID.Contains(a.uID));})== null) {
		    removedCount++;
		    strRemoveFriendsID += friendID + ";";
		}
	    }
	}
	else {
	    // With no stored list, every app friend except the player and those with empty ids is
	    // added, up to 295.
	    newFriendIDList = new List<string>();
	    FacebookManager.Friend tFriend;
	    for (int f = 0; f < FacebookManager.Instance.appFriends.Count; f++) {
		tFriend = FacebookManager.Instance.appFriends[f];

		if (tFriend.userid.Contains(m_strMyId) || string.IsNullOrEmpty(tFriend.uID)) {
		    continue;
		}

		addedCount++;
		strAddFriendsID += tFriend.uID + ";";

		if (addedCount >= 295) {
		    break;
		}
	    }
	}

	// Each list was built with a trailing ';', which is cut before its length is taken; for
	// example, "a;b;" becomes "a;b" with size 3. When there are both additions and removals,
	// additions go in the first list and removals in the second.
	if (addedCount > 0 && removedCount > 0) {
	    strAddFriendsID = strAddFriendsID.Remove(strAddFriendsID.Length-1, 1);
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV_ADD_REMOVE;
	    req.m_sFriendContentSize = (ushort)(strAddFriendsID.Length);
	    req.m_strFriendList = strAddFriendsID;
		
	    strRemoveFriendsID = strRemoveFriendsID.Remove(strRemoveFriendsID.Length-1, 1);
	    req.m_sFriendContentSize2 = (ushort)strRemoveFriendsID.Length;
	    req.m_strFriendList2 = strRemoveFriendsID;
	    MyDebug("Protocol : " + req._header.protocol + ", Added Count : " + req.m_sFriendContentSize + ", Added Friends : " + req.m_strFriendList +
		    ", Removed Count : " + req.m_sFriendContentSize2 + ", Removed Friends : " + req.m_strFriendList2);
	}
	else if (addedCount > 0 && newFriendIDList.Count < 295) {
	    // The add-only case also requires the stored list to be below 295. A null stored list was
	    // replaced by an empty one, so its count of 0 passes.
	    strAddFriendsID = strAddFriendsID.Remove(strAddFriendsID.Length-1, 1);
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV_ADD;
	    req.m_sFriendContentSize = (ushort)(strAddFriendsID.Length);
	    req.m_strFriendList = strAddFriendsID;
	    MyDebug("Protocol : " + req._header.protocol + ", Added Count : " + req.m_sFriendContentSize + ", Added Friends : " + req.m_strFriendList);
	}
	else if (removedCount > 0) {
	    // The remove-only case reuses the first list fields, not the second ones.
	    strRemoveFriendsID = strRemoveFriendsID.Remove(strRemoveFriendsID.Length-1, 1);
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV_REMOVE;
	    req.m_sFriendContentSize = (ushort)strRemoveFriendsID.Length;
	    req.m_strFriendList = strRemoveFriendsID;
	    Log.log(String.Format("Remove Friends List : {0}, Data Size : {1}", req.m_strFriendList, req.m_sFriendContentSize), "L");
	    MyDebug("Protocol : " + req._header.protocol + ", Removed Count : " + req.m_sFriendContentSize + ", Removed Friends : " + req.m_strFriendList);
	}
	else if (friendsCount == 0) {
	    // Reached when there is no diff and appFriends was empty.
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV;
	    req.m_sFriendContentSize = 0;
	}
	else {
	    // Friends exist but nothing changed, so no friend content is sent.
	    req._header.protocol = (short)Protocol.CONNECT_MULTIV_NO_UPDATE;
	    req.m_sFriendContentSize = 0;
	    MyDebug("Protocol : " + req._header.protocol + ", No Added & No Removed");
	}

	// Size is 8 plus USER_ID_SIZE plus a 2-byte length and the characters of each list. For
	// example, lists of 3 and 5 characters give USER_ID_SIZE + 20.
	if (req._header.protocol == (short)Protocol.CONNECT_MULTIV_ADD_REMOVE) {
	    req._header.size = (uint)(8 + USER_ID_SIZE + 2 + req.m_strFriendList.Length + 2 + req.m_strFriendList2.Length);
	}
	else {
	    req._header.size = (uint)(8 + USER_ID_SIZE + 2 + req.m_strFriendList.Length);
	}

	SendConnectReq(req);
    }

    /// <summary>
    /// Marks single mode. On a first run, when there is no "MyUID" key, the LOGIN_SINGLE_MODE
    /// dialog must be confirmed before SingleLogin runs; otherwise SingleLogin runs directly.
    /// </summary>
    public void GuestLogin()
    {
	googleAnalytics.LogEvent("Login", "Login", "Single", 3);
	isSingle = true;
	if (!PlayerPrefs.HasKey("MyUID")) {
	    ShowErrorMessage("LOGIN_SINGLE_MODE", SingleLogin, null, null);
	}
	else {
	    SingleLogin();
	}
    }

    /// <summary>
    /// Sets isLogin so that StartLogin's wait passes, hides the login button and clears
    /// "isTryLoginFB". It records "MyAgree" as "Complete" and calls ResetData before starting
    /// StartLogin.
    /// </summary>
    public void SingleLogin() {
	googleAnalytics.LogEvent("Login", "Login", "Facebook", 1);
	isLogin = true;

	if (!isLogin) {
	    if (PlayerPrefs.HasKey("AgreeFirst") && PlayerPrefs.HasKey("AgreeSecond")) {
		PlayerPrefs.DeleteKey("AgreeFirst");
		PlayerPrefs.DeleteKey("AgreeSecond");
		PlayerPrefs.Save();
	    }
	}

	HideLoginButton();
	if (PlayerPrefs.HasKey("isTryLoginFB")) {
	    PlayerPrefs.DeleteKey("isTryLoginFB");
	    PlayerPrefs.Save();
	}

	PlayerPrefs.SetString("MyAgree", "Complete");
	PlayerPrefs.Save();

	ResetData();
	StartCoroutine("StartLogin");
    }

    /// <summary>
    /// Sets isSingle and isAccount so that StartLogin keeps the id and nickname given here. It also
    /// saves the nickname under "ac " plus the id; for example, id "42" uses the key "ac 42".
    /// </summary>
    public void AccountLogin(string id, string nickName) {
	googleAnalytics.LogEvent("Login", "Login", "Account", 2);
	isLogin = true;
	isSingle = true;
	isAccount = true;
	m_strMyId = id;
	m_strMyNickName = nickName;

	if (!isLogin) {
	    if (PlayerPrefs.HasKey("AgreeFirst") && PlayerPrefs.HasKey("AgreeSecond")) {
		PlayerPrefs.DeleteKey("AgreeFirst");
		PlayerPrefs.DeleteKey("AgreeSecond");
		PlayerPrefs.Save();
	    }
	}

	HideLoginButton();
	if (PlayerPrefs.HasKey("isTryLoginFB")) {
		PlayerPrefs.DeleteKey("isTryLoginFB");
		PlayerPrefs.Save();
	}

	PlayerPrefs.SetString("MyAgree", "Complete");
	PlayerPrefs.Save();

	PlayerPrefs.SetString(string.Format("ac {0}", id), nickName);
	PlayerPrefs.Save();

	ResetData();
	StartCoroutine("StartLogin");
    }

    /// <summary>
    /// A guest is detected only by LocalDB.db in persistentDataPath, the same file that DeleteGuest
    /// removes and StartGuestLogin opens.
    /// </summary>
    public bool CheckGuest()
    {
	string _filePath = String.Format("{0}/LocalDB.db", Application.persistentDataPath);
	return File.Exists(_filePath);
    }

    public void DeleteGuest()
    {
	string _filePath = String.Format("{0}/LocalDB.db", Application.persistentDataPath);
	if (File.Exists(_filePath)) {
	    File.Delete(_filePath);
	}
    }

    /// <summary>
    /// Sets the daily flag, opens the local SQLite file and prepares eight tables in turn. Each
    /// table is created, or read when the create gives no reader, and seeded with default data when
    /// it has no rows. The shmup table is also wiped on a new day.
    /// </summary>
    public IEnumerator StartGuestLogin()
    {
	if (!Application.isEditor) {
	    yield return StartCoroutine("InitInApp");
	}

        ResetData();

	// Daily Time Set.
	if (!PlayerPrefs.HasKey("Week")) {
	    isDaily = true;
	    PlayerPrefs.SetInt("Week", (int)System.DateTime.Today.DayOfWeek);
	    PlayerPrefs.Save();
	}
	else {
	    DateTime date = System.DateTime.Today;
	    int _todayWeek = (int)date.DayOfWeek;
	    if (PlayerPrefs.GetInt("Week") != _todayWeek ) {
		isDaily = true;
		PlayerPrefs.SetInt("Week", _todayWeek);
		PlayerPrefs.Save();
	    }
	    else {
		isDaily = false;
	    }
	}

	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	if(m_uiLoginInfo != null)
    		m_uiLoginInfo.text = Localization.instance.Get(m_strLocalLoginMsg);

	yield return new WaitForSeconds(0.5f); // 0.5 second delay

	// Test mode forces the second user field to "30000", the same value that ConnectDataSend sends
	// as the version in test mode.
	if (isTest) {
	    userTableData[1] = "30000";
	}

	// Local DB Connect.
	string _filePath = String.Format("{0}/LocalDB.db", Application.persistentDataPath);
	// The connection string takes the form "URI=file:" followed by the full file path.
	DBManager = new SQLiteManager(string.Format("URI=file:{0}",_filePath));

	if (DBManager != null) {
	    Debug.Log("Open Local Database file : " + _filePath);

	    // User Table Create or Read table and check datas.
	    SqliteDataReader _InfoTable = null;
	    try {
		// When the create throws or returns null, the whole table is read instead, and the other
		// tables below follow the same pattern.
		_InfoTable = DBManager.CreateTable(DB_USER_INFO_TABLE, userTable, userTableType);
		Debug.Log("Create table : " + DB_USER_INFO_TABLE);
	    }
	    catch (Exception e) {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_InfoTable == null) {
		try {
		    _InfoTable = DBManager.ReadFullTable(DB_USER_INFO_TABLE);
		    Debug.Log("Read table : " + DB_USER_INFO_TABLE);
		}
		catch (Exception e) {
		    Debug.Log("Read failed : " + e.Message);
		}
	    }
	    // Check Values.
	    if (!_InfoTable.HasRows) 
	    {
		Debug.Log("User info is empty. -> insert default data.");
		_InfoTable.Close();
		_InfoTable = DBManager.InsertInto(DB_USER_INFO_TABLE, userTableData);
	    }

	    // Yielding a reader makes Unity resume on the next frame, and the reader is closed after
	    // that.
	    yield return _InfoTable;
	    if (_InfoTable != null)
		_InfoTable.Close();

	    // Local DB Table Create or Read.
	    SqliteDataReader _recordTable = null;
	    try
	    {
		_recordTable = DBManager.CreateTable(DB_RECORD_INFO_TABLE, recordTable, recordTableType);
		Debug.Log("Create table : " + DB_RECORD_INFO_TABLE);
	    }
	    catch(Exception e) {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_recordTable == null)
	    {
		try
		{
		    _recordTable = DBManager.ReadFullTable(DB_RECORD_INFO_TABLE);
		    Debug.Log("Read table : " + DB_RECORD_INFO_TABLE);
		}
		catch(Exception e) {
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_recordTable.HasRows) 
	    {
		Debug.Log("Record info is empty. -> insert default data.");
		_recordTable.Close();
		_recordTable = DBManager.InsertInto(DB_RECORD_INFO_TABLE, recordTableData);
	    }
	    else 
	    {
		// When the stored record table has fewer columns than recordTable defines, each missing
		// column is added with its type and default. For example, 10 existing columns and 12
		// defined add columns 10 and 11, and the previous reader is closed before each ALTER
		// TABLE.
		if (_recordTable.FieldCount < recordTable.Length) {
		    int _fieldCount = _recordTable.FieldCount;
		    for (int i = _fieldCount; i < recordTable.Length; i++) {
			if (_recordTable != null)
			    _recordTable.Close();
			_recordTable = DBManager.ExecuteQuery("ALTER TABLE " + DB_RECORD_INFO_TABLE + " ADD COLUMN " + recordTable[i] + " " + recordTableType[i] +
			    " DEFAULT " + recordTableData[i]);
		    }
		}
	    }

	    yield return _recordTable;
	    if (_recordTable != null)
		_recordTable.Close();

	    // Character Table Create or Read.
	    SqliteDataReader _charTable = null;
	    try
	    {
		_charTable = DBManager.CreateTable(DB_CHARACTER_INFO_TABLE, charTable, charTableType);
		Debug.Log("Create table : " + DB_CHARACTER_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_charTable == null)
	    {
		try
		{
		    _charTable = DBManager.ReadFullTable(DB_CHARACTER_INFO_TABLE);
		    Debug.Log("Read table : " + DB_CHARACTER_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_charTable.HasRows) 
	    {
		Debug.Log("Character info is empty. -> insert default data.");
		_charTable.Close();
		_charTable = DBManager.InsertInto(DB_CHARACTER_INFO_TABLE, charTableData);
	    }

	    yield return _charTable;
	    if (_charTable != null)
		_charTable.Close();

	    // Equip Table Create or Read.
	    SqliteDataReader _equipTable = null;
	    try
	    {
		_equipTable = DBManager.CreateTable(DB_EQUIP_INFO_TABLE, equipTable, equipTableType);
		Debug.Log("Create table : " + DB_EQUIP_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_equipTable == null)
	    {
		try
		{
		    _equipTable = DBManager.ReadFullTable(DB_EQUIP_INFO_TABLE);
		    Debug.Log("Read table : " + DB_EQUIP_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_equipTable.HasRows) 
	    {
		Debug.Log("Equip info is empty. -> insert default data.");
		_equipTable.Close();
		_equipTable = DBManager.InsertInto(DB_EQUIP_INFO_TABLE, equipTableData);
	    }

	    yield return _equipTable;
	    if (_equipTable != null)
		_equipTable.Close();

	    // Character Cargo Table Create or Read.
	    SqliteDataReader _cargoTable = null;
	    try
	    {
		_cargoTable = DBManager.CreateTable(DB_CARGO_INFO_TABLE, cargoTable, cargoTableType);
		Debug.Log("Create table : " + DB_CARGO_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_cargoTable == null)
	    {
		try
		{
		    _cargoTable = DBManager.ReadFullTable(DB_CARGO_INFO_TABLE);
		    Debug.Log("Read table : " + DB_CARGO_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_cargoTable.HasRows) 
	    {
		Debug.Log("Cargo info is empty. -> insert default data.");
		_cargoTable.Close();
		_cargoTable = DBManager.InsertInto(DB_CARGO_INFO_TABLE, cargoTableData);
	    }

	    yield return _cargoTable;
	    if (_cargoTable != null)
		_cargoTable.Close();

	    // Character Item Table Create or Read.
	    SqliteDataReader _itemTable = null;
	    try
	    {
		_itemTable = DBManager.CreateTable(DB_ITEM_INFO_TABLE, itemTable, itemTableType);
		Debug.Log("Create table : " + DB_ITEM_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_itemTable == null)
	    {
		try
		{
		    _itemTable = DBManager.ReadFullTable(DB_ITEM_INFO_TABLE);
		    Debug.Log("Read table : " + DB_ITEM_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_itemTable.HasRows) 
	    {
		Debug.Log("Item info is empty. -> insert default data.");
		_itemTable.Close();
		_itemTable = DBManager.InsertInto(DB_ITEM_INFO_TABLE, itemTableData);
	    }

	    yield return _itemTable;
	    if (_itemTable != null)
		_itemTable.Close();

	    // Character Map Finished Information.
	    SqliteDataReader _mapTable = null;
	    try
	    {
		_mapTable = DBManager.CreateTable(DB_MAP_INFO_TABLE, mapTable, mapTableType);
		Debug.Log("Create table : " + DB_MAP_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_mapTable == null)
	    {
		try
		{
		    _mapTable = DBManager.ReadFullTable(DB_MAP_INFO_TABLE);
		    Debug.Log("Read table : " + DB_MAP_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Check Values.
	    if (!_mapTable.HasRows) 
	    {
		Debug.Log("Map info is empty. -> insert default data.");
		_mapTable.Close();
		_mapTable = DBManager.InsertInto(DB_MAP_INFO_TABLE, mapTableData);
	    }

	    yield return _mapTable;
	    if (_mapTable != null)
		_mapTable.Close();

	    // Character MapShmup Finished Information.
	    SqliteDataReader _mapShmupTable = null;
	    try
	    {
		_mapShmupTable = DBManager.CreateTable(DB_SHMUP_INFO_TABLE, mapShmupTable, mapShmupTableType);
		Debug.Log("Create table : " + DB_SHMUP_INFO_TABLE);
	    }
	    catch (Exception e)
	    {
		Debug.Log("Create failed : " + e.Message);
	    }
	    if (_mapShmupTable == null)
	    {
		try
		{
		    _mapShmupTable = DBManager.ReadFullTable(DB_SHMUP_INFO_TABLE);
		    Debug.Log("Read table : " + DB_SHMUP_INFO_TABLE);
		}
		catch (Exception e)
		{
		    Debug.Log("Read failed : " + e.Message);
		}
	    }

	    // Only the shmup table is cleared on a new day, so the empty check below re-seeds it with
	    // defaults.
	    if (isDaily && _mapShmupTable.HasRows) {
		_mapShmupTable.Close();
		_mapShmupTable = DBManager.DeleteContents(DB_SHMUP_INFO_TABLE);
	    }

	    // Check Values.
	    if (!_mapShmupTable.HasRows) 
	    {
		Debug.Log("Map info is empty. -> insert default data.");
		_mapShmupTable.Close();
		_mapShmupTable = DBManager.InsertInto(DB_SHMUP_INFO_TABLE, mapShmupTableData);
	    }

	    yield return _mapShmupTable;
	    if (_mapShmupTable != null)
		_mapShmupTable.Close();

	    // Message 4 is shown here without the "[SNS]" replacement.
	    if(m_uiLoginInfo != null)
	        m_uiLoginInfo.text = Localization.instance.Get(m_strLoginMessage[4]);

	    yield return new WaitForSeconds(0.5f); // 0.5 second delay			
	    
	    // LoadLocalData runs after every table has been opened and seeded when empty.
	    LoadLocalData();
	}
    }
}
