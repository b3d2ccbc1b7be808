// Stand-in for the game's native device plug-in (push registration, purchase signature check, hack-tool check).
// A purchase is verified as the device does it: an RSA/SHA1 signature of the purchase data under the app's base64 X.509 key. No hack tool is found.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class NativePlugins : MonoBehaviour
{
	public void SetNotification(bool isActive, params string[] senderIds)
	{
		Debug.Log("NativePlugins.SetNotification " + isActive + " " + string.Join(",", senderIds ?? new string[0]));
	}

	public bool verifyPurchase(string base64PublicKey, string signedData, string signature)
	{
		bool ok = false;
		try
		{
			byte[] key = Convert.FromBase64String(base64PublicKey);
			int i = 0;
			Der(key, ref i);
			int algorithm = Der(key, ref i);
			i += algorithm;
			Der(key, ref i);
			i++;
			Der(key, ref i);
			RSAParameters p = new RSAParameters { Modulus = DerInt(key, ref i), Exponent = DerInt(key, ref i) };
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.ImportParameters(p);
				ok = rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), "SHA1", Convert.FromBase64String(signature));
			}
		}
		catch (Exception) { }
		Debug.Log("NativePlugins.verifyPurchase -> " + ok);
		return ok;
	}

	// DER: skips the tag and length at i, returns the content's length.
	static int Der(byte[] b, ref int i)
	{
		i++;
		int n = b[i++];
		if (n > 0x80)
			for (int k = n - 0x80, m = n = 0; m < k; m++) n = n << 8 | b[i++];
		return n;
	}

	static byte[] DerInt(byte[] b, ref int i)
	{
		int n = Der(b, ref i);
		while (n > 1 && b[i] == 0) { i++; n--; }
		byte[] v = new byte[n];
		Array.Copy(b, i, v, 0, n);
		i += n;
		return v;
	}

	public string GetHackToolName() { return ""; }
}
