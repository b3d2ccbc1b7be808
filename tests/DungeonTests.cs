using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	[Fact]
	public void DungeonButtonStartsTheStageAndItsClearIsRewardedAndSaved()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1000);
			Assert.Equal(4, TicketCheck.getTicket);
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			for (int wave = 0; wave < 4; wave++)	// two waves, the mid boss, the boss
			{
				Assert.True(game.RunUntil(() => Tan.Enemies().Length == 1, 5f), "wave " + wave + " not spawned");
				GameObject enemy = Tan.Enemies()[0];
				int score = gm.GetScore;
				for (int k = 0; k < 60 && enemy != null; k++) { Program.Hit("NewEnemyInfo"); EngineHost.RunFrames(2); }
				Assert.True(game.RunUntil(() => enemy == null, 5f), "wave " + wave + " not destroyed");
				Assert.True(gm.GetScore > score);
			}
			Tan.PickCoin(50);
			Assert.Equal(50, gm.GetGold);
			Assert.True(game.RunUntil(() => gm.m_objResult.activeSelf, 10f), "no clear result");
			Assert.Equal(3, PlayerPrefs.GetInt("shmup_star_0", 0));
			int coin = CashManager.GameCoin;
			NewResultManager result = gm.m_objResult.GetComponent<NewResultManager>();
			EngineHost.RunSeconds(1f);
			result.ShowRandItem();
			Assert.True(game.RunUntil(() => CashManager.GameCoin >= coin + 50, 3f), "gold not credited");
			Assert.Equal(1, MapManager.Instance.m_SpecialMaps[0].PlayCount);
			Account me = Friend.Me(game);
			Assert.True(game.RunUntil(() => me.m_sShmup[0] == 1, 3f), "clear not saved");
			Assert.Equal((uint)CashManager.GameCoin, LoginManager.Instance.getGoldCount(me.m_nGold));
			gm.MoveMain();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 3f));
		}
	}

	[Fact]
	public void ADeathIsRevivedForDiamondsAndTheNextOneFailsTheStage()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1, 1000);
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			gm.AddGold(30);
			NewPlayer first = Tan.Crash(game);
			AssassinSelectPopup offer = gm.m_objAssassineButton.GetComponent<AssassinSelectPopup>();
			Assert.True(game.RunUntil(() => offer.ButtonItemTan.isEnabled, 2f), "no revive offer");
			Assert.False(offer.ButtonAD.enabled);	// 3 diamonds: no ad
			offer.ButtonItemTan.Revival();
			Assert.Equal(7, CashManager.GameDiamond);
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null && NewPlayer.Instance != first, 3f), "not revived");
			EngineHost.RunSeconds(1f);
			Assert.False(gm.m_objFailed.activeSelf);
			Tan.Crash(game);
			Assert.True(game.RunUntil(() => gm.m_objFailed.activeSelf, 3f), "no fail result");
			Assert.False(offer.ButtonItemTan.isEnabled);	// one offer a stage
			Assert.True(game.RunUntil(() => LoginManager.Instance.getGoldCount(Friend.Me(game).m_nGold) == 1030, 3f), "fail result not saved");
			Assert.Equal(0, MapManager.Instance.m_SpecialMaps[0].PlayCount);
		}
	}

	[Fact]
	public void AOneDiamondOfferRevivesByAnAdAndNoDiamondsFailAtOnce()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1, 1000);
			gm.m_AssassianCost = new[] { 1 };
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			NewPlayer first = Tan.Crash(game);
			AssassinSelectPopup offer = gm.m_objAssassineButton.GetComponent<AssassinSelectPopup>();
			Assert.True(game.RunUntil(() => offer.ButtonItemTan.isEnabled, 2f), "no revive offer");
			Assert.True(offer.ButtonAD.enabled);
			offer.ButtonAD.ShowAdsAssassin(3, 0);
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null && NewPlayer.Instance != first, 5f), "not revived");
			Assert.Equal(10, CashManager.GameDiamond);
			Assert.Equal(1f, Time.timeScale);
			gm.MoveMain();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 3f));
		}
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1, 1000);
			CashManager.GameDiamond = 0;
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			Tan.Crash(game);
			Assert.True(game.RunUntil(() => gm.m_objFailed.activeSelf, 3f), "no fail result");
			Assert.False(gm.m_objAssassineButton.activeSelf);
		}
	}

	[Fact]
	public void ADragMovesTheShipWithinTheField()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1000);
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null, 3f), "no ship");
			NewController ctrl = NewController.Instance;
			ctrl.MainCamera.orthographic = true;	// the scene's camera looks down on the field
			ctrl.MainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
			float x = ctrl.transform.position.x;
			Race.Touch(TouchPhase.Began, 400); Race.Touch(TouchPhase.Moved, 450); Race.Touch(TouchPhase.Moved, 500);
			EngineHost.RunFrames(10);
			Assert.True(ctrl.transform.position.x > x, "drag did not move the ship");
			Race.Touch(TouchPhase.Moved, 2000);
			EngineHost.RunSeconds(1f);
			Assert.True(ctrl.transform.position.x <= ctrl.m_dwLimitMoveSize + 0.01f, "the ship left the field");
		}
	}

	[Fact]
	public void TheSpecialSkillSpendsAnItem()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.SpecialSkill);
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			NewGameManager gm = Tan.Enter(game, 1000, 1000, false);
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			Assert.Equal(1, ItemManager.Instance.items[idx].value);
			gm._SkillButton.SendMessage("OnClick");
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
		}
	}

	[Fact]
	public void PauseResumesAfterTheCountAndGivingUpGoesHome()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game, 1000);
			Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no player");
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			pause.GamePause();
			Assert.Equal(0f, Time.timeScale);
			EngineHost.RunFrames(3);
			Assert.Equal(0f, Time.timeScale);
			pause.GameResume();
			pause.SendMessage("CountEnd");	// the count's last tween (scene wiring)
			Assert.Equal(1f, Time.timeScale);
			pause.SendMessage("GoMainMenu");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f), "not home");
			Assert.Equal(1, PlayerPrefs.GetInt("GameCountForAD", 0));
		}
	}

	[Fact]
	public void ASkipOfAThreeStarStagePaysItsCoinsAndGivesTheRewards()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TanMapInfoPopup info = Object.FindObjectOfType<StartButtons>().DungeonModePop.InfoPopup;
			info.SkipButton = info.gameObject.AddComponent<UIButton>();
			SpecialMapInfo map = MapManager.Instance.m_SpecialMaps[0];
			Assert.True(info.ShowWithInit(0));
			Assert.False(info.SkipButton.isEnabled);	// no stars yet
			map.SetLevel(3, "shmup_star_0");	// cleared before with three stars
			info.ShowWithInit(0);
			Assert.True(info.SkipButton.isEnabled);
			CashManager.GameCoin = map.SkipPrice - 1;
			info.Skip();
			EngineHost.RunSeconds(1f);
			Assert.Equal(map.SkipPrice - 1, CashManager.GameCoin);
			Assert.Equal(5, TicketCheck.getTicket);
			CashManager.GameCoin = map.SkipPrice + 500;
			int enchant = CashManager.GameEnchant;
			info.Skip();
			Account me = Friend.Me(game);
			Assert.True(game.RunUntil(() => me.m_sShmup[0] == 1, 5f), "skip not saved");
			Assert.False(info.gameObject.activeSelf);	// the skip result replaces it
			Assert.Equal(3, TicketCheck.getTicket);
			Assert.Equal(1, map.PlayCount);
			Assert.Equal((uint)CashManager.GameCoin, LoginManager.Instance.getGoldCount(me.m_nGold));
			Assert.True(CashManager.GameEnchant >= enchant + map.EnchantCount);
			Assert.True(CashManager.GameCoin >= 500);
		}
	}
}

