/*
 * Drives a rewarded-ad button. While the free gift is unavailable, Update shows LoginManager's
 * countdown and polls until the gift becomes available. ButtonUpdate then sets the button, effect
 * and image to match, capped by a PlayerPrefs use counter. ShowAds plays a video for rubies, and
 * ShowAdsAssassin plays an ad that grants an assassin use or revives the player, pausing the game
 * meanwhile. Both report through LoginManager.RewardADsSend before granting anything, and both use
 * isShow and MyAndroidBackKey.isInactive until their callbacks finish.
 */
using UnityEngine;

public class UnityADsButton : MonoBehaviour {
    public int rewardValue = 3;
    public string readyTimeText = "Get Ruby";
    public UILabel textButton;
    public UILabel textGiftTime;
    public UILabel textGiftTimeSecond;
    public GameObject availableEffect;

    UIButton buttonGift;
	public UISprite freeImage;
	bool isShow = false;
    short typeCode = 1;
    bool isAvailable = false;        

    // Use this for initialization
    void Start()
    {        
        buttonGift = GetComponent<UIButton>();
		if( LoginManager.Instance != null )
		{
            typeCode = LoginManager.Instance.GetFreeRubyType;
            short index = LoginManager.Instance.GetADsReward();
            if (index > 0)
            {
                int value = LoginManager.Instance.getRubyCount((ushort)index);
                // Only a looked-up value from 1 to 30 replaces rewardValue; zero, negative or
                // larger values keep the current one.
                if (value > 0 && value <= 30)
                    rewardValue = value;
            }
		}
		ButtonUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAvailable)
        {
            // The first element is the main time text; an optional second element is shown after a
            // colon.
            string[] timeString = LoginManager.Instance.RemainFreeGift(readyTimeText);
            if (textGiftTime != null)
            {
                textGiftTime.text = timeString[0];
            }

            if (textGiftTimeSecond != null)
            {
                if (timeString.Length > 1)
                    textGiftTimeSecond.text = ":" + timeString[1];
                else
                    textGiftTimeSecond.text = string.Empty;
            }

            // Polling stops once the gift is available, since this block runs only while
            // isAvailable is false.
            isAvailable = LoginManager.Instance.CheckFreeGift();	
            if(isAvailable)
				ButtonUpdate();
        }
    }

    public void SetButtonEnable( bool bEnable)
    {
        isAvailable = bEnable;
        ButtonUpdate();
    }

    void ButtonUpdate()
    {
		// With the defaults, a stored count of 5 against a max of 5 disables the button even when
		// the gift timer allows it, and Update then re-polls and re-disables it each frame.
		int gameCount = PlayerPrefs.GetInt( "GameCountForRAD" , 0 );
		int gameMaxCount = PlayerPrefs.GetInt( "MaxForRAD" , 5 );
		Debug.LogError(  "nGameCountForRAD:" + gameCount );
		Debug.LogError(  "nMaxForRAD:" + gameMaxCount );

		if( gameCount >= gameMaxCount )
		{
			isAvailable = false;
		}else{
		}
		
        if (buttonGift != null)
            buttonGift.isEnabled = isAvailable;

        if (availableEffect != null)
            availableEffect.SetActive(isAvailable);

        // The image is greyed and faded only on the unavailable path.
        if (freeImage != null && !isAvailable)
        {
            freeImage.color = Color.gray;
            freeImage.alpha = 0.5f;
        }
    }

	/// <summary>
	/// nType 2 pauses and resumes GameManager and grants UsedAssassine; any other value uses
	/// NewGameManager, and only nType 3 revives.
	/// </summary>
	public void ShowAdsAssassin(int nType , int nReward )
	{
		if( LoginManager.Instance.isIndoVersion )
		{
			// isShow blocks a second launch until the callback chain clears it.
			if( isAvailable == false || isShow == true )
				return;

            // Set for the life of the ad and cleared again on each outcome path of the callbacks.
            MyAndroidBackKey.isInactive = true;

			// Audio Pause	
			if( nType == 2 )
			{
				GameManager.Instance.SetPause( true );
			}else{
				NewGameManager.Instance.SetPause( true );
				Debug.LogError( "정지한다." );
			}

			isShow = true;
			Debug.LogError( "유니티 광고를 본다." );

			LoginManager.Instance.ShowADwithReward( "rewardedVideoZone" , (resultCode) =>
			                                       {
				// Result code 2 or -1 counts as a finished view in this branch; any other result
				// just unpauses.
				if( resultCode == 2 || resultCode == -1 )
				{									
					// 광고 끝난 후 처리	

					LoginManager.Instance.RewardADsSend(( bool _flag ) => {
						if( _flag )
						{
                            MainMenu.Instance.CheckPopup( false );

							MyAndroidBackKey.isInactive = false;

							isAvailable = false;
					        
							if( nType == 2 )
							{
								// Audio Play
								GameManager.Instance.SetPause( false );
	
								GameManager.Instance.UsedAssassine(true); 

							}else if(nType == 3 )
							{
								// Audio Play
								NewGameManager.Instance.SetPause( false );
								NewGameManager.Instance.Revival();
							}

							// Counts this use toward the MaxForRAD cap that ButtonUpdate checks.
							int gameCount = PlayerPrefs.GetInt( "GameCountForRAD" , 0 );
							gameCount++;
							PlayerPrefs.SetInt( "GameCountForRAD" , gameCount );
							PlayerPrefs.Save();

							ButtonUpdate();

						}else{
							// Audio Play
							if( nType == 2 )
							{
								GameManager.Instance.SetPause( false );
							}else{
								NewGameManager.Instance.SetPause( false );
							}
							MyAndroidBackKey.isInactive = false;
						}

						isShow = false;
					});		
				}else{
					// Audio Play
					if( nType == 2 )
					{
						GameManager.Instance.SetPause( false );
					}else{
						NewGameManager.Instance.SetPause( false );
					}

					isShow = false;
					MyAndroidBackKey.isInactive = false;
				}

			});

		}else{
			if( isAvailable == false || isShow == true )
				return;
			
			MyAndroidBackKey.isInactive = true;

			// Audio Pause	
			if( nType == 2 )
			{
				GameManager.Instance.SetPause( true );
				Debug.LogError( "Game 정지한다.(Racing)" );
			}else{
				NewGameManager.Instance.SetPause( true );
				Debug.LogError( "Game 정지한다.(Shoot)" );
			}
			
			isShow = true;
			Debug.LogError(  "Admob(Mediation) 광고를 본다."  );

            // In this branch a reward unpauses the game only for nType 2; a revive relies on
            // Revival itself.
            LoginManager.Instance.ShowAD( 2 , () =>
            {
                // 광고 끝난 후 처리	
                LoginManager.Instance.RewardADsSend(( bool _flag ) => {
					if( _flag )
					{
						MainMenu.Instance.CheckPopup( false );
						Debug.LogError( "광고를 정상적으로 본 후, 닫기 버튼을 눌렀을 경우이다. 부활시킨다" );                            

						MyAndroidBackKey.isInactive = false;
						
						isAvailable = false;

                        int gameCount = PlayerPrefs.GetInt( "GameCountForRAD" , 0 );
						gameCount++;
						PlayerPrefs.SetInt( "GameCountForRAD" , gameCount );
						PlayerPrefs.Save();

                        ButtonUpdate();							
							
						if( nType == 2 )
						{
							// Audio Play
							GameManager.Instance.SetPause( false );

							GameManager.Instance.UsedAssassine(true); 

						}else if(nType == 3 )
						{
							NewGameManager.Instance.Revival();
						}
					}else{
						// Audio Play
						if( nType == 2 )
						{
							GameManager.Instance.SetPause( false );
						}else{
							NewGameManager.Instance.SetPause( false );
						}
						MyAndroidBackKey.isInactive = false;
					}

                    isShow = false;
                });
            });				            
            
		}		
		
	}	

	/// <summary>
	/// Ruby path: guarded by the same availability and isShow checks, but it doesn't pause the
	/// game.
	/// </summary>
	public void ShowAds()
	{
		if( isAvailable == false || isShow == true )
			return;
		
		isShow = true;
		MyAndroidBackKey.isInactive = true;
		LoginManager.Instance.ShowADwithReward( "rewardedVideoZone" , (resultCode) =>
		{			
            // Unlike ShowAdsAssassin, only result code 2 grants the reward here.
            if (resultCode == 2)
            {
                // Sends the ruby total after the reward plus the current ticket count, each passed
                // through MyUtils.ChangeSHORT: 10 rubies and a reward of 3 send 13. Local diamonds
                // are added only when a popup delegate runs.
                LoginManager.Instance.RewardADsSend(LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond + rewardValue)), LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket)), ( bool _flag ) => {
					if( _flag )
					{

						MainMenu.Instance.CheckPopup( true );
              
						Debug.LogError( "[devlog]13" );
						// Both dialog delegates do the same thing: add rewardValue diamonds, clear
						// the popup state and release the back-key flag.
						LoginManager.Instance.ShowErrorMessage( new Vector3( 400f, 200f, 0), "Free Rubies", string.Format( Localization.instance.Get("tanmak_12") , rewardValue ),
                                                               new MyPopupDialog.delegateDialogResult(() =>
                                                                   {
																	   CashManager.Instance.EarnDiamond(rewardValue);
                                                                       MainMenu.Instance.CheckPopup(false);
                                                                       MyAndroidBackKey.isInactive = false;


                                                                   }), new MyPopupDialog.delegateDialogResult(() =>
                                                                   {
																	   CashManager.Instance.EarnDiamond(rewardValue);
                                                                       MainMenu.Instance.CheckPopup(false);
                                                                       MyAndroidBackKey.isInactive = false;

                                                                   })
                                                               );

                    
						// Calls UpdateFreeGift, then disables the button until Update finds the
						// gift available again.
						LoginManager.Instance.UpdateFreeGift();

						isAvailable = false;
						ButtonUpdate();
					}else{
						MyAndroidBackKey.isInactive = false;
					}
					
					isShow = false;
				});
                
            }
            else
            {
                isShow = false;
                MyAndroidBackKey.isInactive = false;
            }            
		});
	}	
}
