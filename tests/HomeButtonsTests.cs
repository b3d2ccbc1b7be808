/*
 * Checks which reward table a dungeon stage skip draws from. Stage 1's skip result is started, and
 * its private rewardInfo is read by reflection once set. The table holding that reward must be the
 * one with the smaller gold Interval.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HomeButtonsTests
{
	// Stage 1 is a middle stage (eTanStageType.MiddleBoss): its skip draws from the table of smaller gold steps.
	[Fact]
	public void AMiddleStagesSkipDrawsFromTheMiddleTable()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			TanMapSkipResult skip = Object.FindObjectOfType<StartButtons>().DungeonModePop.InfoPopup.SkipResultPop;
			skip.ShowWithInit(0);
			FieldInfo drawn = typeof(TanMapSkipResult).GetField("rewardInfo", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(game.RunUntil(() => drawn.GetValue(skip) != null, 5f));
			NewResultManager.RandomRewardInfo[] tables = { skip.MidBossReward, skip.FinalBossReward };
			int Gold(NewResultManager.RandomRewardInfo t) => t.RandomRewards.First(r => r.RewardType == NewResultManager.eResultReward.Gold).Interval;
			// Min gives the smaller gold step of the two tables. Single fails if the drawn reward
			// sits in neither table or in both.
			Assert.Equal(tables.Min(Gold), Gold(tables.Single(t => t.RandomRewards.Contains(drawn.GetValue(skip)))));
		}
	}
}
