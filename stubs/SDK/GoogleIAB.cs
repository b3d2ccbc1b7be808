// Stand-in for the Prime31 Google billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo, Prime31.Utils).
// The store answers unpaid: billing is supported, every purchase fails, and only what a store message fed to the manager's purchaseSucceeded reports is owned (until consumed).
// The manager's receiver methods take the store's JSON messages, as the native plugin would send them.
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>
	/// billingSupported is raised at once, inside init, and billingNotSupported never is; the
	/// plugin reports one of them later.
	/// </summary>
	public static void init(string publicKey) { Debug.Log("GoogleIAB.init"); GoogleIABManager.instance.billingSupported(""); }

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB.queryInventory " + string.Join(",", skus ?? new string[0]));
		// No purchases come back, even for skus that purchaseSucceeded recorded, and no sku
		// details; Google Play would list both.
		GoogleIABManager.instance.queryInventorySucceeded("{\"purchases\":[],\"skus\":[]}");
	}

	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		Debug.Log("GoogleIAB.purchaseProduct " + sku);
		GoogleIABManager.instance.purchaseFailed("{\"result\":\"purchase of " + sku + " not paid\",\"response\":1}");
	}

	internal static readonly Dictionary<string, string> s_Owned = new Dictionary<string, string>();

	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB.consumeProduct " + sku);
		string json;
		if (s_Owned.TryGetValue(sku, out json) && s_Owned.Remove(sku))
			GoogleIABManager.instance.consumePurchaseSucceeded(json);
		else
			GoogleIABManager.instance.consumePurchaseFailed("item not owned: " + sku);
	}
}

public class GoogleIABManager : MonoBehaviour
{
	static GoogleIABManager s_Instance;

	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	public static GoogleIABManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
				DontDestroyOnLoad(s_Instance.gameObject);
			}
			return s_Instance;
		}
	}

	public void billingSupported(string empty) { if (billingSupportedEvent != null) billingSupportedEvent(); }
	public void billingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
	public void queryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	public void consumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

	// {"purchases":[purchase...],"skus":[{"productId":..,"price":..}...]}
	public void queryInventorySucceeded(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		var purchases = new List<GooglePurchase>();
		var skus = new List<GoogleSkuInfo>();
		foreach (JsonData p in data["purchases"]) purchases.Add(new GooglePurchase(p));
		foreach (JsonData s in data["skus"]) skus.Add(new GoogleSkuInfo { productId = GooglePurchase.Str(s, "productId"), price = GooglePurchase.Str(s, "price") });
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	// {"purchaseData":..,"signature":..}
	public void purchaseCompleteAwaitingVerification(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(GooglePurchase.Str(data, "purchaseData"), GooglePurchase.Str(data, "signature"));
	}

	public void purchaseSucceeded(string json)
	{
		GooglePurchase purchase = new GooglePurchase(JsonMapper.ToObject(json));
		// Ownership lives only in this table, not with Google Play: after purchaseSucceeded with
		// productId "gems", consumeProduct("gems") removes the entry and raises
		// consumePurchaseSucceededEvent with the same purchase, and a second
		// consumeProduct("gems") fails as not owned.
		GoogleIAB.s_Owned[purchase.productId] = json;
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	// {"result":..,"response":..}
	public void purchaseFailed(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		if (purchaseFailedEvent != null) purchaseFailedEvent(GooglePurchase.Str(data, "result"), data.ContainsKey("response") ? (int)data["response"] : -1);
	}

	public void consumePurchaseSucceeded(string json) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(new GooglePurchase(JsonMapper.ToObject(json))); }
}

public class GooglePurchase
{
	public string orderId, productId, purchaseToken, originalJson, signature;

	public GooglePurchase(JsonData data)
	{
		orderId = Str(data, "orderId");
		productId = Str(data, "productId");
		purchaseToken = Str(data, "purchaseToken");
		originalJson = Str(data, "originalJson");
		signature = Str(data, "signature");
	}

	internal static string Str(JsonData data, string key) { return data.ContainsKey(key) && data[key] != null ? data[key].ToString() : null; }

	public override string ToString() { return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseToken: {2}", productId, orderId, purchaseToken); }
}

public class GoogleSkuInfo
{
	public string productId, price;

	public override string ToString() { return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price); }
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			var list = obj as IEnumerable;
			if (list == null || obj is string) { Debug.Log(obj); return; }
			foreach (object item in list) Debug.Log(item);
		}
	}
}
