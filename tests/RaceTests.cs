using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void StartButtonLaunchesTheRaceAndTheDistanceGrows()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nPlayCount);
			Assert.True(Controller.instance.CameraState);
			Assert.True(game.RunUntil(() => GameManager.GetDistance > 10f, 5f));
		}
	}

	[Fact]
	public void ASuperNitroBoosterBoughtAtHomeFliesTheLaunchAtBoostSpeed()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.Nitro_3000);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			Ani_Player ani = Race.Start(game, false);
			ani.m_objSuperNitroE_1 = ani.m_objSuperNitroE_2 = ani.m_objSuperNitroPanel = new GameObject[3];	// the fighter prefab's effects
			ani.m_dwSuperNitroDuration = new float[3];
			Assert.True(game.RunUntil(() => ani.GetSuperNitroState, 2f), "no super nitro");
			Assert.Equal(2f, Time.timeScale);
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
		}
	}

	[Fact]
	public void DraggingSteersTheFighterAndASwipeRollsIt()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			Controller.instance.MainCamera.transform.position = new Vector3(0, 300, 0);	// the scene's camera looks down on the field
			Controller.instance.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
			Transform ctrl = Controller.instance.transform;
			float x = ctrl.position.x, y = ctrl.position.y;
			Race.Touch(TouchPhase.Began, 400); Race.Touch(TouchPhase.Moved, 500); Race.Touch(TouchPhase.Moved, 600);
			Assert.True(ctrl.position.x > x, "drag did not steer");
			Race.Touch(TouchPhase.Moved, 720); Race.Touch(TouchPhase.Ended, 720);
			Input.SetTouches();
			EngineHost.RunFrames(5);
			Assert.True(ctrl.position.y > y, "swipe did not roll");
			EngineHost.RunSeconds(1.5f);
			Assert.Equal(y, ctrl.position.y, 3);
		}
	}

	[Fact]
	public void ShotEnemiesDieForScoreKillsAndCombo()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject enemy = Race.Make<EnemyInfo>("Untagged");
			GameObject bullet = Race.Make<BulletInfo>("Bullet");
			bullet.GetComponent<BulletInfo>().m_eType = eBulletType.Speed;
			bullet.GetComponent<BulletInfo>().m_dwPower = 100;
			Race.Hit(enemy, bullet);
			EngineHost.RunFrames(2);
			Assert.True(enemy == null);
			// a kill pays in every physics step until the destroy at the frame's end
			int kills = MyCharacterManager.Instance.m_recordInfo._nEnemyKill;
			Assert.InRange(kills, 1, 2);
			Assert.Equal(10 * kills, GameManager.GetScore);
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => MissionManager.Instance._DailyManager.Enemy == kills, 10f), "kills not counted at the end");
			Assert.Equal(kills, MissionManager.Instance._DailyManager.Combo);
		}
	}

	[Fact]
	public void ANitroItemSpeedsTheRaceUpForItsTime()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			Race.Pick(ItemInfo.eItemType.HyperFlight, 2);
			EngineHost.RunFrames(2);
			Assert.Equal(2f, Time.timeScale);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nGetNitroItem);
			Assert.True(game.RunUntil(() => Time.timeScale == 1f, 4f));
		}
	}

	[Fact]
	public void MagnetAndLaserItemsRunTheirTimers()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject magnet = new GameObject("Magnet");	// the fighter's parts
			magnet.AddComponent<Magnetic>();
			magnet.transform.parent = ani.transform;
			ani.m_objMainShooter = new GameObject("MainShooter");
			ani.m_objMainShooter.AddComponent<ShootLevelBullet>();
			EngineHost.RunFrame();
			Race.Pick(ItemInfo.eItemType.Magnetic, 2);
			Assert.Equal(1, GameManager.Instance.GetMagnetCount());
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nGetMagnetItem);
			Assert.True(game.RunUntil(() => GameManager.Instance.GetMagnetCount() == 0, 4f), "magnet never ran out");
			Race.Pick(ItemInfo.eItemType.PowerShot, 1);
			Assert.Equal(1, GameManager.Instance.GetLaserCount());
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nGetLaserItem);
		}
	}

	[Fact]
	public void TheMainShooterAutoFiresThePilotLevelsWeaponAndALaserItemFiresAPowerShotThatBurnsEnemies()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject shot1 = Race.Prefab<LevelBullet>("Shot1", "Bullet"), shot2 = Race.Prefab<LevelBullet>("Shot2", "Bullet");
			shot1.GetComponent<LevelBullet>().m_dwPower = shot2.GetComponent<LevelBullet>().m_dwPower = 10;
			MyCharacterManager.Instance.m_CharacterInfo._BulletInfo._Info = new[] { new LevelBulletInfo { _LevelBullet = shot1 }, new LevelBulletInfo { _LevelBullet = shot2 } };
			ShootLevelBullet gun = new GameObject("MainShooter").AddComponent<ShootLevelBullet>();	// the fighter's gun and its laser
			gun.transform.parent = ani.transform;
			gun.m_dwShootSpeed = 0.2f;
			gun.m_objPowerBullet = Race.Prefab<PowershotInfo>("Laser", "PowerShot");
			gun.m_objPowerBullet.GetComponent<PowershotInfo>().m_dwPower = 40;
			gun.m_vPowerMaxSize = new Vector3(1, 1, 10);
			EngineHost.RunSeconds(0.5f);
			LevelBullet shot = Object.FindObjectsOfType<LevelBullet>().First(b => b.name.StartsWith("Shot1("));
			Assert.Equal(eBulletType.Character, shot.m_eType);
			Assert.True(shot.m_dwPower > 10, "no pilot power bonus");
			GameObject enemy = Race.Make<EnemyInfo>("Enemy");
			enemy.GetComponent<EnemyInfo>().m_nHealthPoint = shot.m_dwPower;
			Race.Hit(enemy, shot.gameObject);
			EngineHost.RunFrames(2);
			Assert.True(enemy == null && shot == null);
			MyCharacterManager.Instance.m_CharacterInfo._level = 2;
			Assert.True(game.RunUntil(() => Object.FindObjectsOfType<LevelBullet>().Any(b => b.name.StartsWith("Shot2(")), 1f), "level 2 weapon not fired");
			Race.Pick(ItemInfo.eItemType.PowerShot, 1);
			Transform laser = gun.transform.Cast<Transform>().Single(t => t.GetComponent<PowershotInfo>() != null);
			Assert.True(game.RunUntil(() => laser.localScale == gun.m_vPowerMaxSize, 3f), "laser not raised");
			enemy = Race.Make<EnemyInfo>("Enemy");
			Race.Hit(enemy, laser.gameObject);
			Assert.True(game.RunUntil(() => enemy == null, 1f), "laser did not burn the enemy");
			Assert.True(game.RunUntil(() => laser == null, 4f), "laser not put away");
			Assert.Equal(0, GameManager.Instance.GetLaserCount());
		}
	}

	[Fact]
	public void ANewMapsBackgroundSpawnsItsEnemyAndMeteorPatternsWhoseWreckageDropsItems()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject coin = Race.Prefab<ItemInfo>("Coin", "DropItem");
			coin.AddComponent<Rigidbody>();
			coin.GetComponent<ItemInfo>().m_nValue = 7;
			GameObject enemyA = Race.Prefab<EnemyInfo>("EnemyA", "Enemy"), enemyB = Race.Prefab<EnemyInfo>("EnemyB", "Enemy");
			Race.Drops(enemyB, coin);
			GameObject meteo = Race.Prefab<Transform>("Meteo", "Untagged");	// the meteor's rock is a child of its prefab
			GameObject rock = new GameObject("Rock") { tag = "Meteo" };
			rock.transform.parent = meteo.transform;
			rock.AddComponent<BoxCollider>();
			rock.AddComponent<MeteoInfo>();
			Race.Drops(rock, coin);
			new GameObject("Dust").AddComponent<ParticleSystem>().transform.parent = rock.transform;
			EnemyController enemies = GameManager.Instance.m_EnemyController;
			MeteoController meteos = GameManager.Instance.m_MeteoController;
			enemies.Patterns = new List<EnemyController.EnemyPattern> {
				new EnemyController.EnemyPattern { Enemies = new[] { enemyA } }, new EnemyController.EnemyPattern { Enemies = new[] { enemyB, enemyB }, DefaultDelay = 0.1f, MaxDelay = 0.2f } };
			meteos.Meteo = new List<GameObject> { null, meteo };
			meteos.m_vMaxPosition = new Vector3(100, 0, 0);
			meteos.Patterns = new List<MeteoController.MeteoPattern> {
				new MeteoController.MeteoPattern(), new MeteoController.MeteoPattern { CreateCount = 2, DefaultDelay = 0.1f, MaxDelay = 0.2f, StartPosition = new Vector3(0, 0, -500), BetweenDistance = new Vector3(20, 0, 0) } };
			GameObject map = Race.Prefab<Ani_Background>("Map", "Untagged");	// a map asking for the second patterns and meteor
			Ani_Background bg = map.GetComponent<Ani_Background>();
			bg.m_nEnemyPattern = bg.m_nMeteoPattern = new[] { 1 };
			bg.m_nMeteoNumber = 1;
			GameManager.Instance.m_MapController.m_objMaps = new[] { map };
			GameManager.Instance.m_MapController.MapCreate();
			Assert.True(game.RunUntil(() => enemies.transform.childCount >= 2 && meteos.transform.childCount >= 2, 3f), "patterns not spawned");
			Assert.All(enemies.transform.Cast<Transform>(), t => Assert.StartsWith("EnemyB", t.name));
			Assert.All(meteos.transform.Cast<Transform>(), t => Assert.Equal(-500, t.position.z));
			// an enemy shot down and a meteor blown up by the laser drop their coins
			GameObject enemy = enemies.transform.GetChild(0).gameObject, wreck = meteos.transform.GetChild(0).gameObject;
			Race.Hit(enemy, Race.Make<BoxCollider>("AxePower"));
			MeteoInfo hit = wreck.GetComponentInChildren<MeteoInfo>();
			GameObject shot = Race.Make<BulletInfo>("Bullet");
			shot.GetComponent<BulletInfo>().m_eType = eBulletType.Character;
			Race.Hit(hit.gameObject, shot);
			EngineHost.RunFrame();
			Assert.True(shot == null && hit.collider.enabled, "a plain shot breaks a meteor");
			Race.Hit(hit.gameObject, Race.Make<PowershotInfo>("PowerShot"));
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nExplosionMeteo);
			Assert.True(game.RunUntil(() => enemy == null && wreck == null, 2f), "wreckage not cleared");
			ItemInfo[] drops = Object.FindObjectsOfType<ItemInfo>().Where(i => i.name.StartsWith("Coin(")).ToArray();
			Assert.InRange(drops.Length, 2, 3);	// the enemy's kill pays in each physics step until its destroy
			foreach (ItemInfo drop in drops) drop.SendMessage("OnTriggerEnter", ani.collider);
			Assert.Equal(7 * drops.Length, GameManager.Instance.AddCoin(0));
		}
	}

	[Fact]
	public void MovingWallsStartWhenTheFighterPassesTheirTriggersAndTheEndWallClearsWhatFliesPast()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject slide = Race.Make<CrashWall>("Wall"), dance = Race.Make<CrashWall>("Wall"), swing = Race.Make<CrashWall>("Wall");
			MoveWall_Trigger move = Race.Make<MoveWall_Trigger>("Untagged").GetComponent<MoveWall_Trigger>();
			move.m_objWalls = new[] { slide };
			move.m_vMoveSize = new Vector3(50, 0, 0);
			move.m_dwMoveSpeed = 0.5f;
			move.m_dwMaxDelay = 0;
			MoveWallAni_Trigger ani2 = Race.Make<MoveWallAni_Trigger>("Untagged").GetComponent<MoveWallAni_Trigger>();
			ani2.m_objWalls = new[] { new GameObject_n_AniClips { gameObject = dance, clip = new[] { new AnimationClip { name = "close", length = 5f } } } };
			ani2.m_dwMaxDelay = 0;
			MoveGroup_Trigger group = Race.Make<MoveGroup_Trigger>("Untagged").GetComponent<MoveGroup_Trigger>();
			group.m_MoveTarget = new List<MoveGroup_Trigger.MoveInfo> { new MoveGroup_Trigger.MoveInfo { _Object = swing, _type = MoveGroup_Trigger.eMoveType.MoveBy, _amount = new Vector3(0, 0, 30), _time = 0.5f } };
			EngineHost.RunFrame();
			foreach (MonoBehaviour trigger in new MonoBehaviour[] { move, ani2, group }) trigger.SendMessage("OnTriggerEnter", ani.collider);
			EngineHost.RunSeconds(1f);
			Assert.Equal(50f, slide.transform.position.x, 3);
			Assert.True(dance.animation.IsPlaying("close"));
			Assert.Equal(30f, Mathf.Abs(swing.transform.position.z), 3);
			// a shot ends on a wall; enemies, meteors and dropped items end on the end wall
			GameObject shot = Race.Make<BulletInfo>("Bullet");
			shot.GetComponent<BulletInfo>().m_eType = eBulletType.Character;
			Race.Hit(slide, shot);
			GameObject end = Race.Make<EndWall>("Untagged"), enemy = Race.Make<EnemyInfo>("Enemy"), item = Race.Make<ItemInfo>("DropItem");
			GameObject meteo = Race.Make<MeteoInfo>("Meteo");
			new GameObject("Dust").AddComponent<ParticleSystem>().transform.parent = meteo.transform;
			foreach (GameObject o in new[] { enemy, item, meteo }) Race.Hit(end, o);
			Assert.False(meteo.GetComponent<Collider>().enabled);
			EngineHost.RunSeconds(1f);
			Assert.True(shot == null, "shot not ended");
			Assert.True(enemy == null && item == null && meteo == null);
			Assert.Equal(0, GameManager.GetScore);
			Assert.False(Ani_Player.g_bCrash);
		}
	}

	[Fact]
	public void LaidCoinsMagnetPulledItemsAndEveryCardTypeAreCollectedAndCreditedOnTheResult()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			// a map's coin lines: rows of plain coins with one diamond in each
			GameObject coin = Race.Prefab<ItemInfo>("Coin", "DropItem"), diamond = Race.Prefab<ItemInfo>("Diamond", "DropItem");
			diamond.GetComponent<ItemInfo>().m_eType = ItemInfo.eItemType.Diamond;
			foreach (GameObject o in new[] { coin, diamond }) o.AddComponent<Rigidbody>();
			CoinInMap lines = new GameObject("CoinLines").AddComponent<CoinInMap>();
			lines.m_nSetCount = 2;
			lines.m_objCoinPrefab = new[] { coin, diamond };
			EngineHost.RunFrame();
			ItemInfo[] laid = lines.GetComponentsInChildren<ItemInfo>();
			Assert.Equal(10, laid.Length);
			Assert.Equal(2, laid.Count(i => i.m_eType == ItemInfo.eItemType.Diamond));
			Assert.Equal(new[] { -1000f, -1040f, -1080f, -1120f, -1160f, -1650f, -1690f, -1730f, -1770f, -1810f }, laid.Select(i => i.transform.position.z).OrderByDescending(z => z));
			// the fighter's magnet pulls a dropped item in
			GameObject magnet = new GameObject("Magnet");
			magnet.AddComponent<BoxCollider>();
			Magnetic pull = magnet.AddComponent<Magnetic>();
			pull.m_objPlayer = ani.gameObject;
			pull.m_dwSpeed = 100;
			magnet.transform.parent = ani.transform;
			ItemInfo pulled = laid[0];
			magnet.SendMessage("OnTriggerEnter", pulled.collider);
			Assert.True(game.RunUntil(() => pulled.transform.position == ani.transform.position, 3f), "not pulled");
			foreach (ItemInfo item in laid) item.SendMessage("OnTriggerEnter", ani.collider);
			for (ItemInfo.eItemType card = ItemInfo.eItemType.RandomCard; card <= ItemInfo.eItemType.OptionCardA; card++) Race.Pick(card, 1);
			Race.Crash(ani);
			Assert.True(Result.Saved(game), "no GameEnd");
			Assert.Equal(1008, CashManager.GameCoin);
			Assert.Equal(12, CashManager.GameDiamond);
			Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 1 }, new[] { CashManager.RandomCard, CashManager.BodyCard, CashManager.WingCard, CashManager.OptionCard,
				CashManager.RandomCardA, CashManager.BodyCardA, CashManager.WingCardA, CashManager.OptionCardA });
			Assert.Equal(new ushort[] { 1, 1, 1, 1, 1, 1, 1, 1 }, Result.Account(game).m_sCards);
		}
	}

	[Fact]
	public void TheBossDiesOfTwoPowerHitsOnItsWeakSpotForItsScoreAndTheMapsClear()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			GameObject boss = Race.Boss().gameObject;
			EngineHost.RunSeconds(1f);
			Race.Hit(boss, Race.Make<BoxCollider>("AxePower"));
			Assert.False(MapManager.Instance.m_bBossState[0]);
			Race.Hit(boss, Race.Make<BoxCollider>("AxePower"));
			Assert.True(MapManager.Instance.m_bBossState[0]);
			GameManager.Instance.m_objBossUI.SendMessage("AddScore");	// the boss UI's score tween event
			Assert.Equal(1000, GameManager.GetScore);
			Assert.True(game.RunUntil(() => boss == null, 3f));
		}
	}

	[Fact]
	public void TheBossChargesItsBeamSummonsMinionsShowsItsHpAndTimeAndDropsItsLootOnDeath()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			BossUI ui = GameManager.Instance.m_objBossUI;
			ui.m_uiSecondLabel = new GameObject("Seconds").AddComponent<UILabel>();	// the boss UI's own labels and gauge
			ui.m_uiScoreLabel = new GameObject("Score").AddComponent<UILabel>();
			ui.m_uiHPGage = new GameObject("HP").AddComponent<UISlider>();
			BossInfo info = Race.Boss();
			BossAttack attack = info.m_BossAtaack = info.gameObject.AddComponent<BossAttack>();
			attack.m_objReady = Race.Prefab<Transform>("Charge", "Untagged");
			attack.m_objShoot = Race.Prefab<CrashWall>("Beam", "Wall");
			attack.m_vReadyScaleTo = Vector3.one * 2;
			attack.m_vShootScaleTo = new Vector3(1, 1, 20);
			attack.m_dwReadyTime = 0.3f;
			attack.m_dwAttackMinDelay = attack.m_dwAttackMaxDelay = new[] { 0.3f };
			GameObject minion = Race.Prefab<BossEnemy>("Minion", "Enemy");
			minion.GetComponent<BossEnemy>().m_Patterns = new List<BossEnemy.MovePattern> { new BossEnemy.MovePattern {
				Curve = new BossEnemy.MoveCurve { curveX = Race.Curve(40), curveY = Race.Curve(0), curveZ = Race.Curve(0) }, Rotation = new BossEnemy.RotationInfo() } };
			GameObject rock = Race.Prefab<BossMeteo>("Rock", "Meteo");
			rock.GetComponent<BossMeteo>().isDestroy = true;
			rock.GetComponent<BossMeteo>().m_Patterns = new List<BossMeteo.MovePattern> { new BossMeteo.MovePattern {
				Curve = new BossMeteo.MoveCurve { curveX = Race.Curve(40), curveY = Race.Curve(0), curveZ = Race.Curve(0) }, Rotation = new BossMeteo.RotationInfo() } };
			info.m_BossSummons = new[] { Race.Summon(info, BossEnemySummon.eSummonType.Enemy, minion), Race.Summon(info, BossEnemySummon.eSummonType.Meteo, rock) };
			BossItem loot = info.m_ItemInfo = info.gameObject.AddComponent<BossItem>();
			loot.m_CoinItem = new BossItem.CoinItemInfo { _objPrefab = new[] { Race.Prefab<ItemInfo>("Coin", "DropItem") }, DropMinCount = new[] { 3 }, DropMaxCount = new[] { 4 } };
			loot.m_Items = new List<BossItem.DropItemInfo> { new BossItem.DropItemInfo { _objPrefab = Race.Prefab<ItemInfo>("Box", "DropItem") } };
			Assert.True(game.RunUntil(() => ui.m_uiSecondLabel.text == "24", 2f), "no boss time");
			// the attack: a charge, then the beam grows to its length and is put away, again and again
			GameObject boss = info.gameObject;
			System.Func<Transform> beam = () => boss.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("Beam("));
			for (int i = 0; i < 2; i++)
			{
				Assert.True(game.RunUntil(() => beam() != null && beam().localScale == attack.m_vShootScaleTo, 3f), "no beam");
				Assert.True(game.RunUntil(() => beam() == null, 2f), "beam not put away");
			}
			// the summons: minions fly their curve mirrored in pairs, a summoned meteor ends with its curve
			System.Func<float, bool> minionAt = x => Object.FindObjectsOfType<BossEnemy>().Any(e => Mathf.Abs(e.transform.position.x - x) < 2f);
			Assert.True(game.RunUntil(() => minionAt(40f) && minionAt(-40f), 3f), "no minions");
			BossMeteo meteo = Object.FindObjectOfType<BossMeteo>();
			Assert.True(game.RunUntil(() => meteo == null, 3f), "summoned meteor not ended");
			// a shot on the weak spot shows on the HP gauge; the death drops the loot and shows the score
			GameObject shot = Race.Make<BulletInfo>("Bullet");
			shot.GetComponent<BulletInfo>().m_eType = eBulletType.Character;
			shot.GetComponent<BulletInfo>().m_dwPower = 36;
			Race.Hit(boss, shot);
			Assert.Equal(0.9f, ui.m_uiHPGage.sliderValue, 3);
			Race.Hit(boss, Race.Make<BoxCollider>("AxePower"));
			Race.Hit(boss, Race.Make<BoxCollider>("AxePower"));
			Assert.Equal(3, Object.FindObjectsOfType<ItemInfo>().Count(i => i.name.StartsWith("Coin(")));
			Assert.Single(Object.FindObjectsOfType<ItemInfo>(), i => i.name.StartsWith("Box("));
			Assert.Equal("+1000", ui.m_uiScoreLabel.text);
			Assert.True(game.RunUntil(() => boss == null, 3f));
			EngineHost.RunSeconds(1.5f);
			Assert.Empty(Object.FindObjectsOfType<BossMeteo>());
			Assert.True(GameManager.Instance.m_EnemyController.isCreate, "the race's enemies do not come back after the boss");
		}
	}

	[Fact]
	public void ACrashIsRevivedAfterWatchingAnAd()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			UnityADsButton ad = GameManager.Instance.m_objAssassineButton.GetComponent<UnityADsButton>();	// the revive popup's ad button
			Race.Crash(ani);
			EngineHost.RunSeconds(0.5f);
			ad.ShowAdsAssassin(2, 0);
			Assert.True(game.RunUntil(() => GameManager.Instance.GetAssassineUsed && !GameManager.Instance.GetGameOverState(), 4f), "no revive");
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void FeverAndMapCheckpointsCountWhenTheFighterPasses()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			Race.Make<FeverTrigger>("Untagged").SendMessage("OnTriggerEnter", ani.collider);
			Assert.True(GameManager.Instance.m_objFeverEffect.activeSelf);
			Race.Make<MapCheckPoint>("Untagged").SendMessage("OnTriggerEnter", ani.collider);
			Assert.Equal(1, MapManager.Instance.m_Maps[0]._nCount);
		}
	}

	[Fact]
	public void TheSpecialSkillButtonSpendsTheSkillItemOnTheFightersSkill()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.SpecialSkill);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			Ani_Player ani = Race.Start(game, false);
			ani.m_SpecialSkill = new SpecialSkillInfo[0];
			EngineHost.RunSeconds(0.5f);
			GameManager.Instance.m_objSpecialSkillButton.SendMessage("OnClick");
			Assert.True(ani.GetSpecialSkillState());
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
			Assert.Equal(1, MyCharacterManager.Instance.m_recordInfo._nUsedSpecialSkill);
			Assert.True(MissionManager.Instance.m_listTotal.Exists(m => m._type == MissionType.UseSpecialSkill && m._clearType == MissionClearType.OneTime && m._bComplete));
		}
	}

	[Fact]
	public void PauseStopsTheRaceAndResumeCountsItBackIn()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			PauseButton pause = UnityEngine.Object.FindObjectOfType<PauseButton>();
			pause.GamePause();
			float d = GameManager.GetDistance;
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(d, GameManager.GetDistance);
			pause.GameResume();
			pause.SendMessage("CountEnd");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(game.RunUntil(() => GameManager.GetDistance > d, 2f));
		}
	}

	[Fact]
	public void TheRecordButtonTogglesTheGameplayRecordingWhichTheRunsEndStops()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			ReplayButton rec = new GameObject("ReplayButton").AddComponent<ReplayButton>();	// the race UI's record button
			rec.txtStatus = new GameObject("Status").AddComponent<UILabel>();
			rec.spriteMic = new GameObject("Mic").AddComponent<UISprite>();
			rec.Recording();
			Assert.True(GameManager.Instance.m_bRecording_Start);
			Assert.Equal("[ff0000]REC[-]", rec.txtStatus.text);
			rec.Recording();
			Assert.False(GameManager.Instance.m_bRecording_Start);
			Assert.Equal("[000000]REC[-]", rec.txtStatus.text);
			rec.Recording();
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => !GameManager.Instance.m_bRecording_Start, 10f), "recording not stopped at the end");
		}
	}

	[Fact]
	public void RestartFromThePauseMenuReturnsHomeUnpausedForANewRace()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			pause.GamePause();
			pause.SendMessage("GameReStart");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			Assert.Equal(1f, Time.timeScale);
			Race.Start(game, false);
			Assert.Equal(2, MyCharacterManager.Instance.m_recordInfo._nPlayCount);
			Assert.True(game.RunUntil(() => GameManager.GetDistance > 10f, 3f));
		}
	}

	[Fact]
	public void GivingUpReportsToTheServerAndGoesHome()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			UnityEngine.Object.FindObjectOfType<PauseButton>().SendMessage("GoMainMenu");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
		}
	}

	[Fact]
	public void ACrashWithAStoredRevivalItemRevivesTheFighter()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.Assassine);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			Ani_Player ani = Race.Start(game, false);
			Race.Crash(ani);
			Assert.True(GameManager.Instance.GetGameOverState());
			Assert.True(game.RunUntil(() => GameManager.Instance.GetAssassineUsed && !GameManager.Instance.GetGameOverState(), 3f));
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
			Assert.False(Ani_Player.g_bCrash);
			float d = GameManager.GetDistance;
			Assert.True(game.RunUntil(() => GameManager.GetDistance > d, 2f));
		}
	}
}

