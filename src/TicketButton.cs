/*
 * A UI button that either grants tickets (called wings in the server calls) for watching a
 * rewarded ad or sells them for diamonds after a confirmation popup. Setting m_nFreeAD to 1
 * selects the ad path. Otherwise m_nPurchaseCount and m_nPrice drive a purchase in which a count
 * of zero or less means filling tickets to the maximum. On the purchase path, OK in the popup
 * calls OnPurchaseOk, which sends the new ruby and wing totals through LoginManager.SetRW. Its
 * reply, Result, then spends the diamonds locally and adds the tickets. isShow stops a second ad
 * from starting while one is open.
 */
using UnityEngine;

public class TicketButton : MonoBehaviour {
	/// <summary>
	/// A value of 1 makes this an ad-reward button; any other value makes it a diamond purchase
	/// button.
	/// </summary>
	public int m_nFreeAD;		// 1일때는 Free광고시청이고
	/// <summary>
	/// The number of tickets bought per click. Zero or less selects the fill-to-maximum purchase.
	/// </summary>
	public int m_nPurchaseCount = 1;
	public int m_nPrice = 5;
	
	/// <summary>
	/// Both ShowAdsWing methods return early while this is set, and their ad callbacks clear it.
	/// </summary>
	private bool isShow = false;
	public GameObject availableEffect;
	public UISprite freeImage;
	public UISprite CashImage;
	public UILabel CashPrice;
	public UIButton buttonGift;
	private bool isAvailable;
	// Use this for initialization
	void Start () {
		ButtonUpdate ();
	}

	/// <summary>
	/// Acts only on ad buttons. It enables buttonGift from isAvailable, and when unavailable it
	/// greys out and half-fades the free image, cash image and price label.
	/// </summary>
	void ButtonUpdate(){
		if(m_nFreeAD == 1)
		{
			int cnt		= PlayerPrefs.GetInt("GameCountForWAD",0);
			int nMax	= PlayerPrefs.GetInt("MaxForWAD",100);
			Debug.LogError("nGameCountForWAD:"+cnt);
			Debug.LogError("nMaxForWAD:"+nMax);
			if(cnt >= nMax)
			{
				isAvailable = true;
			}
			else
			{
				isAvailable = true;
			}
			
			if(AdManager.GetInstance().IsReadyShowAD(1))
			{
				Debug.LogError("Admob Ad is not ready==");
				isAvailable = true;
			}
			
			if(buttonGift != null)
			{
				buttonGift.isEnabled = isAvailable;
			}
			
			if(freeImage != null)
			{
				if(!isAvailable)
				{
					freeImage.color = Color.gray;
					freeImage.alpha = 0.5f;
					
					CashImage.color = Color.gray;
					CashImage.alpha = 0.5f;
					
					CashPrice.color = Color.gray;
					CashPrice.alpha = 0.5f;
				}
			}
		}
	}
	
