// The scene table of the start: scene name and build index -> the root scripts that scene holds
// (../shared/notes/jobs.md section 1). Scenes themselves are not written: each root script gets an
// object of its own, and the engine stand-in fills the rest with blank placeholders.
using System;
using UnityEngine;

public static class SceneTable
{
	public static void Register()
	{
		EngineHost.RegisterScene("Scene_title", 0, typeof(LoginManager), typeof(DataManager), typeof(ItemManager),
			typeof(MissionManager), typeof(MyCharacterManager), typeof(MapManager), typeof(SoundManager),
			typeof(GiftManager), typeof(TicketCheck), typeof(TitleManager), typeof(LoginButton), typeof(MyAgreements));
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
	// (CamControl on the main camera, turned by a pivot) and the fighter whose engine starts at launch;
	// the dungeon's pause button.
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
		}
		else if (scene == "Scene_Tan")
			UnityEngine.Object.FindObjectOfType<PauseButton>().isShmup = true;
	}

	// No run calls an address that the code names: the game server and the push host are this machine.
	public static void PointAtThisMachine(int port)
	{
		LoginManager.g_strServerHost = "127.0.0.1";
		LoginManager.g_nServerPort = port;
		LoginManager.g_strPushHost = "127.0.0.1";
	}
}
