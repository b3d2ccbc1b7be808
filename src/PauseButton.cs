/*
 * Runs the in-match pause menu and the way out of a match. GamePause shows the pause panel and
 * sets Time.timeScale to 0. GameResume hides the panel and plays the countdown tweens under
 * m_objCounter. CountEnd then restores the time scale and rewinds those tweens for the next use.
 * isShmup chooses between two game managers: the GameManager path saves and restores the previous
 * time scale, while the shmup path resumes at 1 unless the panel was opened again during the
 * countdown. GoMainMenu updates the ad counters in PlayerPrefs, reports the give-up through
 * LoginManager, and loads the home scene in that call's callback.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public bool					isShmup;
	public string				m_strTutorName = "gameTutor";
	public string				m_strMainName = "Scene_home";
	public GameObject			m_objPause;
	public GameObject			m_objCounter;
	public GameObject			m_objShootComment;
	public MyTutorial			m_myTutorial;

	[HideInInspector]
	public bool					isDontShow = false;

	bool						m_bReady = false;
	bool						m_bHome = false;
	/// <summary>
	/// Time scale saved by GamePause in non-shmup mode so that CountEnd can restore it, for example
	/// 1.5 rather than a plain 1.
	/// </summary>
	float						m_dwOriginTime = 1;
	string						m_strTitleName = "Scene_title";
	[HideInInspector]
	public bool					isPause = false;


	/// <summary>
	/// Static flag, so it is shared by every instance; resume, restart and going home all clear it.
	/// </summary>
	public static bool			g_bThread = false;

	public void GamePause()
	{
		Debug.LogError ("isDontShow : " + isDontShow+" isPause:"+isPause);
		Debug.LogError ("isShmup : " + isShmup);
		if (isShmup == false) {
			Debug.LogError ("Pause : " + GameManager.Instance.Pause+" g_bCrash:"+Ani_Player.g_bCrash);
		}
		// isPause stops a second pause from stacking, and isDontShow blocks pausing entirely.
		if (isDontShow || isPause)
			return;

		if (isShmup == false) {
			if (GameManager.Instance.Pause == false &&
				Ani_Player.g_bCrash == false) {
				isPause = true;
				GameManager.Instance.Pause = true;
				m_objPause.SetActive (true);
				// Saved before zeroing; writing 0 first would make CountEnd restore 0 and leave
				// the game frozen.
				m_dwOriginTime = Time.timeScale;
				Time.timeScale = 0;
				Debug.LogError ("Pause! Time Scale : " + m_dwOriginTime + " -> 0");


			} else {
				
				// Reached when GameManager is already paused or the player has crashed, so no
				// panel opens.
				isPause = false;
			}
		} else {
		
			if (NewGameManager.Instance.m_bAssassinePopupOn == false) {
				m_objPause.SetActive (true);
				Time.timeScale = 0;
				isPause = true;
			} else {
				isPause = false;
			}
		}
	}
	public void GameResume()
	{
		if (!isPause)
			return;
		// isPause clears at once, but timeScale stays 0 until CountEnd. During the countdown
		// GameManager.Pause is still true, so a second GamePause opens no panel.
		isPause = false;
		if (isShmup == false) {
			if (GameManager.Instance.Pause == true) {
				if (g_bThread) {
					g_bThread = false;
				}
				m_objPause.SetActive(false);
				ShowCount ();
			}
		} else {
			if (g_bThread) {
				g_bThread = false;
			}
			m_objPause.SetActive(false);
			ShowCount();
		}
	}
	public void ReviewTutorial()
	{
		if (m_myTutorial != null) {
			
			if (m_objPause != null) {
				m_objPause.SetActive (false);
			}
			// The callback runs once the tutorial has been reset, then starts the countdown with
			// the shoot comment.
			m_myTutorial.ResetTutorial(delegate {

				this.isPause = false;

				ShowCountwithComment();
			});

		}

	}

	void GameReStart()
	{
		// m_bReady makes a repeated call a no-op, so the scene load starts only once.
		if (!m_bReady) {
			m_bReady = true;
			if (g_bThread) {
				g_bThread = false;
			}
			GlobalDefine.GameInit();

			StartManager.g_bReady = true;

			System.GC.Collect();
			Resources.UnloadUnusedAssets();

			if (LoginManager.Instance != null)
			{
				Application.LoadLevelAsync(m_strMainName);
			}
			else
			{
				Application.LoadLevelAsync(m_strMainName);
			}
		}
	}

	void GoMainMenu()
	{

		if (!m_bHome)
		{
			int gameCount = PlayerPrefs.GetInt ("GameCountForAD", 0);
			int day = PlayerPrefs.GetInt ("DayAdInterval", 3);
			int dayMaxCnt = PlayerPrefs.GetInt ("DayAdMaxCnt", 5);
			if (isShmup == true) {
				gameCount++;
			}
			// Computed before the day==0 substitution, so day 3 and max 5 give 15, while day 0
			// gives 0.
			int dayOption = day * dayMaxCnt;

			if (day == 0)
			{
				// Makes the modulo below divide by 1 rather than by zero. With dayOption already
				// 0, an ad is flagged only when gameCount is 0 or less.
				day = 1;
				dayMaxCnt = 0;
			}


			// Example with day 3 and dayOption 15: a count of 6 passes and sets ShowAdMob. A count
			// of 18 passes the modulo but is stored clamped to 16. A count of 7 is stored
			// unchanged.
			if (gameCount % day == 0)
			{
				if (gameCount <= dayOption)
				{
					PlayerPrefs.SetInt ("ShowAdMob", 1);
					PlayerPrefs.Save ();
					PlayerPrefs.SetInt ("GameCountForAD", gameCount);
					PlayerPrefs.Save ();
				}
				else
				{
					if (dayOption >= 0)
					{
						if (gameCount > dayOption)
						{
							gameCount = dayOption+1;
						}
					}
					PlayerPrefs.SetInt ("GameCountForAD", gameCount);
					PlayerPrefs.Save ();
				}
			}
			else
			{
				PlayerPrefs.SetInt ("GameCountForAD", gameCount);
				PlayerPrefs.Save ();
			}

			// Set before the asynchronous give-up call so that repeated taps do not report twice.
			m_bHome = true;
			if (g_bThread) {
				g_bThread = false;
			}


			if (isShmup == false) {
				if (MapManager.Instance != null) {
					for (int i = 0; i < MapManager.Instance.m_bBossState.Length; i++) {
						MapManager.Instance.m_bBossState [i] = false;
					}
				}
				// The scene changes only from the server callback, so the home scene never loads
				// before the give-up is sent.
				LoginManager.Instance.GiveUpGame (MoveScene);
			} else {
				ushort ItemValue = 0;
				if (ItemManager.Instance != null) {

					EffectItem s_skill = ItemManager.Instance.SelectedItem.Find (a => a._type == eItemType.SpecialSkill);

					if (s_skill != null) {
						// Reports the remaining uses of the selected special-skill item, or 0 when
						// none is selected.
						ItemValue = (ushort)s_skill.value;
					}
				}
				LoginManager.Instance.ShmupGameGiveUp (ItemValue, () => {
					MoveScene();
				});
			}
		}
	}
	void MoveScene()
	{
		GlobalDefine.GameInit();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		if (LoginManager.Instance != null)
		{
			Application.LoadLevelAsync(m_strMainName);
		}
		else
		{
			Application.LoadLevelAsync(m_strMainName);
		}
	}

	void ShowCount()
	{
		m_objCounter.SetActive (true);

		// Every tween under the counter plays forward from its start; CountEnd rewinds them for
		// the next pause.
		TweenAlpha[] arrTweenAlpha = m_objCounter.GetComponentsInChildren<TweenAlpha> ();
		TweenScale[] arrTweenScale = m_objCounter.GetComponentsInChildren<TweenScale> ();

		for (int i = 0; i <arrTweenAlpha.Length; i++) {
			arrTweenAlpha [i].Play (true);
		}
		for (int i = 0; i <arrTweenScale.Length; i++) {
			arrTweenScale [i].Play (true);
		}
	}

	void ShowCountwithComment()
	{
		m_objCounter.SetActive (true);

		TweenAlpha[] arrTweenAlpha = m_objCounter.GetComponentsInChildren<TweenAlpha> ();
		TweenScale[] arrTweenScale = m_objCounter.GetComponentsInChildren<TweenScale> ();

		for (int i = 0; i <arrTweenAlpha.Length; i++) {
			arrTweenAlpha [i].Play (true);
		}
		for (int i = 0; i <arrTweenScale.Length; i++) {
			arrTweenScale [i].Play (true);
		}
			
		// Flags GameManager so the shoot comment is shown after the tutorial replay.
		GameManager.Instance.m_bShowShootComment = true;
	}
	void ShowShootComment()
	{

	}
	/// <summary>
	/// Ends the countdown by restoring time, then resets each tween and forces alpha 0 and scale
	/// (100,100,1) so the next countdown starts hidden.
	/// </summary>
	void CountEnd()
	{
		if (isShmup == false) {
			if (GameManager.Instance.Pause) {
				Time.timeScale = m_dwOriginTime;
				GameManager.Instance.Pause = false;
				Debug.Log ("Pause! Time Scale : 0 -> " + m_dwOriginTime);
			}
		} else if (!isPause) {
			Time.timeScale = 1;
		}

		TweenAlpha[] arrTweenAlpha = m_objCounter.GetComponentsInChildren<TweenAlpha> ();
		for (int i = 0; i <arrTweenAlpha.Length; i++) {
			arrTweenAlpha [i].enabled = false;
			arrTweenAlpha [i].Reset ();
			if (arrTweenAlpha [i].GetComponent<UILabel> () != null) {
				arrTweenAlpha [i].GetComponent<UILabel> ().alpha = 0;
			}
			if (arrTweenAlpha [i].GetComponent<UISprite> () != null) {
				arrTweenAlpha [i].GetComponent<UISprite>().alpha = 0;
			}
		}
		TweenScale[] arrTweenScale = m_objCounter.GetComponentsInChildren<TweenScale> ();
		for (int i = 0; i <arrTweenScale.Length; i++) {
			arrTweenScale [i].enabled = false;
			arrTweenScale [i].Reset ();
			arrTweenScale[i].transform.localScale = new Vector3 (100, 100, 1);
		}

		m_objCounter.SetActive (false);
	}
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Debug.LogError ("m_bAdMode=" + (isShmup ? NewGameManager.Instance.m_bAdMode : GameManager.Instance.m_bAdMode)+"isShmup:"+isShmup);
			if (!isShmup) {
				// Backgrounding the app auto-pauses, except in a tutorial or while ad mode is set.
				if (!MyTutorial.isTutorial && GameManager.Instance.m_bAdMode == false) {
					GamePause ();
				}
			
			} else {
				if (!MyTutorial.isTutorial && NewGameManager.Instance.m_bAdMode == false) {
					GamePause ();
				}
			}

		}
		else
		{
		}
	}

}
