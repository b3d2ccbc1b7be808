/*
 * Runs one stage of the shooter from start to result screen. Start resets counters, reads the
 * selected stage and the stored revival count, creates the player through _Controller, then waits
 * for the EnemyCreator coroutine. EnemyCreator spawns each wave prefab in order and waits for each
 * to be destroyed, then the mid boss and the final boss. When the player dies, CheckRevival either
 * spends a stored revival, which runs a countdown whose end (TimerEnd) respawns the player, or
 * opens the assassin popup that offers a diamond or ad revival a limited number of times. nDie
 * counts respawns and sets the stars saved at the end. Gold is kept as an encoded string and
 * decoded on every read, while SetPause freezes Time.timeScale and later restores the saved value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class NewGameManager : MonoBehaviour {
	public bool				m_bAdMode = false;
	/// <summary>
	/// Set in Revival and cleared at the end of TimerEnd, so it covers the whole countdown.
	/// </summary>
	private bool			m_bRevivalCountWait = false;	//부활 카운팅 중일때는 실패팝업을 띄우지 않는다
	public GameObject		m_objCounter;
	public GoogleAnalyticsV4	googleAnalytics;

	/// <summary>
	/// Per-stage setup, indexed by m_nStageNum; waves run in array order, null entries are skipped,
	/// and either boss may be left empty to skip that phase.
	/// </summary>
	[System.Serializable]
	public class StageInfo{
		public string Name;
		public GameObject[] m_objPatten;
		public GameObject m_objMidBoss;
		public GameObject m_objFinalBoss;
		public string m_strMidSpriteName = string.Empty;
		public string m_strFinalSpriteName = string.Empty;
		public int m_nHeartBonus = 100;
	}

	/// <summary>
	/// Diamond cost per offer, indexed by how many offers this stage has already shown; when empty,
	/// m_nAssassianCost is used instead.
	/// </summary>
	public int[] m_AssassianCost;
	/// <summary>
	/// Cap on how many paid-revival offers one stage may show.
	/// </summary>
	public int m_AssassineCountInGame = 1;
	/// <summary>
	/// Offers shown so far; it rises only when the player can afford the offer.
	/// </summary>
	private int nTmpssassineCountInGame = 0;
	public int m_nAssassianCost = 3;

	public bool isTest;
	public bool isTestPlayerRandom = true;
	public int nTestPlayerBodyIndex;
	public int nTestPlayerWingIndex;
	public int nTestPlayerGradeIndex;

	private static NewGameManager instance = null;
	public static NewGameManager Instance{
		get {
			return instance;
		}
	}

	public NewController	_Controller;
	public RandomMap		_randomMap;

	public Transform		_EnemyParent;
	public UISlider			m_objHPBar;
	public GameObject		m_objBossHPBar;
	public GameObject[]		m_objRevivalSprite;

	public bool				isInfiniteRevival = false;
	public bool				isShootBullet;

	public int	m_nStageNum = 0;

	public UILabel		m_uiScoreCountLabel;
	public UILabel		m_uiGoldCountLabel;
	public UILabel		m_uiWaveNumLabel;

	public PauseButton	_PauseButton;
	public SpecialSkillButton _SkillButton;
	public NewRevivalPopup	uiRevivalPopup;


	public GameObject		m_objAssassineButton;
	//assassine button
	private bool isMoveScene = false;
	private bool isResult = false;
	public bool m_bAssassinePopupOn = false;

	public AudioClip		BossBGM;
	public BGSound			BGMControll;

	public GameObject		m_ShowWaveSPrite;
	public GameObject		m_ShowMidSprite;
	public GameObject		m_ShowFinalSprite;
	public UISprite			m_uiMidSprite;
	public UISprite			m_uiFinalSprite;
	public float			m_fShowWaveTime =1.0f;
	public float			m_fShowMinTime =1.0f;
	public float			m_fShowFinalTime =1.0f;
	private GameObject		m_objTemp;

	public StageInfo[]		_StageInfo;
	
	public GameObject		m_objResult;
	public GameObject		m_objFailed;

	public GameObject		m_objCenter;




	[HideInInspector] public List<GameObject>		Items = new List<GameObject>();

	/// <summary>
	/// Falls back to MiddleBoss both when there is no MapManager and when the stage index is past
	/// the end of its special map list.
	/// </summary>
	public eTanStageType	getStageType {
		get {
			if(MapManager.Instance != null) {
				if( m_nStageNum < MapManager.Instance.m_SpecialMaps.Count) {
					return MapManager.Instance.m_SpecialMaps[m_nStageNum].StageType;
				} else {
					return eTanStageType.MiddleBoss;
				}
			} else {
				return eTanStageType.MiddleBoss;
			}
		}
	}
	public string			GetMapName{
		get {
			if(MapManager.Instance != null) {
				return MapManager.Instance.GetSpecialMap(m_nStageNum).Name;
			} else {
				return string.Empty;
			}
		}
	}
	public SpecialMapInfo	GetMapInfo{
		get {
			if(MapManager.Instance != null) {
				return MapManager.Instance.GetSpecialMap(m_nStageNum);
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Returns 0 instead of throwing when the stage has no StageInfo entry.
	/// </summary>
	public int				GetHeartBonus{
		get {
			if(_StageInfo.Length > m_nStageNum){
				return _StageInfo[m_nStageNum].m_nHeartBonus;
			}else{
				return 0;
			}
		}
	}
	/// <summary>
	/// nRevival drops by one per respawn, so this pays for unused stored revivals, e.g. bonus 100
	/// with 2 left gives 200.
	/// </summary>
	public int				GetTotalHeartBonus{
		get {			
			if( _StageInfo.Length > m_nStageNum){
				return _StageInfo[m_nStageNum].m_nHeartBonus * nRevival;
			} else {
				return 0;
			}
		}
	}

	/// <summary>
	/// Time scale saved by SetPause(true); it starts at 1, so unpausing without a prior pause gives
	/// normal speed.
	/// </summary>
	private float	m_dwOriginTime = 1;

	private int		nRevival;
	private int		nScore;
	private int		nCombo;
	private int		nPayRevival = 0;
	/// <summary>
	/// Raised only in TimerEnd, once per finished revival countdown; EnemyCreator turns it into
	/// stars.
	/// </summary>
	private int 	nDie;
	
	public string	mainScene = "Scene_home";
	/// <summary>
	/// Gold is held in MyUtils' encoded form, so even the starting zero is encoded, and every read
	/// and write goes through MyUtils.
	/// </summary>
	private string nGold = MyUtils.ChangeNumberToAlphabet("0");

	/// <summary>
	/// Once true, RevivalPopupCheck stops offering revivals and goes straight to the fail check.
	/// </summary>
	bool isPayRevival = false;

	// Use this for initialization
	void	Awake () {

		// Set in Awake so Instance is ready before any Start method runs.
		instance = this;

		// The test settings must reach the controller before Start calls CreatePlayer.
		if(_Controller != null) {
			_Controller.isTest = this.isTest;
			_Controller.isTestPlayerRandom = isTestPlayerRandom;
			_Controller.nTestPlayerBodyIndex = this.nTestPlayerBodyIndex;
			_Controller.nTestPlayerWingIndex = this.nTestPlayerWingIndex;
			_Controller.nTestPlayerGradeIndex = this.nTestPlayerGradeIndex;
		}
		MyAndroidBackKey.isInactive = false;
	}

	/// <summary>
	/// The order matters: the stage number must be read before analytics and the map creator use
	/// it, and the revival count before the player exists. Start finishes only after the whole
	/// stage coroutine has ended.
	/// </summary>
	public IEnumerator	Start() {
		ResetData();

		UICamera _uiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("loadingui"));
		if(_uiCamera != null){
			_uiCamera.allowMultiTouch = true;
		}

		if(MapManager.Instance != null)
			m_nStageNum = MapManager.Instance.m_nSelectTanMap;

		// The event value encodes the stage, e.g. stage 3 logs 203.
		googleAnalytics.LogEvent("Game", "Start", "Shooting", 200 + m_nStageNum);
		
		if(_randomMap != null)
			_randomMap.StartMapCreator(m_nStageNum);
		yield return null;
		ShowLog("Get Revival Count...");

		if(isTest) {
			nRevival = 2;
			UnityEngine.Debug.LogError("Revival Count(ixsavan)(isTest) : " + nRevival);
		} else {
			if(MyCharacterManager.Instance != null){
				nRevival = MyCharacterManager.Instance.GetAddedAssassineCount;;
				UnityEngine.Debug.LogError("Revival Count(ixsavan) : " + nRevival);
			}
		}

		// Turns on one revival icon per stored revival; CheckRevivalCount later hides them one at a
		// time from the last.
		if(nRevival > 0) {
			ShowRevivalCount();
			for (int i = nRevival; m_objRevivalSprite != null && i < m_objRevivalSprite.Length; i++)
				m_objRevivalSprite[i].SetActive(false);
		}

		ShowLog(string.Format("Revival Count : {0}", nRevival));
		
		yield return null;
		
		ShowLog("Create Player...");
		if(_Controller != null){
			// Shooting is enabled only after the player has been fully created.
			yield return StartCoroutine(_Controller.CreatePlayer(false));
			
			isShootBullet = true;
		} else {
			ShowLog("Create player failed.", 2);
			// Without a controller the stage stops here, and no enemies are ever spawned.
			yield break;
		}
		
		ShowLog("Create Enemy...");
		if(_EnemyParent==null)
			_EnemyParent = transform;	//parent

		//enemy patten
		yield return StartCoroutine("EnemyCreator");
		// Clears the offer counter only after EnemyCreator has run to completion.
		nTmpssassineCountInGame = 0;
	}

	/// <summary>
	/// Clears the finish callbacks so playing the icon tweens forward fires nothing left over from
	/// earlier use.
	/// </summary>
	public void ShowRevivalCount() {
		if (m_objRevivalSprite != null) {
			for (int i = 0; i < m_objRevivalSprite.Length; i++) {
				m_objRevivalSprite[i].SetActive(true);
				TweenScale _twscal = m_objRevivalSprite[i].GetComponent<TweenScale>();
				if (_twscal != null) {
					_twscal.eventReceiver = null;
					_twscal.callWhenFinished = null;
					_twscal.Play();
				}
			}
		}
	}

	/// <summary>
	/// Entry point for a player death; the work is done in the CheckRevivalCount coroutine.
	/// </summary>
	public void CheckRevival() {
		UnityEngine.Debug.Log("Revival Count : " + nRevival);
		StartCoroutine("CheckRevivalCount");
	}

	/// <summary>
	/// Uses icon nRevival-1, the last shown one: with 2 revivals, icon 1 plays its tween backward
	/// and the method waits until the tween disables itself, then hides that icon. nRevival itself
	/// drops later, in TimerEnd. With more revivals than icons, no icon is hidden, but the revival
	/// still runs.
	/// </summary>
	public IEnumerator CheckRevivalCount() {
		if (nRevival > 0) {
			if (m_objRevivalSprite != null) {
				if (m_objRevivalSprite.Length >= nRevival) {
					TweenScale _tween = m_objRevivalSprite[nRevival - 1].GetComponent<TweenScale>();
					if (_tween != null) {
						_tween.Play(false);
						while (_tween.enabled) {
							yield return null;
						}
					}
					m_objRevivalSprite[nRevival - 1].SetActive(false);
				}
				Revival();
			}
		} else {
			// With no stored revivals left, it waits for the paid-revival popup flow to finish.
			yield return StartCoroutine("RevivalPopupCheck");
		}

		yield return null;
	}

	/// <summary>
	/// Only type 1 hooks TimerEnd onto the first alpha tween, so only that type respawns the
	/// player; types 0 and 2 just play the counter.
	/// </summary>
	public void ShowCount(int nType)
	{
		m_objCounter.SetActive(true);

		TweenAlpha[]	_twal = m_objCounter.GetComponentsInChildren<TweenAlpha>();
		TweenScale[]	_twsc = m_objCounter.GetComponentsInChildren<TweenScale>();

		if (nType == 0) {

		} else if (nType == 1) {
			_twal[0].eventReceiver = this.gameObject;
			_twal[0].callWhenFinished = "TimerEnd";
		} else if (nType == 2) {

		}

		for (int i = 0; i < _twal.Length; i++) {
			_twal[i].Play();
		}
		for(int i = 0; i < _twsc.Length; i++){
			_twsc[i].Play();
		}
	}

	/// <summary>
	/// Called by NGUI through the callWhenFinished name set in ShowCount(1). It resets the first
	/// three alpha and scale tweens and zeroes their alpha, so the next countdown starts from
	/// scratch.
	/// </summary>
	private void TimerEnd() {
		if (m_objCounter != null) {
			TweenAlpha[]	_twal = m_objCounter.GetComponentsInChildren<TweenAlpha>();
			TweenScale[]	_twsc = m_objCounter.GetComponentsInChildren<TweenScale>();
			_twal[0].Reset();
			_twal[1].Reset();
			_twal[2].Reset();
			_twal[0].alpha = 0;
			_twal[1].alpha = 0;
			_twal[2].alpha = 0;
			_twsc[0].Reset();
			_twsc[1].Reset();
			_twsc[2].Reset();
			m_objCounter.SetActive(false);
			
		}

		// Restores the time scale saved by an earlier SetPause(true).
		SetPause(false);
		nDie ++;
		
		StartCoroutine(_Controller.CreatePlayer(true));
		
		// The guard keeps nRevival at 0 when the respawn came from a paid revival with no stored
		// revivals left.
		if (nRevival > 0) {
			nRevival--;
		}

		if (_SkillButton != null) {
			_SkillButton.ResetCoolTime();
		}
		Debug.LogError("Shooting-Rivial");

		m_bRevivalCountWait = false;
	}
	/// <summary>
	/// Sets the wait flag before the countdown starts, so RevivalPopupCheck's check after its delay
	/// does not open the fail popup during the countdown.
	/// </summary>
	public void Revival() {
			if(m_objAssassineButton != null){
				m_objAssassineButton.SetActive(false);
				m_bAssassinePopupOn = false;
			}
			m_bRevivalCountWait = true;
			ShowCount(1);
	}

	/// <summary>
	/// Blocks the back key, hides the pause button and replays every tween under the fail object
	/// from its start; shooting stops only if that object exists.
	/// </summary>
	public void ShowFailPopup() {
		MyAndroidBackKey.isInactive = true;
		isResult = true;

		if (_PauseButton != null) {
			_PauseButton.isDontShow = true;
		}
		if (m_objFailed != null) {
			m_objFailed.SetActive(true);
			UITweener[] _uitween = m_objFailed.GetComponentsInChildren<UITweener>();
			if(_uitween != null){
				for(int i=0; i<_uitween.Length; i++){
					_uitween[i].Reset();
					_uitween[i].enabled = true;
					_uitween[i].Play(true);
				}
			}
			isShootBullet = false;
		}
	}

	/// <summary>
	/// The same sequence as ShowFailPopup, but it leaves isShootBullet alone, because EnemyCreator
	/// has already cleared it.
	/// </summary>
	public void ShowCompletePopup() {
		MyAndroidBackKey.isInactive = true;
		isResult = true;

		if (_PauseButton != null) {
			_PauseButton.isDontShow = true;
		}
		if (m_objResult != null) {
			m_objResult.SetActive(true);
			UITweener[] _uitween = m_objResult.GetComponentsInChildren<UITweener>();
			if (_uitween != null) {
				for (int i = 0; i < _uitween.Length; i++) {
					_uitween[i].Reset();
					_uitween[i].enabled = true;
					_uitween[i].Play(true);
				}
			}
		}
	}

	/// <summary>
	/// Picks this offer's cost from m_AssassianCost by offer index. For example, with costs {1,3}
	/// and a cap of 2, the first offer costs 1 and enables the ad button, the second costs 3 and
	/// disables it, and a third death skips to the else branch.
	/// </summary>
	private IEnumerator	RevivalPopupCheck()
	{
		AssassinSelectPopup Popup = m_objAssassineButton != null ? m_objAssassineButton.GetComponent<AssassinSelectPopup>() : null;
		NewRevivalPopup _btnAssassine = Popup != null ? Popup.ButtonItemTan.GetComponent<NewRevivalPopup>() : null;
		
		if(!isPayRevival  && m_objAssassineButton !=null 
			&& nTmpssassineCountInGame < m_AssassineCountInGame) {
			
			UnityADsButton _btnAssassineAd = Popup.ButtonAD.GetComponent<UnityADsButton>();
			int nTmpAssaianCost;
			if(m_AssassianCost.Length <=0){
				nTmpAssaianCost = m_nAssassianCost;
			}else if ( nTmpssassineCountInGame >= 0 && nTmpssassineCountInGame < m_AssassianCost.Length){
				nTmpAssaianCost = m_AssassianCost[nTmpssassineCountInGame];
				Debug.LogError("m_AssassianCost[nTmpssassineCountInGame]:" + nTmpAssaianCost);
			}else{
				nTmpAssaianCost = m_nAssassianCost;	
				Debug.LogError("UnTmpAssaianCost = m_nAssassianCost:" + nTmpAssaianCost);
			}
			if(nTmpAssaianCost>1){
				_btnAssassineAd.enabled = false;
				_btnAssassineAd.SetButtonEnable(false);
				Debug.LogError("광고는 못본다.");
			} else {
				_btnAssassineAd.enabled = true;
				_btnAssassineAd.SetButtonEnable(true);
				Debug.LogError("광고를 본다.");
			}
			//show assassinepopup
			m_objAssassineButton.SetActive(true);
			m_bAssassinePopupOn = true;
			
			// Test mode skips the diamond check. When the player can't afford the offer, the popup
			// is shown and hidden again right away, and the offer counter does not move.
			if (isTest || CashManager.GameDiamond >= nTmpAssaianCost) {	//if count of currency is greater than 0...
				nTmpssassineCountInGame++;
				_btnAssassine.ShowWithInit(nTmpAssaianCost);
				// Waits until the revival popup closes itself, then waits 0.2 s for any revival it
				// started to raise m_bRevivalCountWait.
				while(_btnAssassine.isEnabled) {
					yield return null;
				}
				
				//sleep
				yield return new WaitForSeconds(0.2f);
				
				if(!_Controller.CheckLivePlayer(false) && !m_bRevivalCountWait) {
					ShowFailPopup();
				}
				
				///hide assassinepopup
				m_objAssassineButton.SetActive(false);
				m_bAssassinePopupOn = false;
			} else{
				if(!_Controller.CheckLivePlayer(false)) {
					ShowFailPopup();
				}
				
				///hide assassinepopup
				m_objAssassineButton.SetActive(false);
				m_bAssassinePopupOn = false;
			}
		} else {
			// Once offers run out, isPayRevival stays true from then on, unless isInfiniteRevival
			// is set.
			if(!isInfiniteRevival){
				isPayRevival = true;
			}
			
			if(!_Controller.CheckLivePlayer(false)) {
				ShowFailPopup();
			}
		}
		
		yield return null;
	}

	private IEnumerator	EnemyCreator()
	{
		// Ends quietly when no StageInfo exists for this stage, so neither the stars nor the
		// result popup are ever shown.
		if(_StageInfo == null)	yield break;

		if(_StageInfo.Length <= m_nStageNum)	yield break;


		if(_StageInfo[m_nStageNum].m_objPatten != null){
			for(int i=0; i<_StageInfo[m_nStageNum].m_objPatten.Length; i++) {
				if(_StageInfo[m_nStageNum].m_objPatten[i] == null)	continue;
				
				// m_objTemp tracks the current wave; the loop below relies on Unity's
				// destroyed-object null check, so a wave prefab must destroy itself when it is
				// cleared.
				m_objTemp =(GameObject) GameObject.Instantiate(_StageInfo[m_nStageNum].m_objPatten[i], _StageInfo[m_nStageNum].m_objPatten[i].transform.position, _StageInfo[m_nStageNum].m_objPatten[i].transform.rotation);
				m_objTemp.transform.parent = _EnemyParent;
				
				if(m_ShowWaveSPrite != null && m_uiWaveNumLabel != null) {
					m_ShowWaveSPrite.SetActive(true);
					m_uiWaveNumLabel.text = string.Format("{0}", i+ 1);

					UITweener[] _tweeners = m_ShowWaveSPrite.GetComponentsInChildren<UITweener>();
					if(_tweeners != null) {
						for( int j=0; j< _tweeners.Length; j++) {
							_tweeners[j].Reset();
							_tweeners[j].enabled = true;
							_tweeners[j].Play(true);
						}
					}

					// The wave is already live while its banner shows, so the banner time overlaps
					// the fight.
					yield return new WaitForSeconds(m_fShowWaveTime);
					m_ShowWaveSPrite.SetActive(false);
				}
				
				while(m_objTemp != null) {
					yield return null;
				}
			}
			
		}	//middle boss

		// Boss music starts even when the stage has no mid boss.
		if(SoundManager.Instance != null){
			if(BossBGM != null)
				SoundManager.Instance.PlayBGSound(BossBGM, 1.0f);
		}
		if(_StageInfo[m_nStageNum].m_objMidBoss != null){
			m_objTemp = (GameObject)GameObject.Instantiate(_StageInfo[m_nStageNum].m_objMidBoss, _StageInfo[m_nStageNum].m_objMidBoss.transform.position, _StageInfo[m_nStageNum].m_objMidBoss.transform.rotation);

			if(m_ShowMidSprite != null && m_uiMidSprite != null) {
				m_uiMidSprite.spriteName = _StageInfo[m_nStageNum].m_strMidSpriteName;
				m_ShowMidSprite.SetActive(true);

				UITweener[] _tweeners = m_ShowMidSprite.GetComponentsInChildren<UITweener>();
				if(_tweeners != null) {
					for( int j=0; j< _tweeners.Length; j++) {
						_tweeners[j].Reset();
						_tweeners[j].enabled = true;
						_tweeners[j].Play(true);
					}
				}

				yield return new WaitForSeconds(m_fShowMinTime);

				if(m_objBossHPBar != null){
					m_objBossHPBar.SetActive(true);
				}
				m_ShowMidSprite.SetActive(false);
			}
			
			// Like the waves, the boss phase ends only when the boss object is destroyed.
			while(m_objTemp != null) {
				yield return null;
			}

			if(m_objBossHPBar != null){
				m_objBossHPBar.SetActive(false);
			}
		}	//fianl boss
		if(_StageInfo[m_nStageNum].m_objFinalBoss != null){
			m_objTemp = (GameObject)GameObject.Instantiate(_StageInfo[m_nStageNum].m_objFinalBoss, _StageInfo[m_nStageNum].m_objFinalBoss.transform.position, _StageInfo[m_nStageNum].m_objFinalBoss.transform.rotation);
			
			
			if(m_ShowFinalSprite != null && m_uiFinalSprite != null) {
				m_uiFinalSprite.spriteName = _StageInfo[m_nStageNum].m_strFinalSpriteName;
				m_ShowFinalSprite.SetActive(true);
				
				UITweener[] _tweeners = m_ShowFinalSprite.GetComponentsInChildren<UITweener>();
				if(_tweeners != null) {
					for( int j=0; j< _tweeners.Length; j++) {
						_tweeners[j].Reset();
						_tweeners[j].enabled = true;
						_tweeners[j].Play(true);
					}
				}
				
				yield return new WaitForSeconds(m_fShowFinalTime);
				
				if(m_objBossHPBar != null){
					m_objBossHPBar.SetActive(true);
				}
				m_ShowFinalSprite.SetActive(false);
			}
			
			while(m_objTemp != null) {
				yield return null;
			}

			if(m_objBossHPBar != null){
				m_objBossHPBar.SetActive(false);
			}
		}


		if(BGMControll != null){
			BGMControll.PlaySound();
		}
		// Stops player fire after the last boss, before items are collected and the clear
		// animation plays.
		isShootBullet = false;


		//아이템 보드 제거 확인

		if(Items != null) {
			// Each frame drops destroyed entries, so the loop ends only when every item registered
			// in Items is gone.
			while(Items.Count > 0) {
				Items.RemoveAll(a => a == null);
				
				yield return null;
			}
		}

		// A player who is dead at this point must be revived before the stage can finish.
		if(_Controller != null){
			while(!_Controller.CheckLivePlayer(true))	yield return null;
			
			//sleep
			yield return new WaitForSeconds(0.2f);
			
			_Controller.RemoveSkill();
			
			yield return StartCoroutine(_Controller.ClearAnimation(0.1f));
		}

		UnityEngine.Debug.Log(m_nStageNum + " -> " + nDie);
		//별개수 확인
		int nStarCount = 0;
		// Stars by respawn count: 0 gives 3, 1 to 2 gives 2, and 3 or more gives 1.
		if(nDie == 0){
			nStarCount = 3;
		} else if(nDie >= 1 && nDie <= 2){
			nStarCount = 2;
		} else if(nDie == 3){
			nStarCount = 1;
		} else if(nDie == 4){
			nStarCount = 1;
		} else if(nDie == 5){
			nStarCount = 1;
		} else {
			nStarCount = 1;
		}
		// Saves the stars under a per-stage key, e.g. stage 4 uses "shmup_star_4".
		if(GetMapInfo != null)
			GetMapInfo.SetLevel(nStarCount, string.Format("shmup_star_{0}", m_nStageNum));

		ShowCompletePopup();
		
		yield return null;
	}
	/// <summary>
	/// Decodes the stored string on every call; int.Parse throws if the decoded text is not a plain
	/// integer.
	/// </summary>
	public	int		GetGold{
		get {
			return int.Parse(MyUtils.ChangeAlphabetToNumber(nGold));
		}
	}
	public	int		AddGold(int count)
	{
		// Decodes the gold, adds the amount, passes the sum through MyUtils.ChangeINT and encodes
		// it again; the label shows grouped digits, e.g. 12345 becomes "12,345".
		nGold = MyUtils.ChangeNumberToAlphabet(MyUtils.ChangeINT(GetGold + count).ToString());
		
		if(m_uiGoldCountLabel != null){
			m_uiGoldCountLabel.text = GetGold.ToString("#,##0");
		}
		
		return GetGold;
	}
	public int		GetScore{
		get { return nScore; }
	}
	public int		AddScore(int count)
	{
		nScore += count;

		if(m_uiScoreCountLabel != null){
			m_uiScoreCountLabel.text = nScore.ToString("#,##0");
		}

		return nScore;
	}

	public void	MoveMain()
	{
		// The flag stops a second call from starting another scene load.
		if(isMoveScene)	return;
		
		MyAndroidBackKey.isInactive = false;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		
		Application.LoadLevel(mainScene);
		isMoveScene = true;
	}

	private void	ResetData()
	{
		ShowLog("Reset Data...");
		// Clears only revivals, score, combo and the shooting flag; gold and nDie keep their field
		// values.
		nRevival = 0;
		nScore = 0;
		nCombo = 0;
		isShootBullet = false;
	}

	// Log method
	private void ShowLog(string msg, short sType = 0)
	{
		// Logs only in the editor: 0 is a log, 1 a warning, 2 an error, and any other value is
		// dropped.
		if (Application.isEditor) {
			if(sType == 0)	Debug.Log(msg);
			else if(sType == 1)	Debug.LogWarning(msg);
			else if(sType == 2)	Debug.LogError(msg);
		}
	}

	/// <summary>
	/// m_bAdMode mirrors the pause state. Pausing saves the current scale and unpausing restores
	/// it, which also clears the pause button's own flag.
	/// </summary>
	public void SetPause(bool bSet){
		if(bSet){
			m_bAdMode = true;
			m_dwOriginTime = Time.timeScale;
			Time.timeScale = 0;
		}else{
			m_bAdMode = false;
			if(_PauseButton != null){
				_PauseButton.isPause = false;
			}
			Time.timeScale = m_dwOriginTime;
		}
	}

	private void OnDestroy(){
		instance = null;
	}
}