static class Race
{
	// Home's start button, Scene_game, then the fighter (its prefab is not written) and its launch animation's event.
	public static Ani_Player Start(Game game, bool login = true)
	{
		if (login) game.GuestLogin();
		MainMenu menu = MainMenu.Instance;
		int plays = MissionManager.Instance.m_nDayPlayCount;
		menu.StartButton();
		Assert.True(game.RunUntil(() => MissionManager.Instance.m_nDayPlayCount > plays || Application.loadedLevelName == "Scene_game", 5f), "start refused");
		// the home camera's launch animation (CamControl.StartRotation, scene objects not written) ends in this load
		if (Application.loadedLevelName != "Scene_game") Application.LoadLevelAsync(menu.m_strGameScene);
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_game"), "Scene_game not loaded");
		EngineHost.RunFrames(2);
		Ani_Player ani = Make<Ani_Player>("Player").GetComponent<Ani_Player>();
		ani.transform.parent = Controller.instance.transform;
		EngineHost.RunSeconds(3.2f);
		Assert.False(Controller.instance.CameraState, "launched before the launch animation");
		ani.SendMessage("ControllerOn");
		Assert.True(game.RunUntil(() => Controller.instance.CameraState, 3f), "no launch");
		return ani;
	}

	public static GameObject Make<T>(string tag) where T : Component
	{
		GameObject o = new GameObject(typeof(T).Name);
		o.tag = tag;
		o.AddComponent<Rigidbody>();
		o.AddComponent<BoxCollider>();
		if (o.GetComponent<T>() == null) o.AddComponent<T>();
		return o;
	}

