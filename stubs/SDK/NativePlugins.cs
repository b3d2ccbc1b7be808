// Stand-in for the game's native device plug-in (push registration, purchase signature check, hack-tool check).
// Purchases stay unverified (billing stays unpaid) and no hack tool is found.
using UnityEngine;

public class NativePlugins : MonoBehaviour
{
	public void SetNotification(bool isActive, params string[] senderIds)
	{
		Debug.Log("NativePlugins.SetNotification " + isActive + " " + string.Join(",", senderIds ?? new string[0]));
	}

	public bool verifyPurchase(string base64PublicKey, string signedData, string signature)
	{
		Debug.Log("NativePlugins.verifyPurchase -> unverified");
		return false;
	}

	public string GetHackToolName() { return ""; }
}