// The dungeon as the player reaches it; Scene_Tan's stage is the scene table's (player/SceneTable.cs).
static class Tan
{
	// Home: the dungeon button, the stage popup, Start; then the ship's and the waves' health, and short
	// banners, before the stage's Start makes them.
	public static NewGameManager Enter(Game game, float playerHp, float enemyHp = 3, bool login = true)
	{
		if (login) game.GuestLogin();
		StartButtons sb = Object.FindObjectOfType<StartButtons>();
		sb.Init(0);
		sb.DungeonMode();
		Object.FindObjectOfType<TanMapSelectPopup>().MiddlePopup();
		Object.FindObjectOfType<TanMapInfoPopup>().StartGame();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Tan", 10f), "Scene_Tan not loaded");
		NewGameManager gm = NewGameManager.Instance;
		gm._Controller.PlayerPrefab.GetComponent<NewPlayer>().m_dwHealth = playerHp;
		foreach (GameObject wave in gm._StageInfo[gm.m_nStageNum].m_objPatten) wave.GetComponent<NewEnemyInfo>().m_dwHealth = enemyHp;
		gm.m_fShowWaveTime = gm.m_fShowMinTime = gm.m_fShowFinalTime = 0.2f;
		return gm;
	}

	// The host's collision of an enemy's shot with the player, once its shield and grace time are over.
	public static NewPlayer Crash(Game game)
	{
		Assert.True(game.RunUntil(() => NewPlayer.Instance != null && !NewPlayer.Instance.isNeverDie, 5f), "player still shielded");
		EngineHost.RunSeconds(2f);
		NewPlayer p = NewPlayer.Instance;
		Program.Hit("NewPlayer");
		return p;
	}

	// The host's trigger of a dropped coin with the player.
	public static void PickCoin(int value)
	{
		GameObject o = new GameObject("Coin"); o.AddComponent<Rigidbody>();
		ItemInfo item = o.AddComponent<ItemInfo>();
		item.isShmup = true; item.m_eType = ItemInfo.eItemType.Coin; item.m_nValue = value;
		EngineHost.RunFrame();
		o.SendMessage("OnTriggerEnter", NewPlayer.Instance.GetComponent<Collider>());
	}

	public static GameObject[] Enemies() { List<GameObject> l = new List<GameObject>(); foreach (NewEnemyInfo e in Object.FindObjectsOfType<NewEnemyInfo>()) l.Add(e.gameObject); return l.ToArray(); }
}
