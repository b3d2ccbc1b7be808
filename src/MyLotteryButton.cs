/*
 * Drives the shop button for one card type. It shows either the owned card count with the draw
 * button enabled, or the diamond price with the purchase button enabled, and it refreshes on
 * enable and after a purchase. A click with enough diamonds opens a confirmation popup through the
 * parent myLotteryMenu. Confirming sends the purchase to LoginManager with the new ruby total. Its
 * Result callback then deducts the diamonds locally, grants m_nCount cards and refreshes the
 * display.
 */
using UnityEngine;

public class MyLotteryButton : MonoBehaviour
{
	/// <summary>
	/// These values double as CashManager card indices: 0–3 are the base set and 4–7 the A set, so
	/// MyLottery selects a card with base + 4 × type.
	/// </summary>
	public	enum	eCardType
	{
		RandomCard = 0,
		BodyCard = 1,
		WingCard = 2,
		OptionCard = 3,
		RandomCardA = 4,
		BodyCardA = 5 ,
		WingCardA = 6,
		OptionCardA = 7,

	}

	public	string 	m_strCardName = string.Empty;
	/// <summary>
	/// Cards granted per purchase, and the default diamond price; Check may replace m_nPrice with a
	/// price from the server.
	/// </summary>
	public	int		m_nCount = 1;
	public	int		m_nPrice = 5;

	public	eCardType	eType ;
	public	UIButton	uiPurchaseButton ;
	public	UIButton	uiLotteryButton ;
	public	UISprite	uiSprite ;
	public	string		NormalSprite;
	public	string		ButtonSprite;
	public	UILabel		uiButtonLabel ;
	public	string		NormalText;
	public	string		ButtonText;
	public	GameObject	m_objEffect;


	public	UILabel		uiCountLabel ;

	public	UILabel		priceLabel ;

	/// <summary>
	/// Holds -1 until Check reads the count for eType.
	/// </summary>
	int		_CardCount = -1;
	myLotteryMenu	menu ;

	void OnEnable() {
		Check();
	}

	void Start() {
		// Start runs after the first OnEnable, so menu is still null during that first Check,
		// which does not use it.
		menu = transform.parent.GetComponent<myLotteryMenu>();
	}

	void	Popup() {
		if ( menu != null ) menu.Popup( true );
	}

	void	ClosePopup() {
		if ( menu != null ) menu.Popup( false );
	}

	/// <summary>
	/// Nothing happens unless CheckDiamond passes; the popup arguments fill in the price, the
	/// localized card name and the count.
	/// </summary>
	void	OnClick() {

		if ( CashManager.Instance != null ) {

			if ( CashManager.Instance.CheckDiamond( m_nPrice ) ) {
				Popup();

				CashManager.Instance.ShowPopup( "PURCHASE_CARD", new string[] { m_nPrice.ToString(),  Localization.instance.Get(m_strCardName), m_nCount.ToString() }
				, new MyPopupDialog.delegateDialogResult( OnPurchaseOk )
				, new MyPopupDialog.delegateDialogResult( PurchaseCancel ) );
			}
		}
	}

    public void OnPurchaseOk()
    {
        MyAndroidBackKey.isInactive = true;

        if (LoginManager.Instance != null)
        {
            // The new ruby total is worked out locally as current diamonds minus the price before
            // the server call; local diamonds are spent only later, in Result.
            ushort curRuby = LoginManager.Instance.setRubyCount(MyUtils.ChangeSHORT(CashManager.GameDiamond - m_nPrice));
            LoginManager.Instance.BuyCard((ushort)eType, curRuby, Result);
        }

        ClosePopup();
    }

	public	void	PurchaseCancel() {
		MyAndroidBackKey.isInactive = true;
        ClosePopup();
	}

	public	void	Result() {
		// Cards are granted only if SpendDiamond succeeds; Check then switches the button to the
		// draw state.
		if ( CashManager.Instance.SpendDiamond( m_nPrice ) ) {
			CashManager.Instance.EarnCard( (int)eType, m_nCount );
			Check();
		}
	}

	void	Check() {
        if (uiCountLabel != null)
        {
            if (eType == eCardType.RandomCard)
            {
                _CardCount = CashManager.RandomCard;
            }
            else if (eType == eCardType.BodyCard)
            {
                _CardCount = CashManager.BodyCard;
            }
            else if (eType == eCardType.WingCard)
            {
                _CardCount = CashManager.WingCard;
            }
            else if (eType == eCardType.OptionCard)
            {
                _CardCount = CashManager.OptionCard;
            }
            else if (eType == eCardType.RandomCardA)
            {
                _CardCount = CashManager.RandomCardA;
            }
            else if (eType == eCardType.BodyCardA)
            {
                _CardCount = CashManager.BodyCardA;
            }
            else if (eType == eCardType.WingCardA)
            {
                _CardCount = CashManager.WingCardA;
            }
            else if (eType == eCardType.OptionCardA)
            {
                _CardCount = CashManager.OptionCardA;
            }

            // A count of zero or less switches to buy mode; otherwise the count is shown and
            // drawing is enabled.
            if (_CardCount <= 0)
            {
                // 가격 정보 업데이트하기.
                if (LoginManager.Instance != null)
                {
                    short shPrice = LoginManager.Instance.GetCardPrice((int)eType);
                    if (shPrice > 0)
                    {
                        int nPrice = LoginManager.Instance.getRubyCount((ushort)shPrice);
                        // A converted server price is accepted only from 1 to 30; otherwise the
                        // previous m_nPrice stays, so a converted 45 leaves the default of 5.
                        if (nPrice > 0 && nPrice <= 30)
                        {
                            m_nPrice = nPrice;
                        }
                    }
                }

                // In buy mode the count label shows the price instead.
                uiCountLabel.text = m_nPrice.ToString();
                if (uiSprite != null) uiSprite.spriteName = Localization.instance.Get(ButtonSprite);
                if (uiButtonLabel != null) uiButtonLabel.text = Localization.instance.Get(ButtonText);

                if (m_objEffect != null) m_objEffect.SetActive(false);

                if (uiPurchaseButton != null)
                {
                    uiPurchaseButton.isEnabled = true;
                    uiPurchaseButton.UpdateColor(true, false);
                }
                if (uiLotteryButton != null)
                {
                    uiLotteryButton.isEnabled = false;
                    uiLotteryButton.UpdateColor(false, true);
                }
            }
            else
            {
                uiCountLabel.text = _CardCount.ToString();
                if (uiSprite != null) uiSprite.spriteName = Localization.instance.Get(NormalSprite);
                if (uiButtonLabel != null) uiButtonLabel.text = Localization.instance.Get(NormalText);

                if (m_objEffect != null) m_objEffect.SetActive(true);

                if (uiPurchaseButton != null)
                {
                    uiPurchaseButton.isEnabled = false;
                    uiPurchaseButton.UpdateColor(false, true);
                }
                if (uiLotteryButton != null)
                {
                    uiLotteryButton.isEnabled = true;
                    uiLotteryButton.UpdateColor(true, false);
                }
            }
		}

	}
}
