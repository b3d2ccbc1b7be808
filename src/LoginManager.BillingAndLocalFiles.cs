/*
 * Buys store items through GoogleIAB and keeps some per-user data in local files. On a device,
 * PurchaseInAppItem starts a purchase and waits on the shared _isInapp flag. The billing events
 * then check the signature into _isPurchaseOK and consume the product. PurchaseSuccessIAB grants
 * the reward, reports it to the server and sets _isInapp, so the waiting purchase finishes. In the
 * editor or test mode the reward is granted at once with an empty receipt. The file helpers write
 * Base64 lines under persistentDataPath, named by the user id plus a suffix, and ResetData clears
 * the signed-in user's session state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.IO;

public partial class LoginManager : MonoBehaviour
{
	#region GoogleIAB 

	/// <summary>
	/// Runs one purchase. isPurchasing is set here and is cleared by the billing handlers below.
	/// </summary>
	public System.Collections.IEnumerator PurchaseInAppItem(eItemCode _item)
	{
		isPurchasing = true;

		// Editor or test mode: no store call is made, and the reward is granted locally from the
		// matching m_InAppList entry.
		if (Application.isEditor || isTest)
		{
			// A live build that is not logged in connects first and waits for isConnect; otherwise
			// ConnectCheck makes sure the socket is up, or reconnects it.
			if(!isTest && !isLogin)
			{
				if (!isConnect)
				{
					Connect();
				}
				while (!isConnect)
				{
					yield return null;
				}
			}
			else
			{
				yield return StartCoroutine("ConnectCheck");
			}
			_isInapp = true;
			// nPackageRuby starts at zero, and only the two random package cases below set it.
			nPackageRuby = 0;
			Debug.LogError("인앱구매1");
			foreach (InAppInfo _inapp in m_InAppList)
			{
				if (_inapp._ItemCode == _item)
				{
					switch (_inapp._ItemCode)
					{
						case eItemCode.Wing:
							break;
						case eItemCode.Gold:
							break;
						case eItemCode.InApp_Ruby_01:
							break;
						case eItemCode.InApp_Ruby_02:
						case eItemCode.InApp_Ruby_03:
						case eItemCode.InApp_Ruby_04:
						case eItemCode.InApp_Ruby_05:
						case eItemCode.InApp_Ruby_06:
							// The fixed ruby packs add their _ItemValue; without a CashManager
							// instance the static total is raised directly.
							if (CashManager.Instance != null)
							{
								CashManager.Instance.EarnDiamond(_inapp._ItemValue);
							}
							else
							{
								CashManager.GameDiamond += _inapp._ItemValue;
							}
							break;
						case eItemCode.Package_01:
							{
								// Random.Range with ints leaves out the upper bound, so package 01
								// gives 20 to 99 rubies and package 02 gives 100 to 199.
								nPackageRuby = UnityEngine.Random.Range(20, 100);
								if (CashManager.Instance != null)
								{
									CashManager.Instance.EarnDiamond(nPackageRuby);
								}
								else
								{
									CashManager.GameDiamond += nPackageRuby;
								}
							}
							break;
						case eItemCode.Package_02:
							{
								nPackageRuby = UnityEngine.Random.Range(100, 200);
								if (CashManager.Instance != null)
								{
									CashManager.Instance.EarnDiamond(nPackageRuby);
								}
								else
								{
									CashManager.GameDiamond += nPackageRuby;
								}
							}
							break;
						case eItemCode.Package_03:
							break;
						case eItemCode.Package_04:
							break;
						case eItemCode.Package_05:
							break;
						case eItemCode.Package_06:
							break;
						case eItemCode.Package_07:
							break;
						case eItemCode.InApp_Heart_01:
							Debug.LogError("Heart");
							// The heart purchase is handed to
							// DataManager.OnPurchaseHangarCashResult with success.
							DataManager.Instance.OnPurchaseHangarCashResult(true);
							break;
						case eItemCode.Ruby:
							break;
						default:
							break;
					}
					Debug.LogError("Inapp Result!!");
					// Codes of 2000 and above go through InAppResultBand when logged in. Every
					// other code, and those codes when not logged in, go through InAppResult; on
					// this path the receipt is empty.
					if ((int)_item >= 2000)
					{
						if(isLogin)
						{
							InAppResultBand(string.Empty, string.Empty, _inapp);
						}
						else
						{
							InAppResult(string.Empty, _inapp);
						}
					}
					else
					{
						InAppResult(string.Empty, _inapp);
					}

					break;
				}
			}
		}
		else
		{
			// Device path: _isPurchaseOK is cleared, so only this purchase's signature check can
			// set it.
			_isPurchaseOK = false;
			foreach (InAppInfo _inapp in m_InAppList)
			{
				if (_inapp._ItemCode == _item)
				{
					if (isIndoVersion)
					{
						if(m_objLoading != null)
							m_objLoading.SetActive(true);

						Log.log("Try In app purchase -> " + _inapp._Name, "L");
						
						// Indo builds buy the _FBINDOSKU id. If that id is empty, no purchase is
						// started.
						if (!string.IsNullOrEmpty(_inapp._FBINDOSKU))
						{
							GoogleIAB.purchaseProduct(_inapp._FBINDOSKU);
						}
						// Waits until _isInapp is set, which PurchaseSuccessIAB, a failed
						// purchaseSucceeded, purchaseFailedEvent and consumePurchaseFailedEvent
						// do. It is then reset, so the next purchase waits again.
						while (!_isInapp)
						{
							yield return null;
						}
						_isInapp = false;

						if (m_objLoading != null)
							m_objLoading.SetActive(false);

						break;
					}
					else
					{
						if (m_objLoading != null)
							m_objLoading.SetActive(true);
						
						Debug.LogError("Try In app purchase -> " + _inapp._Name);
						if(isIndoVersion)
						{
							if (!string.IsNullOrEmpty(_inapp._FBINDOSKU))
							{
								GoogleIAB.purchaseProduct(_inapp._FBINDOSKU);
							}
						}
						else
						{
							// Other builds use _FBSKU; the loading overlay stays up until the wait
							// below ends.
							if (!string.IsNullOrEmpty(_inapp._FBSKU))
							{
								GoogleIAB.purchaseProduct(_inapp._FBSKU);
							}
						}

						while (!_isInapp)
						{
							yield return null;
						}
						_isInapp = false;

						if (m_objLoading != null)
							m_objLoading.SetActive(false);
						break;
					}
				}
			}
		}

		yield return null;
	}

	private void billingSupportedEvent()
	{
		// isInitInApp marks that billing setup has answered, whatever the answer; isNotSupportIAB
		// keeps what that answer was.
		isInitInApp = true;
		isNotSupportIAB = false;
		Debug.Log("billingSupportedEvent");
	}
	private void billingNotSupportedEvent(string error)
	{
		isInitInApp = true;
		isNotSupportIAB = true;
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	#region 미소비 상품 체크
	
	private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// Keeps the queried SKU details for GetPriceWithItem. Purchases that are owned but not
		// consumed go to QueryCheck; isQueryInventory is set once the query has been fully
		// handled.
		mySkus = skus;
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		if (purchases.Count > 0)
			StartCoroutine("QueryCheck", purchases);
		else
			isQueryInventory = true;
	}

	public IEnumerator QueryCheck(List<GooglePurchase> purchases)
	{
		foreach (GooglePurchase _item in purchases)
		{
			// Entries without a purchase token are skipped.
			if(!string.IsNullOrEmpty(_item.purchaseToken))
			{
				// Marked as verified, so PurchaseSuccessIAB, reached through the consume event,
				// grants its reward. The loop waits for that before consuming the next item.
				_isPurchaseOK = true;
				GoogleIAB.consumeProduct(_item.productId);
				while (!_isInapp)
				{
					yield return null;
				}
				_isInapp = false;
			}
		}
		yield return null;
		isQueryInventory = true;
	}

	private void queryInventoryFailedEvent(string error)
	{
		isQueryInventory = true;
		Debug.LogError("queryInventoryFailedEvent: " + error);
	}
	#endregion

	private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
		// First event after a purchase: it checks the signature with the key of this build's
		// version, and the result lands in _isPurchaseOK, which purchaseSucceeded polls.
		isPurchasing = false;
		if (isIndoVersion)
		{
			verifyPurchase(m_strFBIndoIABkey, purchaseData, signature);
		}
		else
		{
			verifyPurchase(m_strFBIABkey, purchaseData, signature);
		}
		Log.log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature, "L");
    }

	public  void verifyPurchase(string base64PublicKey, string signedData, string signature)
	{
		_isPurchaseOK = nativePlugins.verifyPurchase(base64PublicKey, signedData, signature);
		Debug.Log ("Verify result : " + _isPurchaseOK);
	}

	private void purchaseSucceededEvent(GooglePurchase purchase)
	{
		StartCoroutine("purchaseSucceeded", purchase);
	}

	private IEnumerator purchaseSucceeded(GooglePurchase purchase)
	{
		// Polls _isPurchaseOK for up to 3 seconds of real time, so a zero time scale does not
		// stretch the wait.
		float wait = 0f;
		float oldTime = Time.realtimeSinceStartup;

		while (wait < 3f)
		{
			if (_isPurchaseOK)
				break;

			wait = Time.realtimeSinceStartup - oldTime;
			yield return null;
		}
		isPurchasing = false;

		if (_isPurchaseOK)
		{
			if (m_objLoading != null)
				m_objLoading.SetActive(true);

			// Consuming raises consumePurchaseSucceededEvent, which runs PurchaseSuccessIAB. The
			// loading overlay shown here is hidden by PurchaseInAppItem once _isInapp is set.
			GoogleIAB.consumeProduct(purchase.productId);
			Log.log("purchaseSucceededEvent: " + purchase, "L");
		}
		else
		{
			// A failed check releases PurchaseInAppItem's wait and shows the failure popup. The
			// product is not consumed, so a later inventory query hands it to QueryCheck.
			_isInapp = true;
			ShowErrorMessage("INAPP_FAILED", new MyPopupDialog.delegateDialogResult(InAppFinish), new MyPopupDialog.delegateDialogResult(InAppFinish));
			yield break;
		}
		yield return null;
	}

	private void purchaseFailedEvent(string error, int response)
	{
		// Both popup buttons call InAppFinish, which clears CashPopup.isPurchasing.
		_isInapp = true;
		isPurchasing = false;
		ShowErrorMessage("INAPP_FAILED", new MyPopupDialog.delegateDialogResult(InAppFinish), new MyPopupDialog.delegateDialogResult(InAppFinish));
		Log.log("purchaseFailedEvent: " + error, "L");
	}

	/// <summary>
	/// Makes the server connection usable before a purchase is reported. When not logged in, it
	/// connects and waits. When logged in, it connects if there is no socket; otherwise it asks the
	/// socket, and if the socket is down it waits for ReconnectREQ's completion callback.
	/// </summary>
	public IEnumerator ConnectCheck()
	{
		if (!isLogin)
		{
			Connect();
			while (!isConnect)
			{
				yield return null;
			}
		}
		else
		{
			if (ClientSocket == null)
			{
				Connect();
				while (!isConnect)
				{
					yield return null;
				}
			}

			else
			{
				bool isCheck = false;
				bool isConnected = false;
				ClientSocket.CheckSocket((bool result) =>
				{
					isConnected = result;
					isCheck = true;
				});
				while (!isCheck)
				{
					yield return null;
				}
				if (!isConnected)
				{
					bool isReconnected = false;
					ReconnectREQ(null, () =>
					{
						isReconnected = true;
					});
					while (!isReconnected)
					{
						yield return null;
					}
				} 
			}
		}
		yield return null;
	}

	public IEnumerator PurchaseSuccessIAB(GooglePurchase purchase)
	{
		yield return StartCoroutine("ConnectCheck");
		// Setting _isInapp lets the waiting PurchaseInAppItem or QueryCheck go on. The grant below
		// runs in this same frame, before either of them resumes.
		_isInapp = true;
		isPurchasing = false;
		if (!_isPurchaseOK)
		{
			ShowErrorMessage("INAPP_FAILED", new MyPopupDialog.delegateDialogResult(InAppFinish), new MyPopupDialog.delegateDialogResult(InAppFinish));
			yield break;
		}

		string convertReceipt = string.Empty;
		// The receipt sent to the server comes from the order id, and an empty id gives "test
		// serial". With a dot, the part before it must be one of the two accepted prefixes, with
		// only "gpa" compared case-insensitively. The part after the first dot becomes the
		// receipt: "GPA.1234-5678" gives "1234-5678", while "GPA.12.34" gives only "12".
		if (string.IsNullOrEmpty(purchase.orderId))
		{
			convertReceipt = "test serial";
		}
		else
		{
			string[] orderId = purchase.orderId.Split('.');
            if (orderId.Length > 1)
            {
                if (orderId[0] == "12999763169054705758" || orderId[0].ToLower() == "gpa")
				{
					convertReceipt = orderId[1];
				}
				else
				{
					// Any other prefix leads to VerifyError, which ends the game.
					ShowErrorMessage("INAPP_VERIFY_ERROR", new MyPopupDialog.delegateDialogResult(VerifyError), new MyPopupDialog.delegateDialogResult(VerifyError), "APP ID");
					yield break;
				}
			}
			else
			{
				// An id without a dot shows the error popup but still goes on with "test serial".
				ShowErrorMessage("INAPP_VERIFY_ERROR", new MyPopupDialog.delegateDialogResult(nothing), new MyPopupDialog.delegateDialogResult(nothing), "test serial");
                convertReceipt = "test serial";
            }
		}
		nPackageRuby = 0;

		// Matches the purchased product id against each entry's SKU for this build's version and
		// grants the reward as on the editor path. The first match is reported and ends the loop.
		foreach (InAppInfo _inapp in m_InAppList)
		{
			MyDebug(purchase.ToString());
			  
			string _itemID = string.Empty;

			if (isIndoVersion)
			{
				_itemID = _inapp._FBINDOSKU;
			}
			else
			{
				_itemID = _inapp._FBSKU;
			}

			if (!string.IsNullOrEmpty(_itemID))
			{
				if (purchase.productId.Equals(_itemID))
				{
					switch (_inapp._ItemCode)
					{
						case eItemCode.Wing:
							break;
						case eItemCode.Gold:
							break;
						case eItemCode.InApp_Ruby_01:
							break;
						case eItemCode.InApp_Ruby_02:
						case eItemCode.InApp_Ruby_03:
						case eItemCode.InApp_Ruby_04:
						case eItemCode.InApp_Ruby_05:
						case eItemCode.InApp_Ruby_06:
							if (CashManager.Instance != null)
							{
								CashManager.Instance.EarnDiamond(_inapp._ItemValue);
							}
							else
							{
								CashManager.GameDiamond += _inapp._ItemValue;
							}
							break;
						case eItemCode.Package_01:
							nPackageRuby = UnityEngine.Random.Range(20, 100);
							if (CashManager.Instance != null)
							{
								CashManager.Instance.EarnDiamond(nPackageRuby);
							}
							else
							{
								CashManager.GameDiamond += nPackageRuby;
							}
							break;
						case eItemCode.Package_02:
							{
								nPackageRuby = UnityEngine.Random.Range(100, 200);
								if (CashManager.Instance != null)
								{
									CashManager.Instance.EarnDiamond(nPackageRuby);
								}
								else
								{
									CashManager.GameDiamond += nPackageRuby;
								}
							}
							break;
						case eItemCode.Package_03:
							break;
						case eItemCode.Package_04:
							break;
						case eItemCode.Package_05:
							break;
						case eItemCode.Package_06:
							break;
						case eItemCode.Package_07:
							break;
						case eItemCode.InApp_Heart_01:
							DataManager.Instance.OnPurchaseHangarCashResult(true);
							break;
						case eItemCode.Ruby:
							break;
						default:
							break;
					}

					if ((int)_inapp._ItemCode >= 2000)
					{
						if (isLogin)
						{
							InAppResultBand(convertReceipt, string.Empty, _inapp);
						}
						else
						{
							InAppResult(convertReceipt, _inapp);
						}
					}
					else
					{
						InAppResult(convertReceipt, _inapp);
					}

					break;
				}
			}
			else
			{
				// Each entry met before the match that has no SKU for this version shows its own
				// error popup.
				ShowErrorMessage("INAPP_VERIFY_ERROR", new MyPopupDialog.delegateDialogResult(nothing), new MyPopupDialog.delegateDialogResult(nothing), "test serial -string.IsNullOrEmpty (_itemI");
			}
		}

		Log.log("consumePurchaseSucceededEvent: " + purchase, "L");
		yield return null;
		// Cleared a frame later, so the next purchase or inventory item needs its own
		// verification.
		_isPurchaseOK = false;
	}

	private void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		StartCoroutine("PurchaseSuccessIAB", purchase);
	}

	private void consumePurchaseFailedEvent(string error)
	{
		_isInapp = true;
		isPurchasing = false;
		// The raw store error is shown in a fixed-size popup with no callbacks.
		ShowErrorMessage(new Vector3(450f, 350f, 1f), "Error", error, null, null);
		Log.log("consumePurchaseFailedEvent: " + error, "L");
	}
	
	/// <summary>
	/// Returns the store price from the queried SKU details when a matching SKU is there. Otherwise
	/// it returns the localised fallback: _Price_1 on Android, _Price_2 elsewhere. A null item
	/// gives an empty string.
	/// </summary>
	public string GetPriceWithItem(InAppInfo item)
	{
		if(item != null && mySkus != null)
		{
			string sku = string.Empty;
			if (isIndoVersion)
			{
				sku = item._FBINDOSKU;
			}
			else
			{
				sku = item._FBSKU;
			}
			GoogleSkuInfo info = mySkus.Find((GoogleSkuInfo a) => a.productId.Equals(sku));
			if (info != null)
			{
				Debug.LogError("info.price:" + info.price);
				return info.price;
			}
		}
		if (item != null)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return Localization.instance.Get(item._Price_1);
			}
			return Localization.instance.Get(item._Price_2);
		}
		return string.Empty;
	}

	#endregion

	void InAppFinish()
	{
		CashPopup.isPurchasing = false;
	}

	void VerifyError()
	{
		// Runs when the order id prefix is not accepted: it closes, removes a guest account when
		// not logged in, and quits.
		Close();
		if(!isLogin)
			DeleteGuest();
		QuitGame();
	}

	#region 저장되지 않는 정보 로컬파일로 세팅

	public void SaveFriendList(_FRIEND_INFO[] friends)
	{
		// The writer replaces any earlier file. Each line is the Base64 of the UTF-8 text, so
		// "abc" is stored as "YWJj"; null friends leave an empty file.
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "F.selrarex";
		StreamWriter sw = new StreamWriter(filePath);
		if (friends != null)
		{
			foreach (_FRIEND_INFO info in friends)
			{
				// The player's own id is left out here, and again on load.
				if (!info.m_strFriendID.Contains(m_strMyId))
				{
					byte[] bytes = Encoding.UTF8.GetBytes(info.m_strFriendID);
					string stringdata = System.Convert.ToBase64String(bytes);
					sw.WriteLine(stringdata);
				}
			}
		}
		sw.Flush();
		sw.Close();
		sw.Dispose();

	}

	public List<string> LoadFriendList()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "F.selrarex";
		// A missing file gives null rather than an empty list.
		if (!File.Exists(filePath))
		{
			Debug.Log(filePath + " : File is not found.");
			return null;
		}
		List<string> data = new List<string>();

		StreamReader sr = new StreamReader(filePath);
		try
		{

		string readline = "";

		Debug.Log("-------------- Load Friend --------------");
		string friendID = string.Empty;
		while (!sr.EndOfStream)
		{
			readline = sr.ReadLine();
			Debug.Log("Data : " + readline);
			byte[] bytes = System.Convert.FromBase64String(readline);
			// Decoding is undone line by line, and NUL characters are trimmed from both ends.
			friendID = Encoding.UTF8.GetString(bytes).Trim('\0');
			if (!friendID.Contains(m_strMyId))
			{
				data.Add(friendID);
			}
		}
		Debug.Log("--------------------------------------------");
		}
		finally
		{
		sr.Close();
		sr.Dispose();
		}
		return data;
	}

	public void DeleteFriendList()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "F.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
	}

	public void DeleteInviteList()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "I.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
	}

	/// <summary>
	/// Removes the user's files with the six suffixes listed, skipping any that are missing; the
	/// profile and rank files are not among them.
	/// </summary>
	public void DeleteAllFile()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "F.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "I.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "DM.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "WM.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "E.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "SM.selrarex";
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
	}

	public void SaveInviteList()
	{
		// Nothing is written when m_InviteList is null, so an older file stays as it was.
		if (m_InviteList != null)
		{
			string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "I.selrarex";
			StreamWriter sw = new StreamWriter(filePath);
			// Line one holds the invite count and line two the event flag as "1" or "-1". One line
			// per invited friend follows.
			string nInvite = InviteManager.m_nInviteCount.ToString();
			string isEvent = InviteManager.isInviteEvent ? "1" : "-1";

			byte[] bytes = Encoding.UTF8.GetBytes(nInvite);
			string stringdata = System.Convert.ToBase64String(bytes);
			sw.WriteLine(stringdata);
			bytes = Encoding.UTF8.GetBytes(isEvent);
			stringdata = System.Convert.ToBase64String(bytes);
			sw.WriteLine(stringdata);
			foreach (string _friend in m_InviteList)
			{
				bytes = Encoding.UTF8.GetBytes(_friend);
				stringdata = System.Convert.ToBase64String(bytes);
				sw.WriteLine(stringdata);
			}
			sw.Flush();
			sw.Close();
			sw.Dispose();
		}
	}

	public List<string> LoadInviteList()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "I.selrarex";
		if (!File.Exists(filePath))
		{
			Debug.Log(filePath + " : File is not found.");
			return null;
		}
		List<string> data = new List<string>();

		StreamReader sr = new StreamReader(filePath);
		try
		{

		string readline = "";

		// The first two lines go into InviteManager's statics, and the event is on only for the
		// value 1. With fewer lines, FromBase64String gets null and throws, and the finally still
		// closes the reader.
		readline = sr.ReadLine();
		byte[] bytes = System.Convert.FromBase64String(readline);

		InviteManager.m_nInviteCount = int.Parse(Encoding.UTF8.GetString(bytes));
		readline = sr.ReadLine();
		bytes = System.Convert.FromBase64String(readline);
		InviteManager.isInviteEvent = int.Parse(Encoding.UTF8.GetString(bytes)) == 1;

		Debug.Log("-------------- Load Invite Friend --------------");
		while (!sr.EndOfStream)
		{
			readline = sr.ReadLine();
			Debug.Log("Data : " + readline);
			bytes = System.Convert.FromBase64String(readline);
			data.Add(Encoding.UTF8.GetString(bytes));
		}
		Debug.Log("--------------------------------------------");
		}
		finally
		{
		sr.Close();
		sr.Dispose();
		}

		return data;
	}

	public void SaveProfile(ProfileData _data)
	{
		if(_data == null)
		{
			return;
		}
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "PF.selrarex";
		StreamWriter sw = new StreamWriter(filePath);
		// The profile line is written as GetStringALL returns it, but LoadProfile Base64-decodes
		// it, so that string must already be Base64.
		sw.WriteLine(_data.GetStringALL());
		sw.Flush();
		sw.Close();
		sw.Dispose();
	}

	public ProfileData LoadProfile()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "PF.selrarex";
		if (!File.Exists(filePath))
		{
			Debug.Log(filePath + " : File is not found.");
			return null;
		}
		StreamReader sr = new StreamReader(filePath);
		string data = null;
		try
		{

		string readline = "";
		readline = sr.ReadLine();
		byte[] bytes = System.Convert.FromBase64String(readline);
		data = MyUtils.ConvertEncoding(bytes);
		}
		finally
		{
		sr.Close();
		sr.Dispose();
		}

		return new ProfileData(data);
	}

	public void SaveRank()
	{
		// Writes the main rank number, then the sub rank number, then one line per top-rank entry
		// from TopRankInfo.GetString.
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "TR.selrarex";
		StreamWriter sw = new StreamWriter(filePath);
		int mainIdx = FriendManager.Instance.m_nTotalRankMainNum;
		short subIdx = FriendManager.Instance.m_sTotalRankSubNum;
		byte[] bytes = Encoding.UTF8.GetBytes(mainIdx.ToString());
		string stringdata = System.Convert.ToBase64String(bytes);
		sw.WriteLine(stringdata);
		bytes = Encoding.UTF8.GetBytes(subIdx.ToString());
		stringdata = System.Convert.ToBase64String(bytes);
		sw.WriteLine(stringdata);
		foreach (TopRankInfo _friend in FriendManager.Instance.m_listTopRank)
		{
			bytes = Encoding.UTF8.GetBytes(_friend.GetString());
			stringdata = System.Convert.ToBase64String(bytes);
			sw.WriteLine(stringdata);
		}
		sw.Flush();
		sw.Close();
		sw.Dispose();
	}

	public int LoadRank()
	{
		string filePath = Application.persistentDataPath + "/" + FacebookManager.Instance._userId + "TR.selrarex";
		if (!File.Exists(filePath))
		{
			Debug.Log(filePath + " : File is not found.");
			// A missing file returns -1; otherwise the main rank number read from line one is
			// returned.
			return -1;																		//  파일이 없을 경우 -1 리턴
		}
		int result = -1;
		string readline = "";

		StreamReader sr = new StreamReader(filePath);
		try
		{

		readline = sr.ReadLine();
		byte[] bytes = System.Convert.FromBase64String(readline);
		FriendManager.Instance.m_nTotalRankMainNum = int.Parse(Encoding.UTF8.GetString(bytes));
		readline = sr.ReadLine();
		bytes = System.Convert.FromBase64String(readline);
		FriendManager.Instance.m_sTotalRankSubNum = short.Parse(Encoding.UTF8.GetString(bytes));

		result = FriendManager.Instance.m_nTotalRankMainNum;

		// The list is created if absent and emptied otherwise, so loading twice does not duplicate
		// entries.
		if (FriendManager.Instance.m_listTopRank == null)
		{
			FriendManager.Instance.m_listTopRank = new List<TopRankInfo>();
		}
		else
		{
			FriendManager.Instance.m_listTopRank.Clear();
		}
		TopRankInfo info = null;
		while (!sr.EndOfStream)
		{
			readline = sr.ReadLine();
			Debug.Log("Data : " + readline);
			info = new TopRankInfo();
			bytes = System.Convert.FromBase64String(readline);
			info.SetData(Encoding.UTF8.GetString(bytes));
			FriendManager.Instance.m_listTopRank.Add(info);
			info = null;
		}
		}
		finally
		{
		sr.Close();
		sr.Dispose();
		}
		return result;
	}

	public void ResetData()
	{
		// Clears the signed-in user's friend, mission, character, map, inventory, item, gift and
		// currency data. Characters go back to level 1, with no exp and not purchased.
		isLocalUser = false;
		isLoadFriends = false;
		// _connectACK is replaced by a new empty one only when it was set; a null one stays null.
		if(_connectACK != null)
		{
			_connectACK = new _CONNECT_MULTIV_ACK();
		}

		if (m_InviteList != null)
		{
			m_InviteList.Clear();
		}
		m_InviteList = null;
		RankList.isInit = false;
		if (FriendManager.Instance != null)
		{
			FriendManager.Instance.m_listFriends.Clear();
			FriendManager.Instance.m_listNonFriends.Clear();
			FriendManager.Instance.m_listGameFriends.Clear();
			FriendManager.Instance.m_listRecomment.Clear();
			FriendManager.Instance.m_listTopRank.Clear();
			FriendManager.Instance.m_listRequested.Clear();
		}

		if (MissionManager.Instance != null)
		{
			foreach (Mission _mission in MissionManager.Instance.m_listDaily)
			{
				_mission._bGetReward = false;
				_mission._bComplete = false;
			}

			foreach (Mission _mission in MissionManager.Instance.m_listWeekly)
			{
				_mission._bGetReward = false;
				_mission._bComplete = false;
			}
			foreach (Mission _mission in MissionManager.Instance.m_listTotal)
			{
				_mission._bGetReward = false;
				_mission._bComplete = false;
			}

			MissionManager.Instance.m_nDayPlayCount = 0;
			MissionManager.Instance.m_nDaySendWing = 0;
			MissionManager.Instance.m_nDayVisitFriend = 0;
			MissionManager.Instance.m_nWeekPlayCount = 0;
			MissionManager.Instance.m_nWeekSendWing = 0;
			MissionManager.Instance.m_nWeekVisitFirend = 0;
			MissionManager.Instance.m_nWeekKillEnemy = 0;
			if (MissionManager.Instance._DailyManager != null)
			{
				MissionManager.Instance._DailyManager.PlayCount = 0;
				MissionManager.Instance._DailyManager.SendWing = 0;
				MissionManager.Instance._DailyManager.GiftBox = 0;
				MissionManager.Instance._DailyManager.Distance = 0;
				MissionManager.Instance._DailyManager.Meteo = 0;
				MissionManager.Instance._DailyManager.Enemy = 0;
				MissionManager.Instance._DailyManager.Boss = 0;
				MissionManager.Instance._DailyManager.Enchant = 0;
				MissionManager.Instance._DailyManager.Combo = 0;
				MissionManager.Instance._DailyManager.Dice = 0;
			}
		}
		if (MyCharacterManager.Instance != null)
		{
			MyCharacterManager.Instance.m_CharacterInfo = null;
			MyCharacterManager.Instance.m_nID = 0;
			MyCharacterManager.Instance.ResetValue();
			for (int idx = 0; idx < MyCharacterManager.Instance.m_Characters.Length; idx++)
			{
				MyCharacterManager.Instance.m_Characters[idx]._level = 1;
				MyCharacterManager.Instance.m_Characters[idx]._exp = 0;
				MyCharacterManager.Instance.m_Characters[idx]._Purchase = false;
			}
			MyCharacterManager.Instance.m_recordInfo.Reset();
		}
		if (MapManager.Instance != null)
		{
			foreach (MapInfo _map in MapManager.Instance.m_Maps)
			{
				_map._bBossClear = false;
				_map._bOpen = false;
				_map._nDistanceRecord = 0;
				_map._nScoreRecord = 0;
				_map._nTotalRecord = 0;
			}
		}
		if (DataManager.Instance != null)
		{
			foreach (BaseEquipCategory _equiCategory in DataManager.Instance.MyEquipInventory)
			{
				_equiCategory.Equipments.Clear();
			}
		}
		if (ItemManager.Instance != null)
		{
			for (int c = 0; c < ItemManager.Instance.items.Length; c++)
			{
				ItemManager.Instance.items[c].value = 0;
			}
			ItemManager.Instance.SelectedItem.Clear();
		}
		if(GiftManager.Instance != null)
			GiftManager.Instance.MyGiftList.Clear();
		CashManager.GameCoin = 0;
		CashManager.GameDiamond = 0;
		CashManager.GameEnchant = 0;
		CashManager.RandomCard = 0;
		CashManager.BodyCard = 0;
		CashManager.WingCard = 0;
		CashManager.OptionCard = 0;
		BonusManager.BonusCount = 0;
	}

	public void ShowLoginButton()
	{

		if (!isTest)
		{
			// isTryLoginFB counts how often the login buttons are shown. The first show raises it
			// to 1, and each later show while it stays above zero brings up the
			// SNS_LOGIN_TRY_FAILED dialog. That dialog's button opens a store page chosen by
			// platform and deletes the key, so counting starts over. Test mode holds the count at
			// 0.
			int dialogCount = PlayerPrefs.GetInt("isTryLoginFB", 0);
			if (dialogCount > 0)
			{
				ShowErrorMessage("SNS_LOGIN_TRY_FAILED",
					new MyPopupDialog.delegateDialogResult(() =>
					{
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							Application.OpenURL("https://itunes.apple.com/app/facebook/id284882215?mt=8");
						}
						else
						{
							Application.OpenURL("https://play.google.com/store/apps/details?id=com.facebook.katana");
						}

						PlayerPrefs.DeleteKey("isTryLoginFB");
						PlayerPrefs.Save();

					}));
			}
			else
			{
				PlayerPrefs.SetInt("isTryLoginFB", dialogCount + 1);
				PlayerPrefs.Save();
			}
		}
		else
		{
			PlayerPrefs.SetInt("isTryLoginFB", 0);
			PlayerPrefs.Save();
		}


		if (objLoginButtons != null)
			objLoginButtons.SetActive(true);

		if (m_uiLoginInfo != null)
			m_uiLoginInfo.gameObject.SetActive(false);
	}

	public void HideLoginButton()
	{
		if(objLoginButtons != null)
			objLoginButtons.SetActive(false);
		if (m_uiLoginInfo != null)
			m_uiLoginInfo.gameObject.SetActive(true);
	}

	public void InitNotification()
	{
		if (Application.isEditor)
			return;

		// Notifications default to on when Notify was never saved. A stored value above 0 turns
		// them on, and 0 or less turns them off. The badge number is cleared each time, and the
		// editor skips all of it.
		if (!PlayerPrefs.HasKey("Notify"))
		{
			SetNotification(true);
		}
		else
		{
			if (PlayerPrefs.GetInt("Notify") > 0)
			{
				SetNotification(true);
			}
			else
			{
				SetNotification(false);
			}
		}
		
		ClearBadgeNumber();
	}

	#endregion
}
