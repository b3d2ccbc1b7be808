/*
 * Handles the Escape key, which is the Android back button, once per frame. Depending on eType it
 * does nothing, opens a quit popup, toggles pause or loads MainSceneName. The static isBackKey
 * flag marks a back action as in progress, so the next press takes the second branch. The popup
 * callbacks, ShowPause and GoMoveScene clear that flag again.
 */
using UnityEngine;

public class MyAndroidBackKey : MonoBehaviour {

	public enum eActionType{
		None,
		Quit,
		Pause,
		Move
	}
	
	public string MainSceneName = string.Empty;
	public eActionType eType;
	public MyErrorPopupInfo QuitPopup;

	public PauseButton Pause;


	GameObject _objTmp;
	/// <summary>
	/// Static, so setting it from anywhere stops back-key handling in every instance.
	/// </summary>
	public static bool isInactive;

	/// <summary>
	/// Static, so every instance shares it and it stays set across scene loads.
	/// </summary>
	private static bool isBackKey = false;

	void Update()
	{
		if(!isInactive){
			if(!MyWebView.g_bWebView && Input.GetKeyDown(KeyCode.Escape)){
				Debug.Log("Backey");
				if(!isBackKey){
					isBackKey = true;
					switch(eType){
					case eActionType.None:
						break;
					case eActionType.Quit:
						Debug.LogError("Quit ");
						ShowQuitPopup();
						break;
					case eActionType.Pause:
						// During the tutorial the press is ignored and the flag is reset, so the
						// next press is handled as a first press.
						if(!MyTutorial.isTutorial){
							ShowPause();
						}else{
							isBackKey = false;
						}
						break;
					case eActionType.Move:
						GoMoveScene();
						break;
					}
				}else{
					switch(eType){
					case eActionType.None:
						break;
					case eActionType.Quit:
						Debug.LogError("Quit ");
						if(_objTmp != null)	{
							_objTmp.GetComponent<MyPopupDialog>().Cancel();
							isBackKey = false;
						}
					
						break;
					case eActionType.Pause:
						Debug.LogError("pause");
						ShowPause();
						break;
					case eActionType.Move:
						
						break;
					}
				}
			}
		}

	}

	public void ShowQuitPopup()
	{
		if(QuitPopup != null){
			// The popup is parented under LoginManager's m_objCenter. Its OK callback quits the
			// application and its Cancel callback only clears the flag.
			QuitPopup.SetInfo(LoginManager.Instance.m_objCenter, QuitOK, QuitCancel);
		}else{
			isBackKey = false;
		}
	}
		
	public void QuitOK()
	{
		isBackKey = false;
		
		Application.Quit();
	}

	public void QuitCancel()
	{
		isBackKey = false;
	}

	public void ShowPause()
	{
		// Cleared first, so repeated presses keep toggling pause through the first-press branch.
		isBackKey = false;
		if (Pause != null)
		{
			Debug.LogError("Pause.isPause:" + Pause.isPause);
			if (!Pause.isPause)
			{
				Pause.GamePause();
			}
			else
			{
				Pause.GameResume();
			}
		}
		else
		{
			Debug.LogError("백키-없다");
		}
	}

	public void GoMoveScene()
	{
		isBackKey = false;
		if (!string.IsNullOrEmpty(MainSceneName)) {
			Application.LoadLevel(MainSceneName);
		}
	}

}
