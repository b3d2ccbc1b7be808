/*
 * Sets its icon sprite from the running platform at Start and forwards leaderboard and achievement
 * clicks to LoginManager when one exists.
 */
using UnityEngine;

public class SocialButton : MonoBehaviour 
{
	public UISprite icon = null;
	
	public string GameCenterAOS = string.Empty;
	public string GameCenterIOS = string.Empty;
	void Start()
	{
		CheckSocial();	
	}
	
	void CheckSocial()
	{
		if(icon != null)
		{
			// iOS gets GameCenterIOS. Android, the editor and every other platform get
			// GameCenterAOS.
			if(Application.platform == RuntimePlatform.Android)
			{
				icon.spriteName = GameCenterAOS;
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				icon.spriteName = GameCenterIOS;
			}
			else
			{
				icon.spriteName = GameCenterAOS;
			}
		}
		else
		{
			Debug.LogError("icon is null");	
		}
	}
	
	public void ShowLeaderBoard()
	{
		// Without a LoginManager instance the click does nothing; ShowAchievement behaves the same
		// way.
		if(LoginManager.Instance != null)
		{
			LoginManager.Instance.SocialPlatform();	
			
		}
	}
	
	public void ShowAchievement()
	{
		if(LoginManager.Instance != null)
		{
			LoginManager.Instance.SocialPlatformA();	
			
		}
	}
}
