////////////////////////////////////////////////////////////////////////
// ViewChanger.cs
//	Description	: 뷰 변경
////////////////////////////////////////////////////////////////////////
using UnityEngine;

public class ViewChanger : MonoBehaviour {
	//	뷰 회전값
	public int m_nChangeValue;
	
	/// <summary>
	/// Passes m_nChangeValue to CamControl.RotationChange, which requires a CamControl component on
	/// the main camera.
	/// </summary>
	void OnClick()
	{
		Camera.mainCamera.GetComponent<CamControl>().RotationChange(m_nChangeValue);
	}
}