	static GameObject s_Prefabs;

	// A prefab of the test's: a blank object with the game's component, kept under an inactive parent so that only its copies run.
	public static GameObject Prefab<T>(string name, string tag) where T : Component
	{
		if (s_Prefabs == null) { s_Prefabs = new GameObject("Prefabs"); s_Prefabs.SetActive(false); }
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.parent = s_Prefabs.transform;
		o.AddComponent<BoxCollider>();
		o.AddComponent<T>();
		return o;
	}

	// An ItemCreator that always drops `item` (the prefabs' drop tables are not written).
	public static void Drops(GameObject o, GameObject item)
	{
		ItemCreator c = o.AddComponent<ItemCreator>();
		c.m_eTypes = new[] { ItemCreator.eItemKind.None };
		c.m_objItems = new[] { item };
		c.m_dwMaxRate = new[] { 1f };
	}

	// The boss prefab: weak-spot collider, material, intro clip, paths.
	public static BossInfo Boss()
	{
		GameObject boss = Make<MeshRenderer>("BossWeak");
		boss.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		BossInfo info = boss.AddComponent<BossInfo>();
		BossPath[] path = { new BossPath { path = new[] { Vector3.zero, Vector3.right }, time = 1f } };
		info.pathList = info.endPathList = new List<LevelPath> { new LevelPath { bossPath = path } };
		info.m_aniStartClips = new List<AnimationClip> { new AnimationClip { name = "intro", length = 0.5f } };
		return info;
	}

