/*
 * Shows one result prefab as a child, picked by UpdateInfo from EnchantPopup's result code. With
 * _bAutoSubmit set, it later removes that prefab, hides itself and calls the popup's Initialize.
 */
using System;
using UnityEngine;

public class EnchantResult : MonoBehaviour
{
	private void OnEnable()
	{
		MyAndroidBackKey.isInactive = true;
	}

	/// <summary>
	/// Start runs once per component, so Submit is scheduled only after the first activation.
	/// </summary>
	private void Start()
	{
		if (this._bAutoSubmit)
		{
			base.Invoke("Submit", this._dwSubmitDelay);
		}
	}

	public void UpdateInfo(int _result)
	{
		switch (_result)
		{
		// -2 and -1 share one prefab, and 2 or any other code adds nothing.
		case -2:
		case -1:
			this._objTmp = NGUITools.AddChild(base.gameObject, this._objFailed_1);
			break;
		case 0:
			this._objTmp = NGUITools.AddChild(base.gameObject, this._objFailed_0);
			break;
		case 1:
			this._objTmp = NGUITools.AddChild(base.gameObject, this._objSuccess);
			break;
		case 2:
			break;
		default:
			break;
		}
	}

	private void Submit()
	{
		if (this._objTmp != null)
		{
			UnityEngine.Object.DestroyImmediate(this._objTmp);
		}
		base.gameObject.SetActive(false);
		if (this._popupUI != null)
		{
			this._popupUI.Initialize();
		}
	}

	public EnchantPopup _popupUI;

	public GameObject _objFailed_0;

	public GameObject _objFailed_1;

	public GameObject _objSuccess;

	public bool _bAutoSubmit;

	public float _dwSubmitDelay = 2f;

	private GameObject _objTmp;
}
