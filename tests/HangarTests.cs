using System.Linq;
using UnityEngine;
using Xunit;

public class HangarTests
{
	// The tap itself (RobotInfo.RayCheck) needs a ray that hits the robot; the host's rays hit nothing, so the test starts at what a hit calls.
	[Fact]
	public void TappingTheHangarRobotPaysACoinSavedOnTheServer()
	{
		using (Game game = new Game())
		{
			game.GuestLogin();
			RobotManager robots = Home.Root<RobotManager>();
			robots.TouchAnimation();
			Assert.NotNull(robots.m_objRobots.GetComponentInChildren<Animation>().GetClip(robots.m_Touch[0].name));
			robots.m_RobotInfo.SendMessage("GetCoin");	// the touch clip's animation event
			Assert.True(game.RunUntil(() => CashManager.GameCoin == 1001));
			Assert.Equal(1001u, LoginManager.Instance.getGoldCount(Home.Account(game).m_nGold));
		}
	}
}