	// A summon's flight along one axis: 0 to `to` in a second.
	public static AnimationCurve Curve(float to) { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, to)); }

	public static BossEnemySummon Summon(BossInfo boss, BossEnemySummon.eSummonType type, GameObject prefab)
	{
		BossEnemySummon summon = new GameObject("Summon").AddComponent<BossEnemySummon>();
		summon.transform.parent = boss.transform;
		summon.m_SummonInfo = new[] { new BossEnemySummon.SummonInfo { Type = type, Prefab = prefab } };
		summon.m_nSummonCount = 2;
		return summon;
	}

	// The host's collision of `target` with `other`.
	public static void Hit(GameObject target, GameObject other) { target.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<Collider>(), other.GetComponent<Collider>())); }

	public static void Crash(Ani_Player ani) { Hit(Make<CrashWall>("Wall"), ani.gameObject); }

	public static void Pick(ItemInfo.eItemType type, int value)
	{
		GameObject o = new GameObject("Item");
		o.AddComponent<Rigidbody>();
		ItemInfo item = o.AddComponent<ItemInfo>();
		item.m_eType = type;
		item.m_nValue = value;
		EngineHost.RunFrame();
		o.SendMessage("OnTriggerEnter", Ani_Player.Instance.collider);
	}

	public static void Touch(TouchPhase phase, float x)
	{
		Input.SetTouches(new Touch { phase = phase, position = new Vector2(x, 10) });
		EngineHost.RunFrame();
	}
}