	/// <summary>
	/// Ad buttons increment the stored GameCountForWAD counter and refresh the button before an ad
	/// is shown. Other buttons check the diamond balance and the ticket cap before opening a
	/// confirmation popup.
	/// </summary>
	void OnClick()
	{
		if(m_nFreeAD == 1)	//광고접속
		{
			int cnt	= PlayerPrefs.GetInt("GameCountForWAD",0);
			cnt++;
			PlayerPrefs.SetInt("GameCountForWAD",cnt);
			PlayerPrefs.Save();
			
			ButtonUpdate();
			
			// On this build the server first receives the ruby total (GameDiamond minus m_nPrice)
			// and the wing total (current tickets plus m_nPurchaseCount), with New_Result as the
			// reply. The Unity ad then runs. Other builds show an AdMob ad and send no update
			// here.
			if(LoginManager.Instance.isIndoVersion)
			{
				ushort rubyCount = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond - m_nPrice));
				ushort wingCount = LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket + m_nPurchaseCount));
				
				LoginManager.Instance.SetRW(rubyCount,wingCount, new LoginManager.ReceiveCallback(New_Result));
				
				ShowAdsWing_UnityAD( 1, 2, rubyCount, wingCount );
			}
			else
			{
				ShowAdsWing_Admob(1, 2);
			}
		}
		else
		{
			if(CashManager.Instance != null)
			{
				CashPopup.isPurchasing = true;
				if(m_nPurchaseCount <= 0)
				{
					// The fill-to-maximum purchase does nothing once the ticket count reaches
					// TicketCheck's m_nLimited.
					if(TicketCheck.getTicket >= TicketCheck.instance.m_nLimited)
					{
						return;
					}
					
					if(CashManager.Instance.CheckDiamond(m_nPrice))
					{
						// Once the cap is reached, only a MAX_COUNT notice appears, and both of
						// its buttons cancel.
						if(TicketCheck.getTicket >= MyDefine.LIMIT_TICKET)
						{
							CashManager.Instance.ShowPopup("MAX_COUNT", null, PurchaseCancel, PurchaseCancel );
						}
						else if ( m_nPurchaseCount > 1 && ( TicketCheck.getTicket + m_nPurchaseCount ) > MyDefine.LIMIT_TICKET )
						{
							string currentlyAvailableStr = ( ( MyDefine.LIMIT_TICKET - (short)TicketCheck.getTicket ) ).ToString();
							CashManager.Instance.ShowPopup("LIMIT_COUNT", new string[] { currentlyAvailableStr }, OnPurchaseOk, PurchaseCancel );									
						}
						else
						{
							CashManager.Instance.ShowPopup("PURCHASE_TICKET_ALL", new string[] { m_nPrice.ToString() },
								OnPurchaseOk, PurchaseCancel);
						}
						
					}
				}
				else
				{
					if ( CashManager.Instance.CheckDiamond( m_nPrice ) )
					{
						if ( TicketCheck.getTicket >= MyDefine.LIMIT_TICKET )
						{
							CashManager.Instance.ShowPopup("MAX_COUNT", null, PurchaseCancel, PurchaseCancel );
						}
						else if ( ( TicketCheck.getTicket + m_nPurchaseCount ) > MyDefine.LIMIT_TICKET )
						{
							// The popup reports how many tickets can still be bought. For example,
							// a limit of 10 with 8 held shows 2. OK still leads to OnPurchaseOk.
							string currentlyAvailableStr = ( ( MyDefine.LIMIT_TICKET - (short)TicketCheck.getTicket ) ).ToString();
							CashManager.Instance.ShowPopup("LIMIT_COUNT", new string[] { currentlyAvailableStr }, OnPurchaseOk, PurchaseCancel );
						}
						else
						{
							CashManager.Instance.ShowPopup("PURCHASE_TICKET", new string[] { m_nPrice.ToString(), m_nPurchaseCount.ToString() }, OnPurchaseOk, PurchaseCancel );
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs when OK is pressed in the confirmation popup. It computes the diamond total after
	/// paying m_nPrice and the new wing total, then sends both through SetRW with Result as the
	/// reply handler.
	/// </summary>
	public void OnPurchaseOk()
	{
		if ( m_nPurchaseCount <= 0 )
		{
			if ( LoginManager.Instance != null )
			{
				ushort rubyCount = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond - m_nPrice));
				// The fill-to-maximum purchase sends a fixed wing total of 5 instead of adding to
				// the current count.
				ushort wingCount = LoginManager.Instance.setWingCount(5);
				
				LoginManager.Instance.SetRW(rubyCount,wingCount, Result);
			}		
		}
		else
		{
			if ( LoginManager.Instance != null )
			{
				Debug.LogError("OnPurchase OK");
				
				if ( m_nFreeAD != 1 )
				{
					ushort rubyCount = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond - m_nPrice));
					ushort wingCount = LoginManager.Instance.setWingCount(MyUtils.ChangeSHORT(TicketCheck.getTicket + m_nPurchaseCount));
					
					LoginManager.Instance.SetRW(rubyCount,wingCount, Result);
				}
			}
		}
		
	}
	
	public void PurchaseCancel()
	{
		CashPopup.isPurchasing = false;
	}
	
	/// <summary>
	/// Reply for the ad path. It adds m_nPurchaseCount through AddPlayCount_Only and spends no
	/// diamonds.
	/// </summary>
	public void New_Result()
	{
		CashPopup.isPurchasing = false;
		
		Debug.LogError("(New_Result)m_nPurchaseCount:"+m_nPurchaseCount);
		
		TicketCheck.AddPlayCount_Only(m_nPurchaseCount);	
	}
	
	/// <summary>
	/// Reply for a purchase. Tickets are granted only if SpendDiamond returns true: either they are
	/// topped up to the maximum, or m_nPurchaseCount is added.
	/// </summary>
	public void Result()
	{
		CashPopup.isPurchasing = false;
		if(CashManager.Instance.SpendDiamond(m_nPrice))
		{
			if ( m_nPurchaseCount <= 0 )
			{
				TicketCheck.MaxPlayCount();
			}
			else
			{
				TicketCheck.AddPlayCount(m_nPurchaseCount);
			}
		}
	}
	
	#region ShowAdsWingReward
	/// <summary>
	/// Blocks the Android back key while the ad is open. A finished or skipped ad sends the given
	/// ruby and wing totals through RewardADsSend. The back key is re-enabled when that call
	/// returns or when the ad fails.
	/// </summary>
	public void ShowAdsWing_UnityAD( int nType, int nReward, ushort _ruby, ushort _wing )
	{
		if( isShow )
		{
			return;
		}
		
		MyAndroidBackKey.isInactive	= false;
		isShow	= true;
		
		LoginManager.Instance.ShowADwithReward( "rewardedVideoZone", ( int resultCode )=> {
			isShow	= false;
			
			if( resultCode == (int)ShowResult.FINISHED || resultCode == (int)ShowResult.SKIPPED )
			{
				LoginManager.Instance.RewardADsSend( _ruby, _wing, ( _flag ) => {
					if(_flag)
					{
						
					}
					
					MyAndroidBackKey.isInactive	= true;
					isShow	= false;
				});
			}
			else
			{
				Debug.LogError("유니티 애드광고 에러");
				
				isShow	= false;
				MyAndroidBackKey.isInactive	= true;
			}
		});
	}
	
	public void ShowAdsWing_Admob( int nType, int nReward)
	{
		if( isShow )
		{
			return;
		}
		
		MyAndroidBackKey.isInactive	= false;
		isShow	= true;
		
		// The callback re-enables the back key, clears isShow and stores 0 under ShowAdMob.
		LoginManager.Instance.ShowAD( 1, () => {
			Debug.LogError("애드몹 광고출력:윙충전");

			MyAndroidBackKey.isInactive	= true;
			isShow = false;
			PlayerPrefs.SetInt("ShowAdMob", 0);
			PlayerPrefs.Save();
		});	
	}
	#endregion
}
