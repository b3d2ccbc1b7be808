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
			for (int wave = 0; wave < 3; wave++)
			{
				Assert.True(game.RunUntil(() => Tan.Enemies().Length == 1, 5f), "wave " + wave + " not spawned");
				GameObject enemy = Tan.Enemies()[0];
				int score = gm.GetScore;
				for (int k = 0; k < 60 && enemy != null; k++) { Tan.Shoot(enemy); EngineHost.RunFrames(2); }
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
			TanMapInfoPopup info = Object.FindObjectOfType<TanMapInfoPopup>();
			info.SkipButton = info.gameObject.AddComponent<UIButton>();
			info.SkipResultPop.gameObject.SetActive(false);	// the scene's result popup starts hidden, its Start not yet run
			info.SkipResultPop = Object.Instantiate(info.SkipResultPop.gameObject).GetComponent<TanMapSkipResult>();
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

// Scene_Tan's content that no scene file of the project holds (waves, the player's prefab, popups): test data.
static class Tan
{
	static GameObject prefabs;

	// Home: the dungeon button, the stage popup, Start; then Scene_Tan's stage, built before its Start runs.
	public static NewGameManager Enter(Game game, float playerHp, float enemyHp = 3, bool login = true)
	{
		if (login) game.GuestLogin();
		StartButtons sb = Object.FindObjectOfType<StartButtons>();
		sb.Init(0);
		sb.DungeonMode();
		Object.FindObjectOfType<TanMapSelectPopup>().MiddlePopup();
		Object.FindObjectOfType<TanMapInfoPopup>().StartGame();
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Tan", 10f), "Scene_Tan not loaded");
		return Build(playerHp, enemyHp);
	}

	static GameObject Prefab(string name, string tag) { GameObject g = new GameObject(name); g.tag = tag; g.transform.parent = prefabs.transform; g.AddComponent<BoxCollider>(); return g; }
	static GameObject Child(GameObject p, string name) { GameObject g = new GameObject(name); g.transform.parent = p.transform; return g; }

	static GameObject Enemy(string name, bool boss, float hp, GameObject bullet)
	{
		GameObject e = Prefab(name, "Enemy");
		NewEnemyInfo info = e.AddComponent<NewEnemyInfo>();
		info.isBoss = boss; info.m_dwHealth = hp; info.m_nScore = boss ? 500 : 10;
		info._itweenStartPath = new NewEnemyInfo.itweenPathInfo("start") { m_fSpeed = 50f, nodes = new List<Vector3> { new Vector3(0, 0, -100), new Vector3(0, 0, -50) } };
		e.transform.position = new Vector3(0, 0, -100);
		info._itweenPathInfo = new List<NewEnemyInfo.itweenPathInfo>();
		NewShooter gun = Child(e, "Gun").AddComponent<NewShooter>();
		gun.m_objBullet = bullet; gun.m_nBulletCount = 3; gun.m_dwShootSpeed = 0.5f;
		info._listShooters = new List<NewShooter> { gun };
		if (boss) info._BossItemCreator = e.AddComponent<BossItem>();
		return e;
	}

	static NewGameManager Build(float playerHp, float enemyHp)
	{
		NewGameManager gm = NewGameManager.Instance;
		if (CashManager.Instance == null) new GameObject("CashManager").AddComponent<CashManager>();	// not in SceneTable's Scene_Tan yet
		prefabs = new GameObject("Prefabs"); prefabs.SetActive(false);
		GameObject bullet = Prefab("EnemyBullet", "Bullet");
		BaseBullet eb = bullet.AddComponent<BaseBullet>(); eb.m_eType = eBulletType.Tan; eb.isEnemy = true; eb.m_dwDistance = 200; eb.m_dwSpeed = 1f;
		GameObject player = Prefab("Player", "Player");
		NewPlayer np = player.AddComponent<NewPlayer>(); np.isPlayer = true; np.m_dwHealth = playerHp;
		gm._Controller.PlayerPrefab = player;
		gm._Controller.RevivalEffect = null;	// a blank effect would never destroy itself
		gm._StageInfo = new[] { new NewGameManager.StageInfo { Name = "s0",
			m_objPatten = new[] { Enemy("Wave1", false, enemyHp, bullet), Enemy("Wave2", false, enemyHp, bullet) },
			m_objFinalBoss = Enemy("Boss", true, 20, bullet), m_nHeartBonus = 100 } };
		gm.m_fShowWaveTime = gm.m_fShowFinalTime = 0.2f;
		gm.m_objCounter = new GameObject("Counter");
		for (int i = 0; i < 3; i++) { GameObject c = Child(gm.m_objCounter, "c" + i); c.AddComponent<TweenAlpha>().duration = 0.3f; c.AddComponent<TweenScale>().duration = 0.3f; }
		gm.m_objCounter.SetActive(false);
		gm.m_objRevivalSprite = new GameObject[0];
		GameObject ap = new GameObject("AssassinPopup");
		AssassinSelectPopup assassin = ap.AddComponent<AssassinSelectPopup>();
		assassin.ButtonAD = Child(ap, "AD").AddComponent<UnityADsButton>();
		assassin.ButtonItemTan = Child(ap, "Item").AddComponent<NewRevivalPopup>();
		ap.SetActive(false);
		gm.m_objAssassineButton = ap;
		gm.m_AssassianCost = new[] { 3 };
		gm.m_objResult = new GameObject("Result"); gm.m_objResult.SetActive(false);
		NewResultManager result = gm.m_objResult.AddComponent<NewResultManager>();
		// the reward tables: the skip popup's (both draw from one shared sequence)
		JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.SceneDataPath, "TanMapSkipResult.json")), result);
		result._objRandItem = Child(gm.m_objResult, "RandItem");
		gm.m_objFailed = new GameObject("Failed"); gm.m_objFailed.SetActive(false);
		gm.m_objFailed.AddComponent<NewFailedResult>();
		gm._PauseButton.isShmup = true;	// Scene_Tan's pause button (PauseButton's data is the race's)
		return gm;
	}

	// The host's collision of an enemy's body with the player.
	public static NewPlayer Crash(Game game)
	{
		Assert.True(game.RunUntil(() => NewPlayer.Instance != null && !NewPlayer.Instance.isNeverDie, 5f), "player still shielded");
		EngineHost.RunSeconds(2f);	// the player's grace time
		NewPlayer p = NewPlayer.Instance;
		GameObject body = new GameObject("EnemyBody"); body.tag = "Enemy";
		p.SendMessage("OnCollisionEnter", new Collision(p.GetComponent<Collider>(), body.AddComponent<BoxCollider>()));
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

	// The host's collision of a player's shot with `target`.
	public static void Shoot(GameObject target)
	{
		GameObject b = new GameObject("Shot"); b.tag = "Bullet";
		BaseBullet bb = b.AddComponent<BaseBullet>(); bb.m_dwPower = 1f; bb.m_eType = eBulletType.Character;
		target.SendMessage("OnCollisionEnter", new Collision(target.GetComponent<Collider>(), b.AddComponent<BoxCollider>()), SendMessageOptions.DontRequireReceiver);
	}
}
