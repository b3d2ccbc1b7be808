using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultTests
{
	[Fact]
	public void ACrashEndsTheRunWhoseFiguresAreCreditedAndSavedWithGameEndThenExitGoesHomeForTheNextRace()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			for (int i = 0; i < 3; i++) Race.Pick(ItemInfo.eItemType.Coin, 5);
			Race.Pick(ItemInfo.eItemType.Diamond, 1);
			Race.Pick(ItemInfo.eItemType.BodyCard, 1);
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
			int distance = (int)GameManager.GetDistance;
			Assert.True(distance > 0);
			Assert.True(game.RunUntil(() => Result.Account(game).m_nGameCount == 1), "no GameEnd");
			Account saved = Result.Account(game);
			Assert.Equal(1015, CashManager.GameCoin);
			Assert.Equal(LoginManager.Instance.setGoldCount(1015), saved.m_nGold);
			Assert.Equal(LoginManager.Instance.setRubyCount(11), saved.m_sRuby);
			Assert.Equal(1, CashManager.BodyCard);
			Assert.Equal(distance, MyCharacterManager.Instance.m_recordInfo._nHighDistance);
			ResultManager.Instatnce.GameStart();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			Race.Start(game, false);	// the next race launches afresh
		}
	}

	[Fact]
	public void ADistanceTrophyPopsUpAndANewBestScoreShowsItsEffectButALowerScoreDoesNot()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			Mission trophy = MissionManager.Instance.m_listTotal[3];	// the first distance trophy's mission, at a distance the test reaches
			trophy._value = 50;
			Ani_Player ani = Race.Start(game, false);
			Assert.True(game.RunUntil(() => trophy._bComplete, 5f));
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MissionPopup>() != null, 12f), "no reward popup");
			ResultManager result = ResultManager.Instatnce;
			result.m_TropyPop.m_uiValueLabel = new GameObject("Value").AddComponent<UILabel>();	// the trophy popup: hidden, its own label
			result.m_TropyPop.gameObject.SetActive(false);
			Object.FindObjectOfType<MissionPopup>().SubmitButton();
			Assert.True(game.RunUntil(() => result.m_TropyPop.gameObject.activeSelf, 5f), "no trophy");
			Assert.Equal(0, result.m_TropyPop.m_meshDistTropy.MeshIndex);
			Assert.Equal("50m", result.m_TropyPop.m_uiValueLabel.text);
			EngineHost.RunSeconds(1f);
			Assert.Equal(0u, Result.Account(game).m_nGameCount);	// the result waits for the trophy
			result.m_TropyPop.SubmitButton();
			Assert.True(Result.Saved(game), "no GameEnd");
			int best = MyCharacterManager.Instance.m_recordInfo._nTotalHighScore;
			Assert.True(best > 0);
			Assert.Equal(1, result.m_objBox_01.transform.childCount);	// the new best's effect
			result.GameStart();
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_home", 5f));
			Race.Crash(Race.Start(game, false));
			Assert.True(game.RunUntil(() => Result.Account(game).m_nGameCount == 2, 20f), "no second GameEnd");	// no trophy to wait for
			Assert.Equal(best, MyCharacterManager.Instance.m_recordInfo._nTotalHighScore);
			Assert.Equal(0, ResultManager.Instatnce.m_objBox_01.transform.childCount);
		}
	}

	[Fact]
	public void ABeatenBossOpensTheNextMapAndSavesTheMaps()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			MapManager.Instance.m_bBossState[0] = true;	// what the boss's death sets (BossInfo)
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => MapManager.Instance.m_Maps[1]._bOpen, 12f));
			Assert.True(MapManager.Instance.m_Maps[0]._bBossClear);
			Assert.False(MapManager.Instance.m_bBossState[0]);
			MapManager.Instance.m_Maps[1]._bOpen = false;
			Assert.True(MapManager.LoadMapInfo() && MapManager.Instance.m_Maps[1]._bOpen);
			Assert.True(Result.Saved(game), "no GameEnd");
			Assert.Equal(new ushort[] { 2, 1 }, Result.Account(game).m_sMaps.Take(2));
		}
	}

	[Fact]
	public void ABonusBoxOpensForARewardAndTheServerSavesTheBoxesLeft()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			Race.Pick(ItemInfo.eItemType.BonusBox, 1);
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Result.Account(game).m_nGameCount == 1, 20f), "no GameEnd");
			Assert.Equal((ushort)1, Result.Account(game).m_sDice);
			Assert.True(game.RunUntil(() => BonusManager.Instance.m_objBonusBox.GetComponent<UIButton>().isEnabled, 3f), "no bonus box button");
			BonusManager bonus = BonusManager.Instance;
			bonus.ShowPopup();
			Assert.True(bonus.isShowPopup());
			// the popup: spend a box, draw a reward, pay it
			Assert.True(bonus.SpendBonus());
			Assert.NotEqual(eBonusRewardType.None, bonus.GetBonusReward(bonus.SetBonusReward())._Reward._type);
			Assert.True(game.RunUntil(() => Result.Account(game).m_sDice == 0, 3f));
			Assert.False(bonus.SpendBonus());
		}
	}

	[Fact]
	public void AHighScoreLevelsThePilotUpAndPaysTheLevelReward()
	{
		using (Game game = new Game())
		{
			Ani_Player ani = Race.Start(game);
			GameObject enemy = Race.Make<EnemyInfo>("Untagged");
			enemy.GetComponent<EnemyInfo>().m_nScore = 150000;
			Race.Hit(enemy, ani.gameObject);	// ramming an enemy kills it and crashes the fighter
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Scene_result", 12f));
			Assert.True(game.RunUntil(() => CashManager.GameCoin > 1000, 10f), "no level reward");
			Assert.True(MyCharacterManager.Instance.m_CharacterInfo._level > 1);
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
			ani.m_SpecialSkill = new SpecialSkillInfo[0];
			EngineHost.RunSeconds(0.5f);
			GameManager.Instance.m_objSpecialSkillButton.SendMessage("OnClick");	// completes a one-time mission worth 500 coins
			Race.Crash(ani);
			Assert.True(game.RunUntil(() => Object.FindObjectOfType<MissionPopup>() != null, 12f), "no reward popup");
			Assert.Equal(0, CashManager.GameCoin);
			Object.FindObjectOfType<MissionPopup>().SubmitButton();
			Assert.Equal(500, CashManager.GameCoin);
			Assert.True(Result.Saved(game), "no GameEnd after the popups");
		}
	}
}

static class Result
{
	public static Account Account(Game game)
	{
		var accounts = (Dictionary<string, Account>)typeof(GameServer).GetField("m_Accounts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Server);
		lock (accounts) return accounts.Values.Single();
	}

	// Presses the result's popup buttons (mission rewards, level up) as they show, until GameEnd has saved the run.
	public static bool Saved(Game game)
	{
		return game.RunUntil(() =>
		{
			MissionPopup popup = Object.FindObjectOfType<MissionPopup>();
			if (popup != null) popup.SubmitButton();
			MyCharacterManager.Instance.SubmitLevelUp();
			return Account(game).m_nGameCount == 1;
		}, 15f);
	}
}
