/*
 * Describes an error popup: its prefab, title, text, error code and window size. SetInfo
 * instantiates it under a parent and initializes it with optional OK and Cancel callbacks.
 */
using UnityEngine;
[System.Serializable]
public class MyErrorPopupInfo
{
	public MyPopupDialog Popup;
	public string Title;
	public string Decription;
	/// <summary>
	/// The key that MyInfiniteList.ShowError matches against the requested code.
	/// </summary>
	public string ErrorCode;
	public Vector2 WindowSize;

	// error 코드에 따른 정보 내리기

	public MyPopupDialog SetInfo(GameObject parent, MyPopupDialog.delegateDialogResult _delegateOK = null, MyPopupDialog.delegateDialogResult _delegateCancel = null) {
		return SetInfo(parent.transform, _delegateOK, _delegateCancel);
	}
	
	public MyPopupDialog SetInfo(Transform parent, MyPopupDialog.delegateDialogResult _delegateOK = null, MyPopupDialog.delegateDialogResult _delegateCancel = null)
	{
		Debug.Log("setting!!");
		// Clones the prefab at the parent's origin with unit scale and passes WindowSize as a
		// Vector3 with z of 0. Without a prefab it returns null and creates nothing.
		if (Popup != null) {
			MyPopupDialog popup = null;
			popup = UnityEngine.Object.Instantiate(Popup) as MyPopupDialog;
			popup.transform.parent = parent;
			popup.transform.localPosition = Vector3.zero;
			popup.transform.localScale = Vector3.one;

			popup.InitDialog((Vector3)WindowSize, Title, Decription, _delegateOK, _delegateCancel);
			
			return popup;
		}
		
		return null;
	}

}
