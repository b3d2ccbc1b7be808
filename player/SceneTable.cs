// The scene table of the start: scene name and build index -> the root scripts that scene holds
// (../shared/notes/jobs.md section 1). Scenes themselves are not written: each root script gets an
// object of its own, and the engine stand-in fills the rest with blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		EngineHost.RegisterScene("Scene_title", 0, typeof(LoginManager), typeof(DataManager), typeof(ItemManager),
			typeof(MissionManager), typeof(MyCharacterManager), typeof(MapManager), typeof(SoundManager),
			typeof(GiftManager), typeof(TicketCheck), typeof(TitleManager), typeof(OpeningManager), typeof(LoginButton),
			typeof(MyAgreements), typeof(LoginButtonCN), typeof(NewLoginForm), typeof(NewMemberForm), typeof(MyAndroidBackKey));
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
		if (scene == "Scene_title")
			ArrangeTitle(UnityEngine.Object.FindObjectsOfType<LoginManager>().Last());	// the scene's own, not one that a logout is destroying
		else if (scene == "Scene_home")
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
			ArrangeHomeButtons(UnityEngine.Object.FindObjectOfType<MainMenu>());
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

	// The title: the opening's panels hidden but the first, the login buttons (Facebook, the guest's single
	// mode, the Chinese build's account button) hidden until the opening shows them and while a login runs,
	// the Korean build's two terms toggles, the Chinese build's account forms (hidden until opened, each with
	// its own fields), the notice hidden until shown and the back key's quit popup.
	static void ArrangeTitle(LoginManager lm)
	{
		OpeningManager opening = UnityEngine.Object.FindObjectOfType<OpeningManager>();
		for (int i = 1; i < opening.m_objOpeningSet.Length; i++) opening.m_objOpeningSet[i].SetActive(false);
		opening.m_objLoginButton = lm.objLoginButtons;
		lm.objLoginButtons.SetActive(false);
		lm.m_MyNoticeWebview.gameObject.SetActive(false);
		Child(lm.objLoginButtons, "SingleButton").AddComponent<LoginButton>().m_bGuest = true;
		UnityEngine.Object.FindObjectOfType<LoginButton>().transform.parent = lm.objLoginButtons.transform;
		MyAgreements terms = UnityEngine.Object.FindObjectOfType<MyAgreements>();
		terms.buttons = new[] { Toggle(terms, "AgreementFirst"), Toggle(terms, "AgreementSecond") };
		UnityEngine.Object.FindObjectOfType<MyAndroidBackKey>().eType = MyAndroidBackKey.eActionType.Quit;
		NewLoginForm login = UnityEngine.Object.FindObjectOfType<NewLoginForm>();
		NewMemberForm member = UnityEngine.Object.FindObjectOfType<NewMemberForm>();
		LoginButtonCN account = UnityEngine.Object.FindObjectOfType<LoginButtonCN>();
		login.inputID = Field(login, "ID"); login.inputPass = Field(login, "Pass"); login.inputNick = Field(login, "Nick");
		member.inputID = Field(member, "ID"); member.inputPass = Field(member, "Pass"); member.inputNick = Field(member, "Nick");
		login.objCenter = member.objCenter = lm.m_objCenter;
		login.gameObject.SetActive(false);
		member.gameObject.SetActive(false);
		account.transform.parent = lm.objLoginButtons.transform;
		account.gameObject.SetActive(Application.systemLanguage == SystemLanguage.Chinese);
	}

	// The home's free-ruby button on the main panel (its click: ShowAds), with its countdown labels.
	static void ArrangeHomeButtons(MainMenu menu)
	{
		GameObject button = Child(menu.m_objMainPanel, "FreeRubyButton");
		button.AddComponent<UIButton>();
		UnityADsButton ads = button.AddComponent<UnityADsButton>();
		ads.textGiftTime = Child(button, "Time").AddComponent<UILabel>();
		ads.textGiftTimeSecond = Child(button, "Second").AddComponent<UILabel>();
	}

	static MyToggleButton Toggle(MyAgreements terms, string receiver)
	{
		MyToggleButton toggle = Child(terms.gameObject, receiver).AddComponent<MyToggleButton>();
		toggle.eventReceiver = terms.gameObject;
		toggle.functionName = receiver;
		return toggle;
	}

	static UIInput Field(Component form, string name)
	{
		return Child(form.gameObject, name).AddComponent<UIInput>();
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
