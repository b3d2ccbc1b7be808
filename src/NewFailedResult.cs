/*
 * Shows the failed-stage screen and reports the result to the server. Start fills the labels and
 * locks the OK button, waits for SaveResult to finish the report, then updates the ad counter
 * saved in PlayerPrefs and unlocks the button. The Escape key returns to the main screen only
 * after SaveResult sets isResult.
 */
using UnityEngine;
using System.Collections;

public class NewFailedResult : MonoBehaviour
{
	public UILabel _GoldLabel;
	public UILabel _MapNameLabel;
	public UIButton _OKButton;
	public UISprite _LevelSprite;

	public string _strLevelFormat = "Tan_stars_{0:00}";

	int gameCountAD;
	int nGameInterval;
	int nGameMaxCount;
	bool isResult;

	private IEnumerator Start()
	{
		gameCountAD = PlayerPrefs.GetInt ("GameCountForAD", 0);

		nGameInterval = PlayerPrefs.GetInt ("DayAdInterval", 3);
		nGameMaxCount = PlayerPrefs.GetInt ("DayAdMaxCnt", 5);

		gameCountAD++;

		CheckUI ();

		// The ad counter is written only after the report has completed.
		yield return StartCoroutine ("SaveResult");

		Debug.LogError ("NewFailedResult AD Count : " + gameCountAD);
		Debug.LogError ("DayAdInterval : " + nGameInterval);
		Debug.LogError ("DayAdMaxCnt : " + nGameMaxCount);

		// The limit is taken before the zero-interval guard, so an interval of 0 gives a limit of
		// 0. Example: interval 3 and max 5 give 15, so ads are flagged on games 3, 6, 9, 12 and
		// 15.
		int nTmpAdLimit = nGameInterval * nGameMaxCount;

		// This guard prevents a modulo by zero below.
		if (nGameInterval == 0) {
			nGameInterval = 1;
			nGameMaxCount = 0;
		}

		if (gameCountAD % nGameInterval == 0) {
			if (gameCountAD <= nTmpAdLimit) {
				PlayerPrefs.SetInt ("ShowAdMob", 1);
				PlayerPrefs.Save ();
			} else if (nTmpAdLimit >= 0 && gameCountAD > nTmpAdLimit) {
				// Past the limit, the counter is held at limit + 1. With a limit of 15, game 18 is
				// reset to 16, so the count cycles through 16 and 17 and never flags another ad.
				gameCountAD = nTmpAdLimit + 1;
			}

			PlayerPrefs.SetInt ("GameCountForAD", gameCountAD);
			PlayerPrefs.Save ();
		} else {
			PlayerPrefs.SetInt ("GameCountForAD", gameCountAD);
			PlayerPrefs.Save ();
		}

		if (_OKButton != null) {
			_OKButton.isEnabled = true;
		}
	}

	IEnumerator SaveResult()
	{
		_SHMUP_GAMEEND_DATA _data = new _SHMUP_GAMEEND_DATA();
		_data.bSuccess = false;
		if (NewGameManager.Instance != null) {
			_data.m_sMapNum = (short)NewGameManager.Instance.m_nStageNum;
			_data.m_sGameCount = (short)NewGameManager.Instance.GetMapInfo.PlayCount;
		}
		if (CashManager.Instance != null && DataManager.Instance != null && LoginManager.Instance != null)
		{
			int _getGold = 0;

			_getGold += NewGameManager.Instance.GetGold;

			_data.m_nGoldCount = LoginManager.Instance.setGoldCount ((uint)CashManager.Instance.EarnCoin(_getGold));
			_data.m_sRubyCount = LoginManager.Instance.setRubyCount ((ushort)CashManager.GameDiamond);
			_data.m_sBoxCount = (ushort)CashManager.GameEnchant;
			_data.m_sDiceCount = (ushort)BonusManager.BonusCount;

			_data.isCardChange = false;
			_data.isSpecialParts = false;

			_data.m_sSkillCount = 0;

			if(ItemManager.Instance != null)
			{
				var m_SpecialSkillItem = ItemManager.Instance.SelectedItem.Find(a => a._type == eItemType.SpecialSkill);
				if(m_SpecialSkillItem != null)
				{
					_data.m_sSkillCount = (ushort)m_SpecialSkillItem.value;
				}
			}

			var isSendData = false;

			// The callback sets the flag, and the loop below checks it once per frame until the
			// send completes.
			LoginManager.Instance.ShmupGameEnd(_data, () =>
				{
					isSendData = true;
				},false);

			while (!isSendData)
				yield return null;
		}
		yield return null;

		// This is set even when the managers are missing and nothing was sent.
		isResult = true;
	}

	public void CheckUI()
	{
		if (NewGameManager.Instance != null) {
			if (_GoldLabel != null) {
				_GoldLabel.text = NewGameManager.Instance.GetGold.ToString ("#,##0");
			}

			if (_MapNameLabel != null) {
				_MapNameLabel.text = Localization.instance.Get (NewGameManager.Instance.GetMapName);
			}

			if (_LevelSprite != null) {
				// The star level fills the two-digit format; a level of 3 gives "Tan_stars_03".
				int num = NewGameManager.Instance.GetMapInfo.getLevel (string.Format("shmup_star_{0}", NewGameManager.Instance.m_nStageNum));
				if (!string.IsNullOrEmpty (_strLevelFormat)) {
					_LevelSprite.spriteName = string.Format (_strLevelFormat, num);
				}
			}

			if (_OKButton != null) {
				_OKButton.isEnabled = false;
			}
		}
	}

	private void Update()
	{
		if (isResult && Input.GetKeyDown (KeyCode.Escape)) {
			NewGameManager.Instance.MoveMain ();
		}
	}
}
