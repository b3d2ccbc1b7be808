/*
 * Runs one race from launch to the result scene. Controller calls GameStart after its view delay,
 * which spends the selected score/coin/exp boosters; then the distance grows with game time, so
 * Time.timeScale is the race speed (nitro raises it, SpeedRepair brings it back). Items, enemies
 * and bosses add coins, diamonds, bonus boxes, cards, score and combo here; the nitro, magnet and
 * laser items stack in their GetTimeItemInfo timers. A crash (GameOver) stops the race: a stored
 * assassine revives at once, else the assassine popup (ad revive) waits m_dwAssassineWait; without
 * a revive the run's figures go to ResultManager and the race result scene is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	public bool				m_bAdMode = false;
	public bool				m_bRecording_Start = false;
	public bool				m_bShowShootComment = false;

	public string			m_strResultScene = "Scene_result";	// Result Scene (Race mode)

	public EnemyController	m_EnemyController;
	public MeteoController	m_MeteoController;
	public MapController	m_MapController;
	public BossUI			m_objBossUI;

	public GetTimeItemInfo	m_NitroItemInfo;
	public GetTimeItemInfo	m_MagnetItemInfo;
	public GetTimeItemInfo	m_LaserItemInfo;
	public GameObject[]		m_objSuperNitroItemInfo;
	public float[]			m_dwSuperNitroDistance = { 3000f, 5000f, 10000f };	// Nitro_3000, 5000, 10000

	public GameObject		m_objCenterPanel;
	public GameObject		m_objThisMap;
	public GameObject		m_objFeverEffect;
	public GameObject		m_objCrashEffect;
	public GameObject		m_objClearEffect;
	public GameObject		m_objMissionAlertParent;
	public GameObject		m_objSpecialSkillButton;
	public GameObject		m_objSpecialSkillSprite;
	public GameObject		m_objAssassineButton;

	public UILabel			m_uiScoreLabel;
	public UILabel			m_uiCoinLabel;
	public UILabel			m_uiDistanceLabel;
	public UILabel			m_uiComboLabel;

	public AudioClip		m_audioBGSound;
	public AudioClip		m_audioAssassine;

	public float			m_dwNormalSpeed = 1.0f;		// time scale of a normal race
	public float			m_dwDistanceRate = 30.0f;	// metres per second at normal speed
	public int				m_nComboStep = 10;			// one combo coin per kill for every full step of combo
	public float			m_dwAssassineWait = 5.0f;
	public float			m_dwResultDelay = 2.0f;

	private static GameManager instance = null;
	public static GameManager Instance {
		get { return instance; }
	}

	static float	g_dwDistance;
	static int		g_nScore;

	public static float GetDistance {
		get { return g_dwDistance; }
	}
	public static int GetScore {
		get { return g_nScore; }
	}

	bool	m_bStart = false;
	bool	m_bGameOver = false;	// crashed (waiting for a revive) or ended
	bool	m_bEnd = false;			// ended: no revive any more
	bool	m_bPause = false;
	bool	m_bAssassineUsed = false;
	float	m_dwOriginTime = 1;

	int		m_nCoin;
	int		m_nDiamond;
	int		m_nBonus;
	int[]	m_nCards = new int[8];
	int		m_nCombo;
	int		m_nMaxCombo;
	int		m_nComboBonus;
	int		m_nKill;

	bool	m_bDoubleScore;
	bool	m_bDoubleCoin;
	bool	m_bDoubleExp;

	Dictionary<MissionType, int>	m_MissionCount = new Dictionary<MissionType, int>();

	void Awake () {
		instance = this;

		g_dwDistance = 0;
		g_nScore = 0;
		Time.timeScale = m_dwNormalSpeed;
		MyAndroidBackKey.isInactive = false;
	}

	void Start () {
		if(m_objFeverEffect != null)	m_objFeverEffect.SetActive(false);
		if(m_objAssassineButton != null)	m_objAssassineButton.SetActive(false);
		HideCrashEffect();
	}

	void Update () {
		if(!m_bStart || m_bGameOver || m_bPause)
			return;

		// deltaTime follows the time scale, so nitro also speeds up the distance.
		g_dwDistance += m_dwDistanceRate * Time.deltaTime;

		if(m_uiDistanceLabel != null)
			m_uiDistanceLabel.text = ((int)g_dwDistance).ToString("#,##0");

		MissionCheck(MissionType.Distance, (int)g_dwDistance, false);
	}

	#region Game
	public void GameStart() {
		if(m_bStart)	return;
		m_bStart = true;

		if(ItemManager.Instance != null) {
			m_bDoubleScore = UseItem(eItemType.ScoreDouble);
			m_bDoubleCoin = UseItem(eItemType.CoinDouble);
			m_bDoubleExp = UseItem(eItemType.ExpDouble);
		}

		if(MyCharacterManager.Instance != null)
			MyCharacterManager.Instance.m_recordInfo.UpdatePlayCount(1);

		PlayBGSound();
	}

	bool UseItem(eItemType _type) {
		return ItemManager.Instance.UseItem(ItemManager.Instance.GetItemInfo(_type));
	}

	/// <summary>
	/// Invoked by Controller after the launch: a selected super nitro booster is spent and flies
	/// the fighter to its distance.
	/// </summary>
	void SuperNitroCheck() {
		if(ItemManager.Instance == null || Ani_Player.Instance == null)
			return;

		for(int i = 0; i < m_dwSuperNitroDistance.Length; i++) {
			if(UseItem(eItemType.Nitro_3000 + i)) {
				Ani_Player.Instance.PlaySuperNitroJet(m_dwSuperNitroDistance[i], i);
				return;
			}
		}
	}

	public bool GetGameOverState() {
		return m_bGameOver;
	}

	public bool Pause {
		get { return m_bPause; }
		set { m_bPause = value; }
	}

	/// <summary>
	/// Pause for an ad: the time scale is saved and restored, as in PauseButton.
	/// </summary>
	public void SetPause(bool bSet) {
		if(bSet) {
			m_bAdMode = true;
			m_dwOriginTime = Time.timeScale;
			Time.timeScale = 0;
		} else {
			m_bAdMode = false;
			Time.timeScale = m_dwOriginTime;
		}
	}

	/// <summary>
	/// _bAdd: the speed is added to the normal speed, else it replaces it.
	/// </summary>
	public void SpeedChange(float _speed, bool _bAdd) {
		Time.timeScale = _bAdd ? m_dwNormalSpeed + _speed : _speed;
	}

	public void SpeedRepair() {
		Time.timeScale = m_dwNormalSpeed;
	}

	public void MainCameraShake(Vector3 _size, float _time) {
		if(Controller.instance != null && Controller.instance.MainCamera != null && _time > 0)
			iTween.ShakePosition(Controller.instance.MainCamera.gameObject, _size, _time);
	}

	public void PlayBGSound() {
		if(SoundManager.Instance != null && m_audioBGSound != null)
			SoundManager.Instance.PlayBGSound(m_audioBGSound, 1.0f);
	}

	public void AssassineSound() {
		if(SoundManager.Instance != null && m_audioAssassine != null)
			SoundManager.Instance.PlayEffectSound(m_audioAssassine, false);
	}

	public void SpecialSkillButton(bool _bOn) {
		if(m_objSpecialSkillButton == null)	return;

		SpecialSkillButton _button = m_objSpecialSkillButton.GetComponent<SpecialSkillButton>();
		if(_button != null) {
			if(_bOn)	_button.UnlockButton();
			else		_button.LockButton();
		}
	}

	public void ShowCrashEffect() {
		if(m_objCrashEffect != null)	m_objCrashEffect.SetActive(true);
	}

	public void HideCrashEffect() {
		if(m_objCrashEffect != null)	m_objCrashEffect.SetActive(false);
	}
	#endregion

	#region Score
	public int AddScore(int _count) {
		g_nScore += _count;
		if(m_uiScoreLabel != null)
			m_uiScoreLabel.text = g_nScore.ToString("#,##0");
		return g_nScore;
	}

	public int AddCoin(int _count) {
		m_nCoin += _count;
		if(m_uiCoinLabel != null)
			m_uiCoinLabel.text = m_nCoin.ToString("#,##0");
		return m_nCoin;
	}

	public void AddDiamond(int _count) {
		m_nDiamond += _count;
	}

	public void AddBonus(int _count) {
		m_nBonus += _count;
		MissionCheck(MissionType.GetTreasure, _count, true);
	}

	public void AddCard(int _index) {
		m_nCards[_index]++;
	}

	/// <summary>
	/// One enemy down: the combo grows, and from m_nComboStep kills on each kill pays combo coins.
	/// </summary>
	public void AddEnemyCombo() {
		m_nCombo++;
		m_nKill++;
		if(m_nCombo > m_nMaxCombo)	m_nMaxCombo = m_nCombo;
		m_nComboBonus += m_nCombo / m_nComboStep;

		if(m_uiComboLabel != null)
			m_uiComboLabel.text = m_nCombo.ToString();

		MissionCheck(MissionType.EnemyKill, 1, true);
	}

	public void ResetCombo() {
		m_nCombo = 0;
		if(m_uiComboLabel != null)
			m_uiComboLabel.text = "0";
	}

	/// <summary>
	/// Counts toward the one-time missions of a type within this race (_bAdd adds, else the value
	/// replaces the count) and completes those reached.
	/// </summary>
	public void MissionCheck(MissionType _type, int _value, bool _bAdd) {
		int _count = 0;
		m_MissionCount.TryGetValue(_type, out _count);
		_count = _bAdd ? _count + _value : _value;
		m_MissionCount[_type] = _count;

		if(MissionManager.Instance == null || MissionManager.Instance.m_listTotal == null)
			return;

		foreach(Mission _mission in MissionManager.Instance.m_listTotal) {
			if(_mission._type == _type && _mission._clearType == MissionClearType.OneTime && !_mission._bComplete && _mission._value <= _count)
				_mission.MissionComplete();
		}
	}
	#endregion

	#region Items
	public void PlayNitroAction(float _duration)	{ m_NitroItemInfo.AddItemCount(gameObject, _duration); }
	public void PlayMagnetAction(float _duration)	{ m_MagnetItemInfo.AddItemCount(gameObject, _duration); }
	public void PlayLaserAction(float _duration)	{ m_LaserItemInfo.AddItemCount(gameObject, _duration); }

	public int GetNitroCount()		{ return m_NitroItemInfo.GetItemCount(); }
	public int GetMagnetCount()		{ return m_MagnetItemInfo.GetItemCount(); }
	public int GetLaserCount()		{ return m_LaserItemInfo.GetItemCount(); }

	public float GetNitroDuration()		{ return m_NitroItemInfo.GetDuration(); }
	public float GetMagnetDuration()	{ return m_MagnetItemInfo.GetDuration(); }
	public float GetLaserDuration()		{ return m_LaserItemInfo.GetDuration(); }

	// One stacked item is used up; the count left is returned.
	public int GetUsedNitroCount()		{ return m_NitroItemInfo.UsedItemCount(); }
	public int GetUsedMagnetCount()		{ return m_MagnetItemInfo.UsedItemCount(); }
	public int GetUsedLaserCount()		{ return m_LaserItemInfo.UsedItemCount(); }

	public GetTimeItemInfo GetNitroItemInfo()	{ return m_NitroItemInfo; }
	public GetTimeItemInfo GetMagnetItemInfo()	{ return m_MagnetItemInfo; }
	public GetTimeItemInfo GetLaserItemInfo()	{ return m_LaserItemInfo; }
	#endregion

	#region Crash, revive, end
	public bool GetAssassineUsed {
		get { return m_bAssassineUsed; }
	}

	/// <summary>
	/// The fighter has crashed: the race stops while a revive is possible, else it ends.
	/// </summary>
	public void GameOver() {
		if(m_bGameOver)	return;
		m_bGameOver = true;

		StartCoroutine("CheckAssassine");
	}

	IEnumerator CheckAssassine() {
		if(!m_bAssassineUsed) {
			EffectItem _item = (ItemManager.Instance != null) ? ItemManager.Instance.GetItemInfo(eItemType.Assassine) : null;
			if(_item != null && _item.value > 0) {
				yield return new WaitForSeconds(1.0f);
				UsedAssassine(false);
				yield break;
			}

			if(m_objAssassineButton != null) {
				m_objAssassineButton.SetActive(true);
				// The wait holds while an ad plays (m_bAdMode).
				float _wait = m_dwAssassineWait;
				while(_wait > 0 && !m_bAssassineUsed) {
					if(!m_bAdMode)	_wait -= Time.deltaTime;
					yield return null;
				}
				m_objAssassineButton.SetActive(false);

				if(m_bAssassineUsed)	yield break;
			}
		}

		EndGame();
	}

	/// <summary>
	/// Revives the crashed fighter, from a stored assassine item or (_bAd) after an ad.
	/// </summary>
	public void UsedAssassine(bool _bAd) {
		if(m_bEnd || m_bAssassineUsed)	return;

		if(!_bAd && ItemManager.Instance != null)
			ItemManager.Instance.UseItem(ItemManager.Instance.GetItemInfo(eItemType.Assassine));

		m_bAssassineUsed = true;
		StopCoroutine("CheckAssassine");
		if(m_objAssassineButton != null)	m_objAssassineButton.SetActive(false);

		MissionCheck(MissionType.UsedAssassine, 1, true);
		StartCoroutine(Revival());
	}

	IEnumerator Revival() {
		HideCrashEffect();

		if(Ani_Player.Instance != null)
			Destroy(Ani_Player.Instance.gameObject);
		// The old fighter must be gone before the new one's Awake claims Ani_Player.Instance.
		yield return null;

		m_bGameOver = false;
		if(Controller.instance != null)
			Controller.instance.CreatePlayer();

		if(Ani_Player.Instance != null)
			Ani_Player.Instance.UseRevivalSkill();
	}

	/// <summary>
	/// Called after the last map's boss: the clear effect, then the result.
	/// </summary>
	public void ShowClearDelay(float _delay) {
		Invoke("GameClear", _delay);
	}

	void GameClear() {
		if(m_objClearEffect != null)	m_objClearEffect.SetActive(true);
		m_bGameOver = true;
		EndGame();
	}

	void EndGame() {
		if(m_bEnd)	return;
		m_bEnd = true;
		// The race's end counts toward the ad pacing that the result reads.
		PlayerPrefs.SetInt("GameCountForAD", PlayerPrefs.GetInt("GameCountForAD", 0) + 1);

		if(m_EnemyController != null)	m_EnemyController.CreateStop();
		if(m_MeteoController != null)	m_MeteoController.CreateStop();

		if(m_bRecording_Start) {
			m_bRecording_Start = false;
			Replay_StopRecording();
		}

		if(MissionManager.Instance != null && MissionManager.Instance._DailyManager != null) {
			DailyMissionManager _daily = MissionManager.Instance._DailyManager;
			_daily.Distance += (int)g_dwDistance;
			_daily.Enemy += m_nKill;
			_daily.Dice += m_nBonus;
			if(m_nMaxCombo > _daily.Combo)	_daily.Combo = m_nMaxCombo;
		}

		ResultManager.ResultInfo((int)g_dwDistance, g_nScore, m_nCoin, m_nBonus, m_nDiamond, m_nComboBonus, m_nCards, m_nMaxCombo);
		ResultManager.DoubleInfo(m_bDoubleScore, m_bDoubleCoin, m_bDoubleExp);

		m_bPause = false;
		Time.timeScale = 1;
		Invoke("MoveResult", m_dwResultDelay);
	}

	void MoveResult() {
		MyAndroidBackKey.isInactive = false;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		Application.LoadLevel(m_strResultScene);
	}
	#endregion

	#region Replay
	public void Replay_StartRecording() {
		Debug.Log("Replay : Start Recording");
	}

	public void Replay_StopRecording() {
		Debug.Log("Replay : Stop Recording");
	}
	#endregion
}
