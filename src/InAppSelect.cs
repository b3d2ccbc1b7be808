using UnityEngine;

public class InAppSelect : MonoBehaviour
{
	public eItemCode _Code;

	InAppInfo _info = null;
	string _strPrice = string.Empty;

	public UILabel m_uiPriceLabel;
	public UILabel m_uiBonusDescription;
	public MyPopupInfo resultPopup;

	void Start() {
		Init ();
	}

	public void Init () {
		_info = LoginManager.Instance.m_InAppList.Find (delegate (InAppInfo a) {
			return a._ItemCode == _Code;
		});

		if (_info != null) {
			_strPrice = LoginManager.Instance.GetPriceWithItem(_info);

			if(m_uiPriceLabel != null) {
				m_uiPriceLabel.text = _strPrice;
			}

			if(m_uiBonusDescription != null) {
				m_uiBonusDescription.gameObject.SetActive (!LoginManager.isLogin);
			}
		}
	}
	
	public virtual void OnClick () {
        if (LoginManager.Instance.isTest) return;

		if (_info != null && CashManager.Instance != null) {
			CashPopup.isPurchasing = true;

			if(MainMenu.Instance != null) {
				MainMenu.Instance.CheckPopup (true);
                Debug.LogError("[devlog]22");
			}

			if (CashManager.GameDiamond >= 32767) {
				CashManager.Instance.ShowPopup ("MAX_COUNT", null, PurchaseCancel, PurchaseCancel);
			} else if (_info._ItemValue > 1 && CashManager.GameDiamond + _info._ItemValue > 32767) {
				string str = (32767 - ((short)CashManager.GameDiamond)).ToString ();

				CashManager.Instance.ShowPopup ("LIMIT_DIA_COUNT", new string[]{ str }, Purchase, PurchaseCancel);
			} else {
				CashManager.Instance.ShowPopup ("PURCHASE_DIA", new string[]{Localization.instance.Get (_info._Name), Localization.instance.Get (_strPrice)}, Purchase, PurchaseCancel);
			}
		}
	}

	public void Purchase () {
		if (LoginManager.Instance != null) {
			if ((int)_Code >= 2000) {
				LoginManager.Instance.PurchaseItem (_Code, delegate(int value) {
                    if (MainMenu.Instance != null)
                    {
                        MainMenu.Instance.CheckPopup(true);
                        Debug.LogError("[devlog]23");
                    }
				    if(resultPopup != null) {
						MyPopupDialog dialog = null;
				        dialog = resultPopup.SetInfo(CashManager.Instance.m_objAnchorCenter,
				                       delegate {
											if((int)_Code >= 2001) {
												LoginManager.Instance.CheckGiftBox(delegate () {												});
											}

											Invoke("PurchaseCancel", 0.1f);
				                       },
				                       delegate {
											if((int)_Code >= 2001) {
												LoginManager.Instance.CheckGiftBox(delegate () {												});
											}

											Invoke("PurchaseCancel", 0.1f);
				                       });
						dialog.SetPrefixes(new string[] {value.ToString()});
				    }
				});
			} else {
				LoginManager.Instance.PurchaseItem (_Code, null);
				PurchaseCancel();
			}
		}
	}

	public void PurchaseCancel () {
		CashPopup.isPurchasing = false;

		if(MainMenu.Instance != null) {
			MainMenu.Instance.CheckPopup (false);
		}

        MyAndroidBackKey.isInactive = true;
	}
}
