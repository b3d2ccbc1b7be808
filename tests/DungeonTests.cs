/*
 * Plays the dungeon stage (Scene_Tan) end to end through the game's own buttons, managers and
 * server record: clearing it, dying and being revived, a revive hangar, dragging, the special
 * skill, pause, the back key and a paid skip. Each test opens a fresh Game in a using block and
 * waits for delayed results with game.RunUntil, which takes a condition and a time limit and gives
 * whether the condition came true. The static Tan class holds the shared steps: Enter walks from
 * home to a running stage, Destroy and Crash fire hits two frames apart until the target is gone,
 * and CollectCoins meets the coins left in the field.
 */
using UnityEngine;
using Xunit;

public class DungeonTests
{
	[Fact]
	public void AClearedStageCreditsTheGoldTheShipCollectedOnTheServer()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game);
			// Entering leaves four tickets, while the skip test still sees five before any paid
			// skip.
			Assert.Equal(4, TicketCheck.getTicket);
			for (int wave = 0; wave < 4; wave++)	// two waves, the mid boss, the boss: each drops coins
			{
				// Score and gold are read before each wave, so every one of the four waves must
				// raise both strictly.
				int score = gm.GetScore, gold = gm.GetGold;
				Tan.Destroy(game, wave);
				Assert.True(gm.GetScore > score);
				// CollectCoins counts the coins met, at most ten, so 0 means the wave left none in
				// the field.
				Assert.True(Tan.CollectCoins() > 0, "no coin from wave " + wave);
				Assert.True(gm.GetGold > gold);
			}
			Assert.True(gm.m_objBossHPBar != null, "the bosses' shared health bar is gone");
			Assert.True(game.RunUntil(() => gm.m_objResult.activeSelf, 10f), "no clear result");
			// Three stars are stored under the key for special map 0, the same key the skip test
			// writes with SetLevel.
			Assert.Equal(3, PlayerPrefs.GetInt("shmup_star_0", 0));
			// The expected balance is the coins before the result plus the stage's gold; the check
			// below uses >= so any extra credit still passes.
			int coin = CashManager.GameCoin + gm.GetGold;
			EngineHost.RunSeconds(1f);
			NewResultManager result = gm.m_objResult.GetComponent<NewResultManager>();
			// Both labels use the #,##0 format, so a gold of 1234 and a score of 56789 read 1,234
			// 56,789.
			Assert.Equal(gm.GetGold.ToString("#,##0") + " " + gm.GetScore.ToString("#,##0"), result._GoldLabel.text + " " + result._ScoreLabel.text);
			result.ShowRandItem();
			Account me = Friend.Me(game);
			// The clear counts as saved once the server record's first m_sShmup entry becomes 1.
			Assert.True(game.RunUntil(() => me.m_sShmup[0] == 1, 3f), "clear not saved");
			Assert.True(CashManager.GameCoin >= coin, "gold not credited");
			// The credited balance is kept so that, after a restart and a new login, it is
			// compared with what the server gives back rather than the local value.
			coin = CashManager.GameCoin;
			gm.MoveMain();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 3f));
			game.Restart();
			game.GuestLogin();
			Assert.Equal(coin, CashManager.GameCoin);
		}
	}

	[Fact]
	public void DeathsAreRevivedByAnAdThenForDiamondsThenFailTheStage()
	{
		using (Game game = new Game())
		{
			NewGameManager gm = Tan.Enter(game);
			// The revive offer lives on the assassin button's popup; ButtonItemTan turning enabled
			// is the sign that an offer is up.
			AssassinSelectPopup offer = gm.m_objAssassineButton.GetComponent<AssassinSelectPopup>();
			NewPlayer first = Tan.Crash(game);
			Assert.True(game.RunUntil(() => offer.ButtonItemTan.isEnabled, 2f), "no revive offer");
			Assert.True(offer.ButtonAD.enabled);	// the first offer costs one diamond: an ad pays it
			// Two presses before the server answers must still give exactly one revival.
			offer.ButtonAD.ShowAdsAssassin(3, 0);
			offer.ButtonAD.ShowAdsAssassin(3, 0);	// pressed again before the server's answer
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null && NewPlayer.Instance != first, 5f), "not revived by the ad");
			// A guest starts with 10 diamonds (see the profile pilot test), so the ad revive spent
			// none.
			Assert.Equal(10, CashManager.GameDiamond);
			NewPlayer second = Tan.Crash(game);
			Assert.True(game.RunUntil(() => offer.ButtonItemTan.isEnabled, 2f), "no second offer");
			Assert.False(offer.ButtonAD.enabled);	// three diamonds: no ad
			offer.ButtonItemTan.Revival();
			// The second offer costs three diamonds: 10 - 3 = 7, taken as soon as it is pressed.
			Assert.Equal(7, CashManager.GameDiamond);
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null && NewPlayer.Instance != second, 5f), "not revived for diamonds");
			Tan.Crash(game);
			Assert.True(game.RunUntil(() => gm.m_objFailed.activeSelf, 3f), "no fail result");
			EngineHost.RunFrame();
			Assert.Equal(gm.GetGold.ToString("#,##0"), gm.m_objFailed.GetComponent<NewFailedResult>()._GoldLabel.text);
			Assert.False(offer.ButtonItemTan.isEnabled);	// two offers a stage
			// The server's ruby count reaching 7 shows the diamond spend was saved with the failed
			// stage.
			Assert.True(game.RunUntil(() => LoginManager.Instance.getRubyCount(Friend.Me(game).m_sRuby) == 7, 3f), "fail result not saved");
			// A failed stage leaves the play count at 0, where the paid skip test expects 1.
			Assert.Equal(0, MapManager.Instance.m_SpecialMaps[0].PlayCount);
		}
	}

	[Fact]
	public void AnEquippedReviveHangarRevivesADeathWithoutAnOffer()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Friend.Me(game).m_nCargo[11] = 2;	// HANGAR_12 (Revival) bought and equipped
			// The restart makes the login in Tan.Enter read the changed server record with the
			// hangar equipped.
			game.Restart();
			NewGameManager gm = Tan.Enter(game);
			// Integer division: the total holds one heart bonus, not two.
			Assert.Equal(1, gm.GetTotalHeartBonus / gm.GetHeartBonus);
			NewPlayer first = Tan.Crash(game);
			Assert.True(game.RunUntil(() => NewPlayer.Instance != null && NewPlayer.Instance != first, 6f), "not revived");
			Assert.False(gm.m_objAssassineButton.activeSelf);
			// The revive uses up the bonus, leaving 0, and no offer button is shown.
			Assert.Equal(0, gm.GetTotalHeartBonus);
		}
	}

	[Fact]
	public void ADragMovesTheShipWithinTheField()
	{
		using (Game game = new Game())
		{
			Tan.Enter(game);
			NewController ctrl = NewController.Instance;
			float x = ctrl.transform.position.x;
			// A touch begins and moves twice with growing values, then ten frames let the ship
			// follow.
			Race.Touch(TouchPhase.Began, 400); Race.Touch(TouchPhase.Moved, 450); Race.Touch(TouchPhase.Moved, 500);
			EngineHost.RunFrames(10);
			Assert.True(ctrl.transform.position.x > x, "drag did not move the ship");
			// A move far beyond the others, with a second to settle, must still leave the ship
			// within m_dwLimitMoveSize; 0.01 allows for float rounding.
			Race.Touch(TouchPhase.Moved, 2000);
			EngineHost.RunSeconds(1f);
			Assert.True(ctrl.transform.position.x <= ctrl.m_dwLimitMoveSize + 0.01f, "the ship left the field");
		}
	}

	[Fact]
	public void TheSpecialSkillSpendsAnItemAndWearsOff()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			int idx = ItemManager.Instance.GetItemId(eItemType.SpecialSkill);
			// The item is bought while logged in, so Enter is told not to log in again.
			Assert.True(ItemManager.Instance.PurchaseItem(idx));
			NewGameManager gm = Tan.Enter(game, false);
			EngineHost.RunSeconds(1f);
			Program.Command("SpecialSkillButton.OnClick");
			// The press spends the one item bought above, leaving 0, and keeps the ship from dying
			// until the effect ends within five seconds.
			Assert.Equal(0, ItemManager.Instance.items[idx].value);
			Assert.True(NewPlayer.Instance.isNeverDie);
			Assert.True(game.RunUntil(() => !NewPlayer.Instance.isNeverDie, 5f), "the skill never wore off");
		}
	}

	[Fact]
	public void PauseResumesAfterTheCountAndGivingUpGoesHome()
	{
		using (Game game = new Game())
		{
			Tan.Enter(game);	// no race has run since the start
			PauseButton pause = Object.FindObjectOfType<PauseButton>();
			Program.Command("EngineHost.SendMessageToAll OnApplicationPause true");	// the app goes to the background
			EngineHost.RunFrames(3);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(pause.isPause);
			pause.GameResume();
			pause.GamePause();	// paused again while the count runs: its end keeps the stage paused
			Assert.True(game.RunUntil(() => !pause.m_objCounter.activeSelf, 4f), "the count never ended");
			// The count has ended, yet timeScale stays 0 because of the pause made during it.
			Assert.Equal(0f, Time.timeScale);
			pause.GameResume();
			// A resume with no pause during the count brings timeScale back to 1.
			Assert.True(game.RunUntil(() => Time.timeScale == 1f, 4f), "the count never ended");
			pause.GamePause();
			Program.Command("PauseButton.GoMainMenu");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f), "not home");
			// The first login of a day resets GameCountForAD to 0 (see the daily reset test), so
			// giving up once leaves 1.
			Assert.Equal(1, PlayerPrefs.GetInt("GameCountForAD", 0));
		}
	}

	[Fact]
	public void TheBackKeyPausesTheStage()
	{
		using (Game game = new Game())
		{
			Tan.Enter(game);
			Program.Command("key Escape");
			EngineHost.RunFrames(2);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Object.FindObjectOfType<PauseButton>().isPause);
		}
	}

	[Fact]
	public void ASkipOfAThreeStarStagePaysItsCoinsAndGivesTheRewards()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TanMapInfoPopup info = Object.FindObjectOfType<StartButtons>().DungeonModePop.InfoPopup;
			SpecialMapInfo map = MapManager.Instance.m_SpecialMaps[0];
			// For map 0 with no stars, ShowWithInit gives true but the skip button is off.
			Assert.True(info.ShowWithInit(0));
			Assert.False(info.SkipButton.isEnabled);	// no stars yet
			map.SetLevel(3, "shmup_star_0");	// cleared before with three stars
			// The popup is opened again so it reads the three stars just written.
			info.ShowWithInit(0);
			Assert.True(info.SkipButton.isEnabled);
			// One coin short of the price, the skip must do nothing: coins remain at price - 1 and
			// five tickets are left.
			CashManager.GameCoin = map.SkipPrice - 1;
			info.Skip();
			EngineHost.RunSeconds(1f);
			Assert.Equal(map.SkipPrice - 1, CashManager.GameCoin);
			Assert.Equal(5, TicketCheck.getTicket);
			// Price plus 500 leaves at least 500 once the skip is paid; the enchant count is kept
			// to check the reward.
			CashManager.GameCoin = map.SkipPrice + 500;
			int enchant = CashManager.GameEnchant;
			info.Skip();
			Account me = Friend.Me(game);
			Assert.True(game.RunUntil(() => me.m_sShmup[0] == 1, 5f), "skip not saved");
			Assert.False(info.gameObject.activeSelf);	// the skip result replaces it
			// From five tickets the paid skip leaves three, and it counts as one play of the map.
			Assert.Equal(3, TicketCheck.getTicket);
			Assert.Equal(1, map.PlayCount);
			Assert.True(game.RunUntil(() => (uint)CashManager.GameCoin == LoginManager.Instance.getGoldCount(me.m_nGold), 5f), "coins not saved");	// each reward is sent in turn
			// The skip pays the map's EnchantCount in enchants; >= allows for more from other
			// rewards.
			Assert.True(CashManager.GameEnchant >= enchant + map.EnchantCount);
			Assert.True(CashManager.GameCoin >= 500);
		}
	}
}

