/*
 * Describes a popup: its prefab, title, text and window size. SetInfo clones it under a parent and
 * initializes it with an OK callback and an optional Cancel callback.
 */
using UnityEngine;

[System.Serializable]
public class MyPopupInfo
{
	public MyPopupDialog Popup;
	public string Title;
	public string Decription;
	public Vector2 WindowSize;

	public MyPopupDialog SetInfo(GameObject parent, MyPopupDialog.delegateDialogResult _delegateOK, MyPopupDialog.delegateDialogResult _delegateCancel = null) {
		return SetInfo(parent.transform, _delegateOK, _delegateCancel);
	}

	public MyPopupDialog SetInfo(Transform parent, MyPopupDialog.delegateDialogResult _delegateOK, MyPopupDialog.delegateDialogResult _delegateCancel = null)
	{
		Debug.Log("setting!!");
		// Places the clone at the parent's origin with unit scale and passes WindowSize with z of
		// 0. Without a prefab it returns null.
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
