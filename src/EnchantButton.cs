/*
 * On an NGUI click, passes the ability set through TargetAbillity to the popup's EnchantStart, and
 * does nothing without a popup.
 */
using UnityEngine;

public class EnchantButton : MonoBehaviour {
	
	public EnchantPopup _popupUI;
	public bool m_bSpecial = false;
	
	private BaseAbility _abillity;
	
	public BaseAbility TargetAbillity
	{
		get
		{
			return _abillity;
		}
		set
		{
			_abillity = value;
		}
	}
	
	void OnClick()
	{
		if(_popupUI != null)
		{
			_popupUI.EnchantStart(_abillity);
		}
	}

}
