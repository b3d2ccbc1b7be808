// The scene table of the start: scene name and build index -> the root scripts that scene holds
// (../shared/notes/jobs.md section 1). Scenes themselves are not written: each root script gets an
// object of its own, and the engine stand-in fills the rest with blank placeholders.
using System;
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
			UnityEngine.Object.FindObjectOfType<ResultManager>().m_PridePop.gameObject.SetActive(false);	// hidden until a friend is overtaken
		else if (scene == "Scene_Shop")
			UnityEngine.Object.FindObjectOfType<MyEquipList>().m_objSuperEnchant.gameObject.SetActive(false);	// hidden until an item opens it
		else if (scene == "Scene_Tan")
		{
			UnityEngine.Object.FindObjectOfType<PauseButton>().isShmup = true;
			ArrangeStage(UnityEngine.Object.FindObjectOfType<NewGameManager>());
		}
	}

	// Scene_Tan's stage, in its plainest working form: every stage two waves of one gunner, a mid boss
	// and a final boss gunner (prefabs, kept inactive) that drop coins, the player's ship, the skill effects
	// that wear off, the revive count, the revive offer with its diamond and ad buttons, the clear and fail
	// popups, hidden until the stage shows them, and the pause counter (3, 2, 1) whose last tween ends the pause.
	static void ArrangeStage(NewGameManager gm)
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject coin = Prefab(prefabs, "Coin", "Item");
		coin.AddComponent<Rigidbody>();
		ItemInfo gold = coin.AddComponent<ItemInfo>();
		gold.isShmup = true; gold.m_nValue = 10;	// the bosses' BossItem drops it as it is
		GameObject skill = Child(prefabs, "SkillEffect");
		TimeDestroy end = skill.AddComponent<TimeDestroy>();
		end.m_bUseDelay = true; end.m_dwDelay = 3f;
		foreach (NewController.SkillInfo s in gm._Controller.SkillInfos) s.SkillPrefab = skill;
		GameObject bullet = Prefab(prefabs, "EnemyBullet", "Bullet");
		BaseBullet eb = bullet.AddComponent<BaseBullet>();
		eb.m_eType = eBulletType.Tan; eb.isEnemy = true; eb.m_dwDistance = 200; eb.m_dwSpeed = 1f;
		GameObject player = Prefab(prefabs, "Player", "Player");
		NewPlayer ship = player.AddComponent<NewPlayer>();
		ship.isPlayer = true;
		ship.m_dwHealth = 3;
		gm._Controller.PlayerPrefab = player;
		gm._Controller.RevivalEffect = null;	// a blank effect would never destroy itself
		gm._Controller.MainCamera.orthographic = true;	// the stage's camera looks down on the field
		gm._Controller.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject[] waves = { Enemy(prefabs, "Wave1", false, 3, bullet, coin), Enemy(prefabs, "Wave2", false, 3, bullet, coin) };
		GameObject midBoss = Enemy(prefabs, "MidBoss", true, 10, bullet, coin), boss = Enemy(prefabs, "Boss", true, 20, bullet, coin);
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
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Child(gm._PauseButton.m_objCounter, "Count" + (3 - i));
			TweenAlpha alpha = c.AddComponent<TweenAlpha>();
			TweenScale scale = c.AddComponent<TweenScale>();
			alpha.delay = scale.delay = i;
			if (i == 2) { alpha.eventReceiver = gm._PauseButton.gameObject; alpha.callWhenFinished = "CountEnd"; }
		}
		foreach (GameObject hidden in new[] { gm.m_objCounter, gm.m_objAssassineButton, gm.m_objResult, gm.m_objFailed, gm._PauseButton.m_objCounter }) hidden.SetActive(false);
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

	// A gunner that flies in from the top along its start path, shoots three bullets a half second and
	// drops a coin when destroyed (a boss one or two, by its BossItem's counts for the pilot's level).
	static GameObject Enemy(GameObject prefabs, string name, bool boss, float hp, GameObject bullet, GameObject coin)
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
		if (boss)
		{
			info._BossItemCreator = e.AddComponent<BossItem>();
			info._BossItemCreator.m_CoinItem = new BossItem.CoinItemInfo { _objPrefab = new[] { coin } };
		}
		else
		{
			info._ItemCreator = e.AddComponent<ItemCreator>();
			info._ItemCreator.isShmup = true;
			info._ItemCreator.m_eTypes = new[] { ItemCreator.eItemKind.None };
			info._ItemCreator.m_objItems = new[] { coin };
			info._ItemCreator.m_dwMaxRate = new[] { 1f };
		}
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
