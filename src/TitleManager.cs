/*
 * Sets up the title screen's login visuals on start. On normal builds the SNS and login sprites
 * take the Facebook sprite names. Test builds hide the SNS sprite and use the Kakao login sprite
 * name instead. Any sprite whose chosen name is empty is hidden. The guest button and grade sprite
 * are hidden, and the single and Gallafen buttons are shown.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour {
	public UISprite SNSSprite;
	public UISprite LoginSprite;
	public UISprite GradeSprite;
	
	[System.Serializable]
	public class TitleObject
	{
		public string SNSSpriteName;
		public string LoginSpriteName;
	}
	public TitleObject Kakao_Objects;
	public TitleObject BAND_Objects;
	public TitleObject Facebook_Objects;
	
	public GameObject GuestButton;
	public GameObject SingleButton;
	public GameObject GallafenButton;
	
	void Start () 
	{
		// Blocks the Android back key on the title screen; nothing in this class re-enables it.
		MyAndroidBackKey.isInactive	= false;
		
		ChangeTitle();
	}
	
	public void ChangeTitle()
	{
		if(SNSSprite != null)
		{
			if(!LoginManager.Instance.isTest)
			{
				if(!string.IsNullOrEmpty(Facebook_Objects.SNSSpriteName))
				{
					SNSSprite.spriteName = Facebook_Objects.SNSSpriteName;
				}
				else
					SNSSprite.gameObject.SetActive(false);
			}
			else
				SNSSprite.gameObject.SetActive(false);
		}
		
		if(LoginSprite != null)
		{
			if(!LoginManager.Instance.isTest)
			{
				if(!string.IsNullOrEmpty(Facebook_Objects.LoginSpriteName))
				{
					LoginSprite.spriteName = Facebook_Objects.LoginSpriteName;
				}
				else
					LoginSprite.gameObject.SetActive(false);
			}
			else
			{
				if(!string.IsNullOrEmpty(Kakao_Objects.LoginSpriteName))
				{
					LoginSprite.spriteName = Kakao_Objects.LoginSpriteName;
				}
				else
					LoginSprite.gameObject.SetActive(false);
			}
		}
		
		if(GuestButton != null)
		{
			GuestButton.SetActive(false);
		}
		if(SingleButton != null)
		{
			SingleButton.SetActive(true);
		}
		
		if(GallafenButton != null)
		{
			GallafenButton.SetActive(true);
		}
		
		if(GradeSprite != null)
		{
			GradeSprite.gameObject.SetActive(false);
		}
	}
	
}
