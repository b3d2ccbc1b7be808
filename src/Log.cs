using UnityEngine;

/// <summary>
/// Tagged log lines.
/// </summary>
public class Log
{
	public static void log(string _strMessage, string _strTag)
	{
		Debug.Log("[" + _strTag + "] " + _strMessage);
	}
}
