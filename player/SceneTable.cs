// The scene table of the start: scene name and build index -> the root scripts that scene holds
// (../shared/notes/jobs.md section 1). Scenes themselves are not written: each root script gets an
// object of its own, and the engine stand-in fills the rest with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		EngineHost.RegisterScene("Scene_title", 0, typeof(LoginManager), typeof(DataManager), typeof(ItemManager),
			typeof(MissionManager), typeof(MyCharacterManager), typeof(MapManager), typeof(SoundManager),
			typeof(GiftManager), typeof(TicketCheck), typeof(TitleManager), typeof(OpeningManager), typeof(LoginButton),
			typeof(MyAgreements));
		EngineHost.RegisterScene("Scene_home", 1, typeof(StartManager), typeof(MainMenu), typeof(CashManager),
			typeof(CamControl), typeof(MapButtons), typeof(ProfilePanel), typeof(OptionManager), typeof(RankList),
			typeof(GiftList), typeof(FriendManager), typeof(InviteManager), typeof(RobotManager), typeof(StartButtons),
			typeof(TanMapSelectPopup), typeof(TanMapInfoPopup), typeof(TanMapLockPopup), typeof(TanMapSkipResult),
			typeof(TicketButton));
		EngineHost.RegisterScene("Scene_Shop", 2, typeof(MyEquipList), typeof(CashManager), typeof(RobotManager));
		EngineHost.RegisterScene("Scene_game", 3, typeof(GameManager), typeof(Controller), typeof(PauseButton),
			typeof(MyAndroidBackKey), typeof(MapController), typeof(EnemyController), typeof(MeteoController));
		EngineHost.RegisterScene("Scene_result", 4, typeof(ResultManager), typeof(BonusManager), typeof(CashManager));
		EngineHost.RegisterScene("Scene_Tan", 5, typeof(NewGameManager), typeof(NewController), typeof(PauseButton),
			typeof(MyAndroidBackKey), typeof(CashManager));
		EngineHost.SceneBuilt = Arrange;
		EngineHost.RegisterScene("Scene_Friends", 6, typeof(FriendHangar), typeof(FriendEquipInfo), typeof(GiftBox),
			typeof(CashManager));
	}

	// What the scenes hold beside their root scripts, where the code relies on it: the home camera
	// (CamControl on the main camera, turned by a pivot), the fighter whose engine starts at launch and
	// the dungeon's hidden popups, the friends list kept across scenes; the result's hidden boast popup;
	// the shop's hidden super-enchant panel; the dungeon's pause button and stage.
	static void Arrange(string scene)
	{
		if (scene == "Scene_home")
		{
			CamControl cam = UnityEngine.Object.FindObjectOfType<CamControl>();
			cam.tag = "MainCamera";
			cam.gameObject.AddComponent<Camera>();
			cam.transform.parent = new GameObject("CameraPivot").AddComponent<ObjectRotator>().transform;
			GameObject fighter = new GameObject("Fighter");
			fighter.tag = "Player";
			fighter.AddComponent<StartEngine>();
			foreach (Type popup in new[] { typeof(TanMapSelectPopup), typeof(TanMapInfoPopup), typeof(TanMapLockPopup), typeof(TanMapSkipResult) })
				((Component)UnityEngine.Object.FindObjectOfType(popup)).gameObject.SetActive(false);	// hidden until shown
			// The friends list outlives the hangar (the result's rank check uses it); a later hangar's copy destroys itself.
			UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.FindObjectOfType<FriendManager>().gameObject);
		}
		else if (scene == "Scene_result")
			ArrangeResult(UnityEngine.Object.FindObjectOfType<ResultManager>(), UnityEngine.Object.FindObjectOfType<BonusManager>());
		else if (scene == "Scene_game")
			ArrangeRace(UnityEngine.Object.FindObjectOfType<GameManager>(), UnityEngine.Object.FindObjectOfType<PauseButton>());
		else if (scene == "Scene_Shop")
			UnityEngine.Object.FindObjectOfType<MyEquipList>().m_objSuperEnchant.gameObject.SetActive(false);	// hidden until an item opens it
		else if (scene == "Scene_Tan")
		{
			UnityEngine.Object.FindObjectOfType<PauseButton>().isShmup = true;
			ArrangeStage(UnityEngine.Object.FindObjectOfType<NewGameManager>());
		}
	}

	// Scene_Tan's stage, in its plainest working form: every stage two waves of one gunner, a mid boss
	// and a final boss gunner (prefabs, kept inactive), the player's ship, the revive count, the revive offer with its
	// diamond and ad buttons, and the clear and fail popups, hidden until the stage shows them.
	static void ArrangeStage(NewGameManager gm)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject bullet = Prefab(prefabs, "EnemyBullet", "Bullet");
		BaseBullet eb = bullet.AddComponent<BaseBullet>();
		eb.m_eType = eBulletType.Tan; eb.isEnemy = true; eb.m_dwDistance = 200; eb.m_dwSpeed = 1f;
		GameObject player = Prefab(prefabs, "Player", "Player");
		NewPlayer ship = player.AddComponent<NewPlayer>();
		ship.isPlayer = true;
		ship.m_dwHealth = 3;
		gm._Controller.PlayerPrefab = player;
		gm._Controller.RevivalEffect = null;	// a blank effect would never destroy itself
		GameObject[] waves = { Enemy(prefabs, "Wave1", false, 3, bullet), Enemy(prefabs, "Wave2", false, 3, bullet) };
		GameObject midBoss = Enemy(prefabs, "MidBoss", true, 10, bullet), boss = Enemy(prefabs, "Boss", true, 20, bullet);
		foreach (NewGameManager.StageInfo stage in gm._StageInfo)
		{
			stage.m_objPatten = waves;
			stage.m_objMidBoss = midBoss;
			stage.m_objFinalBoss = boss;
		}
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(gm.m_objCounter, "Count" + i);
			c.AddComponent<TweenAlpha>().duration = 0.3f;
			c.AddComponent<TweenScale>().duration = 0.3f;
		}
		AssassinSelectPopup offer = gm.m_objAssassineButton.AddComponent<AssassinSelectPopup>();
		offer.ButtonAD = Child(gm.m_objAssassineButton, "AD").AddComponent<UnityADsButton>();
		offer.ButtonItemTan = gm.uiRevivalPopup;	// the scene's revive popup is the offer's diamond button
		gm.uiRevivalPopup.transform.parent = gm.m_objAssassineButton.transform;
		NewResultManager result = gm.m_objResult.AddComponent<NewResultManager>();
		// The clear popup draws its rewards from the skip popup's tables.
		JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.SceneDataPath, "TanMapSkipResult.json")), result);
		result._objRandItem = Child(gm.m_objResult, "RandItem");
		gm.m_objFailed.AddComponent<NewFailedResult>();
		foreach (GameObject hidden in new[] { gm.m_objCounter, gm.m_objAssassineButton, gm.m_objResult, gm.m_objFailed }) hidden.SetActive(false);
	}

	// Scene_game in its plainest working form: the fighter prefab (its gun and laser, magnet, skill
	// effects, launch clip), the camera looking down on the field, two maps (a background starting
	// the enemy and meteor patterns, coins and items of each kind, walls, a moving wall, fever and
	// checkpoint triggers, the map's boss), the skill button, the revive offer with its ad button,
	// the pause counter and the wing spent at launch.
	static void ArrangeRace(GameManager gm, PauseButton pause)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject coin = Item(prefabs, ItemInfo.eItemType.Coin);
		GameObject fighter = Prefab(prefabs, "Fighter", "Player");
		fighter.AddComponent<Rigidbody>();
		Ani_Player ani = fighter.AddComponent<Ani_Player>();
		ani.m_objSuperNitroE_1 = ani.m_objSuperNitroE_2 = ani.m_objSuperNitroPanel = new GameObject[3];
		ani.m_dwSuperNitroDuration = new float[3];
		GameObject skill = Prefab(prefabs, "SkillEffect", "SpecialSkill");
		TimeDestroy end = skill.AddComponent<TimeDestroy>();
		end.m_bUseDelay = true; end.m_dwDelay = 2f;
		ani.m_SpecialSkill = new SpecialSkillInfo[MyCharacterManager.Instance.m_Characters.Length];
		for (int i = 0; i < ani.m_SpecialSkill.Length; i++) ani.m_SpecialSkill[i] = new SpecialSkillInfo { _objSkill = skill, m_bFollow = true, m_dwMoveDuration = 2f };
		ShootLevelBullet gun = Child(fighter, "MainShooter").AddComponent<ShootLevelBullet>();
		ani.m_objMainShooter = gun.gameObject;
		gun.m_objPowerBullet = Prefab(prefabs, "Laser", "PowerShot");
		gun.m_objPowerBullet.AddComponent<PowershotInfo>().m_dwPower = 40;
		gun.m_vPowerMaxSize = new Vector3(1, 1, 10);
		GameObject magnet = Child(fighter, "Magnet");
		magnet.AddComponent<BoxCollider>();
		magnet.AddComponent<Magnetic>().m_objPlayer = fighter;
		ClipKeys launch = fighter.AddComponent<ClipKeys>();	// the launch clip ends in its event
		launch.m_dwTimes = new[] { 3f }; launch.m_strMessages = new[] { "ControllerOn" }; launch.m_objShows = new GameObject[1];
		Controller ctrl = UnityEngine.Object.FindObjectOfType<Controller>();
		ctrl.m_objPlayer = fighter;
		ctrl.MainCamera.transform.position = new Vector3(0, 300, 0);	// the camera looks down on the field
		ctrl.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameObject enemy = Prefab(prefabs, "Enemy", "Enemy");
		enemy.AddComponent<Rigidbody>();
		EnemyInfo info = enemy.AddComponent<EnemyInfo>();
		info.m_nHealthPoint = 1;
		Drops(enemy, coin);
		GameObject meteo = new GameObject("Meteo");
		meteo.transform.parent = prefabs.transform;
		GameObject rock = Prefab(meteo, "Rock", "Meteo");
		rock.AddComponent<MeteoInfo>();
		Drops(rock, coin);
		Child(rock, "Dust").AddComponent<ParticleSystem>();
		foreach (EnemyController.EnemyPattern p in gm.m_EnemyController.Patterns) p.Enemies = new[] { enemy, enemy, enemy };
		gm.m_MeteoController.Meteo = new List<GameObject> { meteo };
		gm.m_MeteoController.m_vMaxPosition = new Vector3(100, 0, 0);
		gm.m_MapController.m_objMaps = new[] { Map(prefabs, 0, coin), Map(prefabs, 1, coin) };

		UILabel score = gm.m_objBossUI.m_uiScoreLabel;	// the boss's score label: its tween ends in the score's event
		TweenScale pop = score.gameObject.AddComponent<TweenScale>();
		pop.eventReceiver = gm.m_objBossUI.gameObject; pop.callWhenFinished = "AddScore";
		score.gameObject.SetActive(false);
		gm.m_objSpecialSkillButton.AddComponent<SpecialSkillButton>();
		gm.m_objSpecialSkillButton.AddComponent<UIButton>();
		gm.m_objSpecialSkillSprite.AddComponent<SpecialSkillUI>();
		Child(gm.m_objAssassineButton, "AD").AddComponent<UnityADsButton>();
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(pause.m_objCounter, "Count" + (3 - i));
			c.AddComponent<TweenAlpha>().delay = i;
			TweenScale t = c.AddComponent<TweenScale>();
			t.delay = i;
			if (i == 2) { t.eventReceiver = pause.gameObject; t.callWhenFinished = "CountEnd"; }
		}
		foreach (GameObject hidden in new[] { pause.m_objCounter, pause.m_objPause }) hidden.SetActive(false);
		TicketAction wing = Child(gm.m_objCenterPanel, "TicketAction").AddComponent<TicketAction>();
		wing.m_objTicketPrefab = Child(prefabs, "Wing");
		wing.m_trsPivotTo = Child(gm.m_objCenterPanel, "WingTo").transform;
		wing.m_uiLabel = Child(gm.m_objCenterPanel, "WingLabel").AddComponent<UILabel>();
		wing.m_uiLabel.gameObject.SetActive(false);
	}

	// A map: its background starts the enemy and meteor patterns; coins and one item of each kind,
	// a wall, a moving wall, fever and checkpoint triggers; its clip shows the boss at 10 s and
	// at 60 s brings the next map and ends this one.
	static GameObject Map(GameObject prefabs, int index, GameObject coin)
	{
		GameObject map = Child(prefabs, "Map" + (index + 1));
		map.AddComponent<Ani_Background>();
		for (ItemInfo.eItemType t = ItemInfo.eItemType.Coin; t <= ItemInfo.eItemType.OptionCardA; t++) Item(map, t).transform.position = new Vector3(0, 0, -200);
		GameObject wall = Prefab(map, "Wall", "Wall"), moving = Prefab(map, "MovingWall", "Wall");
		wall.AddComponent<CrashWall>(); moving.AddComponent<CrashWall>();
		MoveWall_Trigger move = Child(map, "MoveWallTrigger").AddComponent<MoveWall_Trigger>();
		move.m_objWalls = new[] { moving };
		move.m_vMoveSize = new Vector3(50, 0, 0);
		move.m_dwMoveSpeed = 0.5f; move.m_dwMaxDelay = 0;
		Child(map, "Fever").AddComponent<FeverTrigger>();
		Child(map, "CheckPoint").AddComponent<MapCheckPoint>().m_nMapId = index;
		GameObject boss = Prefab(map, "Boss", "BossWeak");
		boss.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		BossInfo info = boss.AddComponent<BossInfo>();
		info.m_nIndex = index;
		info.m_dwHealth = 3; info.m_dwIncreaseHP = 1;
		BossPath[] path = { new BossPath { path = new[] { new Vector3(-20, 0, -300), new Vector3(20, 0, -300) }, time = 5f } };
		info.pathList = info.endPathList = new List<LevelPath> { new LevelPath { bossPath = path } };
		info.m_aniStartClips = new List<AnimationClip> { new AnimationClip { name = "intro", length = 1f } };
		info.m_BossAtaack = boss.AddComponent<BossAttack>();
		info.m_BossAtaack.m_objReady = Child(prefabs, "Charge");
		info.m_BossAtaack.m_objShoot = Prefab(prefabs, "Beam", "Wall");
		info.m_BossAtaack.m_objShoot.AddComponent<CrashWall>();
		info.m_ItemInfo = boss.AddComponent<BossItem>();
		info.m_ItemInfo.m_CoinItem = new BossItem.CoinItemInfo { _objPrefab = new[] { coin } };
		info.m_ItemInfo.m_Items = new List<BossItem.DropItemInfo> { new BossItem.DropItemInfo { _objPrefab = Item(prefabs, ItemInfo.eItemType.BonusBox) } };
		boss.SetActive(false);
		ClipKeys clip = map.AddComponent<ClipKeys>();
		clip.m_dwTimes = new[] { 10f, 60f, 60f }; clip.m_strMessages = new[] { null, "ObjectChange", "DestroySelf" }; clip.m_objShows = new[] { boss, null, null };
		return map;
	}

	static GameObject Item(GameObject parent, ItemInfo.eItemType type)
	{
		GameObject o = Prefab(parent, type.ToString(), "DropItem");
		o.AddComponent<Rigidbody>();
		o.AddComponent<ItemInfo>().m_eType = type;
		return o;
	}

	// An ItemCreator that always drops `item`.
	static void Drops(GameObject o, GameObject item)
	{
		ItemCreator c = o.AddComponent<ItemCreator>();
		c.m_eTypes = new[] { ItemCreator.eItemKind.None };
		c.m_objItems = new[] { item };
		c.m_dwMaxRate = new[] { 1f };
	}

	// The race result: the boast and trophy popups hidden until shown; the dice box button and the box popup.
	static void ArrangeResult(ResultManager result, BonusManager bonus)
	{
		result.m_PridePop.gameObject.SetActive(false);
		result.m_TropyPop.gameObject.SetActive(false);
		bonus.m_objBonusBox.AddComponent<UIButton>();
		bonus.m_objBonusBox.AddComponent<TweenScale>();
		GameObject popup = new GameObject("BonusPopup");
		popup.SetActive(false);
		bonus.m_objBonusPopup = Child(popup, "BonusBoxPopup");
		bonus.m_objBonusPopup.AddComponent<BonusPopup>().m_uiReward = Child(bonus.m_objBonusPopup, "Reward").AddComponent<UISprite>();
	}

	static GameObject Prefab(GameObject prefabs, string name, string tag)
	{
		GameObject g = Child(prefabs, name);
		g.tag = tag;
		g.AddComponent<BoxCollider>();
		return g;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	// A gunner that flies in from the top along its start path and shoots three bullets a half second.
	static GameObject Enemy(GameObject prefabs, string name, bool boss, float hp, GameObject bullet)
	{
		GameObject e = Prefab(prefabs, name, "Enemy");
		e.transform.position = new Vector3(0, 0, -100);
		NewEnemyInfo info = e.AddComponent<NewEnemyInfo>();
		info.isBoss = boss; info.m_dwHealth = hp; info.m_nScore = boss ? 500 : 10;
		info._itweenStartPath = new NewEnemyInfo.itweenPathInfo("start") { m_fSpeed = 50f, nodes = new List<Vector3> { new Vector3(0, 0, -100), new Vector3(0, 0, -50) } };
		info._itweenPathInfo = new List<NewEnemyInfo.itweenPathInfo>();
		NewShooter gun = Child(e, "Gun").AddComponent<NewShooter>();
		gun.m_objBullet = bullet; gun.m_nBulletCount = 3; gun.m_dwShootSpeed = 0.5f;
		info._listShooters = new List<NewShooter> { gun };
		if (boss) info._BossItemCreator = e.AddComponent<BossItem>();
		return e;
	}

	// No run calls an address that the code names: the game server and the push host are this machine.
	public static void PointAtThisMachine(int port)
	{
		LoginManager.g_strServerHost = "127.0.0.1";
		LoginManager.g_nServerPort = port;
		LoginManager.g_strPushHost = "127.0.0.1";
	}
}

// An animation clip's keys as the engine plays them from the object's start: at each key's time the
// clip sends its event's message to the object, or turns an object on.
public class ClipKeys : MonoBehaviour
{
	public float[] m_dwTimes;
	public string[] m_strMessages;
	public GameObject[] m_objShows;

	IEnumerator Start()
	{
		float at = 0;
		for (int i = 0; i < m_dwTimes.Length; i++)
		{
			yield return new WaitForSeconds(m_dwTimes[i] - at);
			at = m_dwTimes[i];
			if (m_objShows[i] != null) m_objShows[i].SetActive(true);
			if (!string.IsNullOrEmpty(m_strMessages[i])) SendMessage(m_strMessages[i]);
		}
	}
}
