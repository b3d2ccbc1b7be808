/*
 * Runs the race-mode result screen: it turns the run's figures into animated score, experience and
 * reward tallies, credits the rewards and sends an end-of-game record before returning to the main
 * menu. The static ResultInfo and DoubleInfo store the run's figures and doubling flags in static
 * fields, which outlive instances and scene loads. Start settles boss progress and fades the cover
 * in, which leads to CheckMission. UpdateInfo computes the total and starts CheckResult, which
 * runs every check coroutine in a fixed order, sends the data, then enables the exit button. Each
 * step waits on the shared m_bNext flag, which NextStep, tween callbacks, popups and the number
 * counters set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultManager : MonoBehaviour {
   public string[] m_strAddExpMent = new string[4]; //보너스 메세지
   [HideInInspector]
   public float m_dwScoreSpeed = 1.0f; //점수 증가량
   [HideInInspector]
   public float m_dwScoreDelay = 0.5f; //스탭 할 때마다 주는 딜레이
   
   #region 정적 변수
   public static ResultManager Instatnce { get { return instance; } }

   /// <summary>
   /// These statics are filled by ResultInfo and DoubleInfo and read by the check coroutines; only
   /// the ResultInfo values are cleared by ResetValue.
   /// </summary>
   static int g_nDistance; //거리
   static int g_nScore; //점수
   static int g_nCoin; //코인
   static int g_nBonus; //횟수
   static int g_nTotalScore; //거리+점수
   static int g_nBestScore; //베스트 점수
   static int g_nDiamond; //다이아 몬드
   /// <summary>
   /// Per-type card gains indexed 0 to 7; CheckCard's fallback path and SaveServerData's card flag
   /// read it, so it must hold at least eight entries there.
   /// </summary>
   static int[] g_nCard; //뿅망치 숫자
   static int g_nComboBonus; //콤보 보상
   static int g_nMaxCombo; //최대 콤보
   
   /// <summary>
   /// Level divided by 100, set in CalcScore; UpdateInfo shows it as a whole percentage.
   /// </summary>
   static float g_dwAlphaRate; //보너스 내역 (몇%인지)
   
   //2배 체크
   static bool g_bDoubleScore;
   static bool g_bDoubleCoin;
   static bool g_bDoubleExp;

   /// <summary>
   /// Singleton slot: Awake claims it or destroys the duplicate, and OnDestroy clears it only if
   /// this instance still holds it.
   /// </summary>
   static ResultManager instance = null;
   #endregion
   
   #region Public 변수
   public UILabel m_uiAddExp; //경험치

   public string m_strMainMenuName = "Scene_home"; //메인메뉴 Scene 이름

   public GameObject m_objBox_01;
   public GameObject m_objBox_02;
   public GameObject m_objBox_03;
   
   public TropyPopup m_TropyPop;


   public UILabel m_uiExpLabel;
   /// <summary>
   /// Holds the character manager's previous center object so OnDestroy can put it back after Start
   /// swaps in this scene's UI.
   /// </summary>
   GameObject m_objPrevCenter;
   public UILabel m_uiDistanceLabel; //거리 Label
   public UILabel m_uiScoreLabel; //점수 Label
   public UILabel m_uiTotalScoreLabel; //거리+점수 Label
   public UILabel m_uiAlphaRateLabel; //보너스 내역 (몇%인지) Label
   public UILabel m_uiBestScoreLabel; //베스트 점수 Label
   public UILabel m_uiGetCoinLabel; //획득 코인 Label
   public UILabel m_uiGetComboCoinLabel;	//콤보점수
   public UILabel m_uiGetMagnetCoinLabel;	//자석점수
   public UILabel m_uiGetMaxComboLabel;	//최대 콤보
   
   public GameObject m_objUICenter; //전체 UI찾기용 Obj

   public GameObject m_objResultPanel; //Result UI Panel
   public GameObject m_objStartButton;
   public GameObject m_objScoreDouble; //Score 2배일 때 사용할 prefab
   public GameObject m_objCoinDouble; //Coin 2배일 때 사용할 prefab
   public GameObject m_objExpDouble; //Exp 2배일 때 사용할 prefab
   public GameObject m_objNewHighScore; //신기록 Prefab
   public GameObject m_objMagnetCoinInfo; //자석 보너스 표시하기

   public MyPrideRank m_PridePop; //뽑기 랭킹 팝업

   public GameObject m_objUICover; //Scene Change시 Cover
   public GameObject m_objUILoading; //UI Loading

   #endregion
   
   #region Private 변수
   /// <summary>
   /// Single accumulator shared by every counter loop; NumberCounter resets it to zero when a
   /// target is reached, so only one counter may run at a time.
   /// </summary>
   float m_dwCountScore = 0.0f; //증가하는 점수 데이터
   
   /// <summary>
   /// Set in CheckScore when the total beats the stored best, then used to show the best-score
   /// label and effect once counting ends.
   /// </summary>
   bool m_bBestScore = false;
   
   //2배 안한 정보
   int m_nDistance = 0; //거리
   /// <summary>
   /// Level-boosted total from CalcScore; CheckScore copies it into g_nTotalScore, and with doubled
   /// experience it is then raised by 20 percent before CheckLevel feeds it to Update_Exp_Level.
   /// </summary>
   int m_nTotalOrigin = 0; //거리+점수(합산)
   
   int m_nScore = 0; //점수
   int m_nCoin = 0; //코인
   int m_nBonus = 0; //Combo 횟수

   
   int m_nBestScore = 0; //최고점수

   /// <summary>
   /// Ad counters read from PlayerPrefs in CheckResult: stored play count, interval and daily
   /// maximum.
   /// </summary>
   int gameCountAD = 0;
   int nGameInterval=0;
   int nGameMaxCount = 0;
   #endregion

   #region Property,지역 변수
   /// <summary>
   /// Guards GameStart so repeated taps or Escape presses start only one fade and scene change.
   /// </summary>
   bool m_bReady = false;
   /// <summary>
   /// Handshake flag: every wait loop spins until it turns true, then sets it back to false so the
   /// next step starts from a clean state.
   /// </summary>
   bool m_bNext = false; //이벤트 진행 시 이벤트 done 체크 변수
   /// <summary>
   /// Set by StartButtonOn; until then Update ignores the Escape key.
   /// </summary>
   bool isFinish = false; //결과 화면 진행 완료
   #endregion
   
   /// <summary>
   /// Reused request object that SaveServerData fills field by field before handing it to
   /// LoginManager.
   /// </summary>
   _GAMEEND_REQ GameEndInfo = new _GAMEEND_REQ();
   
   /// <summary>
   /// Stores the run's raw figures; the array reference is kept as given, not copied.
   /// </summary>
   public static void ResultInfo(int distance, int score, int coin, int bonus, int diamond, int combo, int[] cards, int maxCombo) {
      g_nDistance = distance;
      g_nScore = score;
      g_nCoin = coin;
      g_nBonus = bonus;
      g_nDiamond = diamond;
      g_nComboBonus = combo;
      g_nCard = cards;
      g_nMaxCombo = maxCombo;
   }

   /// <summary>
   /// Flags that make CheckScore, CheckGold and CheckLevel apply and animate their doubling step.
   /// </summary>
   public static void DoubleInfo(bool score, bool coin, bool exp) {
      g_bDoubleScore = score;
      g_bDoubleCoin = coin;
      g_bDoubleExp = exp;
   }

	/// <summary>
	/// Callback target for tween finish events and popups; it releases whichever wait loop is
	/// currently spinning on m_bNext.
	/// </summary>
	public void NextStep() {
		m_bNext = true;
	}
	#region MonoBehaviour 멤버들 {
	/// <summary>
	/// A second manager destroys its own object so the first instance stays the singleton; the
	/// Android back key is re-enabled either way.
	/// </summary>
	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
		}
		else {
			instance = this;
		}
      
      MyAndroidBackKey.isInactive = false; //백버튼 활성화
	}
	
	/// <summary>
	/// Boss flags from the run open the next map, mark the boss cleared (saving map info only when
	/// that changes) and count the kill, and every flag is reset afterwards. The character manager
	/// is then pointed at this scene's UI and label, the high distance is updated, and the cover
	/// fade ends in CoverFadeEnd, or it is called at once when there is no cover.
	/// </summary>
	IEnumerator Start() {
      Log.log("Move success - Result Scene (Race mode)", "L");
      UICamera _uiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("loadingui"));
		// Disables multi-touch on the camera drawing the loading UI layer, if one exists.
		if (_uiCamera != null)
		{
			_uiCamera.allowMultiTouch = false;
		}
      
      Log.log("Result Scene (Race mode) - Boss state check (clear or not)", "L");
      if (MapManager.Instance != null && MyCharacterManager.Instance != null) {
         // Index i marks a beaten boss on map i, so MapOpen(i + 1) opens the following map.
         for (int i = 0; i < MapManager.Instance.m_bBossState.Length; i++) {
            if (MapManager.Instance.m_bBossState[i]) {
               if (MapManager.Instance != null) {
                  MapManager.Instance.MapOpen(i + 1);

                  if (!MapManager.Instance.m_Maps[i]._bBossClear) {
                     MapManager.Instance.m_Maps[i]._bBossClear = true;
                     MapManager.SaveMapInfo();
                  }
               }

               if (MyCharacterManager.Instance != null) {
                  MyCharacterManager.Instance.m_recordInfo.UpdateBossCount(i, 1);
               }
            }
            MapManager.Instance.m_bBossState[i] = false;
         }
      }

      Log.log("Result Scene (Race mode) - Init Character Level & Exp", "L");
      if (MyCharacterManager.Instance != null)
      {
         m_objPrevCenter = MyCharacterManager.Instance.m_objCenter;
         MyCharacterManager.Instance.m_objCenter = m_objUICenter;
			MyCharacterManager.Instance.m_uiExpLabel = m_uiExpLabel;
			MyCharacterManager.Instance.initExp();
      }
      int _distance = g_nDistance;

      Log.log("Result Scene (Race mode) - Create Temp Daily Data", "L");
      if (MissionManager.Instance != null && MissionManager.Instance._DailyManager != null) {
         MissionManager.Instance._DailyManager.SaveTempCount();
      }

      if (m_objUICover != null) {
         if (m_objUILoading != null) {
            m_objUILoading.SetActive(true);
            TweenAlpha.Begin(m_objUILoading, 0.5f, 0f);
         }

         m_objUICover.SetActive(true);

         if (_distance > MyCharacterManager.Instance.m_recordInfo._nHighDistance) {
            MyCharacterManager.Instance.m_recordInfo.UpdateHighDistance(_distance);
         }
         
         TweenAlpha _tween = TweenAlpha.Begin(m_objUICover, 0.5f, 0.0f);
         _tween.eventReceiver = gameObject;
         _tween.callWhenFinished = "CoverFadeEnd";
      }
      else {
         if (_distance > MyCharacterManager.Instance.m_recordInfo._nHighDistance) {
            MyCharacterManager.Instance.m_recordInfo.UpdateHighDistance(_distance);
         }
       
         CoverFadeEnd();
      }

      yield return null;
	}

	/// <summary>
	/// Escape leaves the scene only after the start button is enabled, and not while a bonus popup
	/// is open.
	/// </summary>
	void Update()
	{
		if (isFinish && Input.GetKeyDown(KeyCode.Escape))
		{
			if (BonusManager.Instance != null)
			{
				if (!BonusManager.Instance.isShowPopup())
				{
					GameStart();
				}
			}
			else
			{
				GameStart();
			}
		}
	}
	#endregion

	/// <summary>
	/// Reached via CoverFadeEnd: hides the cover and loading overlay, parents mission UI to this
	/// scene, gathers all pending rewards and waits until ShowReward finishes.
	/// </summary>
	public IEnumerator CheckMission() {
      Log.log("Result Scene (Race mode) - Check Mission Start", "L");
		if (m_objUICover != null) {
         if (m_objUILoading != null) {
				m_objUILoading.SetActive(false);
         }	

         m_objUICover.SetActive(false);
		}
      
		if (MissionManager.Instance != null) {
			if (m_objUICenter != null) {
				MissionManager.Instance.m_objParentUI = m_objUICenter;
			}

			MissionManager.Instance.m_bGetReward = false;
			MissionManager.Instance.getAllRewardList();
         yield return StartCoroutine(MissionManager.Instance.ShowReward());
		}
      
      Log.log("Result Scene (Race mode) - Check Mission End", "L");
		yield return null;
	}

	/// <summary>
	/// Each scan clears every trophy flag in its range but keeps only the last flagged mission's
	/// offset and value, so at most one popup per category appears. The first range starts at
	/// mission index 3 and its offset is i - 3; the second is offset from EliminateEnemy. Each
	/// popup is shown and the coroutine waits until its completion callback runs.
	/// </summary>
	public IEnumerator CheckTropy()
	{
		Debug.LogError("Tropy Check!!");

      Log.log("Result Scene (Race mode) - Check Tropy Start", "L");
		if (m_TropyPop != null && MissionManager.Instance != null) {
			int _meshDistIndex = -1;
			int _missionValue = 0;
			for (int i = 3; i < (int)MissionManager.MissionType.ReachCount; i++) {
				if (MissionManager.Instance.m_listTotal[i].isTropy) {
					_meshDistIndex = i - 3;
					_missionValue = MissionManager.Instance.m_listTotal[i]._value;
					MissionManager.Instance.m_listTotal[i].isTropy = false;
				}
			}

			if (_meshDistIndex > -1) {
               bool _isGetTropy = false;
               m_TropyPop.Init (0, _meshDistIndex, _missionValue, () => {
                  _isGetTropy = true;
               });
				m_TropyPop.gameObject.SetActive (true);
				while (!_isGetTropy) {
					yield return null;
				}
			}

			yield return null;

			int _meshEnemyIndex = -1;
			_missionValue = 0;
			for (int i = (int)MissionManager.MissionType.EliminateEnemy; i < (int)MissionManager.MissionType.EliminateEnemyCount; i++) {
				if (MissionManager.Instance.m_listTotal[i].isTropy) {
					_meshEnemyIndex = i - (int)MissionManager.MissionType.EliminateEnemy;
					_missionValue = MissionManager.Instance.m_listTotal[i]._value;
					MissionManager.Instance.m_listTotal[i].isTropy = false;
				}
			}

			if (_meshEnemyIndex > -1) {
               bool _isGetTropy = false;
               m_TropyPop.Init (1, _meshEnemyIndex, _missionValue, () => {
                  _isGetTropy = true;
               });
				m_TropyPop.gameObject.SetActive (true);
				while (!_isGetTropy) {
					yield return null;
				}
			}

			yield return null;
		}
      
      Log.log("Result Scene (Race mode) - Check Tropy End", "L");
      yield return null;
	}
	
	/// <summary>
	/// Fixed order: trophies, score, friend rank (only when logged in and not single), level, gold,
	/// ruby, cards, dice, then SaveServerData. The wait after SaveServerData ends only when
	/// NextStep sets m_bNext, since no counter runs at that point.
	/// </summary>
	public IEnumerator CheckResult() {
		//트로피 체크
		yield return StartCoroutine ("CheckTropy");
		if (m_uiGetMaxComboLabel != null)
		{
			m_uiGetMaxComboLabel.text = g_nMaxCombo.ToString ("#,##0");
		}

      Log.log("Result Scene (Race mode) - Check Score Start", "L");
		//점수 체크
		yield return StartCoroutine("CheckScore");
		Log.log(string.Format("Result Scene (Race mode) - Check Score End - Score : {0} , Total Score : {1}", g_nScore, g_nTotalScore), "L");

		if (LoginManager.isLogin && !LoginManager.isSingle) {
         Log.log("Result Scene (Race mode) - Start Pride My Score", "L");
			yield return StartCoroutine("CheckRank");
         Log.log("Result Scene (Race mode) - End Pride My Score", "L");
		}

      Log.log("Result Scene (Race mode) - Check Level Start", "L");
		//레벨 체크
		yield return StartCoroutine("CheckLevel");
      Log.log("Result Scene (Race mode) - Check Level End", "L");
      Log.log("Result Scene (Race mode) - Check Gold Start", "L");
		//골드 체크
		yield return StartCoroutine("CheckGold");
      Log.log("Result Scene (Race mode) - Check Gold End", "L");
      Log.log("Result Scene (Race mode) - Check Ruby Start", "L");
		//루비 체크
		yield return StartCoroutine("CheckRuby");
      Log.log("Result Scene (Race mode) - Check Ruby End", "L");
      Log.log("Result Scene (Race mode) - Check Card Start", "L");
		//카드 체크
		yield return StartCoroutine("CheckCard");
      Log.log("Result Scene (Race mode) - Check Card End", "L");
      Log.log("Result Scene (Race mode) - Check Dice Start", "L");
		//주사위 체크
		yield return StartCoroutine("CheckDice");
      Log.log("Result Scene (Race mode) - Check Dice End", "L");

      Log.log("Result Scene (Race mode) - Send data Start", "L");
		//데이터 전송
		SaveServerData();

		while (!m_bNext) {
			yield return null;
		}
      
      Log.log("Result Scene (Race mode) - Send data End", "L");

		//최종적으로 플이 버튼 눌러질 수 있는 상태로
		yield return null;

      if (LoginManager.Instance != null) {
         LoginManager.Instance.SetSocialScore(g_nTotalScore);
         LoginManager.Instance.SetSocialDistance(g_nDistance);

         // Defaults are play count 0, interval 3, maximum 5.
         gameCountAD = PlayerPrefs.GetInt("GameCountForAD", 0);
         nGameInterval = PlayerPrefs.GetInt("DayAdInterval", 3);
         nGameMaxCount = PlayerPrefs.GetInt("DayAdMaxCnt", 5);
         Debug.LogError("ResultManager AD Count : " + gameCountAD);

         Debug.LogError("DayAdInterval : " + nGameInterval);
         Debug.LogError("DayAdMaxCnt : " + nGameMaxCount);

         // An interval of zero would break the modulo below, so it becomes 1 with a maximum of 0,
         // giving a limit of 0.
         if (nGameInterval == 0)
         {
            nGameInterval = 1;
            nGameMaxCount = 0;
         }

         // Example with interval 3 and maximum 5: the limit is 15. A count of 6 is a multiple of 3
         // and within 15, so ShowAdMob is set to 1 and the stored count is left alone. A count of
         // 20 is a multiple of 3 but above 15, so it is stored as 16 without setting ShowAdMob. A
         // count of 7 is not a multiple, and it is stored as is because it is not above 15.
         int nTmpAdLimit = nGameInterval * nGameMaxCount;
         if (gameCountAD % nGameInterval == 0)
         {
            if (gameCountAD <= nTmpAdLimit)
            {
               Log.log("Result Scene (Race mode) - Activate all buttons", "L");
               // Every branch ends with ButtonCheck and StartButtonOn; the count is only read and
               // capped here, never incremented.
               BonusManager.Instance.ButtonCheck();
               StartButtonOn();
               PlayerPrefs.SetInt("ShowAdMob", 1);
               PlayerPrefs.Save();
            }
            else
            {
               if (nTmpAdLimit >= 0 && gameCountAD > nTmpAdLimit)
               {
                  gameCountAD = nTmpAdLimit + 1;
               }

               BonusManager.Instance.ButtonCheck();
               StartButtonOn();
               Debug.LogError("ResultManager AD Count: " + gameCountAD + "nTmpAdLimit: " + nTmpAdLimit);
               PlayerPrefs.SetInt("GameCountForAD", gameCountAD);
               PlayerPrefs.Save();
            }
         }
         else
         {
            if (nTmpAdLimit >= 0 && gameCountAD > nTmpAdLimit)
            {
               gameCountAD = nTmpAdLimit + 1;
            }

            Debug.LogError("ResultManager AD Count: " + gameCountAD + "  nTmpAdLimit: " + nTmpAdLimit);
            PlayerPrefs.SetInt("GameCountForAD", gameCountAD);
            PlayerPrefs.Save();
            Log.log("Result Scene (Race mode) - Activate all buttons", "L");
            BonusManager.Instance.ButtonCheck();
            StartButtonOn();
         }
      }
      else {
         Log.log("Result Scene (Race mode) - Activate all buttons", "L");
         BonusManager.Instance.ButtonCheck();
         StartButtonOn();
      }
	}
	
	/// <summary>
	/// With doubled score, only the added half is counted up and shown on top of the original,
	/// after the doubling prefab's tween calls NextStep. The total then counts from zero to
	/// g_nTotalScore, and only at the end are the total's tween, best label and best effect shown.
	/// The one-second pause separates the two counts.
	/// </summary>
	public IEnumerator CheckScore() {
		if (g_bDoubleScore) {
			int _score = g_nScore;
			g_nScore *= 2;
			
			if (m_objScoreDouble != null) {
				GameObject _objDouble = NGUITools.AddChild (m_objResultPanel, m_objScoreDouble);
				_objDouble.GetComponentInChildren<TweenScale> ().eventReceiver = gameObject;
				_objDouble.GetComponentInChildren<TweenScale> ().callWhenFinished = "NextStep";
				
				while (!m_bNext) {
					yield return null;
				}
				
				m_bNext = false;
			}

			if (m_uiScoreLabel != null) {
				while (!m_bNext) {
					// Counts the difference, e.g. 2,000 doubled to 4,000 animates 2,000 over
					// 2,000; the final text is set to the full doubled score.
					if (NumberCounter (g_nScore - _score)) {
						m_bNext = true;
						m_uiScoreLabel.text = g_nScore.ToString ("{#,##0}");
					}
					else {
						m_uiScoreLabel.text = (_score + (int)m_dwCountScore).ToString ("{#,##0}");
					}
					
					yield return new WaitForSeconds (Time.deltaTime);
				}
				
				m_bNext = false;
			}
		}
		else {
			if (m_uiScoreLabel != null) {
				m_uiScoreLabel.text = g_nScore.ToString ("{#,##0}");
			}
		}
		
		yield return new WaitForSeconds (1.0f);
		
		// The shown and ranked total stays unboosted; only the experience value in m_nTotalOrigin
		// gets the 1.2 factor, e.g. 4,620 becomes 5,544.
		if (g_bDoubleExp) {
			g_nTotalScore = m_nTotalOrigin;
			m_nTotalOrigin = (int)(1.2f * m_nTotalOrigin);
		}else{
         Debug.Log("Singe Total Exp!");
         g_nTotalScore = m_nTotalOrigin;
      }
      
		if (FriendManager.Instance != null) {
			FriendManager.Instance.SetMyScore(g_nTotalScore);
		}
		
		// UpdateTotalHighScore's return value is compared with the best captured in UpdateInfo;
		// when it is higher, this run's total becomes the new best.
		if(g_nBestScore < MyCharacterManager.Instance.m_recordInfo.UpdateTotalHighScore(g_nTotalScore)) { //진행상정보 업데이트
			g_nBestScore = g_nTotalScore;
			m_nBestScore = g_nBestScore;
			m_bBestScore = true;
      }
		
		if (m_uiTotalScoreLabel != null) {
			int _score = 0;
			
			while (!m_bNext) {
				if (NumberCounter(g_nTotalScore)) {
					m_bNext = true;
					m_uiTotalScoreLabel.text = g_nTotalScore.ToString("{#,##0}");
					
					if (m_uiTotalScoreLabel.transform.parent.GetComponent<TweenScale>()!= null) {			
						m_uiTotalScoreLabel.transform.parent.GetComponent<TweenScale>().enabled = true;
					}
					
					if (m_bBestScore)
					{
						if (m_uiBestScoreLabel != null) {
							m_uiBestScoreLabel.text = m_nBestScore.ToString("{#,##0}");
						}

						ShowBestScoreEffect();
					}
				}
				else {
					_score = (int)m_dwCountScore;
					m_uiTotalScoreLabel.text = _score.ToString("{#,##0}");
				}
				
				yield return new WaitForSeconds(Time.deltaTime);
			}
			
			m_bNext = false;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Lower list index means higher rank, so a smaller index after ListReorder means the player
	/// moved up. The friend at the new index plus one is the one just overtaken; it always exists
	/// because the previous index was larger. The pride popup then holds the flow until NextStep is
	/// called.
	/// </summary>
	public IEnumerator CheckRank() {
		if (FriendManager.Instance != null) {
			int _nMyPrevRank = FriendManager.Instance.m_listFriends.FindIndex((FriendInfo a) => a._isPlayer);
			
			FriendManager.Instance.ListReorder();
			
			int _nMyNewRank = FriendManager.Instance.m_listFriends.FindIndex((FriendInfo a) => a._isPlayer);
			
			if (_nMyPrevRank > _nMyNewRank) {
				LoginManager.Instance.MyDebug ("My Rank Changed!! -> Prev Rank : " + _nMyPrevRank + ", New Rank : " + _nMyNewRank);
				
				if (m_PridePop != null) {
					string _friendId = string.Empty;
					
					_friendId = FriendManager.Instance.m_listFriends [_nMyNewRank + 1]._strID;
					
					m_PridePop.Init (this, _friendId);
					m_PridePop.gameObject.SetActive (true);
					
					while (!m_bNext) {
						yield return null;
					}
					
					m_bNext = false;
				}
			}
			else {
				LoginManager.Instance.MyDebug ("My Rank not Changed!! -> Prev Rank : " + _nMyPrevRank + ", New Rank : " + _nMyNewRank);
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Experience is applied first, then the doubling prefab plays, then the manager's animated
	/// update runs until GetUpdateState turns false.
	/// </summary>
	public IEnumerator CheckLevel() {
		if (MyCharacterManager.Instance != null) {
         Debug.Log ("Total : " + g_nTotalScore);
         MyCharacterManager.Instance.Update_Exp_Level(m_nTotalOrigin);
      }

		if (g_bDoubleExp) {
         if (m_objExpDouble != null) {
            GameObject _objDouble = NGUITools.AddChild (m_objBox_01, m_objExpDouble);
            _objDouble.GetComponentInChildren<TweenScale> ().eventReceiver = gameObject;
            _objDouble.GetComponentInChildren<TweenScale> ().callWhenFinished = "NextStep";

            while (!m_bNext) {
               yield return null;
            }
            
            m_bNext = false;
         }
		}
		
		if (MyCharacterManager.Instance != null) {
         MyCharacterManager.Instance.UpdateThisExp();

         while (MyCharacterManager.Instance.GetUpdateState == true) {
            yield return null;
         }
		}
		yield return null;
	}

	/// <summary>
	/// _nGold keeps the undoubled coin count, and the magnet bonus is based on it. Doubled coins
	/// are counted to the doubled total after the prefab tween, and the final text is the doubled
	/// total. Coins, then the counted combo bonus, then the magnet bonus are each credited to
	/// CashManager once their counter finishes.
	/// </summary>
	public IEnumerator CheckGold() {
		int _nGold = g_nCoin;

		if (g_bDoubleCoin) {
			g_nCoin = g_nCoin * 2;
			
			if (m_objCoinDouble != null) {
				GameObject _objDouble = NGUITools.AddChild (m_objBox_02, m_objCoinDouble);
				_objDouble.GetComponentInChildren<TweenScale> ().eventReceiver = gameObject;
				_objDouble.GetComponentInChildren<TweenScale> ().callWhenFinished = "NextStep";
				
				while (!m_bNext) {
					yield return null;
				}
				
				m_bNext = false;
			}
			
			while (!m_bNext) {
				// The counter target is the doubled total while the label adds the count to
				// _nGold, so the last text before completion can exceed the final value that
				// replaces it.
				if (NumberCounter(g_nCoin)) {
					m_bNext = true;
					if (m_uiGetCoinLabel != null) {
						m_uiGetCoinLabel.text = g_nCoin.ToString ();
					}
				}
				else {
					if (m_uiGetCoinLabel != null) {
						m_uiGetCoinLabel.text = (_nGold + (int)m_dwCountScore).ToString ();
					}
				}
				
				yield return new WaitForSeconds(Time.deltaTime);
			}
			
			m_bNext = false;
		}
		
		CashManager.Instance.EarnCoin(g_nCoin);
      
		while (!m_bNext) {
			if (NumberCounter(g_nComboBonus)) {
				m_bNext = true;
				if(m_uiGetComboCoinLabel != null)
				{
					m_uiGetComboCoinLabel.text = g_nComboBonus.ToString();
				}
			}
			else {
				if(m_uiGetComboCoinLabel != null)
				{
					m_uiGetComboCoinLabel.text = ((int)m_dwCountScore).ToString();
				}
			}
			
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		m_bNext = false;
		CashManager.Instance.EarnCoin(g_nComboBonus);
		
		yield return null;

		int _AddedMagnet = 0;
		if (DataManager.Instance != null) {
			// The bonus applies only when the equipped first accessory's ID contains the given
			// code; its rate depends on GetTotalStep(0).
			BaseEquipment _equip = DataManager.Instance.MyEquipInventory[(int)DataManager.EtcEquipType.eAccessory_Item_1].GetCurrentParts();
			if (_equip != null && _equip._ID.Contains("2000004")) //아이템 확인 후 ID 확인하기
			{
				// Up to step 40 the rate is 1% plus 1% per full 4 steps, so step 20 gives about 6%
				// and 500 gold adds about 30. Steps 41 to 90 use 11% plus 1% per full 5 steps past
				// 40, reaching 21% at 90. Steps 91 to 98 give 20%, and 99 or more gives 30%.
				// CeilToInt rounds any fractional coin up.
				if (_equip.GetTotalStep(0) <= 40) {
					_AddedMagnet = Mathf.CeilToInt(_nGold * (0.01f + 0.01f * (_equip.GetTotalStep(0) / 4)));
				} else if (_equip.GetTotalStep(0) > 40 && _equip.GetTotalStep(0) <= 90) {
					_AddedMagnet = Mathf.CeilToInt(_nGold * (0.11f + 0.01f * ((_equip.GetTotalStep(0) - 40) / 5)));
				} else if (_equip.GetTotalStep(0) > 90 && _equip.GetTotalStep(0) < 99) {
					_AddedMagnet = Mathf.CeilToInt(_nGold * (0.2f));
				} else {
					_AddedMagnet = Mathf.CeilToInt(_nGold * (0.3f));
				}
			}
		}

		// With no bonus the magnet info row is hidden and nothing is credited.
		if (_AddedMagnet > 0) {
			
			if (m_objMagnetCoinInfo != null) {
				m_objMagnetCoinInfo.SetActive(true);
			}
			
			while (!m_bNext) {
				if (NumberCounter(_AddedMagnet)) {
					m_bNext = true;
					if (m_uiGetMagnetCoinLabel != null) {
						m_uiGetMagnetCoinLabel.text = _AddedMagnet.ToString();
					}
				}
				else {
					if (m_uiGetMagnetCoinLabel != null) {
						m_uiGetMagnetCoinLabel.text = ((int)m_dwCountScore).ToString();
					}
				}
				
				yield return new WaitForSeconds(Time.deltaTime);
			}
			
			m_bNext = false;
			CashManager.Instance.EarnCoin(_AddedMagnet);
		}else if(m_objMagnetCoinInfo != null){
			m_objMagnetCoinInfo.SetActive(false);
		}
	}

	/// <summary>
	/// Without a CashManager instance, diamonds are added straight to the static GameDiamond
	/// counter.
	/// </summary>
	public IEnumerator CheckRuby() {
		if (CashManager.Instance != null) {
			CashManager.Instance.EarnDiamond(g_nDiamond);
		}
		else {
			CashManager.GameDiamond += g_nDiamond;
		}
		
		yield return null;
	}

	/// <summary>
	/// The instance path credits every card entry by index; the static fallback reads exactly
	/// indices 0 to 7 into eight fixed counters.
	/// </summary>
	public IEnumerator CheckCard() {
		if (CashManager.Instance != null) {
			for(int i = 0; i < g_nCard.Length; ++i) {
				CashManager.Instance.EarnCard(i, g_nCard[i]);
			}
		}
		else {
			CashManager.RandomCard += g_nCard[0];
			CashManager.BodyCard += g_nCard[1];
			CashManager.WingCard += g_nCard[2];
			CashManager.OptionCard += g_nCard[3];

			CashManager.RandomCardA += g_nCard[4];
			CashManager.BodyCardA += g_nCard[5];
			CashManager.WingCardA += g_nCard[6];
			CashManager.OptionCardA += g_nCard[7];
		}
		
		yield return null;
	}

	/// <summary>
	/// Passes the run's bonus count to the bonus manager's label.
	/// </summary>
	public IEnumerator CheckDice()
	{
		if(BonusManager.Instance != null) {
			BonusManager.Instance.AddBonusLabel(g_nBonus);
		}

		yield return null;
	}
	
	/// <summary>
	/// Tween finish callback named in Start; it starts the mission reward flow.
	/// </summary>
	void CoverFadeEnd() {
		StartCoroutine(CheckMission());
	}
	
	/// <summary>
	/// Base is distance plus score, and the level adds level percent of it, truncated. Example:
	/// distance 1,200, score 3,000, level 10 gives base 4,200, bonus 420 and result 4,620. Also
	/// stores the rate that UpdateInfo shows.
	/// </summary>
	public int CalcScore(int distance, int score, int level) {
		int m_dwBasicScore = distance + score; //기초 점수
		g_dwAlphaRate = level / 100.0f; //알파 값
		
		int m_dwResultBonus = (int)(g_dwAlphaRate * m_dwBasicScore);
		
		Debug.Log ("Bonus : " + (g_dwAlphaRate * 100.0f) + ", Level : " + level);
		
		return m_dwBasicScore + m_dwResultBonus;
	}
	
	/// <summary>
	/// Adds the new-record prefab under the first box each time it is called.
	/// </summary>
	public void ShowBestScoreEffect() {
		//베스트 점수일 경우 표시되는 효과
		if (m_objNewHighScore != null) {
			NGUITools.AddChild (m_objBox_01, m_objNewHighScore);
		}
		Debug.Log ("Best Score!!");
		
	}
	
	//Score의 연산자
	bool NumberCounter(int _Max) {
		//m_dwCountScore += 목표점수 / 100 * Time.deltaTime * 100
		m_dwCountScore += _Max / 100.0f * Time.deltaTime * 100.0f * m_dwScoreSpeed; 
		
		if ((int)m_dwCountScore >= _Max) {
			m_dwCountScore = 0.0f;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Snapshots the run's values, computes the level-boosted total and the stored best, fills the
	/// static labels, shows the first box and starts CheckResult; the character manager must
	/// already exist.
	/// </summary>
	public void UpdateInfo() {
      int _level = MyCharacterManager.Instance.m_CharacterInfo._level;
		m_nDistance = g_nDistance;
		m_nScore = g_nScore;
		m_nCoin = g_nCoin;
		
		m_nTotalOrigin = CalcScore(g_nDistance, g_nScore, _level);

		g_nBestScore = MyCharacterManager.Instance.m_recordInfo._nTotalHighScore;

		if (m_uiDistanceLabel != null) {
			m_uiDistanceLabel.text = m_nDistance.ToString("{#,##0}") + "[ff6e02]m[-]";
		}
		
		if (m_uiScoreLabel != null) {
			m_uiScoreLabel.text = m_nScore.ToString("{#,##0}");
		}

		if (m_uiGetCoinLabel != null) {
			m_uiGetCoinLabel.text = m_nCoin.ToString();
      }

      if (m_uiBestScoreLabel != null) {
			m_uiBestScoreLabel.text = g_nBestScore.ToString("{#,##0}");
      }

      if (m_uiAlphaRateLabel != null) {
         float _per = g_dwAlphaRate * 100.0f;
         m_uiAlphaRateLabel.text = ((int)_per).ToString() + "%";
      }
		
		if (m_objBox_01 != null) {
			m_objBox_01.SetActive(true);
		}
		
		StartCoroutine("CheckResult");
	}
	
	/// <summary>
	/// Marks the screen finished so Escape works, enables the start button and plays its tween if
	/// present.
	/// </summary>
	public void StartButtonOn() {
		isFinish = true;
      if (m_objStartButton != null) {
         m_objStartButton.GetComponent<UIButton>().isEnabled = true;
         //머리 까딱 까딱
         if (m_objStartButton.GetComponent<UITweener>() != null) {
            m_objStartButton.GetComponent<UITweener>().Play(true);
         }
      }
      CheckPlayCount();
	}
	
	/// <summary>
	/// The cover fades to opaque and its finish event calls ChangeScene; without a cover the scene
	/// changes at once.
	/// </summary>
	public void GameStart() { //나가기 버튼 함수
		if (!m_bReady) {
			m_bReady = true;
      
			if (m_objUICover != null) {
            if (m_objUILoading != null) {
               m_objUILoading.SetActive(true);
               TweenAlpha.Begin(m_objUILoading, 0.5f, 1.0f);
            }
            

				m_objUICover.SetActive(true);
				
				TweenAlpha _tween = TweenAlpha.Begin(m_objUICover, 0.5f, 1.0f);
				_tween.eventReceiver = gameObject;
				_tween.callWhenFinished = "ChangeScene";
			}
			else {
				ChangeScene ();
			}
		}
	}
	
	/// <summary>
	/// Fills GameEndInfo from the run, records, items, character, maps, missions and cards, then
	/// sends it through GameEnd or GameEndSingle; the score is only filled when a FriendManager
	/// exists. Every numeric value passes through MyUtils.ChangeINT or ChangeSHORT before being
	/// stored.
	/// </summary>
	public void SaveServerData() {
		if (FriendManager.Instance != null) {
			GameEndInfo.m_nScore = MyUtils.ChangeINT(g_nTotalScore);
		}
		GameEndInfo.m_nGoldCount = MyUtils.ChangeINT (CashManager.GameCoin);
		GameEndInfo.m_sRubyCount = MyUtils.ChangeSHORT (CashManager.GameDiamond);
		GameEndInfo.m_sWingCount = MyUtils.ChangeSHORT (TicketCheck.getTicket);
		GameEndInfo.m_sDiceCount = MyUtils.ChangeSHORT (BonusManager.BonusCount);
		GameEndInfo.m_sEnchantCount = MyUtils.ChangeSHORT(CashManager.GameEnchant);
		Log.log(string.Format("Send End Data (Race mode) - Base Item -> Gold : {0} , Ruby : {1} , Wing : {2} , Dice : {3} , Enchant : {4}", GameEndInfo.m_nGoldCount, GameEndInfo.m_sRubyCount, GameEndInfo.m_sWingCount, GameEndInfo.m_sDiceCount, GameEndInfo.m_sEnchantCount), "L");


		GameEndInfo.m_nWeekKillCnt = MyUtils.ChangeINT (MissionManager.Instance.m_nWeekKillEnemy);
		GameEndInfo.m_sStoneCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo);
		GameEndInfo.m_sKillCount = MyUtils.ChangeINT (
         MyCharacterManager.Instance.m_recordInfo._nEnemyKill);
		GameEndInfo.m_sTDiceCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nGetTreasure);
		GameEndInfo.m_sTDeathCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nCrashCount);
		GameEndInfo.m_sTMagnetCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nGetMagnetItem);
		GameEndInfo.m_sTNitroCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nGetNitroItem);
		GameEndInfo.m_sTLaserCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nGetLaserItem);
		GameEndInfo.m_sTBossCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nBossTotalCount);
		GameEndInfo.m_sTSkillCount = MyUtils.ChangeSHORT (
         MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill);
		Log.log(string.Format("Send End Data (Race mode) - Record_01 -> Week Kill : {0} , Meteo Destroy : {1} , Kill : {2} , Get Dice : {3} , Die : {4} , Magnet Items : {5} , Nitro Items : {6} , Laser Item : {7} , Boss Kill : {8} , Skill : {9}", GameEndInfo.m_nWeekKillCnt, GameEndInfo.m_sStoneCount, GameEndInfo.m_sKillCount, GameEndInfo.m_sDiceCount, GameEndInfo.m_sTDeathCount, GameEndInfo.m_sTMagnetCount, GameEndInfo.m_sTNitroCount, GameEndInfo.m_sTLaserCount, GameEndInfo.m_sTBossCount, GameEndInfo.m_sTSkillCount), "L");
		
		GameEndInfo.m_nTotalDistance = MyUtils.ChangeINT (
         MyCharacterManager.Instance.m_recordInfo._nHighDistance);
		GameEndInfo.m_nTotalGameCount = MyUtils.ChangeINT (
         MyCharacterManager.Instance.m_recordInfo._nPlayCount);
		Log.log(string.Format("Send End Data (Race mode) - Record_02 -> Total Distance : {0} , Total Game Count : {1}", GameEndInfo.m_nTotalDistance, GameEndInfo.m_nTotalGameCount), "L");
		// Always sends five item slots; slots beyond the item manager's array are zero.
		int _itemCount = 5;
		GameEndInfo.m_sItemCount = new ushort[_itemCount];

		for (int i = 0; i < _itemCount; ++i) {
			if(i < ItemManager.Instance.items.Length) {
				GameEndInfo.m_sItemCount[i] = MyUtils.ChangeSHORT (ItemManager.Instance.items[i].value);
			}else {
				GameEndInfo.m_sItemCount[i] = 0;
			}
		}
		Log.log(string.Format("Send End Data (Race mode) - Item Count -> Nitro : {0} , Skill : {1} , Coin Double : {2} , Exp Double : {3}", GameEndInfo.m_sItemCount[(int)ItemManager.ItemType.NitroItem], GameEndInfo.m_sItemCount[(int)ItemManager.ItemType.SkillItem], GameEndInfo.m_sItemCount[(int)ItemManager.ItemType.CoinDouble], GameEndInfo.m_sItemCount[(int)ItemManager.ItemType.ExpDouble]), "L");
		
		// The character ID is capped at 5; for IDs 0 and 1 the experience sent is raised to at
		// least 1.
		GameEndInfo.m_sCurCharacter = (ushort)MyCharacterManager.Instance.m_nID;
		
		if (GameEndInfo.m_sCurCharacter < 0) {
			GameEndInfo.m_sCurCharacter = 0;
		}
		else if (GameEndInfo.m_sCurCharacter > 5) {
			GameEndInfo.m_sCurCharacter = 5;
		}
		
		if (GameEndInfo.m_sCurCharacter > 1) {
			GameEndInfo.m_sCharacterEXP = MyUtils.ChangeSHORT (
            MyCharacterManager.Instance.m_Characters [GameEndInfo.m_sCurCharacter]._exp);
		}
		else {
			GameEndInfo.m_sCharacterEXP = MyUtils.ChangeSHORT (
            MyCharacterManager.Instance.m_Characters [GameEndInfo.m_sCurCharacter]._exp);
			if (GameEndInfo.m_sCharacterEXP < 1) {
				GameEndInfo.m_sCharacterEXP = 1;
			}
		}
		Log.log(string.Format("Send End Data (Race mode) - Character Info -> Current Character : {0} , Character Exp : {1}", GameEndInfo.m_sCurCharacter, GameEndInfo.m_sCharacterEXP), "L");

		//Map
		GameEndInfo.m_sStartMap = MyUtils.ChangeSHORT (MapManager.Instance.m_nSelectedMapId);
		
		if (GameEndInfo.m_sStartMap < 0) {
			GameEndInfo.m_sStartMap = 0;
		}
		else if (GameEndInfo.m_sStartMap > MapManager.Instance.m_Maps.Count - 1) {
			GameEndInfo.m_sStartMap = (ushort)(MapManager.Instance.m_Maps.Count - 1);
		}
		
		// Example: start 2 and last 4 gives 2; if map 4's boss is cleared, 4 entries are sent
		// (maps 2 to 5), otherwise 3. With start equal to last, 2 entries are sent if that map's
		// boss is cleared, otherwise none.
		int _mapCount = MyUtils.ChangeSHORT (MapManager.Instance.m_nLastMapId - GameEndInfo.m_sStartMap);

      if (_mapCount > 0) {
         if (MapManager.Instance.m_Maps [GameEndInfo.m_sStartMap + _mapCount]._bBossClear) {
				GameEndInfo.m_sMapCount = MyUtils.ChangeSHORT (_mapCount + 2);
			}
			else {
				GameEndInfo.m_sMapCount = MyUtils.ChangeSHORT (_mapCount + 1);
			}
		}
		else
		{
			if (MapManager.Instance.m_Maps [GameEndInfo.m_sStartMap + _mapCount]._bBossClear) {
				GameEndInfo.m_sMapCount = MyUtils.ChangeSHORT (_mapCount + 2);
			}
			else {
				GameEndInfo.m_sMapCount = 0;
			}
		}

		if (GameEndInfo.m_sMapCount > 0) {
			GameEndInfo.m_sMapInfo = new _MAP_INFO[GameEndInfo.m_sMapCount];

			// Each entry is 0 closed, 1 open or 2 boss cleared. If start plus i runs past the map
			// list the loop stops, leaving later entries as freshly constructed objects.
			for (int i = 0; i < GameEndInfo.m_sMapCount; ++i) {
				GameEndInfo.m_sMapInfo[i] = new _MAP_INFO();
				if(GameEndInfo.m_sStartMap + i >= MapManager.Instance.m_Maps.Count) break;
				if (MapManager.Instance.m_Maps[GameEndInfo.m_sStartMap + i]._bOpen) {
					if (MapManager.Instance.m_Maps [GameEndInfo.m_sStartMap + i]._bBossClear) {
						GameEndInfo.m_sMapInfo[i].m_sOpenStatus = 2; //보스 클리어
					}
					else {
						GameEndInfo.m_sMapInfo[i].m_sOpenStatus = 1; //열림
					}
				}
				else {
					GameEndInfo.m_sMapInfo[i].m_sOpenStatus = 0; //닫힘
				}
			}
		}
		// Ends with the highest open map index as the current map.
		for (int i = 0; i < MapManager.Instance.m_Maps.Count; ++i) {
			if (MapManager.Instance.m_Maps [i]._bOpen) {
				GameEndInfo.m_sMapCurrent = 	MyUtils.ChangeSHORT (i);
			}
		}
		Log.log(string.Format("Send End Data (Race mode) - Map Info -> Start Map : {0} , Last Map : {1} , Map Count : {2}", GameEndInfo.m_sStartMap, GameEndInfo.m_sMapCurrent, GameEndInfo.m_sMapCount), "L");
		
		if (MissionManager.Instance != null) {
			GameEndInfo.m_szMission = MissionManager.Instance.GetTotalMissionInfo ();

			string _tmpInfo = string.Empty;
			for (int i = 0; i < GameEndInfo.m_szMission.Length; ++i) {
				// Logs each mission info value as a binary string.
				_tmpInfo = _tmpInfo + string.Format ("Mission Info (char[{0}]) -> {1}, ", i, Convert.ToString(GameEndInfo.m_szMission[i], 2));
			}
			Log.log(string.Format("Send End Data (Race mode) - Mission Infos -> {0}", _tmpInfo), "L");
		
			if (MissionManager.Instance._DailyManager != null) {
				GameEndInfo.m_nDistance = (int)MyUtils.ChangeINT (
	            MissionManager.Instance._DailyManager.Distance);
				GameEndInfo.m_sMeteo = (short)MyUtils.ChangeSHORT (
	            MissionManager.Instance._DailyManager.Meteo);
				GameEndInfo.m_sEnemy = (short)MyUtils.ChangeSHORT (
	            MissionManager.Instance._DailyManager.Enemy);
				GameEndInfo.m_sBoss = (short)MyUtils.ChangeSHORT (
	            MissionManager.Instance._DailyManager.Boss);
				GameEndInfo.m_sCombo = (short)MyUtils.ChangeSHORT (
	            MissionManager.Instance._DailyManager.Combo);
				Log.log(string.Format("Send End Data (Race mode) - Daily Data -> Distance : {0} , Meteo : {1} , Enemy : {2} , Boss : {3} , Combo : {4}", GameEndInfo.m_nDistance, GameEndInfo.m_sMeteo, GameEndInfo.m_sEnemy, GameEndInfo.m_sBoss, GameEndInfo.m_sCombo), "L");
			}
		}

		// True when any card count from the run is positive; the stored card totals are sent in a
		// fixed eight-slot order.
		bool _isChangeCard = false;
		for (int i = 0; i < g_nCard.Length; ++i) {
			if (!_isChangeCard && g_nCard[i] > 0) {
				_isChangeCard = true; //카드가 뿅 망치를 써서 변경이 있을 경우..
				break;
			}
		}
		GameEndInfo.m_bChangeCard = _isChangeCard;
		GameEndInfo.m_sCardCount = new ushort[8];
		
		GameEndInfo.m_sCardCount [0] = MyUtils.ChangeSHORT (CashManager.RandomCard);
		GameEndInfo.m_sCardCount [1] = MyUtils.ChangeSHORT (CashManager.BodyCard);
		GameEndInfo.m_sCardCount [2] = MyUtils.ChangeSHORT (CashManager.WingCard);
		GameEndInfo.m_sCardCount [3] = MyUtils.ChangeSHORT (CashManager.OptionCard);
		
		GameEndInfo.m_sCardCount [4] = MyUtils.ChangeSHORT (CashManager.RandomCardA);
		GameEndInfo.m_sCardCount [5] = MyUtils.ChangeSHORT (CashManager.BodyCardA);
		GameEndInfo.m_sCardCount [6] = MyUtils.ChangeSHORT (CashManager.WingCardA);
		GameEndInfo.m_sCardCount [7] = MyUtils.ChangeSHORT (CashManager.OptionCardA);
		Log.log(string.Format("Send End Data (Race mode) - Lottery Card Info -> isChangeCard : {0} , N Random : {1} , N Body : {2} , N Wings : {3} , N Option : {4} , A Random : {5} , A Body : {6} , A Wings : {7} , A Option : {8}", GameEndInfo.m_bChangeCard, GameEndInfo.m_sCardCount[0], GameEndInfo.m_sCardCount[1], GameEndInfo.m_sCardCount[2], GameEndInfo.m_sCardCount[3], GameEndInfo.m_sCardCount[4], GameEndInfo.m_sCardCount[5], GameEndInfo.m_sCardCount[6], GameEndInfo.m_sCardCount[7]), "L");
		
		if (LoginManager.Instance != null) {
			if (!LoginManager.isSingle) {
				LoginManager.Instance.GameEnd (GameEndInfo);
			}
			else {
				LoginManager.Instance.GameEndSingle (GameEndInfo);
			}
		}
		
		// Marks the rank list for rebuilding.
		RankList.isInit = false;
	}

	public void CheckPlayCount() {
   }
	
	/// <summary>
	/// Clears the run inputs and game state, sets StartManager.g_bReady so loading continues on its
	/// own, frees memory and unused assets, then loads the main menu asynchronously.
	/// </summary>
	public void ChangeScene() {
      ResetValue();
      
      GlobalDefine.GameInit();

      StartManager.g_bReady = true; //Loading이 끝난 후 자동으로 StartScene으로 연결되어짐
      GC.Collect();
      Resources.UnloadUnusedAssets();
      Application.LoadLevelAsync(m_strMainMenuName);
   }
   
   /// <summary>
   /// Resets exactly the values ResultInfo sets; cards become a new eight-entry zero array so later
   /// indexing stays in range.
   /// </summary>
   public void ResetValue() {
      //기록 초기화
		g_nDistance = 0;
		g_nScore = 0;
		g_nCoin = 0;
		g_nBonus = 0;
		g_nDiamond = 0;
		g_nCard = new int[8];
      g_nComboBonus = 0;
      g_nMaxCombo = 0;
	}

   /// <summary>
   /// Undoes Start's UI swap and clears the mission parent UI; both managers must still exist when
   /// this object is destroyed.
   /// </summary>
   void OnDestroy() {
		MyCharacterManager.Instance.m_objCenter = m_objPrevCenter;
		MyCharacterManager.Instance.m_uiExpLabel = null;
		MissionManager.Instance.m_objParentUI = null; //현재 진행중인 미션리스트 창 변경
		if (instance == this) {
			instance = null;
		}
   }
}
