using UnityEngine;

/// <summary>
/// The revive offer shown when the player dies with no stored revivals: an ad button and a diamond button.
/// </summary>
public class AssassinSelectPopup : MonoBehaviour {
	public UnityADsButton ButtonAD;
	public NewRevivalPopup ButtonItemTan;
}