// The dungeon as the player reaches it; Scene_Tan's stage is the scene table's (player/SceneTable.cs).
static class Tan
{
	// Home: the dungeon button, the stage popup, Start; then the ship.
	public static NewGameManager Enter(Game game, bool login = true)
	{
		// Login is optional so a test that logged in earlier, to buy an item, does not log in
		// twice.
		if (login) game.GuestLogin();
		MapManager.Instance.m_Maps[0]._bBossClear = true;	// the race's first boss beaten: the dungeon's limit (MapManager.json)
		StartButtons sb = Object.FindObjectOfType<StartButtons>();
		sb.Init(0);
		sb.DungeonMode();
		Object.FindObjectOfType<TanMapSelectPopup>().MiddlePopup();
		Object.FindObjectOfType<TanMapInfoPopup>().StartGame();
		// Ten seconds for the scene, then three for the ship to start shooting, which marks the
		// stage as playable.
		Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_Tan", 10f), "Scene_Tan not loaded");
		NewGameManager gm = NewGameManager.Instance;
		Assert.True(game.RunUntil(() => gm.isShootBullet, 3f), "no ship");
		return gm;
	}

	// Shots at the stage's enemy once it flies in, until it is destroyed.
	public static void Destroy(Game game, int wave)
	{
		Assert.True(game.RunUntil(() => Object.FindObjectOfType<NewEnemyInfo>() != null, 5f), "wave " + wave + " not spawned");
		NewEnemyInfo enemy = Object.FindObjectOfType<NewEnemyInfo>();
		// At most 60 hits, two frames apart; the loop stops early once the destroyed enemy
		// compares equal to null, as Unity objects do.
		for (int k = 0; k < 60 && enemy != null; k++) { Program.Hit("NewEnemyInfo"); EngineHost.RunFrames(2); }
		Assert.True(enemy == null, "wave " + wave + " not destroyed");
	}

	// The ship meets each coin in the field; the count met.
	public static int CollectCoins()
	{
		int n = 0;
		// Stops when no coin is left or after ten meets, with a frame after each so the met coin
		// is gone before the next search.
		for (ItemInfo coin; (coin = Object.FindObjectOfType<ItemInfo>()) != null && n < 10; n++)
		{
			Program.Command("meet ItemInfo");
			EngineHost.RunFrame();
		}
		return n;
	}

	// Enemy shots at the ship, once its shield and grace time are over, until it is destroyed.
	public static NewPlayer Crash(Game game)
	{
		// Waits until the current ship loses its shield, then two more seconds for its grace time.
		Assert.True(game.RunUntil(() => NewPlayer.Instance != null && !NewPlayer.Instance.isNeverDie, 5f), "player still shielded");
		EngineHost.RunSeconds(2f);
		NewPlayer p = NewPlayer.Instance;
		for (int k = 0; k < 10 && p != null; k++) { Program.Hit("NewPlayer"); EngineHost.RunFrames(2); }
		Assert.True(p == null, "the ship survived");
		// The destroyed ship is returned so callers can tell a revived ship from it by comparing
		// NewPlayer.Instance with it.
		return p;
	}
}
