/*
 * Toggles the visibility of the player's body, wings and weapon from a selection menu callback.
 * OnSelectionChange matches exact menu strings and calls one toggle. Each toggle flips its own
 * flag and enables or disables every MeshRenderer under the matching PlayerManager.Instance
 * object.
 */
using UnityEngine;

public class Test_Game : MonoBehaviour {
	

	/// <summary>
	/// Matching is exact and case-sensitive; any other string does nothing.
	/// </summary>
	void OnSelectionChange (string _menu) {
		if(_menu == "Body Off")	{
			BodyOff();
		} else if(_menu == "Wings Off")	{
			WingsOff();
		} else if(_menu == "Weapon Off") {
			WeaponOff();
		} else {

		}
	}
	
	/// <summary>
	/// Each flag is true while its part is hidden.
	/// </summary>
	private bool m_bBody = false;
	private bool m_bWings = false;
	private bool m_bWeapon = false;
	private MeshRenderer[] m_renderr;
	
	private void BodyOff() {
		// The flag counts presses rather than reading renderer state: the first press hides and
		// the next shows. Renderers are fetched again each time, so children added since then are
		// included.
		m_bBody = !m_bBody;
		
		if(m_bBody == true)	{
			Debug.Log("Body Render Off!!!");
			m_renderr = PlayerManager.Instance.m_objBody.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = false;
			}
		} else {
			Debug.Log("Body Render On!!!");
			m_renderr = PlayerManager.Instance.m_objBody.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = true;
			}
		}
	}
	
	private void WingsOff()	{
		m_bWings = !m_bWings;
		
		if(m_bWings == true) {
			Debug.Log("Wings Render Off!!!");
			m_renderr = PlayerManager.Instance.m_objWings.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = false;
			}
		} else {
			Debug.Log("Wings Render On!!!");
			m_renderr = PlayerManager.Instance.m_objWings.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = true;
			}
		}
	}
	
	private void WeaponOff() {
		m_bWeapon = !m_bWeapon;
		
		if(m_bWeapon == true)	{
			Debug.Log("Weapon Render Off!!!");
			m_renderr = PlayerManager.Instance.m_objWeapon.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = false;
			}
		} else {
			Debug.Log("Weapon Render On!!!");
			m_renderr = PlayerManager.Instance.m_objWeapon.GetComponentsInChildren<MeshRenderer>();
			for(int i = 0; i < m_renderr.Length; i++) {
				m_renderr[i].enabled = true;
			}
		}
	}
}
