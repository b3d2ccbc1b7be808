/*
 * Runs races to their end and checks what the result scene does and what the game server saves.
 * After a crash the result scene loads, and Result.Saved presses through its popups until the
 * server's account records one game. The saved account is read straight from the server object by
 * reflection. Figures the client stores in an encoded form are compared through LoginManager's own
 * setGoldCount and setRubyCount, so the tests do not depend on the encoding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultTests
{
	[Fact]
	public void ACrashEndsTheRunWhoseFiguresAreSavedThenExitGoesHomeWhichANewLoginStartsCleanly()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// Collecting every map item first gives the run pickups to save.
			foreach (ItemInfo item in GameManager.Instance.m_objThisMap.GetComponentsInChildren<ItemInfo>()) Race.Meet(item);
			Race.Crash(null);
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
			// The distance is read before saving and truncated to a whole number, to match the
			// saved high distance.
			int distance = (int)GameManager.GetDistance;
			Assert.True(Result.Saved(game), "no GameEnd");
			Account saved = Result.Account(game);
			Assert.Equal(LoginManager.Instance.setGoldCount((uint)CashManager.GameCoin), saved.m_nGold);
			Assert.Equal(1001, CashManager.GameCoin);
			Assert.Equal(LoginManager.Instance.setRubyCount(11), saved.m_sRuby);
			Assert.Equal(new ushort[] { 1, 1, 1, 1, 1, 1, 1, 1 }, saved.m_sCards);
			Assert.Equal(distance, MyCharacterManager.Instance.m_recordInfo._nHighDistance);
			Assert.Equal(1, PlayerPrefs.GetInt("GameCountForAD"));	// the race counts for the ad pacing
			// GameStart on the result screen goes back home.
			ResultManager.Instatnce.GameStart();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			Assert.NotNull(MyCharacterManager.Instance.m_objCenter);	// where home's character popups go
		}
	}

	[Fact]
	public void ADistanceTrophyPopsUpAndTheResultWaitsForIt()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Mission trophy = MissionManager.Instance.m_listTotal[3];	// the first distance trophy's mission, at a distance the test reaches
			trophy._value = 50;
			Ani_Player ani = Race.Start(game, false);
			// The trophy's mission completes during the flight, before the crash ends the run.
			Assert.True(game.RunUntil(() => trophy._bComplete, 5f));
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MissionPopup>() != null, 12f), "no reward popup");
			ResultManager result = ResultManager.Instatnce;
			// The mission popup comes first; submitting it lets the trophy popup show.
			Object.FindObjectOfType<MissionPopup>().SubmitButton();
			Assert.True(game.RunUntil(() => result.m_TropyPop.gameObject.activeSelf, 5f), "no trophy");
			EngineHost.RunSeconds(1f);
			// While the trophy popup is waiting, the server still has no game counted: the result
			// holds back saving the run until the popup is submitted.
			Assert.Equal(0u, Result.Account(game).m_nGameCount);
			result.m_TropyPop.SubmitButton();
			Assert.True(Result.Saved(game), "no GameEnd");
			Assert.True(MyCharacterManager.Instance.m_recordInfo._nTotalHighScore > 0);
		}
	}

	[Fact]
	public void ABeatenBossOpensTheNextMapAndSavesTheMaps()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			Race.Boss(game);
			for (int i = 0; i < 3; i++) Program.Command("hit BossInfo");
			// The crash comes after the boss has died, so the result sees the boss as cleared.
			Race.Crash(null);
			// The result opens map 1 because the boss of map 0 was cleared.
			Assert.True(game.RunUntil(() => MapManager.Instance.m_Maps[1]._bOpen, 12f));
			Assert.True(MapManager.Instance.m_Maps[0]._bBossClear);
			Assert.True(Result.Saved(game), "no GameEnd");
			// Take(2) compares only the saved values of the first two maps.
			Assert.Equal(new ushort[] { 2, 1 }, Result.Account(game).m_sMaps.Take(2));
		}
	}

	[Fact]
	public void ABonusBoxPickedUpInTheRaceOpensOnTheResultForARewardThatIsSaved()
	{
		using (Game game = new Game())
		{
			Race.Start(game);
			// Picks the first BonusBox among the map's items.
			Race.Meet(GameManager.Instance.m_objThisMap.GetComponentsInChildren<ItemInfo>().First(i => i.m_eType == ItemInfo.eItemType.BonusBox));
			Race.Crash(null);
			Assert.True(Result.Saved(game), "no GameEnd");
			// The picked-up box is saved as m_sDice 1 before it is opened.
			Assert.Equal((ushort)1, Result.Account(game).m_sDice);
			BonusManager bonus = BonusManager.Instance;
			// Waits until the bonus box button on the result can be pressed.
			Assert.True(game.RunUntil(() => bonus.m_objBonusBox.GetComponent<UIButton>().isEnabled, 3f), "no bonus box button");
			bonus.ShowPopup();
			BonusPopup popup = Object.FindObjectOfType<BonusPopup>();
			popup.OpenBox();
			// A non-empty sprite name shows that a reward was drawn.
			Assert.NotEqual("", popup.m_uiReward.spriteName);
			// Opening the box is saved too: m_sDice returns to 0.
			Assert.True(game.RunUntil(() => Result.Account(game).m_sDice == 0, 3f), "not saved");
			Assert.Equal(0, BonusManager.BonusCount);
			popup.Close();
			EngineHost.RunFrame();
			// One frame after Close, the bonus popup is no longer shown.
			Assert.False(bonus.isShowPopup());
		}
	}

	[Fact]
	public void AHighScoreLevelsThePilotUpAndPaysTheLevelReward()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			// 150000 points, added before the crash, count as this run's score and are enough for
			// a level-up.
			GameManager.Instance.AddScore(150000);
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
			// The level reward pays coins, raising the total above 1000.
			Assert.True(game.RunUntil(() => CashManager.GameCoin > 1000, 10f), "no level reward");
			Assert.True(Result.Saved(game), "no GameEnd");
			Assert.True(Result.Account(game).m_sExp[0] > 1);
		}
	}

	[Fact]
	public void ACompletedMissionsRewardIsClaimedOnTheResultPopup()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Assert.True(ItemManager.Instance.PurchaseItem(System.Array.FindIndex(ItemManager.Instance.items, i => i._type == eItemType.SpecialSkill)));
			Ani_Player ani = Race.Start(game, false);
			Object.FindObjectOfType<SpecialSkillButton>().SendMessage("OnClick");	// completes a one-time mission worth 500 coins
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MissionPopup>() != null, 12f), "no reward popup");
			// Coins stay at 0 until the popup is submitted; its button pays the reward, which
			// raises them to 500.
			Assert.Equal(0, CashManager.GameCoin);
			Object.FindObjectOfType<MissionPopup>().SubmitButton();
			Assert.Equal(500, CashManager.GameCoin);
		}
	}
}

static class Result
{
	public static Account Account(Game game)
	{
		// Reads GameServer's private m_Accounts field by reflection.
		var accounts = (Dictionary<string, Account>)typeof(GameServer).GetField("m_Accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
		// The read is done under a lock on the dictionary; Single throws unless exactly one
		// account exists.
		lock (accounts) return accounts.Values.Single();
	}

	// Presses the result's popup buttons (mission rewards, level up) as they show, until GameEnd has saved the run.
	public static bool Saved(Game game)
	{
		return game.RunUntil(() =>
		{
			MissionPopup popup = Object.FindObjectOfType<MissionPopup>();
			if (popup != null) popup.SubmitButton();
			// Each poll checks that MyCharacterManager exists before calling it, as the poll can
			// run while there is no instance.
			if (MyCharacterManager.Instance != null) MyCharacterManager.Instance.SubmitLevelUp();
			// A game count of exactly 1 ties this helper to the first run of a Game; after 20
			// seconds RunUntil returns false, which callers assert.
			return Account(game).m_nGameCount == 1;
		}, 20f);
	}
}
